/*
 * Synchronises accounting data between the application's StdConnect models and a remote ledger API
 * reached through WiiseJsonApi, in one of two modes fixed at construction by _isBCConnect. That
 * flag selects the client settings, the tenant id column, the stored-profile provider id and the
 * API mode. An OAuth token profile is obtained by the code-for-token exchange, persisted as JSON
 * in ConnectSessionDetails, cached on the instance and mirrored into the ASP.NET session. The
 * generic exchange helpers prefix each request with the profile's company. Fetch methods map
 * remote records into StdConnect lists; Add methods create a header, then its lines, deleting the
 * header if a line fails. Lazily loaded reference lists are kept per instance, so the user must be
 * set before calls that read _organisationUser.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Web;
using Newtonsoft.Json;
using RestSharp;
using Bralario.Data.Abstract;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Configuration;
using Bralario.Data.QBO.Entities;
using Bralario.Data.QBO.Entities.Wiise;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Models.Abstract.Connect;
using Bralario.Models.Common;
using Customer = Bralario.Data.QBO.Entities.Wiise.Customer;
using Item = Bralario.Data.QBO.Entities.Wiise.Item;
namespace Bralario.Data.QBO.Concrete
{
	/// <summary>
	/// All cached lists, the token profile and the tenant id live on the instance, so one instance
	/// serves the user set by InitialiseUser. A new instance starts every cache empty and reloads
	/// from the database or the API on first use.
	/// </summary>
	public class WiiseProvider : IStdConnectProvider, IWiiseProvider
	{
		private IDatabaseUnitOfWork _db;
		/// <summary>
		/// Read once when the type is first used, and shared by every instance; the shown code
		/// reads it only in BuildIdentifier.
		/// </summary>
		private static string brokerUrl = System.Configuration.ConfigurationManager.AppSettings["BROKER_URL"];
		private string Slug = "";
		private OrganisationUser _organisationUser;
		/// <summary>
		/// Per-instance token profile, where null means not loaded yet. GetRestProfile fills it
		/// from the database, SaveRestProfile replaces it and Disconnect(OrganisationUser) clears
		/// it. Once set, later GetRestProfile calls return it whatever user they are passed.
		/// </summary>
		private RestProfile _currentRestProfile = null;
		/// <summary>
		/// Chooses the Business Central settings and tenant column when true, and the other set
		/// when false. It also picks provider id 6 or 5, the display name and the mode handed to
		/// every WiiseJsonApi instance.
		/// </summary>
		private readonly bool _isBCConnect = false;
		/// <summary>
		/// Prefix for trace and error messages and the Source of fetched payments; the constructor
		/// swaps it for a localised Business Central label in BC mode.
		/// </summary>
		private string _provider = "Wiise";
		/// <summary>
		/// Cached tenant id; the TenantId property reloads it from the organisation row whenever it
		/// is null or empty.
		/// </summary>
		private string _TenantId = null;
		/// <summary>
		/// Reference and transaction caches share one rule: null means not loaded. The matching
		/// properties either fetch the whole remote list on first read, or start an empty list that
		/// only Fetch and Add methods fill.
		/// </summary>
		private List<StdConnectContact> _Customers = null;
		private List<StdConnectContact> _Vendors = null;
		private List<StdConnectInvoice> _Invoices = null;
		private List<StdConnectPayment> _Payments = null;
		private List<StdConnectCredit> _Credits = null;
		private List<PurchaseInvoice> _Expenses = null;
		private List<Item> _Items = null;
		private List<StdConnectTerm> _Terms = null;
		private List<StdConnectTaxRate> _TaxRates = null;
		private List<TaxCode> _TaxCodes = null;
		private List<StdConnectPaymentMethod> _PaymentMethods = null;
		private List<Account> _Accounts = null;
		private List<CustomerPaymentJournal> _CustomerPaymentJournals = null;
		private string _identifier;
		/// <summary>
		/// The constructor makes no remote call and reads no data; the database unit of work is
		/// only kept for later profile and tenant lookups.
		/// </summary>
		public WiiseProvider(IDatabaseUnitOfWork db, bool isBCConnect = false)
		{
			_db = db;
			_isBCConnect = isBCConnect;
			if (_isBCConnect)
			{
				_provider = L10n.Strings.BusinessCentral;
			}
		}
		#region IConnectProvider Implementation
		public IConnectSessionProfile GetSessionProfile(OrganisationUser organisationUser)
		{
			return GetRestProfile(organisationUser);
		}
		public void InitialiseUser(OrganisationUser organisationUser)
		{
			_organisationUser = organisationUser;
			Slug = organisationUser.Slug;
		}
		public OrganisationUser GetUser()
		{
			return _organisationUser;
		}
		public string GetAccountCode()
		{
			// Picks the income account whose display name sorts first, and returns its remote id
			// or null when there is none. Because Accounts prefixes names with the number, "4000 -
			// Sales" sorts before "4100 - Fees".
			var incomeAccount = FetchAllRevenueAccounts().Where(account => account.AccountType == QboAccountTypeEnum.Income).OrderBy(a => a.AccountName)
				.FirstOrDefault();
			return incomeAccount?.QboId;
		}
		#endregion
		#region Properties
		/// <summary>
		/// The client id and secret are read from app settings on every access, so a change to the
		/// config applies to the next token request without rebuilding the provider.
		/// </summary>
		private string ClientId { get => !_isBCConnect ? ConfigurationManager.AppSettings["ida:ClientIdWiise"] : ConfigurationManager.AppSettings["ida:ClientIdBC"]; }
		private string ClientSecret { get => !_isBCConnect ? ConfigurationManager.AppSettings["ida:ClientSecretWiise"] : ConfigurationManager.AppSettings["ida:ClientSecretBC"]; }
		/// <summary>
		/// Session-backed copy of the token profile, shared across requests of one session and
		/// separate from the per-instance _currentRestProfile. Without a session the getter yields
		/// null and the setter does nothing. With a session, the first read stores and returns an
		/// empty profile, so later reads are non-null.
		/// </summary>
		public static RestProfile CurrentRestProfile
		{
			get
			{
				if (HttpContext.Current.Session == null)
				{
					return null;
				}
				else
				{
					if (HttpContext.Current.Session["CurrentWiiseRestProfile"] == null) HttpContext.Current.Session["CurrentWiiseRestProfile"] = new RestProfile();
					return (RestProfile)HttpContext.Current.Session["CurrentWiiseRestProfile"];
				}
			}
			set
			{
				if (HttpContext.Current.Session != null)
				{
					HttpContext.Current.Session["CurrentWiiseRestProfile"] = value;
				}
			}
		}
		/// <summary>
		/// No OAuth client object is exposed here; token handling goes through RestSharp calls in
		/// the OAuth region instead.
		/// </summary>
		public Intuit.Ipp.OAuth2PlatformClient.OAuth2Client OAuthClient { get => null; }
		#endregion
		#region Convenience Methods
		/// <summary>
		/// Returns the same fixed date for every user; the argument is not read.
		/// </summary>
		public DateTime GetLockDate(OrganisationUser organisationUser)
		{
			return new DateTime(2000, 1, 1);
		}
		/// <summary>
		/// Looks up the organisation by the stored user's Id, so InitialiseUser must have run
		/// first. It returns the BC or the other tenant column according to _isBCConnect.
		/// </summary>
		private string GetTenantId()
		{
			Models.Organisation organisation = _db.Organisations.GetById(_organisationUser.Id);
			if (_isBCConnect)
			{
				return organisation.BCIntegrationTenantId;
			}
			else return organisation.WiiseIntegrationTenantId;
		}
		/// <summary>
		/// Lazy tenant id. Only a non-empty value is cached, so an organisation without a tenant id
		/// causes a database read on every access.
		/// </summary>
		private string TenantId
		{
			get
			{
				if (String.IsNullOrEmpty(_TenantId))
				{
					_TenantId = GetTenantId();
				}
				return _TenantId;
			}
			set
			{
				_TenantId = value;
			}
		}
		/// <summary>
		/// Customers and Vendors load the full remote list on first read. Add methods then append
		/// to or replace entries in the same list, so later lookups in this instance see newly
		/// created contacts.
		/// </summary>
		private List<StdConnectContact> Customers { get { if (_Customers == null) _Customers = FetchAllCustomers(); return _Customers; } set => _Customers = value; }
		private List<StdConnectContact> Vendors { get { if (_Vendors == null) _Vendors = FetchAllSuppliers(); return _Vendors; } set => _Vendors = value; }
		/// <summary>
		/// Invoices, Payments and Credits never call the API on their own. They stay empty until
		/// FetchInvoicesByDate, FetchPaymentsFromDate or FetchCreditsFromDate assign them, so
		/// lookups against them depend on that fetch having run.
		/// </summary>
		private List<StdConnectInvoice> Invoices { get { if (_Invoices == null) { _Invoices = new List<StdConnectInvoice>(); } return _Invoices; } set => _Invoices = value; }
		private List<StdConnectPayment> Payments { get { if (_Payments == null) { _Payments = new List<StdConnectPayment>(); } return _Payments; } set => _Payments = value; }
		private List<StdConnectCredit> Credits { get { if (_Credits == null) { _Credits = new List<StdConnectCredit>(); } return _Credits; } set => _Credits = value; }
		public List<PurchaseInvoice> Expenses { get { if (_Expenses == null) { _Expenses = new List<PurchaseInvoice>(); } return _Expenses; } set => _Expenses = value; }
		/// <summary>
		/// Items is filled from the "items" endpoint on first read. FindItemByName, AddBill and
		/// AddLineItems all read and update this one list.
		/// </summary>
		private List<Item> Items { get { if (_Items == null) { _Items = FetchWiiseObjects<Item>("items"); } return _Items; } set => _Items = value; }
		private List<StdConnectTerm> Terms { get { if (_Terms == null) _Terms = new List<StdConnectTerm>(); return _Terms; } set => _Terms = value; }
		public List<StdConnectTaxRate> TaxRates { get { if (_TaxRates == null) { _TaxRates = new List<StdConnectTaxRate>(); } return _TaxRates; } set => _TaxRates = value; }
		public List<TaxCode> TaxCodes { get { if (_TaxCodes == null) { _TaxCodes = FetchAllTaxAreasAndTaxGroups(); } return _TaxCodes; } set => _TaxCodes = value; }
		public List<StdConnectPaymentMethod> PaymentMethods { get { if (_PaymentMethods == null) { _PaymentMethods = FetchAllPaymentMethods(); } return _PaymentMethods; } set => _PaymentMethods = value; }
		/// <summary>
		/// On first load each display name gets its account number prefixed, e.g. Number "4000" and
		/// DisplayName "Sales" become "4000 - Sales". This happens once, so every account list
		/// built from Accounts shows and sorts by the prefixed name.
		/// </summary>
		public List<Account> Accounts { get { if (_Accounts == null) { _Accounts = FetchWiiseObjects<Account>("accounts"); foreach (Account account in _Accounts) { account.DisplayName = account.Number + " - " + account.DisplayName; } } return _Accounts; } set => _Accounts = value; }
		public List<CustomerPaymentJournal> CustomerPaymentJournals { get { if (_CustomerPaymentJournals == null) { _CustomerPaymentJournals = FetchWiiseObjects<CustomerPaymentJournal>("customerPaymentJournals"); } return _CustomerPaymentJournals; } set => _CustomerPaymentJournals = value; }
		#endregion
		#region Wiise Exchange Methods
		/// <summary>
		/// Every exchange helper builds a fresh WiiseJsonApi from the cached token profile and the
		/// tenant id. It then sets the path to "companies(&lt;RemoteCompanyIdentifier&gt;)/" plus
		/// the suffix, so suffix "items" targets that company's items collection.
		/// </summary>
		private TModel CreateWiiseObject<TModel>(TModel entity, string suffix) where TModel : EndpointModelBase
		{
			RestProfile restProfile = GetRestProfile(_organisationUser);
			WiiseJsonApi wiiseApi = new WiiseJsonApi(restProfile.OAuthAccessToken, _isBCConnect);
			wiiseApi.TenantId = TenantId;
			wiiseApi.PathAndQuery = "companies(" + restProfile.RemoteCompanyIdentifier + ")/" + suffix;
			return wiiseApi.Create<TModel>(entity);
		}
		/// <summary>
		/// Returns the whole collection from one Get call. Callers put OData options such as
		/// $filter straight into the suffix.
		/// </summary>
		private List<TModel> FetchWiiseObjects<TModel>(string suffix) where TModel : EndpointModelBase
		{
			RestProfile restProfile = GetRestProfile(_organisationUser);
			WiiseJsonApi wiiseApi = new WiiseJsonApi(restProfile.OAuthAccessToken, _isBCConnect);
			wiiseApi.TenantId = TenantId;
			wiiseApi.PathAndQuery = "companies(" + restProfile.RemoteCompanyIdentifier + ")/" + suffix;
			return wiiseApi.Get<TModel>();
		}
		/// <summary>
		/// Suffix names a single entity, e.g. "purchaseInvoices(&lt;id&gt;)", optionally with
		/// $expand; the result is one object rather than a list.
		/// </summary>
		private TModel FetchWiiseObjectById<TModel>(string suffix) where TModel : EndpointModelBase
		{
			RestProfile restProfile = GetRestProfile(_organisationUser);
			WiiseJsonApi wiiseApi = new WiiseJsonApi(restProfile.OAuthAccessToken, _isBCConnect);
			wiiseApi.TenantId = TenantId;
			wiiseApi.PathAndQuery = "companies(" + restProfile.RemoteCompanyIdentifier + ")/" + suffix;
			return wiiseApi.GetById<TModel>();
		}
		/// <summary>
		/// Returns the raw Response so paging code can read both Value, the rows of this page, and
		/// OdataCount.
		/// </summary>
		private Response<TModel> FetchWiiseResponse<TModel>(string suffix) where TModel : EndpointModelBase
		{
			RestProfile restProfile = GetRestProfile(_organisationUser);
			WiiseJsonApi wiiseApi = new WiiseJsonApi(restProfile.OAuthAccessToken, _isBCConnect);
			wiiseApi.TenantId = TenantId;
			wiiseApi.PathAndQuery = "companies(" + restProfile.RemoteCompanyIdentifier + ")/" + suffix;
			return wiiseApi.GetResponse<TModel>();
		}
		/// <summary>
		/// The OData etag is passed along with the entity; callers take it from the entity's own
		/// OdataEtag, which mapping copies from the StdConnect SyncToken.
		/// </summary>
		private TModel UpdateWiiseObject<TModel>(TModel entity, string suffix, string odataEtag) where TModel : EndpointModelBase
		{
			RestProfile restProfile = GetRestProfile(_organisationUser);
			WiiseJsonApi wiiseApi = new WiiseJsonApi(restProfile.OAuthAccessToken, _isBCConnect);
			wiiseApi.TenantId = TenantId;
			wiiseApi.PathAndQuery = "companies(" + restProfile.RemoteCompanyIdentifier + ")/" + suffix;
			return wiiseApi.Update<TModel>(entity, odataEtag);
		}
		/// <summary>
		/// Used to remove a freshly created invoice, bill or credit header when one of its lines
		/// fails, before the exception is rethrown.
		/// </summary>
		private TModel DeleteWiiseObject<TModel>(string suffix, string odataEtag) where TModel : EndpointModelBase
		{
			// Deletes prefer the session profile and fall back to the stored one when there is no
			// session or the session profile holds no token.
			RestProfile restProfile = CurrentRestProfile;
			if (restProfile == null || String.IsNullOrEmpty(restProfile.OAuthAccessToken))
			{
				restProfile = GetRestProfile(_organisationUser);
			}
			WiiseJsonApi wiiseApi = new WiiseJsonApi(restProfile.OAuthAccessToken, _isBCConnect);
			wiiseApi.TenantId = TenantId;
			wiiseApi.PathAndQuery = "companies(" + restProfile.RemoteCompanyIdentifier + ")/" + suffix;
			return wiiseApi.Delete<TModel>(odataEtag);
		}
		/// <summary>
		/// Appends the bound action path "/Microsoft.NAV.post" to the entity suffix, so the call
		/// targets the post action on that document rather than the document itself.
		/// </summary>
		private TModel FinaliseWiiseObject<TModel>(string suffix) where TModel : EndpointModelBase
		{
			RestProfile restProfile = GetRestProfile(_organisationUser);
			WiiseJsonApi wiiseApi = new WiiseJsonApi(restProfile.OAuthAccessToken, _isBCConnect);
			wiiseApi.TenantId = TenantId;
			wiiseApi.PathAndQuery = "companies(" + restProfile.RemoteCompanyIdentifier + ")/" + suffix + "/Microsoft.NAV.post";
			return wiiseApi.Finalise<TModel>();
		}
		#endregion
		#region IQBOConnectProvider
		#region Resource Management
		/// <summary>
		/// Serialises the whole profile to JSON and upserts it under user Id, username and provider
		/// id (5 or 6). It then sets both the instance cache and the session copy, so later reads
		/// in this request and session skip the database.
		/// </summary>
		public void SaveRestProfile(OrganisationUser organisationUser, RestProfile restProfile)
		{
			string serialisedProfile = JsonConvert.SerializeObject(restProfile);
			long remoteProviderId = GetRemoteProviderId();
			_db.ConnectSessionDetails.AddOrUpdate(organisationUser.Id, organisationUser.Username, remoteProviderId, serialisedProfile);
			_db.SaveChanges();
			_currentRestProfile = restProfile;
			CurrentRestProfile = restProfile;
		}
		/// <summary>
		/// Reads the stored JSON for this user and mode. A missing row yields a new empty profile
		/// rather than null, so callers can read fields without null checks. Only the found case is
		/// logged with whether a token is present.
		/// </summary>
		private RestProfile RestoreRestProfile(OrganisationUser organisationUser)
		{
			long remoteProviderId = GetRemoteProviderId();
			ConnectSessionDetails connectSessionDetails = _db.ConnectSessionDetails.Get(organisationUser.Id, organisationUser.Username, remoteProviderId);
			if (connectSessionDetails != null)
			{
				_currentRestProfile = JsonConvert.DeserializeObject<RestProfile>(connectSessionDetails.SessionDetails);
				TraceLogger.LogTrace(_provider + "-" + organisationUser?.Username + " -> WiiseProvider.RestoreRestProfile -> OAuthAccessToken present:" + !String.IsNullOrEmpty(_currentRestProfile?.OAuthAccessToken));
				return _currentRestProfile;
			}
			else
			{
				TraceLogger.LogTrace(_provider + "-" + organisationUser?.Username + " -> WiiseProvider.RestoreRestProfile -> Returning empty RestProfile");
				return new RestProfile();
			}
		}
		/// <summary>
		/// Loads once per instance. An empty profile returned for a missing row is cached too, so a
		/// row saved later by another instance is not seen here until the cache is cleared.
		/// </summary>
		public RestProfile GetRestProfile(OrganisationUser organisationUser)
		{
			if (_currentRestProfile == null)
			{
				_currentRestProfile = RestoreRestProfile(organisationUser);
			}
			return _currentRestProfile;
		}
		/// <summary>
		/// Removes only the stored row; the instance cache and the session copy are left as they
		/// are.
		/// </summary>
		public void DeleteRestProfile(OrganisationUser organisationUser)
		{
			long remoteProviderId = GetRemoteProviderId();
			_db.ConnectSessionDetails.Delete(organisationUser.Id, organisationUser.Username, remoteProviderId);
			_db.SaveChanges();
		}
		public bool ResetConnection()
		{
			return true;
		}
		#endregion
		#region Connection
		public void ConnectAndCreateRestProfile(OrganisationUser organisationUser, string remoteCompanyName, Guid ConnectionGuid)
		{
			throw new NotImplementedException("Not implemented for QBO");
		}
		/// <summary>
		/// Checks the session copy only, and treats a profile with a received company name as
		/// connected.
		/// </summary>
		public bool GetQboConnectionStatus()
		{
			return CurrentRestProfile.ReceivedCompanyName != null;
		}
		/// <summary>
		/// Refreshes only when a token exists, its expiry is in the past and the expiry was
		/// actually set, since DateTime.MinValue counts as unknown. For example, ExpiresAtUtc five
		/// minutes ago with a refresh token present triggers RefreshAccessToken. The result
		/// reflects whichever profile that returns.
		/// </summary>
		public bool GetQboConnectionStatus(OrganisationUser organisationUser)
		{
			RestProfile restProfile = GetRestProfile(organisationUser);
			if (restProfile.OAuthAccessToken != null &&
				restProfile.ExpiresAtUtc < DateTime.UtcNow && restProfile.ExpiresAtUtc != DateTime.MinValue)
			{
				// -- Token has expired - refresh token
				if (!String.IsNullOrEmpty(restProfile.RefreshToken))
				{
					restProfile = RefreshAccessToken(organisationUser);
				}
			}
			return restProfile.OAuthAccessToken != null;
		}
		public RestProfile GetQboConnectionProfile()
		{
			return CurrentRestProfile;
		}
		public RestProfile GetQboConnectionProfile(OrganisationUser organisationUser)
		{
			return GetRestProfile(organisationUser);
		}
		/// <summary>
		/// Clears only the session copy; the stored row and this instance's cache remain.
		/// </summary>
		public void Disconnect()
		{
			CurrentRestProfile = null;
		}
		/// <summary>
		/// Removes the stored row and clears the instance cache. The session copy set by
		/// SaveRestProfile is not touched.
		/// </summary>
		public void Disconnect(OrganisationUser organisationUser)
		{
			RestProfile restProfile = GetRestProfile(organisationUser);
			DeleteRestProfile(organisationUser);
			_currentRestProfile = null;
		}
		/// <summary>
		/// Lists companies with the path "companies" and no company prefix, because it runs before
		/// a company is chosen. GetAccessTokenUsingCode uses it to fill the company list.
		/// </summary>
		private List<Company> GetCompanies(OrganisationUser organisationUser)
		{
			List<Company> model = new List<Company>();
			RestProfile restProfile = GetRestProfile(organisationUser);
			WiiseJsonApi wiiseApi = new WiiseJsonApi(restProfile.OAuthAccessToken, _isBCConnect);
			wiiseApi.TenantId = TenantId;
			wiiseApi.PathAndQuery = $"companies";
			List<Company> companies = wiiseApi.Get<Company>();
			model = companies.ToList();
			return model;
		}
		#endregion
		/* !!  must be in this order - Items,Accounts,Customers,Vendors, Payment Methods, Tax Areas and Tax Groups, Invoices, Credit, Payments !! */
		#region Fetch All
		public List<StdConnectItem> FetchAllItems()
		{
			List<StdConnectItem> connectItems = new List<StdConnectItem>();
			List<Item> items = FetchWiiseObjects<Item>("items");
			foreach (Item item in items)
			{
				StdConnectItem connectItem = ItemToStdConnectItem(item);
				connectItems.Add(connectItem);
			}
			return connectItems;
		}
		/// <summary>
		/// The item's OData etag becomes SyncToken, so a later update can send it back through
		/// StdConnectItemToItem.
		/// </summary>
		private StdConnectItem ItemToStdConnectItem(Item item)
		{
			StdConnectItem stdConnectItem = new StdConnectItem();
			stdConnectItem.Id = item.Id;
			stdConnectItem.Name = item.DisplayName;
			stdConnectItem.SyncToken = item.OdataEtag;
			return stdConnectItem;
		}
		private Item StdConnectItemToItem(StdConnectItem item)
		{
			Item model = new Item();
			model.Id = item.Id;
			model.DisplayName = item.Name;
			model.OdataEtag = item.SyncToken;
			return model;
		}
		/// <summary>
		/// Maps each payment method's Id to QboId; customer records keep this Id as
		/// PaymentMethodId, which is how payments find their method.
		/// </summary>
		public List<StdConnectPaymentMethod> FetchAllPaymentMethods()
		{
			var paymentMethods = FetchWiiseObjects<PaymentMethod>("paymentMethods");
			return paymentMethods.Select(x => new StdConnectPaymentMethod
			{
				QboId = x.Id,
				Code = x.Code,
				Name = x.DisplayName
			}).ToList();
		}
		/// <summary>
		/// Tax areas and tax groups are fetched independently, and a failure in either is logged
		/// and collected instead of stopping the other. For example, if areas fail and three groups
		/// load, the three groups are returned. It throws, with both messages, only when the
		/// combined list is empty.
		/// </summary>
		public List<TaxCode> FetchAllTaxAreasAndTaxGroups()
		{
			List<TaxCode> taxCodes = new List<TaxCode>();
			List<TaxCode> taxGroups = new List<TaxCode>();
			string errorMessage = "";
			try
			{
				taxCodes = FetchWiiseObjects<TaxCode>("taxAreas");
				foreach (TaxCode taxArea in taxCodes)
				{
					// Labels keep areas and groups apart in one list: Code "X1" and name
					// "Standard" become "Tax area - (X1) Standard".
					taxArea.DisplayName = "Tax area - ("+ taxArea.Code + ") " + taxArea.DisplayName;
				}
			}
			catch (Exception e)
			{
				TraceLogger.LogError("Could not fetch " + this._provider + " Tax Areas. " + e.Message);
				errorMessage += e.Message + "\n";
			}
			try
			{
				taxGroups = FetchWiiseObjects<TaxCode>("taxGroups");
				foreach (TaxCode taxGroup in taxGroups)
				{
					taxGroup.DisplayName = "Tax group - (" + taxGroup.Code + ") " + taxGroup.DisplayName;
				}
			}
			catch (Exception e)
			{
				TraceLogger.LogError("Could not fetch " + this._provider + " Tax Codes. " + e.Message);
				errorMessage += e.Message + "\n";
			}
			var taxCodesList = taxCodes.Union(taxGroups).ToList();
			if (taxCodesList.Count == 0)
			{
				throw new Exception("Tax codes not found in " + this._provider + ". " + errorMessage);
			}
			return taxCodesList;
		}
		public List<StdConnectTerm> FetchAllTerms()
		{
			return new List<StdConnectTerm>();
		}
		/// <summary>
		/// Returns the TaxRates list; nothing in this class loads it, so it holds only what a
		/// caller assigned.
		/// </summary>
		public List<StdConnectTaxRate> FetchAllTaxRates()
		{
			return TaxRates;
		}
		/// <summary>
		/// Areas and groups carry no separate rate ids here, so each code lists its own Id as both
		/// its sales and its purchase tax rate.
		/// </summary>
		public List<StdConnectTaxCode> FetchAllTaxCodes()
		{
			List<StdConnectTaxCode> model = new List<StdConnectTaxCode>();
			foreach (TaxCode taxCode in TaxCodes)
			{
				StdConnectTaxCode stdConnectTaxCode = new StdConnectTaxCode()
				{
					QboId = taxCode.Id,
					Code = taxCode.Code,
					Name = taxCode.DisplayName,
					Description = string.Empty,
					SalesTaxRateIds = new List<string>() { taxCode.Id },
					PurchaseTaxRateIds = new List<string>() { taxCode.Id }
				};
				model.Add(stdConnectTaxCode);
			}
			return model;
		}
		#region FetchCustomers
		/// <summary>
		/// Fresh API call each time; the Customers property calls this only for its first load.
		/// </summary>
		public List<StdConnectContact> FetchAllCustomers()
		{
			List<Customer> customers = FetchWiiseObjects<Customer>("customers");
			return CustomerToStdConnectContact(customers);
		}
		/// <summary>
		/// The customer Number fills both SynergyUniqueId and ProviderContactUniqueId. Payment
		/// lookups match invoices on the former, while credit and invoice contact resolution use
		/// the latter. PaymentMethodId is stored as text to compare with
		/// StdConnectPaymentMethod.QboId.
		/// </summary>
		private List<StdConnectContact> CustomerToStdConnectContact(List<Customer> customers)
		{
			List<StdConnectContact> stdConnectContacts = new List<StdConnectContact>();
			foreach (Customer customer in customers)
			{
				StdConnectContact stdConnectContact = new StdConnectContact()
				{
					QboId = customer.Id,
					DisplayName = customer.DisplayName,
					SynergyUniqueId = customer.Number,
					ProviderContactUniqueId = customer.Number,
					Email = customer.Email,
					Phone = customer.PhoneNumber,
					SyncToken = customer.OdataEtag,
					PaymentMethodId = customer.PaymentMethodId.ToString()
				};
				stdConnectContact.BillAddr = new StdConnectPhysicalAddress()
				{
					AddressLine1 = customer.AddressLine1,
					AddressLine2 = customer.AddressLine2,
					City = customer.City,
					CountrySubDivisionCode = customer.State,
					Countrycode = customer.Country,
					PostalCode = customer.PostalCode
				};
				stdConnectContacts.Add(stdConnectContact);
			}
			return stdConnectContacts;
		}
		#endregion
		#region FetchSuppliers
		public List<StdConnectContact> FetchAllSuppliers()
		{
			List<Vendor> vendors = FetchWiiseObjects<Vendor>("vendors");
			return VendorsToStdConnectContacts(vendors);
		}
		/// <summary>
		/// Unlike the customer mapping, only SynergyUniqueId receives the vendor Number. AddBill
		/// matches suppliers on that field.
		/// </summary>
		private StdConnectContact VendorToStdConnectContact(Vendor vendor)
		{
			StdConnectContact model = new StdConnectContact();
			model.QboId = vendor.Id;
			model.DisplayName = vendor.DisplayName;
			model.SynergyUniqueId = vendor.Number;
			model.Email = vendor.Email;
			model.Phone = vendor.PhoneNumber;
			model.BillAddr = new StdConnectPhysicalAddress()
			{
				AddressLine1 = vendor.AddressLine1,
				AddressLine2 = vendor.AddressLine2,
				City = vendor.City,
				CountrySubDivisionCode = vendor.State,
				Countrycode = vendor.Country,
				PostalCode = vendor.PostalCode
			};
			model.SyncToken = vendor.OdataEtag;
			return model;
		}
		private List<StdConnectContact> VendorsToStdConnectContacts(List<Vendor> vendors)
		{
			List<StdConnectContact> connectContacts = new List<StdConnectContact>();
			foreach (Vendor vendor in vendors)
			{
				connectContacts.Add(VendorToStdConnectContact(vendor));
			}
			return connectContacts;
		}
		#endregion
		/// <summary>
		/// Returns every account, not only one category, ordered by the number-prefixed name set in
		/// Accounts.
		/// </summary>
		public List<StdConnectAccount> FetchAllAccounts()
		{
			return Accounts.Select(x => new StdConnectAccount()
			{
				QboId = x.Id,
				AccountCode = x.Number,
				AccountName = x.DisplayName
			}).OrderBy(a => a.AccountName).ToList();
		}
		/// <summary>
		/// Returns the remote id of the first bank account by prefixed name, or null when the
		/// company has none.
		/// </summary>
		public string GetPaymentAccount()
		{
			return FetchAllPaymentAccounts().Where(account => account.AccountType == QboAccountTypeEnum.Bank).OrderBy(a => a.AccountName)
				.FirstOrDefault()?.QboId;
		}
		/// <summary>
		/// The Where keeps categories equal to "Bank" under case-sensitive string equality, while
		/// the later Enum.Parse ignores case. So only rows that pass the exact match are parsed.
		/// AccountCode is not filled in this list.
		/// </summary>
		public List<StdConnectAccount> FetchAllPaymentAccounts()
		{
			string[] accType = { QboAccountTypeEnum.Bank.ToString() } ;
			return Accounts.Where(a => accType.Contains(a.Category)).Select(x => new StdConnectAccount()
			{
				QboId = x.Id,
				AccountName = x.DisplayName,
				AccountType = (QboAccountTypeEnum)Enum.Parse(typeof(QboAccountTypeEnum), x.Category, true)
			}).OrderBy(a => a.AccountName).ToList();
		}
		/// <summary>
		/// Filters on the enum name "Income" and keeps AccountCode, so callers can show or map by
		/// account number as well as remote id.
		/// </summary>
		public List<StdConnectAccount> FetchAllRevenueAccounts()
		{
			var accType = new[] { QboAccountTypeEnum.Income };
			List<string> accTypes = accType.Select(o => o.ToString()).ToList();
			// Wiise "category" field uses same enums as Synergy. They all derive from US GAAP/GPA specification.
			return Accounts.Where(a => accTypes.Contains(a.Category))
				// Remap for providers accounts so subscriber can do pricing mapping
				.Select(x => new StdConnectAccount
				{
					QboId = x.Id,
					AccountCode = x.Number,
					AccountName = x.DisplayName,
					AccountType = (QboAccountTypeEnum)Enum.Parse(typeof(QboAccountTypeEnum), x.Category, true),
				}).OrderBy(a => a.AccountName)
				// Convert to StdConnectAccount
				.ToList();
		}
		/// <summary>
		/// Same filter on "Expense", but without AccountCode, so only id, name and type are
		/// available to callers.
		/// </summary>
		public List<StdConnectAccount> FetchAllExpenseAccounts()
		{
			var accType = new[] { QboAccountTypeEnum.Expense};
			List<string> accTypes = accType.Select(o => o.ToString()).ToList();
			// Wiise "category" field uses same enums as Synergy. They all derive from US GAAP/GPA specification.
			return Accounts.Where(a => accTypes.Contains(a.Category))
				// Remap for providers accounts so subscriber can do pricing mapping
				.Select(x => new StdConnectAccount
				{
					QboId = x.Id,
					AccountName = x.DisplayName,
					AccountType = (QboAccountTypeEnum)Enum.Parse(typeof(QboAccountTypeEnum), x.Category, true),
				}).OrderBy(a => a.AccountName)
				// Convert to StdConnectAccount
				.ToList();
		}
		public List<StdConnectClass> FetchAllCategories()
		{
			return new List<StdConnectClass>();
		}
		/// <summary>
		/// Copies each cached journal into a new object sorted by display name, so changes callers
		/// make to the result do not alter the cached list.
		/// </summary>
		public List<CustomerPaymentJournal> FetchAllCustomerPaymentJournals()
		{
			return CustomerPaymentJournals.Select(x => new CustomerPaymentJournal()
			{
				Id = x.Id,
				Code = x.Code,
				DisplayName = x.DisplayName
			}).OrderBy(a => a.DisplayName).ToList();
		}
		#endregion
		#region Core Fetch Methods
		public List<StdConnectContact> FindContactsByDisplayName(string name)
		{
			string whereString = "WHERE DisplayName like '%" + name + "%'";
			string queryString = "SELECT * FROM Customer ";
			return FindContacts(queryString, whereString);
		}
		private List<StdConnectContact> FindContacts(string queryString, string whereString)
		{
			return new List<StdConnectContact>();
		}
		public List<StdConnectContact> FindVendorsByDisplayName(string name)
		{
			string whereString = "WHERE DisplayName like '%" + name + "%'";
			string queryString = "SELECT * FROM Vendor " + whereString;
			return FindVendors(queryString, whereString);
		}
		private List<StdConnectContact> FindVendors(string queryString, string whereString)
		{
			return new List<StdConnectContact>();
		}
		/// <summary>
		/// Looks only in the Invoices cache, so it returns null unless a date-range invoice fetch
		/// has run in this instance.
		/// </summary>
		private StdConnectInvoice FetchInvoiceById(string id)
		{
			return Invoices.Where(i => i.QboId == id).FirstOrDefault();
		}
		/// <summary>
		/// With a non-empty cache the result comes only from the cache and is null on a miss. With
		/// an empty cache the API is queried, and single quotes are doubled for OData, so "A'1"
		/// becomes "A''1". If that query finds nothing, the initial empty StdConnectInvoice is
		/// returned rather than null.
		/// </summary>
		private StdConnectInvoice FetchInvoiceByNumber(string number)
		{
			StdConnectInvoice model = new StdConnectInvoice();
			if(Invoices != null && Invoices.Count > 0)
			{ 
				model = Invoices.Where(i => i.DocNumber == number).FirstOrDefault();
			}else
			{
				string suffix = "salesInvoices?$filter=number eq '" + number?.Replace("'", "''") + "'";
				List<SalesInvoice> sInvoices = FetchWiiseObjects<SalesInvoice>(suffix);
				if (sInvoices != null && sInvoices.Count > 0)
				{
					model = InvoiceToStdConnectInvoice(sInvoices.FirstOrDefault());
				}
			}
			return model;
		}
		#region FetchInvoices
		public List<StdConnectInvoice> FetchInvoicesFromDate(DateTime dateFrom)
		{
			return FetchInvoicesByDate(dateFrom);
		}
		public List<StdConnectInvoice> FetchInvoicesFromDateRange(DateTime dateFrom, DateTime dateTo)
		{
			return FetchInvoicesByDate(dateFrom, dateTo);
		}
		#endregion
		#region FetchCredits
		/// <summary>
		/// Two passes over the remote credits. The count pass reads only number and date in pages
		/// of 5000 and stops at the first short page. For example, 12000 credits read 5000, 5000
		/// and 2000 rows at skips 0, 5000 and 10000, giving 12000.
		/// </summary>
		public List<StdConnectCredit> FetchCreditsFromDate(DateTime dateFrom)
		{
			List<SalesCreditMemo> allCredits = new List<SalesCreditMemo>();
			List<StdConnectCredit> model = new List<StdConnectCredit>();
			QBOConnectRetry qBOConnectRetry = new QBOConnectRetry(_organisationUser.Id);
			qBOConnectRetry.UpdateTableCount("Get credits count from date range", () =>
			{
				var totalCount = 0;
				Response<SalesCreditMemo> response = new Response<SalesCreditMemo>();
				int offset = 0; // Needs to be defined outside do-loop as it needs to be accessed after loop exits
				var skipCount = 0;
				do
				{
					var suffix = string.Format("salesCreditMemos?$select=number,creditMemoDate&$filter=creditMemoDate ge {0}&$count=true&$skip={1}",
							dateFrom.ToString("yyyy-MM-dd"), skipCount);
					response = FetchWiiseResponse<SalesCreditMemo>(suffix);
					totalCount += response.Value.Count;
					offset += 1;
					skipCount = 5000 * offset;
				}
				while (response.Value.Count >= 5000);
				return totalCount;
			});
			// The retry helper passes a 1-based page number, and each page is 1000 rows, so page 3
			// skips 2000. Each page appends to allCredits and returns the server's total count.
			qBOConnectRetry.QueryAllData("Get all credits from date range", (page) =>
			{
				List<SalesCreditMemo > list = new List<SalesCreditMemo>();
				int skipCount = (page - 1) * 1000;
				var suffix = string.Format("salesCreditMemos?$filter=creditMemoDate ge {0}&$top={1}&$count=true&$skip={2}",
					dateFrom.ToString("yyyy-MM-dd"), 1000, skipCount);
				Response<SalesCreditMemo> response = FetchWiiseResponse<SalesCreditMemo>(suffix);
				allCredits.AddRange(response.Value);
				return response.OdataCount;
			});
			foreach (SalesCreditMemo credit in allCredits)
			{
				model.Add(CreditToStdConnectCredit(credit));
			}
			// Fetch posted credits
			string filterODATA = "?$filter=postingDate ge " + dateFrom.ToString("yyyy-MM-dd") + " and documentType eq 'Credit Memo'";
			// Posted credits appear as ledger entries of document type 'Credit Memo' from the
			// start date on; their document number is then matched back to the drafts fetched
			// above.
			List<GeneralLedgerEntry> generalLedgerEntries = FetchWiiseObjects<GeneralLedgerEntry>("generalLedgerEntries" + filterODATA);
			if (generalLedgerEntries.Any())
			{
				List<string> newCreditNumbers = generalLedgerEntries.Select(inv => inv.DocumentNumber).Distinct().ToList();
				var createdCredits = allCredits.Where(inv => newCreditNumbers.Contains(inv.Number)).ToList();
				foreach (var item in createdCredits)
				{
					// A draft counts as posted only when exactly one entry has the same number, a
					// description starting "Credit Memo " and a credit amount equal to the draft's
					// tax-inclusive total. No match or several matches skip it, and several also
					// leave a trace.
					List<GeneralLedgerEntry> creditNoteEntriesCorrect = generalLedgerEntries.Where(inv => inv.DocumentNumber == item.Number
					&& inv.Description.StartsWith("Credit Memo ") && inv.CreditAmount == item.TotalAmountIncludingTax).ToList();
					bool anyMatches = creditNoteEntriesCorrect.Any();
					if (!anyMatches)
					{
						continue;
					}
					else if (creditNoteEntriesCorrect.Count > 1)
					{
						TraceLogger.LogTrace(_provider + "-" + _organisationUser.Username + " -> FetchCreditsByDate() -> Found more than one matching posted credit");
						continue;
					}
					GeneralLedgerEntry generalLedgerEntry = creditNoteEntriesCorrect.First();
					// The last word of the entry description is taken as the credit number, e.g.
					// "Credit Memo 1005" gives "1005". The draft is added again under that number
					// unless a credit with that DocNumber is already in the result.
					string originalCreditNumber = generalLedgerEntry.Description.Split(' ').Last();
					// Duplicate check
					if (model.Any(inv => inv.DocNumber == originalCreditNumber))
					{
						continue;
					}
					item.Number = originalCreditNumber;
					model.Add(CreditToStdConnectCredit(item));
				}
			}

			// The result replaces the Credits cache, which AddCredits appends to later.
			Credits = model;
			return model;
		}
		#endregion
		/// <summary>
		/// Posted payments come from ledger entries of type 'Payment'. When a journal id is given,
		/// that journal's unposted lines are converted into entry-shaped objects and appended, so
		/// both kinds go through one mapping loop. Invoice links come from the Invoices cache, so
		/// invoices must be fetched first.
		/// </summary>
		public List<StdConnectPayment> FetchPaymentsFromDate(DateTime dateFrom, List<StdConnectCredit> credits, string cusPaymentJournalId)
		{
			// Fetch posted payments
			string filterODATA = "?$filter=postingDate ge " + dateFrom.ToString("yyyy-MM-dd") + " and documentType eq 'Payment'";
			List<GeneralLedgerEntry> generalLedgerEntries = FetchWiiseObjects<GeneralLedgerEntry>("generalLedgerEntries" + filterODATA);
			if (!string.IsNullOrEmpty(cusPaymentJournalId))
			{
				// Fetch unposted payments
				string suffix = "customerPaymentJournals(" + cusPaymentJournalId + ")/customerPayments";
				List<CustomerPayment> customerPayments = FetchWiiseObjects<CustomerPayment>(suffix);
				foreach (CustomerPayment customerPayment in customerPayments)
				{
					GeneralLedgerEntry unpostedPayment = new GeneralLedgerEntry()
					{
						DocumentNumber = customerPayment.DocumentNumber,
						Number = customerPayment.LineNumber,
						PostingDate = customerPayment.PostingDate,
						DebitAmount = Math.Abs(customerPayment.Amount), // Wiise always stores as a negative value
						Description = customerPayment.Description
					};
					generalLedgerEntries.Add(unpostedPayment);
				}
			}
			List<StdConnectPayment> model = new List<StdConnectPayment>();
			foreach (GeneralLedgerEntry payment in generalLedgerEntries)
			{
				// Links a payment to an invoice when the entry's document number equals the cached
				// invoice number. The invoice's customer number then finds the customer by
				// SynergyUniqueId, and the customer's PaymentMethodId finds the method.
				StdConnectInvoice invoice = Invoices.Find(x => x.InvoiceNumber == payment.DocumentNumber); // From Wiise API
				// The method stays an empty object when no invoice or customer matches, but
				// becomes null when a customer matches and no payment method has that id.
				StdConnectPaymentMethod paymnetMethod = new StdConnectPaymentMethod();
				if(invoice != null)
				{
					// From Wiise API
					StdConnectContact customer = Customers.Find(c => c.SynergyUniqueId == invoice.QboCustId);
					if(customer != null)
					{
						paymnetMethod = PaymentMethods.Find(p => p.QboId == customer.PaymentMethodId);
					}
				}
				// Unposted lines set no entry Id, so their QboId is whatever GeneralLedgerEntry
				// defaults to. DocNumber is the ledger entry number or the journal line number as
				// text.
				StdConnectPayment stdConnectPayment = new StdConnectPayment()
				{
					QboId = payment.Id,
					DocNumber = payment.Number.ToString(),
					TxnDate = payment.PostingDate,
					TotalAmt = payment.DebitAmount, // Method returns positive values
					InvoiceNumber = payment.DocumentNumber,
					Source = _provider,
					AccountId = payment.AccountId,
					PaymentMethod = paymnetMethod,
					Note = payment.Description
				};
				// Only payments matched to a cached invoice get a line item, and that line carries
				// the invoice's remote id as its link.
				if(invoice != null)
				{
					stdConnectPayment.LineItems = new List<QboPaymentLineItem>
					{
						new QboPaymentLineItem()
						{
							LinkedInvoiceIds = new List<string> { invoice.QboId }
						}
					};
				}
				model.Add(stdConnectPayment);
			}
			Payments = model;
			return model;
		}
		/// <summary>
		/// Collects payment ledger entries 1000 per page, dropping those before dateFrom after each
		/// page arrives. It then gathers the sales invoices whose numbers those entries reference.
		/// Each entry is mapped through PaymentToStdConnectPayments, and the result replaces the
		/// Payments cache.
		/// </summary>
		private List<StdConnectPayment> FindPayments(DateTime dateFrom, QBOConnectRetry qboConnectRetry, List<StdConnectCredit> credits)
		{
			List<StdConnectPayment> model = new List<StdConnectPayment>();
			List<GeneralLedgerEntry> lPayments = new List<GeneralLedgerEntry>();
			List<string> docNumbers = new List<string>();
			qboConnectRetry.QueryAllData("Get all payments from date range", (page) =>
			{
				List<GeneralLedgerEntry> list = new List<GeneralLedgerEntry>();
				int skipCount = (page - 1) * 1000;
				var suffix = string.Format("generalLedgerEntries?$select&filter=documentType eq 'Payment'&$top={0}&$skip={1}",
					1000, skipCount);
				List<GeneralLedgerEntry> generalLedgerEntries = FetchWiiseObjects<GeneralLedgerEntry>(suffix);
				// Filter after retrieving
				list = generalLedgerEntries.Where(o => o.PostingDate.Date >= dateFrom.Date).ToList();
				lPayments.AddRange(list);
				return list.Count;
			});
			// Get Associated Invoices
			docNumbers = lPayments.Select(o => o.DocumentNumber).Distinct().ToList();
			List<SalesInvoice> saleInvoices = new List<SalesInvoice>();
			if (docNumbers != null && docNumbers.Count() > 0)
			{
				if (docNumbers.Count() > 1000)
				{
					throw new Exception("WiiseProcessingException: Wiise cannot fetch more than 1000 items in a single response. Please bring the 'Export from date' closer and try again.");
				}
				qboConnectRetry = new QBOConnectRetry(_organisationUser.Id);
				// The count pass scans every sales invoice 5000 at a time, reading only numbers,
				// and counts those whose number is among the payment document numbers.
				qboConnectRetry.UpdateTableCount("Get invoices count from invoice numbers", () =>
				{
					List<SalesInvoice> allinvoices = new List<SalesInvoice>();
					var total_count = 0;
					Response<SalesInvoice> response = new Response<SalesInvoice>();
					int offset = 0; // Needs to be defined outside do-loop as it needs to be accessed after loop exits
					var skipCount = 0;
					do
					{
						var suffix = string.Format("salesInvoices?$select=number&$count=true&$skip={0}", skipCount);
						response = FetchWiiseResponse<SalesInvoice>(suffix);
						allinvoices.AddRange(response.Value.Where(o => docNumbers.Contains(o.Number)));
						offset += 1;
						skipCount = 5000 * offset;
					}
					while (response.Value.Count >= 5000);
					return allinvoices.Count();
				});
				// For every invoice matched on a page, its lines are fetched with one extra
				// request each so the payment method can be derived from them.
				qboConnectRetry.QueryAllData("Get all invoices from date range", (page) =>
				{
					List<SalesInvoice> list = new List<SalesInvoice>();
					int skipCount = (page - 1) * 1000;
					var suffix = string.Format("salesInvoices?$select&$top={0}&$skip={1}",
						1000, skipCount);
					saleInvoices = FetchWiiseObjects<SalesInvoice>(suffix);
					// Filter after retrieving
					list = saleInvoices.Where(o => docNumbers.Contains(o.Number)).ToList();
					// Invoice lines required for determining Payment Method
					list.ForEach(o => o.SalesInvoiceLines = FindInvoiceLinesByInvoice(o.Id));
					saleInvoices.AddRange(list);
					return list.Count;
				});
			}
			// Process Payments
			foreach (GeneralLedgerEntry payment in lPayments)
			{
				model.AddRange(PaymentToStdConnectPayments(payment, saleInvoices, credits));
			}
			Payments = model;
			return model;
		}
		#region FetchBills
		public List<StdConnectBill> FetchBillsFromDate(DateTime DateFrom)
		{
			return new List<StdConnectBill>();
		}
		#endregion
		#region AddBills
		/// <summary>
		/// The first pass resolves each bill's supplier by SynergyUniqueId and sets QboVendorId to
		/// that number. It also gives each line item the remote id of the cached item with the same
		/// display name. Items with no match keep their existing Id.
		/// </summary>
		public List<StdConnectBill> AddBill(List<StdConnectBill> ItemsToAdd)
		{	
			List<PurchaseInvoice> purchaseInvoices = new List<PurchaseInvoice>();
			List<StdConnectBill> model = new List<StdConnectBill>();
			foreach (StdConnectBill bill in ItemsToAdd)
			{
				StdConnectContact Vendor = Vendors.Find(o => o.SynergyUniqueId == bill.Supplier.SynergyUniqueId);
				if (Vendor != null)
					bill.QboVendorId = Vendor.SynergyUniqueId;
				// Look-up Lines by name
				foreach (QboBillLine billline in bill.BillLines.Where(a => a.LineItem != null))
				{
					Item item = FindItemByName(billline.LineItem.Name);
					if (item != null) billline.LineItem.Id = item.Id;
				}
			}
			foreach (StdConnectBill bill in ItemsToAdd)
			{
				PurchaseInvoice purchaseInvoice = StdConnectBillToWiisePurchaseInvoice(bill);
				try
				{
					// The header is created without lines; each line is then posted to the
					// header's line collection so a failing line can be reported and the header
					// deleted.
					purchaseInvoice.PurchaseInvoiceLines = null;
					PurchaseInvoice invoice = CreateWiiseObject<PurchaseInvoice>(purchaseInvoice, "purchaseInvoices");
					if (invoice != null)
					{
						// Refresh invoice with invoice id
						string suffix = "purchaseInvoices(" + invoice.Id + ")/purchaseInvoiceLines";
						invoice.PurchaseInvoiceLines = new List<PurchaseInvoiceLine>();
						foreach (QboBillLine billLine in bill.BillLines)
						{
							try
							{
								// A bill counts as a Synergy expense only when it has an expense
								// id and no bill id; this picks the unit-cost rule in
								// StdConnectBillLineToWiisePurchaseInvoiceLine.
								bool isSynergyExpense = bill.SynergyExpenseId != 0 && bill.SynergyBillId == 0;
								PurchaseInvoiceLine invoiceLine = StdConnectBillLineToWiisePurchaseInvoiceLine(billLine, invoice.PricesIncludeTax, isSynergyExpense);
								PurchaseInvoiceLine model2 = CreateWiiseObject<PurchaseInvoiceLine>(invoiceLine, suffix);
								invoice.PurchaseInvoiceLines.Add(model2);
							}
							catch (Exception e)
							{
								// Rolls back the header created for this bill, then rethrows so
								// the outer catch returns the bill with a validation error instead
								// of a partial document.
								SalesInvoice removedObject = DeleteWiiseObject<SalesInvoice>("purchaseInvoices(" + invoice.Id + ")", invoice.OdataEtag);
								throw e;
							}
						}
						// Reloads the header with its lines expanded so the returned bill carries
						// the server's totals and line values; the reloaded object is also added
						// to Expenses.
						PurchaseInvoice returnedObject = FetchWiiseObjectById<PurchaseInvoice>("purchaseInvoices(" + invoice.Id + ")?$expand=purchaseInvoiceLines");
						Expenses.Add(returnedObject);
						model.Add(WiisePurchaseInvoiceToStdConnectBill(returnedObject));
					}
				}
				catch (Exception e)
				{
					StdConnectBill ReturnedBill = bill;
					ReturnedBill.AddValidationError(new QboValidationError()
					{
						Message = e.Message
					});
					model.Add(ReturnedBill);
				}
			}
			// Copies the Synergy ids back by position, so model[i] must correspond to
			// ItemsToAdd[i]; each bill adds exactly one entry in either the success or the error
			// path.
			for(int i = 0; i < model.Count; i++)
			{
				model[i].SynergyBillId = ItemsToAdd[i].SynergyBillId;
				model[i].SynergyExpenseId = ItemsToAdd[i].SynergyExpenseId;
			}
			return model;
		}
		#endregion
		/// <summary>
		/// Exact, case-sensitive display-name match on the Customers cache; the first match wins
		/// when names repeat.
		/// </summary>
		private StdConnectContact FindCustomerByNames(string displayName)
		{
			return Customers.Find(customer => customer.DisplayName == displayName);
		}
		private Item FindItemByName(string name)
		{
			return Items.Find(x => x.DisplayName == name);
		}
		/// <summary>
		/// Each invoice whose contact has no remote id gets the cached customer whose
		/// SynergyUniqueId equals its ProviderContactUniqueId. If no such customer has a remote id,
		/// the whole call throws at that invoice.
		/// </summary>
		private List<StdConnectInvoice> PopulateQboInvoiceValues(List<StdConnectInvoice> Invoices)
		{
			foreach (var invoice in Invoices)
			{
				if (String.IsNullOrEmpty(invoice.Contact.QboId))
				{
					// look-up invoice customer
					if (Customers.Any(cust => cust.SynergyUniqueId == invoice.Contact.ProviderContactUniqueId
						&& !String.IsNullOrEmpty(cust.QboId)))
					{
						invoice.Contact = Customers.Where(cust => cust.SynergyUniqueId == invoice.Contact.ProviderContactUniqueId).First();
					}
					else
					{
						throw new Exception("Invalid contact - could not be found:" + invoice.Contact);
					}
				}
			}

			return Invoices;
		}
		/// <summary>
		/// Resolves customers for credits before they are sent. Contacts without a remote id are
		/// replaced by the cached customer with the same ProviderContactUniqueId. When none
		/// matches, the credit gets a validation error, goes straight into returnedWiiseObjects and
		/// is left out of the returned list. AddCredits therefore returns rejected credits before
		/// the created ones.
		/// </summary>
		private List<StdConnectCredit> PopulateQboCreditValues(List<StdConnectCredit> Credits, List<StdConnectCredit> returnedWiiseObjects)
		{
			List<StdConnectCredit> model = new List<StdConnectCredit>();
			foreach (var creditItem in Credits)
			{
				// look-up up credit item customer
				StdConnectContact customer = FindCustomerByNames(creditItem.Contact.DisplayName);
				if (customer != null)
					creditItem.QboCustId = customer.QboId;
				bool validContact = true;

				if (String.IsNullOrEmpty(creditItem.Contact.QboId))
				{
					// look-up up credit item customer
					if (Customers.Any(cust => cust.ProviderContactUniqueId == creditItem.Contact.ProviderContactUniqueId
						&& !String.IsNullOrEmpty(cust.QboId)))
					{
						creditItem.Contact = Customers.Where(cust => cust.ProviderContactUniqueId == creditItem.Contact.ProviderContactUniqueId).First();
					}
					else
					{
						validContact = false;
						string ProviderName = GetDisplayName();
						StdConnectCredit WiiseConnectCredit = creditItem;
						WiiseConnectCredit.AddValidationError(new QboValidationError()
						{
							Message = "Error synchronising data to " + ProviderName + ". Invalid contact - card ID does not match the expected format in " + ProviderName + "."
						});
						returnedWiiseObjects.Add(WiiseConnectCredit);
					}
				}
				if (validContact)
				{
					model.Add(creditItem);
				}
			}
			return model;
		}
		private List<StdConnectBill> PopulateQboBillValues(List<StdConnectBill> Bills)
		{
			return null;
		}
		private List<StdConnectPayment> PopulateQboPaymentValues(List<StdConnectPayment> Payments)
		{
			return null;
		}
		#region OAUTH 2.0
		private void BuildIdentifier(Guid guid)
		{
			BralarioRequests.SenderUtils senderUtils = new BralarioRequests.SenderUtils(brokerUrl);
			_identifier = guid.ToString().ToLower();
		}
		#endregion
		#endregion
		#endregion
		#region Interface Implementation (IConnectProvider)
		#region AddItems (Products/Services)
		/// <summary>
		/// Returns null when the list call yields nothing, for example when the item has an Id that
		/// is not in the Items cache.
		/// </summary>
		public StdConnectItem AddLineItems(StdConnectItem item)
		{
			List<StdConnectItem> models = new List<StdConnectItem>() { item };
			item = AddLineItems(models).FirstOrDefault();
			return item;
		}
		/// <summary>
		/// A blank Id means create. An Id found in the Items cache means update, and an Id not
		/// found is dropped without any result entry. Results list all creates first and then all
		/// updates, not the input order. Each failure is returned as the input item carrying a
		/// validation error.
		/// </summary>
		public List<StdConnectItem> AddLineItems(List<StdConnectItem> ItemsToAddOrUpdate)
		{
			List<Item> itemsToAdd = new List<Item>();
			List<Item> itemsToUpdate = new List<Item>();
			List<StdConnectItem> model = new List<StdConnectItem>();
			foreach (StdConnectItem item in ItemsToAddOrUpdate)
			{
				if (string.IsNullOrWhiteSpace(item.Id))
				{
					itemsToAdd.Add(StdConnectItemToItem(item));
				}
				else
				{
					Item existingItem = Items.Where(i => i.Id == item.Id).FirstOrDefault();
					if (existingItem != null) // Determine if item exists
					{
						itemsToUpdate.Add(StdConnectItemToItem(item));
					}
				}
			}
			if (itemsToAdd.Count > 0)
			{
				foreach (Item item in itemsToAdd)
				{
					try
					{
						Item newItem = CreateWiiseObject(item, "items");
						Items.Add(newItem);
						model.Add(ItemToStdConnectItem(newItem));
					}
					catch (Exception e)
					{
						StdConnectItem stdConnectItem = ItemToStdConnectItem(item);
						stdConnectItem.AddValidationError(new QboValidationError()
						{
							Message = e.Message
						});
						model.Add(stdConnectItem);
					}
				}
			}

			if (itemsToUpdate.Count > 0)
			{
				foreach (Item item in itemsToUpdate)
				{
					try
					{
						string suffix = "items(" + item.Id + ")";
						Item updatedItem = UpdateWiiseObject<Item>(item, suffix, item.OdataEtag);
						// Update existing item in Items property
						Item existingItem = Items.Where(c => c.DisplayName == updatedItem.DisplayName).FirstOrDefault();
						if (existingItem != null)
						{
							Items[Items.IndexOf(existingItem)] = updatedItem;
						}
						else
						{
							// Added if not existing already
							Items.Add(updatedItem);
						}
						model.Add(ItemToStdConnectItem(updatedItem));
					}
					catch (Exception e)
					{
						StdConnectItem ReturnedBill = ItemToStdConnectItem(item);
						ReturnedBill.AddValidationError(new QboValidationError()
						{
							Message = e.Message
						});
						model.Add(ReturnedBill);
					}
				}
			}
			return model;
		}
		private Item UpdateItem(Item item, StdConnectItem qboItem)
		{
			return item;
		}
		#endregion
		#region Add Customer
		private StdConnectContact AddCustomer(StdConnectContact customer)
		{
			List<StdConnectContact> models = new List<StdConnectContact>() { customer };
			customer = AddCustomers(models).FirstOrDefault();
			return customer;
		}
		/// <summary>
		/// Contacts without a remote id are created and those with one are updated using their
		/// SyncToken as the etag. Successes are written into the Customers cache, which loads the
		/// full remote list on first touch. Results list creates before updates, and each failure
		/// is the mapped input with a validation error.
		/// </summary>
		public List<StdConnectContact> AddCustomers(List<StdConnectContact> itemsToAdd)
		{
			List<Customer> model = new List<Customer>();
			List<Customer> modelupdated = new List<Customer>();
			List<StdConnectContact> responseModel = new List<StdConnectContact>();
			// Process add
			foreach (StdConnectContact customer in itemsToAdd)
			{
				Customer cusItem = StdConnectCustomerToCustomer(customer);
				if (string.IsNullOrWhiteSpace(customer.QboId))
				{
					model.Add(cusItem);
				}
				else
				{
					modelupdated.Add(cusItem);
				}
			}
			if (model.Count > 0)
			{
				foreach (Customer cus in model)
				{
					try
					{
						Customer customerItem = CreateWiiseObject<Customer>(cus, "customers");
						StdConnectContact contact = CustomerToStdConnectCustomer(customerItem);
						Customers.Add(contact);
						responseModel.Add(contact);
					}
					catch (Exception e)
					{
						StdConnectContact stdConnect = CustomerToStdConnectCustomer(cus);
						stdConnect.AddValidationError(new QboValidationError()
						{
							Message = e.Message
						});
						responseModel.Add(stdConnect);
					}
				}
			}

			// Process Update
			if (modelupdated.Count > 0)
			{
				foreach (Customer cus in modelupdated)
				{
					try
					{
						string suffix = "customers(" + cus.Id + ")";
						Customer updatedItem = UpdateWiiseObject<Customer>(cus, suffix, cus.OdataEtag);
						StdConnectContact contact = CustomerToStdConnectCustomer(updatedItem);
						// Update existing contact in Customers property
						StdConnectContact existingContact = Customers.Where(c => c.QboId == updatedItem.Id).FirstOrDefault();
						if (existingContact != null)
						{
							Customers[Customers.IndexOf(existingContact)] = contact;
						}
						else
						{
							// Added if not existing already
							Customers.Add(contact);
						}
						responseModel.Add(contact);
					}
					catch (Exception e)
					{
						StdConnectContact stdConnectContact = CustomerToStdConnectCustomer(cus);
						stdConnectContact.AddValidationError(new QboValidationError()
						{
							Message = e.Message
						});
						responseModel.Add(stdConnectContact);
					}
				}
			}
			return responseModel;
		}
		#endregion
		#region Add Suppliers
		/// <summary>
		/// Same split as customers. Results are returned as StdConnectSupplier while the Vendors
		/// cache keeps StdConnectContact copies, so both are built from the same remote vendor.
		/// </summary>
		public List<StdConnectSupplier> AddSupplier(List<StdConnectSupplier> SuppliersToAdd)
		{
			List<Vendor> modelAdd = new List<Vendor>();
			List<Vendor> modelUpdate = new List<Vendor>();
			List<StdConnectSupplier> responseModel = new List<StdConnectSupplier>();
			// Process Add
			foreach (StdConnectSupplier supplier in SuppliersToAdd)
			{
				if (string.IsNullOrWhiteSpace(supplier.QboId))
				{
					modelAdd.Add(StdConnectSupplierToVendor(supplier));
				}
				else
				{
					Vendor vendor = StdConnectSupplierToVendor(supplier);
					modelUpdate.Add(vendor);
				}
			}
			if (modelAdd.Count > 0)
			{
				foreach (Vendor ven in modelAdd)
				{
					try
					{
						Vendor VendorItem = CreateWiiseObject<Vendor>(ven, "vendors");
						// For adding to session property
						Vendors.Add(VendorToStdConnectContact(VendorItem));
						// For response
						responseModel.Add(VendorToStdConnectSupplier(VendorItem));
					}
					catch (Exception e)
					{
						StdConnectSupplier Validate = VendorToStdConnectSupplier(ven);
						Validate.AddValidationError(new QboValidationError()
						{
							Message = e.Message
						});
						responseModel.Add(Validate);
					}
				}
			}

			// Process Update
			if (modelUpdate.Count > 0)
			{
				foreach (Vendor ven in modelUpdate)
				{
					try
					{
						string suffix = "vendors(" + ven.Id + ")";
						Vendor updatedItem = UpdateWiiseObject<Vendor>(ven, suffix, ven.OdataEtag);
						// Update existing contact in Vendors property
						StdConnectContact existingVendor = Vendors.Where(c => c.QboId == updatedItem.Id).FirstOrDefault();
						if (existingVendor != null)
						{
							Vendors[Vendors.IndexOf(existingVendor)] = VendorToStdConnectContact(updatedItem);
						}
						else
						{
							// Added if not existing already
							Vendors.Add(VendorToStdConnectContact(updatedItem));
						}
						responseModel.Add(VendorToStdConnectSupplier(updatedItem));
					}
					catch (Exception e)
					{
						StdConnectSupplier Validate = VendorToStdConnectSupplier(ven);
						Validate.AddValidationError(new QboValidationError()
						{
							Message = e.Message
						});
						responseModel.Add(Validate);
					}
				}
			}
			return responseModel;
		}
		#endregion
		#region Add Invoice
		public StdConnectInvoice AddInvoice(StdConnectInvoice Invoice)
		{
			List<StdConnectInvoice> models = new List<StdConnectInvoice>() { Invoice };
			Invoice = AddInvoice(models).FirstOrDefault();
			return Invoice;
		}
		/// <summary>
		/// Lines built by StdConnectInvoiceToInvoice are discarded before the header is sent. They
		/// are rebuilt against the created header's PricesIncludeTax. With TotalAmount 110 and
		/// UnitPrice 100, a tax-inclusive header gets 110 and an exclusive one gets 100.
		/// </summary>
		public List<StdConnectInvoice> AddInvoice(List<StdConnectInvoice> itemsToAdd)
		{
			List<StdConnectInvoice> addedInvoices = new List<StdConnectInvoice>();
			foreach (StdConnectInvoice stdConnectInvoice in itemsToAdd)
			{
				SalesInvoice wiiseInvoice = StdConnectInvoiceToInvoice(stdConnectInvoice);
				try
				{
					wiiseInvoice.SalesInvoiceLines = null;
					SalesInvoice invoice = CreateWiiseObject<SalesInvoice>(wiiseInvoice, "salesInvoices");
					if (invoice != null)
					{
						// Refresh invoice with invoice id
						string suffix = "salesInvoices(" + invoice.Id + ")/salesInvoiceLines";
						invoice.SalesInvoiceLines = new List<SalesInvoiceLines>();
						foreach (StdConnectInvoiceLineItem invoiceLine in stdConnectInvoice.InvoiceLines)
						{
							try
							{
								SalesInvoiceLines model2 = StdConnectLineToLine(invoiceLine, invoice.PricesIncludeTax);
								SalesInvoiceLines model = CreateWiiseObject<SalesInvoiceLines>(model2, suffix);
								invoice.SalesInvoiceLines.Add(model);
							}
							catch (Exception e)
							{
								SalesInvoice removedObject = DeleteWiiseObject<SalesInvoice>("salesInvoices(" + invoice.Id + ")", invoice.OdataEtag);
								throw e;
							}
						}
						// The added invoice is built from the header and the created lines and
						// appended to the Invoices cache, so later payment and credit lookups in
						// this instance can find it.
						StdConnectInvoice addedInvoice = InvoiceToStdConnectInvoice(invoice);
						Invoices.Add(addedInvoice);
						addedInvoices.Add(addedInvoice);
					}
				}
				catch (Exception e)
				{
					StdConnectInvoice ValidatedInvoice = stdConnectInvoice;
					ValidatedInvoice.AddValidationError(new QboValidationError()
					{
						Message = e.Message
					});
					addedInvoices.Add(ValidatedInvoice);
				}
			}
			return addedInvoices;
		}
		#endregion
		#region Add Credit
		public StdConnectCredit AddCredit(StdConnectCredit credit)
		{
			List<StdConnectCredit> models = new List<StdConnectCredit>() { credit };
			credit = AddCredits(models).FirstOrDefault();
			return credit;
		}
		/// <summary>
		/// Credits are first filtered by PopulateQboCreditValues. Each remaining credit is created
		/// as a header, then its lines are posted with isCredit set. A failed line deletes the
		/// header and the credit is returned with a validation error.
		/// </summary>
		public List<StdConnectCredit> AddCredits(List<StdConnectCredit> itemsToAdd)
		{
			List<SalesCreditMemo> modelAdd = new List<SalesCreditMemo>();
			List<StdConnectCredit> returnedObjects = new List<StdConnectCredit>();
			itemsToAdd = PopulateQboCreditValues(itemsToAdd, returnedObjects);
			foreach (StdConnectCredit credit in itemsToAdd)
			{
				SalesCreditMemo salesCreditMemo = StdConnectCreditToCreditMemo(credit);
				try
				{
					salesCreditMemo.SalesCreditMemoLines = null;
					SalesCreditMemo salesCreditMemeObj = CreateWiiseObject<SalesCreditMemo>(salesCreditMemo, "salesCreditMemos");
					if (salesCreditMemeObj != null)
					{
						// Refresh invoice with invoice id
						string suffix = "salesCreditMemos(" + salesCreditMemeObj.Id + ")/salesCreditMemoLines";
						salesCreditMemeObj.SalesCreditMemoLines = new List<SalesInvoiceLines>();
						foreach (StdConnectInvoiceLineItem creditLine in credit.InvoiceLines)
						{
							try
							{
								SalesInvoiceLines model2 = StdConnectLineToLine(creditLine, salesCreditMemeObj.PricesIncludeTax, isCredit:true);
								SalesInvoiceLines model = CreateWiiseObject<SalesInvoiceLines>(model2, suffix);
								salesCreditMemeObj.SalesCreditMemoLines.Add(model);
							}
							catch (Exception e)
							{
								SalesCreditMemo removedObject = DeleteWiiseObject<SalesCreditMemo>("salesCreditMemos(" + salesCreditMemeObj.Id + ")", salesCreditMemeObj.OdataEtag);
								throw e;
							}
						}
						StdConnectCredit addedCredit = CreditToStdConnectCredit(salesCreditMemeObj);
						Credits.Add(addedCredit);
						returnedObjects.Add(addedCredit);
					}
				}
				catch (Exception e)
				{
					StdConnectCredit ValidatedCredit = credit;
					ValidatedCredit.AddValidationError(new QboValidationError()
					{
						Message = e.Message
					});
					returnedObjects.Add(ValidatedCredit);
				}
			}
			return returnedObjects;
		}
		#endregion
		#region Add Payment
		public StdConnectPayment AddPayment(StdConnectPayment Payment, string cusPaymentJournalId)
		{
			List<StdConnectPayment> models = new List<StdConnectPayment>() { Payment };
			Payment = AddPayments(models, cusPaymentJournalId).FirstOrDefault();
			return Payment;
		}
		/// <summary>
		/// Every payment is posted to the same customer payment journal. A success is mapped from
		/// the server's reply and added to Payments. A failure is mapped from the outgoing object,
		/// whose Amount is already negated.
		/// </summary>
		public List<StdConnectPayment> AddPayments(List<StdConnectPayment> itemsToAdd, string cusPaymentJournalId)
		{
			List<CustomerPayment> modelAdd = new List<CustomerPayment>();
			List<StdConnectPayment> returnedObjects = new List<StdConnectPayment>();
			foreach (StdConnectPayment payment in itemsToAdd)
			{
				modelAdd.Add(StdConnectPaymentToPayment(payment));
			}
			if (modelAdd.Count > 0)
			{
				foreach (CustomerPayment cus in modelAdd)
				{
					try
					{
						string suffix = "customerPaymentJournals(" + cusPaymentJournalId + ")/customerPayments";
						CustomerPayment outputCustomerPayment = CreateWiiseObject<CustomerPayment>(cus, suffix);
						if (outputCustomerPayment != null)
						{
							StdConnectPayment payment = PaymentToStdConnectPayment(outputCustomerPayment);
							Payments.Add(payment);
							returnedObjects.Add(payment);
						}
					}
					catch (Exception e)
					{
						StdConnectPayment stdConnectPayment = PaymentToStdConnectPayment(cus);
						stdConnectPayment.AddValidationError(new QboValidationError()
						{
							Message = e.Message
						});
						returnedObjects.Add(stdConnectPayment);
					}
				}
			}
			return returnedObjects;
		}
		#endregion
		#region Helper Method to Convert Wiise Objects to Std Connect Objects
		/// <summary>
		/// DocNumber and InvoiceNumber both come from the remote number, with empty turned into
		/// null. Lines are mapped only when the invoice carries them, so list fetches give null
		/// lines. The account number stands in for AccountCode on each line.
		/// </summary>
		private StdConnectInvoice InvoiceToStdConnectInvoice(SalesInvoice invoice)
		{
			DateTime invoiceDate = invoice.InvoiceDate == DateTime.MinValue ? DateTime.MinValue : invoice.InvoiceDate;
			StdConnectInvoice model = new StdConnectInvoice
			{
				QboId = invoice.Id, // Mapping purposes
				DocNumber = string.IsNullOrEmpty(invoice.Number) ? null : invoice.Number,
				TxnDate = invoiceDate,
				QboCustId = invoice.CustomerNumber == null ? "" : invoice.CustomerNumber,
				BillToEmail = invoice.Email,
				InvoiceNumber = string.IsNullOrEmpty(invoice.Number) ? null : invoice.Number,
				InvoiceDate = invoiceDate,
				AmountDue = invoice.TotalAmountIncludingTax,
				InvoiceLines = invoice.SalesInvoiceLines?.Select(b => new StdConnectInvoiceLineItem()
				{
					AccountCode = b.LineObjectNumber,
					ProviderLineName = b.Description,
					TotalAmount = b.AmountIncludingTax,
					UnitPrice = b.UnitPrice,
					Qty = b.Quantity,
					ServiceDate = b.ShipmentDate
				}).ToList()
			};
			// Missing address parts become empty strings. Country is always empty, and the remote
			// country value goes into Countrycode instead.
			model.BillingAddress.City = invoice.BillToCity == null ? "" : invoice.BillToCity;
			model.BillingAddress.Country = string.Empty;
			model.BillingAddress.Countrycode = invoice.BillToCountry == null ? "" : invoice.BillToCountry;
			model.BillingAddress.AddressLine1 = invoice.BillToAddressLine1 == null ? "" : invoice.BillToAddressLine1;
			model.BillingAddress.AddressLine2 = invoice.BillToAddressLine2 == null ? "" : invoice.BillToAddressLine2;
			model.BillingAddress.PostalCode = invoice.BillToPostCode == null ? "" : invoice.BillToPostCode;
			return model;
		}
		/// <summary>
		/// Unlike invoices, the line's unit price is kept as NetAmount and the line tax code as
		/// QboTaxCodeId, which are the fields StdConnectLineToLine reads back for credits.
		/// </summary>
		private StdConnectCredit CreditToStdConnectCredit(SalesCreditMemo credit)
		{
			DateTime creditDate = credit.CreditMemoDate == DateTime.MinValue ? DateTime.MinValue : credit.CreditMemoDate;
			StdConnectCredit model = new StdConnectCredit()
			{
				QboId = credit.Id, // Mapping purposes
				DocNumber = string.IsNullOrEmpty(credit.Number) ? null : credit.Number,
				TxnDate = creditDate,
				QboCustId = credit.CustomerNumber == null ? "" : credit.CustomerNumber,
				BillToEmail = credit.Email,
				InvoiceLines = credit.SalesCreditMemoLines?.Select(b => new StdConnectInvoiceLineItem()
				{
					AccountCode = b.LineObjectNumber,
					ProviderLineName = b.Description,
					TotalAmount = b.AmountIncludingTax,
					NetAmount = b.UnitPrice,
					Qty = b.Quantity,
					ServiceDate = b.ShipmentDate,
					QboTaxCodeId = b.TaxCode
				}).ToList()
			};
			model.BillingAddress.City = credit.BillToCity == null ? "" : credit.BillToCity;
			model.BillingAddress.Country = string.Empty;
			model.BillingAddress.Countrycode = credit.BillToCountry == null ? "" : credit.BillToCountry;
			model.BillingAddress.AddressLine1 = credit.BillToAddressLine1 == null ? "" : credit.BillToAddressLine1;
			model.BillingAddress.AddressLine2 = credit.BillToAddressLine2 == null ? "" : credit.BillToAddressLine2;
			model.BillingAddress.PostalCode = credit.BillToPostCode == null ? "" : credit.BillToPostCode;
			return model;
		}
		/// <summary>
		/// Both posting and invoice date use the invoice date. A due date of DateTime.MinValue
		/// falls back to the invoice date. The customer is identified by the contact's
		/// ProviderContactUniqueId.
		/// </summary>
		private SalesInvoice StdConnectInvoiceToInvoice(StdConnectInvoice invoice)
		{
			DateTime invoiceDate = invoice.InvoiceDate == DateTime.MinValue ? DateTime.MinValue : invoice.InvoiceDate;
			SalesInvoice model = new SalesInvoice
			{
				Number = string.IsNullOrEmpty(invoice.InvoiceNumber) ? null : invoice.InvoiceNumber,
				InvoiceDate = invoiceDate,
				PostingDate = invoiceDate,
				DueDate = invoice.InvoiceDueDate == DateTime.MinValue ? invoice.InvoiceDate : invoice.InvoiceDueDate,
				Email = invoice.BillToEmail,
				SalesInvoiceLines = invoice.InvoiceLines.Select(a => StdConnectLineToLine(a, true)).ToList()
			};
			if (invoice.Contact != null)
			{
				model.CustomerNumber = invoice.Contact.ProviderContactUniqueId;
			}
			return model;
		}
		/// <summary>
		/// AccountCode carries the remote account id; the account Number sent alongside it is
		/// looked up in Accounts and is null when the id is unknown.
		/// </summary>
		private SalesInvoiceLines StdConnectLineToLine(StdConnectInvoiceLineItem invoiceLine, bool pricesIncludeTax, bool isCredit=false)
		{
			var accountNumber = Accounts.Where(o => o.Id == invoiceLine.AccountCode).FirstOrDefault()?.Number;
			SalesInvoiceLines model = new SalesInvoiceLines()
			{
				AccountId = invoiceLine.AccountCode,
				LineObjectNumber = accountNumber, // AccountNo	String
				Description = invoiceLine.ProviderLineName,
				LineType = "Account",
				Quantity = invoiceLine.Qty,
				UnitPrice = pricesIncludeTax ? invoiceLine.TotalAmount : invoiceLine.UnitPrice, // Wiise invoices/credits can be configured as either prices exclusive or inclusive of tax
				TaxCode = invoiceLine.QboTaxCode
			};
			// For credits the unit price is the absolute value, e.g. TotalAmount -110 and
			// NetAmount -100 give 110 on a tax-inclusive memo and 100 otherwise.
			if (isCredit)
			{
				// We are storing all credits as negative in Synergy. Wiise stores all pricing as positive values, need to invert for credits
				model.UnitPrice = pricesIncludeTax ? System.Math.Abs(invoiceLine.TotalAmount) : System.Math.Abs(invoiceLine.NetAmount);
			}
			return model;
		}
		/// <summary>
		/// Reads PurchaseInvoiceLines directly, so the invoice must have been loaded with its lines
		/// expanded, as AddBill does.
		/// </summary>
		private StdConnectBill WiisePurchaseInvoiceToStdConnectBill(PurchaseInvoice purchaseInvoice)
		{
			StdConnectBill model = new StdConnectBill();
			model.QboId = purchaseInvoice.Id;
			model.SynergyBillNumber = purchaseInvoice.VendorInvoiceNumber; // Bill number in expense payload is composed as per the value in VendorInvoiceNumber
			model.QboVendorId = purchaseInvoice.VendorNumber;
			model.TxnDate = purchaseInvoice.InvoiceDate;
			model.DueDate = purchaseInvoice.DueDate;
			model.TotalIncTax = purchaseInvoice.TotalAmountIncludingTax;
			foreach (PurchaseInvoiceLine line in purchaseInvoice.PurchaseInvoiceLines)
			{
				QboBillLine billLine = new QboBillLine();
				billLine.LineItem = new StdConnectItem();
				billLine.LineItem.Id = line.ItemId;
				billLine.UnitPrice = line.UnitCost;
				billLine.Qty = line.Quantity;
				billLine.QboTaxCode = line.TaxCode;
				model.BillLines.Add(billLine);
			}
			return model;
		}
		private PurchaseInvoice StdConnectBillToWiisePurchaseInvoice(StdConnectBill Bill)
		{
			PurchaseInvoice model = new PurchaseInvoice();
			model.VendorInvoiceNumber = Bill.SynergyBillNumber;
			model.VendorNumber = Bill.QboVendorId;
			model.InvoiceDate = Bill.TxnDate;
			model.DueDate = Bill.DueDate;
			model.PostingDate = Bill.TxnDate;
			return model;
		}
		/// <summary>
		/// Description-only lines become comment lines with no cost, item, quantity or tax code.
		/// Other lines become item lines priced by the expense or supplier-bill rule below.
		/// </summary>
		private PurchaseInvoiceLine StdConnectBillLineToWiisePurchaseInvoiceLine(QboBillLine stdConnectBillLine, bool wiisePricesIncludeTax, bool isSynergyExpense)
		{
			PurchaseInvoiceLine model = new PurchaseInvoiceLine();
			if (stdConnectBillLine.DescriptionOnly)
			{
				model.LineType = "Comment"; // One of Comment or Item
				model.Description = stdConnectBillLine.Description;
			}
			else
			{
				if (isSynergyExpense) // Unit cost is expense.ExpenseAmount. Cannot do reverse tax calculation
				{
					model.UnitCost = wiisePricesIncludeTax ? stdConnectBillLine.TotalAmountIncTax : stdConnectBillLine.UnitPrice;
				}
				else // it's a supplier bill
				{
					if (wiisePricesIncludeTax)
					{
						// Spreads the line's tax over its quantity: TotalAmountIncTax 220,
						// TotalAmount 200, Qty 4 and UnitPrice 50 give tax 20, 5 per unit and
						// UnitCost 55. With Qty 0 the whole 20 is added to the unit price.
						decimal totalUnitTax = stdConnectBillLine.TotalAmountIncTax - stdConnectBillLine.TotalAmount;
						decimal unitCostTax = stdConnectBillLine.Qty == decimal.Zero ? totalUnitTax : totalUnitTax / stdConnectBillLine.Qty;
						model.UnitCost = stdConnectBillLine.UnitPrice + unitCostTax;
					}
					else
					{
						model.UnitCost = stdConnectBillLine.UnitPrice;
					}
				}
				model.LineType = "Item";
				model.ItemId = stdConnectBillLine.LineItem.Id;
				model.Quantity = stdConnectBillLine.Qty;
				model.Description = stdConnectBillLine.Description;
				// Tax code must exist in Wiise. Removing Tax Override.
				TaxCode taxCode = TaxCodes.Where(tc => tc.Id == stdConnectBillLine.QboTaxCodeId).FirstOrDefault();
				if (taxCode != null)
				{
					model.TaxCode = taxCode.Code;
				}
			}
			return model;
		}
		/// <summary>
		/// Every line takes the credit header's tax code and NetAmount as its price. The parent
		/// invoice number is looked up through FetchInvoiceByNumber, which uses the cache when it
		/// has entries and the API otherwise.
		/// </summary>
		private SalesCreditMemo StdConnectCreditToCreditMemo(StdConnectCredit credit)
		{
			DateTime creditDate = credit.InvoiceDate == DateTime.MinValue ? DateTime.MinValue : credit.InvoiceDate;
			SalesCreditMemo model = new SalesCreditMemo
			{
				Number = string.IsNullOrEmpty(credit.InvoiceNumber) ? null : credit.InvoiceNumber,
				CreditMemoDate = creditDate,
				PostingDate = creditDate,
				SalesCreditMemoLines = credit.InvoiceLines.Select(a => new SalesInvoiceLines()
				{
					AccountId = a.AccountCode,
					LineObjectNumber = Accounts.Where(o => o.Id == a.AccountCode).FirstOrDefault()?.Number,
					Description = a.ProviderLineName,
					LineType = "Account",
					Quantity = a.Qty,
					UnitPrice = a.NetAmount,
					TaxCode = credit.QboTaxCodeId
				}).ToList()
			};
			if (credit.Contact != null)
			{
				model.CustomerNumber = credit.Contact.ProviderContactUniqueId;
			}
			StdConnectInvoice originalInvoice = FetchInvoiceByNumber(credit.SynergyParentInvoiceNumber);
			if (originalInvoice != null)
			{
				model.InvoiceNumber = originalInvoice.InvoiceNumber;
			}
			return model;
		}
		/// <summary>
		/// Null name and address parts become empty strings, and BillAddr must be present because
		/// it is read without a check. The remote id and SyncToken are carried so the same object
		/// works for both create and update.
		/// </summary>
		private Customer StdConnectCustomerToCustomer(StdConnectContact customer)
		{
			Customer model = new Customer
			{
				Id = customer.QboId,
				Number = customer.ProviderContactUniqueId,
				DisplayName = customer.DisplayName == null ? "" : customer.DisplayName,
				AddressLine1 = customer.BillAddr.AddressLine1 == null ? "" : customer.BillAddr.AddressLine1,
				AddressLine2 = customer.BillAddr.AddressLine2 == null ? "" : customer.BillAddr.AddressLine2,
				City = customer.BillAddr.City == null ? "" : customer.BillAddr.City,
				State = customer.BillAddr.CountrySubDivisionCode == null ? "" : customer.BillAddr.CountrySubDivisionCode,
				Country = customer.BillAddr.Countrycode == null ? "" : customer.BillAddr.Countrycode,
				PostalCode = customer.BillAddr.PostalCode == null ? "" : customer.BillAddr.PostalCode,
				PhoneNumber = customer.Phone,
				Email = customer.Email,
				Website = customer.WebSiteAddress?.URI,
				OdataEtag = customer.SyncToken
			};
			// Type is set only when the contact type's label equals the localised Company string;
			// an unknown type id gives an empty pair and leaves Type unset.
			var contactType = Bralario.Infrastructure.WellKnownConstants.ContactTypes.Where(x => x.Key == customer.SynergyContactTypeId).FirstOrDefault();
			if (contactType.Value == L10n.Strings.Company)
				model.Type = contactType.Value;
			// Every customer sent gets the payment method whose Code is "BANK" when one exists.
			// Its id text must parse as a Guid, and reading PaymentMethods loads them from the API
			// on first use.
			StdConnectPaymentMethod paymnetMethod = PaymentMethods.Find(p => p.Code == "BANK");
			if(paymnetMethod != null)
			{
				model.PaymentMethodId = new Guid(paymnetMethod.QboId);
			}
			return model;
		}
		/// <summary>
		/// Unlike the fetch mapping, SynergyUniqueId is not set here, while ProviderContactUniqueId
		/// and SynergyContactName are. Customers added to the cache through this mapping therefore
		/// carry the number only in ProviderContactUniqueId.
		/// </summary>
		private StdConnectContact CustomerToStdConnectCustomer(Customer customer)
		{
			StdConnectContact model = new StdConnectContact();
			model.QboId = customer.Id;
			model.DisplayName = customer.DisplayName == null ? "" : customer.DisplayName;
			model.ProviderContactUniqueId = customer.Number == null ? "" : customer.Number;
			model.SynergyContactName = customer.DisplayName == null ? "" : customer.DisplayName;
			model.Email = customer.Email;
			model.Phone = customer.PhoneNumber;
			model.BillAddr = new StdConnectPhysicalAddress()
			{
				AddressLine1 = customer.AddressLine1,
				AddressLine2 = customer.AddressLine2,
				City = customer.City,
				CountrySubDivisionCode = customer.State,
				Countrycode = customer.Country,
				PostalCode = customer.PostalCode
			};
			
			model.SyncToken = customer.OdataEtag;
			return model;
		}
		/// <summary>
		/// Address fields are copied only when a billing address is present; otherwise they keep
		/// the Vendor defaults.
		/// </summary>
		private Vendor StdConnectSupplierToVendor(StdConnectSupplier stdConnectSupplier)
		{
			Vendor model = new Vendor();
			model.Id = stdConnectSupplier.QboId;
			model.DisplayName = stdConnectSupplier.DisplayName;
			model.Number = stdConnectSupplier.SynergyUniqueId;
			model.Email = stdConnectSupplier.Email;
			model.PhoneNumber = stdConnectSupplier.Phone;
			// Update if present
			if (stdConnectSupplier.BillAddr != null)
			{
				model.AddressLine1 = stdConnectSupplier.BillAddr.AddressLine1;
				model.AddressLine2 = stdConnectSupplier.BillAddr.AddressLine2;
				model.City = stdConnectSupplier.BillAddr.City;
				model.State = stdConnectSupplier.BillAddr.CountrySubDivisionCode;
				model.Country = stdConnectSupplier.BillAddr.Countrycode;
				model.PostalCode = stdConnectSupplier.BillAddr.PostalCode;
			}
			model.OdataEtag = stdConnectSupplier.SyncToken;
			return model;
		}
		private StdConnectSupplier VendorToStdConnectSupplier(Vendor vendor)
		{
			StdConnectSupplier model = new StdConnectSupplier();
			model.QboId = vendor.Id;
			model.DisplayName = vendor.DisplayName;
			model.SynergyUniqueId = vendor.Number;
			model.Email = vendor.Email;
			model.Phone = vendor.PhoneNumber;
			model.BillAddr = new StdConnectPhysicalAddress()
			{
				AddressLine1 = vendor.AddressLine1,
				AddressLine2 = vendor.AddressLine2,
				City = vendor.City,
				CountrySubDivisionCode = vendor.State,
				Countrycode = vendor.Country,
				PostalCode = vendor.PostalCode
			};
			model.SyncToken = vendor.OdataEtag;
			return model;
		}
		/// <summary>
		/// Builds a one-element list from a ledger entry. The amount is the debit when positive,
		/// otherwise the credit: debit 0 and credit 75 give 75. The date is the entry's
		/// last-modified time, and Source is the upper-cased provider label.
		/// </summary>
		private List<StdConnectPayment> PaymentToStdConnectPayments(GeneralLedgerEntry Payment, List<SalesInvoice> qboInvoices, List<StdConnectCredit> qboCredits)
		{
			List<StdConnectPayment> model = new List<StdConnectPayment>();
			StdConnectPaymentMethod paymentType = new StdConnectPaymentMethod();
			
			StdConnectPayment row = new StdConnectPayment()
			{
				QboId = Payment.Id,
				DocNumber = Payment.DocumentNumber,
				TxnDate = Payment.LastModifiedDateTime, // PostingDate Doesn't clash with Invoice Date index
				TotalAmt = Payment.DebitAmount > 0 ? Payment.DebitAmount : Payment.CreditAmount, // Shouldn't have anything on both
				InvoiceNumber = Payment.DocumentNumber,
				Source = _provider.ToUpper(),
				AccountId = Payment.AccountId,
			};
			model.Add(row);
			return model;
		}
		/// <summary>
		/// TotalAmt and the line Amount keep the journal's sign, unlike FetchPaymentsFromDate,
		/// which takes the absolute value. The invoice link uses AppliesToInvoiceId.
		/// </summary>
		private StdConnectPayment PaymentToStdConnectPayment(CustomerPayment payment)
		{
			StdConnectPayment model = new StdConnectPayment()
			{
				QboId = payment.Id,
				DocNumber = payment.DocumentNumber,
				TxnDate = payment.PostingDate,
				TotalAmt = payment.Amount,
				InvoiceNumber = payment.AppliesToInvoiceNumber,
				Source = _provider.ToUpper(),
				Note = payment.Description,
				LineItems = new List<QboPaymentLineItem>()
				{
					new QboPaymentLineItem()
					{
						QboItemId = payment.Id,
						Amount = payment.Amount,
						Description = payment.Description,
						LinkedInvoiceIds = new List<string>() { payment.AppliesToInvoiceId }
					}
				}
			};
			return model;
		}
		/// <summary>
		/// The invoice number serves as both document number and applied-to number, and the amount
		/// is negated, so TotalAmt 250 is sent as -250.
		/// </summary>
		private CustomerPayment StdConnectPaymentToPayment(StdConnectPayment payment)
		{
			CustomerPayment model = new CustomerPayment
			{
				DocumentNumber = payment.InvoiceNumber,
				AppliesToInvoiceNumber = payment.InvoiceNumber,
				PostingDate  = payment.TxnDate,
				Amount = -payment.TotalAmt, // Wiise stores payments as negative values
				Description = payment.Note,
			};
			if(payment.QboCustomer != null)
			{
				model.CustomerId = payment.QboCustomer.ConnectContactId;
				model.CustomerNumber = payment.QboCustomer.ProviderContactUniqueId;
			}
			return model;
		}
		private List<StdConnectCompanyInfo> CompanyToStdConnectCompany(List<Company> companies)
		{
			List<StdConnectCompanyInfo> models = new List<StdConnectCompanyInfo>();
			foreach (Company company in companies)
			{
				StdConnectCompanyInfo model = new StdConnectCompanyInfo()
				{
					Id = company.Id,
					CompanyName = company.Name
				};
				models.Add(model);
			}
			return models;
		}
		#endregion
		#region OAuth Connect
		/// <summary>
		/// Sets the user first because TenantId reads the organisation of the stored user. The
		/// state value "slug|connect" comes back to the redirect endpoint under BaseUrl. Both the
		/// redirect address and the API resource are URL-encoded into the query.
		/// </summary>
		public string GetAuthorizationCodeUrl(OrganisationUser organisationUser)
		{
			InitialiseUser(organisationUser);
			string url = "https://login.microsoftonline.com/{0}/oauth2/authorize?client_id={1}" +
				"&response_type=code&redirect_uri={2}&response_mode=query&resource={3}&state={4}";
			string redirectUrl = ConfigurationManager.AppSettings["BaseUrl"].ToString() + "/Connect/WiiseOAuth/Authorize";
			string state = organisationUser.Slug + "|connect";
			return string.Format(url, this.TenantId, this.ClientId, HttpUtility.UrlEncode(redirectUrl),
				HttpUtility.UrlEncode("https://api.businesscentral.dynamics.com"), state);
		}
		/// <summary>
		/// Exchanges the authorisation code for tokens. ExpiresIn is read as seconds, so "3599"
		/// sets expiry about an hour from now. A non-OK reply leaves the profile empty, and it is
		/// still saved.
		/// </summary>
		public RestProfile GetAccessTokenUsingCode(OrganisationUser organisationUser, string code, string realmId)
		{
			InitialiseUser(organisationUser);
			var client = new RestClient("https://login.microsoftonline.com");
			var path = string.Format("/{0}/oauth2/token", this.TenantId);
			var request = new RestRequest(path, Method.POST);
			string redirectUrl = ConfigurationManager.AppSettings["BaseUrl"].ToString() + "/Connect/WiiseOAuth/Authorize";
			// Headers Required
			request.AddParameter("Content-Type", "application/x-www-form-urlencoded");
			// Body Required
			request.AddParameter("grant_type", "authorization_code");
			request.AddParameter("client_id", this.ClientId);
			request.AddParameter("code", code);
			request.AddParameter("redirect_uri", redirectUrl);
			request.AddParameter("resource", "https://api.businesscentral.dynamics.com");
			request.AddParameter("client_secret", this.ClientSecret);
			IRestResponse<OAuth2TokenResponse> response = client.Execute<OAuth2TokenResponse>(request);
			RestProfile restProfile = new RestProfile();
			if (response.StatusCode == HttpStatusCode.OK)
			{
				var accessTokenResponse = response.Data;
				double secondsUntilExpire = Double.Parse(accessTokenResponse.ExpiresIn);
				DateTime expiresAtUtc = DateTime.UtcNow.AddSeconds(secondsUntilExpire);
				restProfile.OAuthAccessToken = accessTokenResponse.AccessToken;
				restProfile.RefreshToken = accessTokenResponse.RefreshToken;
				restProfile.ExpiresAtUtc = expiresAtUtc;
			}
			// Save profile first so HTTP request can be made
			SaveRestProfile(organisationUser, restProfile);
			// Populate additional Company data if required
			List<Company> model = GetCompanies(organisationUser);
			if (model != null)
			{
				// A company is chosen automatically only when the token sees exactly one.
				// Otherwise RemoteCompanyIdentifier stays unset and the full list is kept in
				// Companies.
				if (model.Count == 1)
				{
					Company model2 = model.FirstOrDefault();
					restProfile.CompanyName = model2.Name;
					restProfile.RemoteCompanyIdentifier = model2.Id;
				}
				restProfile.Companies = CompanyToStdConnectCompany(model);
			}
			// SaveRestProfile is called in controller, we need RemoteCompanyIdentifier to be available for that request
			SaveRestProfile(organisationUser, restProfile);
			return restProfile;
		}
		/// <summary>
		/// Posts the stored refresh token to the token endpoint and saves the outcome. Success
		/// replaces both tokens on the cached profile. Failure replaces the whole profile, company
		/// choice included, with an empty one before saving.
		/// </summary>
		public RestProfile RefreshAccessToken(OrganisationUser organisationUser)
		{
			InitialiseUser(organisationUser);
			RestProfile restProfile = GetRestProfile(organisationUser);
			var client = new RestClient("https://login.microsoftonline.com");
			var path = string.Format("/{0}/oauth2/token", this.TenantId);
			var request = new RestRequest(path, Method.POST);
			// Headers Required
			request.AddParameter("Content-Type", "application/x-www-form-urlencoded");
			// Body Required
			request.AddParameter("grant_type", "refresh_token");
			request.AddParameter("client_id", this.ClientId);
			request.AddParameter("scope", HttpUtility.UrlEncode("https://graph.microsoft.com/mail.read"));
			request.AddParameter("refresh_token", restProfile.RefreshToken);
			request.AddParameter("client_secret", this.ClientSecret);
			IRestResponse<OAuth2TokenResponse> response = client.Execute<OAuth2TokenResponse>(request);
			if (response.StatusCode == HttpStatusCode.OK)
			{
				var accessTokenResponse = response.Data;
				restProfile.OAuthAccessToken = accessTokenResponse.AccessToken;
				restProfile.RefreshToken = accessTokenResponse.RefreshToken;
			}
			else
			{
				restProfile = new RestProfile();
			}
			SaveRestProfile(organisationUser, restProfile);
			return restProfile;
		}
		#endregion
		#endregion
		public string GetDisplayName()
		{
			return _isBCConnect ? "Business Central" : "Wiise";
		}
		public StdConnectCapabilities GetConnectCapabilities()
		{
			bool TransactionAllowsMultipleLines = true;
			bool ConnectPushExpenses = true;
			bool ConnectPushItems = true;
			return new StdConnectCapabilities(30, TransactionAllowsMultipleLines, false, true, ConnectPushExpenses, ConnectPushItems, false);
		}
		/// <summary>
		/// The cache hit needs the same number and calendar date. Otherwise the API is queried with
		/// quotes doubled in the number and the date as yyyy-MM-dd. The result is null when neither
		/// finds a match.
		/// </summary>
		public StdConnectInvoice FetchInvoiceByNumberAndDate(string number, DateTime invoiceDate)
		{
			var model = Invoices.Where(i => i.DocNumber == number && i.InvoiceDate.Date == invoiceDate.Date).FirstOrDefault();
			if (model == null)
			{
				string suffix = "salesInvoices?$filter=number eq '" + number?.Replace("'", "''") + "' and invoiceDate eq " + invoiceDate.Date.ToString("yyyy-MM-dd");
				List<SalesInvoice> sInvoices = FetchWiiseObjects<SalesInvoice>(suffix);
				if (sInvoices != null && sInvoices.Count > 0)
				{
					model = InvoiceToStdConnectInvoice(sInvoices.FirstOrDefault());
				}
			}
			return model;
		}
		/// <summary>
		/// Counts and pages sales invoices from dateFrom, adding an upper bound only when dateTo is
		/// given and not DateTime.MinValue. It then re-adds posted invoices found in the ledger
		/// under their original numbers and stores the result in the Invoices cache.
		/// </summary>
		private List<StdConnectInvoice> FetchInvoicesByDate(DateTime dateFrom, DateTime? dateTo = null)
		{
			List<SalesInvoice> allInvoices = new List<SalesInvoice>();
			List<StdConnectInvoice> model = new List<StdConnectInvoice>();
			QBOConnectRetry qBOConnectRetry = new QBOConnectRetry(_organisationUser.Id);
			qBOConnectRetry.UpdateTableCount("Get invoices count from date range", () =>
			{
				var totalCount = 0;
				Response<SalesInvoice> response = new Response<SalesInvoice>();
				int offset = 0; // Needs to be defined outside do-loop as it needs to be accessed after loop exits
				var skipCount = 0;
				do
				{
					// The count pass reads only number and date in pages of 5000 and stops at the
					// first page shorter than 5000; 7000 invoices are read as 5000 then 2000.
					var suffix = string.Format("salesInvoices?$select=number,invoiceDate&$count=true&$skip={0}&$filter=invoiceDate ge {1}",
							skipCount, dateFrom.ToString("yyyy-MM-dd"));
					if(dateTo != null && dateTo != DateTime.MinValue)
					{
						suffix += " and invoiceDate le " + dateTo.Value.ToString("yyyy-MM-dd");
					}
					response = FetchWiiseResponse<SalesInvoice>(suffix);
					totalCount += response.Value.Count;
					offset += 1;
					skipCount = 5000 * offset;
				}
				while (response.Value.Count >= 5000);
				return totalCount;
			});
			qBOConnectRetry.QueryAllData("Get all invoices from date range", (page) =>
			{
				List<SalesInvoice> list = new List<SalesInvoice>();
				int skipCount = (page - 1) * 1000;
				var suffix = string.Format("salesInvoices?$top={0}&$count=true&$skip={1}&$filter=invoiceDate ge {2}",
					1000, skipCount, dateFrom.ToString("yyyy-MM-dd"));
				if (dateTo != null && dateTo != DateTime.MinValue)
				{
					suffix += " and invoiceDate le " + dateTo.Value.ToString("yyyy-MM-dd");
				}
				Response<SalesInvoice> response = FetchWiiseResponse<SalesInvoice>(suffix);
				allInvoices.AddRange(response.Value);
				return response.OdataCount;
			});
			foreach (SalesInvoice invoice in allInvoices)
			{
				model.Add(InvoiceToStdConnectInvoice(invoice));
			}
			// Fetch posted invoices
			string filterODATA = "?$filter=postingDate ge " + dateFrom.ToString("yyyy-MM-dd") + " and documentType eq 'Invoice'";
			List<GeneralLedgerEntry> generalLedgerEntries = FetchWiiseObjects<GeneralLedgerEntry>("generalLedgerEntries" + filterODATA);
			if (generalLedgerEntries.Any())
			{
				List<string> newInvoiceNumbers = generalLedgerEntries.Select(inv => inv.DocumentNumber).Distinct().ToList();
				var createdInvoices = allInvoices.Where(inv => newInvoiceNumbers.Contains(inv.Number)).ToList();
				foreach (var item in createdInvoices)
				{
					// A draft is re-added only when exactly one ledger entry has its number, a
					// description starting "Invoice " and a debit equal to its tax-inclusive
					// total. The last description word, e.g. "1001" from "Invoice 1001", becomes
					// its number unless already present.
					List<GeneralLedgerEntry> invoiceEntriesCorrect = generalLedgerEntries.Where(inv => inv.DocumentNumber == item.Number
					&& inv.Description.StartsWith("Invoice ") && inv.DebitAmount == item.TotalAmountIncludingTax).ToList();
					bool anyMatches = invoiceEntriesCorrect.Any();
					if (!anyMatches)
					{
						continue;
					}
					else if (invoiceEntriesCorrect.Count > 1)
					{
						TraceLogger.LogTrace(_provider + "-" + _organisationUser.Username + " -> FetchInvoicesByDate() -> Found more than one matching posted invoice");
						continue;
					}
					GeneralLedgerEntry generalLedgerEntry = invoiceEntriesCorrect.First();
					string originalInvoiceNumber = generalLedgerEntry.Description.Split(' ').Last();
					// Duplicate check
					if (model.Any(inv => inv.InvoiceNumber == originalInvoiceNumber))
					{
						continue;
					}
					item.Number = originalInvoiceNumber;
					model.Add(InvoiceToStdConnectInvoice(item));
				}
			}
			Invoices = model;
			return model;
		}
		/// <summary>
		/// One request per invoice id to its line collection, traced with the user and id.
		/// </summary>
		private List<SalesInvoiceLines> FindInvoiceLinesByInvoice(string invoiceId)
		{
			TraceLogger.LogTrace(_provider + "-" + _organisationUser.Username + " -> FindInvoiceLinesByInvoice() -> " + invoiceId);
			string suffix = "/salesInvoices(" + invoiceId + ")/salesInvoiceLines";
			return FetchWiiseObjects<SalesInvoiceLines>(suffix);
		}
		private List<SalesInvoiceLines> FindCreditLinesByCredit(string creditId)
		{
			TraceLogger.LogTrace(_provider + "-" + _organisationUser.Username + " -> FindCreditLinesByCredit() -> " + creditId);
			string suffix = "/salesCreditMemos(" + creditId + ")/salesCreditMemoLines";
			return FetchWiiseObjects<SalesInvoiceLines>(suffix);
		}
		/// <summary>
		/// Provider id keys the stored profile row, so a user keeps separate saved tokens for BC
		/// mode (6) and the other mode (5).
		/// </summary>
		private long GetRemoteProviderId()
		{
			return _isBCConnect ? 6 : 5;
		}
	}
}
