/*
 * Connects an organisation user to QuickBooks Online through Intuit's SDK, keeps that user's OAuth
 * REST profile, and maps QBO reference data into the program's standard connect types. A caller
 * passes a user to InitialiseUser first, because GetQboDataService reads that stored user to find
 * its profile. The profile is restored from the database's connect session details, cached in an
 * instance field, and also mirrored in the ASP.NET session by SaveRestProfile. Customers, vendors,
 * items, terms, tax rates, tax codes, payment methods, accounts and classes are fetched through
 * FetchQboObjects on first read and then kept for the life of the instance. The Fetch methods
 * project those cached lists into StdConnect objects, filtering and sorting as they go.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Web;
using Intuit.Ipp.Core;
using Intuit.Ipp.Core.Configuration;
using Intuit.Ipp.Data;
using Invoice = Intuit.Ipp.Data.Invoice;
using Bill = Intuit.Ipp.Data.Bill;
using Intuit.Ipp.DataService;
using Intuit.Ipp.Exception;
using Intuit.Ipp.OAuth2PlatformClient;
using Intuit.Ipp.QueryFilter;
using Intuit.Ipp.Security;
using RestSharp;
using Bralario.Data.Abstract;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Configuration;
using Bralario.Data.QBO.Entities;
using Bralario.Data.QBO.Helpers;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Models.Abstract;
using Bralario.Models.Abstract.Connect;
using Bralario.Models.Common;
using Bralario.Connect.DTOs;
using Newtonsoft.Json;

namespace Bralario.Data.QBO.Concrete
{
    /// <summary>
    /// The QBO provider which implements the standard connect provider interface
    /// </summary>
    public partial class QboProvider : IStdConnectProvider, IQboProvider
    {
        /// <summary>
        /// Unit of work that holds the serialized REST profile rows; each write or delete here is
        /// followed at once by SaveChanges.
        /// </summary>
        private IDatabaseUnitOfWork _db;

        public QboProvider(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        /// <summary>
        /// Delegates to GetRestProfile, so it returns the cached profile, the stored one, or an
        /// empty RestProfile when nothing is stored.
        /// </summary>
        public IConnectSessionProfile GetSessionProfile(OrganisationUser organisationUser)
        {
            return GetRestProfile(organisationUser);
        }

        /// <summary>
        /// Set by InitialiseUser and read by GetQboDataService, so it must be set before any lazily
        /// fetched list is first read.
        /// </summary>
        private OrganisationUser _organisationUser;
        /// <summary>
        /// Per-instance profile cache; null means it has not been loaded yet, and
        /// Disconnect(organisationUser) puts it back to null.
        /// </summary>
        private RestProfile _currentQboRestProfile;
        /// <summary>
        /// Lazily filled caches; null means not fetched yet, so assigning null through a setter
        /// makes the next read fetch again.
        /// </summary>
        private List<Customer> _QboCustomers;
        private List<Vendor> _QboVendors;
        private List<Invoice> _QboInvoices;
        private List<Payment> _QboPayments;
        private List<CreditMemo> _QboCredits;
        private List<Bill> _QboBills;
        private List<Intuit.Ipp.Data.Item> _QboItems;
        private List<Term> _QboTerms;
        private List<TaxRate> _QboTaxRates;
        private List<TaxCode> _QboTaxCodes;
        private List<PaymentMethod> _QboPaymentMethods;
        private List<Account> _QboAccounts;
        private List<Class> _QboClasses;
        /// <summary>
        /// Copied from the user in InitialiseUser; it stays empty until that call.
        /// </summary>
        private string Slug = "";

        /// <summary>
        /// Start the connection for this user
        /// </summary>
        /// <param name="organisationUser">The organisation and user we are working for</param>
        public void InitialiseUser(OrganisationUser organisationUser)
        {
            _organisationUser = organisationUser;
            Slug = organisationUser.Slug;
        }

        /// <summary>
        /// Get the organisation and user summary
        /// </summary>
        public OrganisationUser GetUser()
        {
            return _organisationUser;
        }

        public string GetAccountCode()
        {
            // Takes the revenue accounts, keeps Income ones and returns the QboId of the first by
            // name, or null when there are none; for income accounts named "Consulting" and
            // "Sales" it returns Consulting's id.
            return FetchAllRevenueAccounts().Where(account => account.AccountType == QboAccountTypeEnum.Income).OrderBy(a =>
                a.AccountName)?.FirstOrDefault()?.QboId;
        }

        const string currentQboRestProfileSessionKey = "CurrentQboRestProfile";

        /// <summary>
        /// Session-wide profile keyed by currentQboRestProfileSessionKey; it needs
        /// HttpContext.Current and a session, and the getter stores a new empty profile when the
        /// slot is empty, so it does not return null.
        /// </summary>
        public static RestProfile CurrentQboRestProfile
        {
            get
            {
                if (HttpContext.Current.Session[currentQboRestProfileSessionKey] == null)
                    HttpContext.Current.Session[currentQboRestProfileSessionKey] = new RestProfile();
                return (RestProfile)HttpContext.Current.Session[currentQboRestProfileSessionKey];
            }
            set { HttpContext.Current.Session[currentQboRestProfileSessionKey] = value; }
        }

        private OAuth2Client _oAuthClient = null;

        /// <summary>
        /// Built once per instance from app settings; the callback is BaseUrl plus
        /// "/Connect/QboOAuth/Authorize", and the environment is "production" only when
        /// SynergyEnvironment is exactly "live", otherwise "sandbox".
        /// </summary>
        public OAuth2Client OAuthClient
        {
            get
            {
                if (_oAuthClient == null)
                {
                    var callbackUrl = ConfigurationManager.AppSettings["BaseUrl"].ToString() + "/Connect/QboOAuth/Authorize";
                    var environment = ConfigurationManager.AppSettings["SynergyEnvironment"] == "live" ? "production" : "sandbox";
                    _oAuthClient = new OAuth2Client(
                        ConfigurationManager.AppSettings["qboClientId"],
                        ConfigurationManager.AppSettings["qboClientSecret"],
                        callbackUrl,
                        environment
                    );
                }
                return _oAuthClient;
            }
        }

        public DateTime GetLockDate(OrganisationUser organisationUser)
        {
            // Returns the same fixed date for every user.
            return new DateTime(2000, 1, 1);
        }

        private List<Customer> QboCustomers
        {
            get
            {
                // Fetched on first read only; Select(i => i) followed by ToList just copies the
                // fetched objects into a new list.
                if (_QboCustomers == null) _QboCustomers = FetchQboObjects<Customer>("Customer").Select(i => i).ToList<Customer>();
                return _QboCustomers;
            }

            set
            {
                _QboCustomers = value;
            }
        }

        private List<Vendor> QboVendors
        {
            get
            {
                if (_QboVendors == null) _QboVendors = FetchQboObjects<Vendor>("Vendor").Select(i => i).ToList<Vendor>();
                return _QboVendors;
            }

            set
            {
                _QboVendors = value;
            }
        }

        private List<Invoice> QboInvoices
        {
            get
            {
                // Unlike the reference lists, invoices are never fetched here; the list starts
                // empty so callers can add to it without a null check.
                if (_QboInvoices == null)
                {
                    _QboInvoices = new List<Invoice>();
                }
                return _QboInvoices;
            }

            set
            {
                _QboInvoices = value;
            }
        }

        public List<Payment> QboPayments
        {
            get
            {
                // Starts as an empty list on first read and is not fetched from QBO; the credits
                // and bills lists below behave the same way.
                if (_QboPayments == null)
                {
                    _QboPayments = new List<Payment>();
                }
                return _QboPayments;
            }

            set
            {
                _QboPayments = value;
            }
        }

        public List<CreditMemo> QboCredits
        {
            get
            {
                if (_QboCredits == null)
                {
                    _QboCredits = new List<CreditMemo>();
                }
                return _QboCredits;
            }

            set
            {
                _QboCredits = value;
            }
        }

        public List<Intuit.Ipp.Data.Bill> QboBills
        {
            get
            {
                if (_QboBills == null)
                {
                    _QboBills = new List<Intuit.Ipp.Data.Bill>();
                }
                return _QboBills;
            }

            set
            {
                _QboBills = value;
            }
        }

        public List<Intuit.Ipp.Data.Item> QboItems
        {
            get
            {
                // Items, terms, tax rates, tax codes, payment methods, accounts and classes below
                // all follow the customer pattern: one fetch by entity name on first read.
                if (_QboItems == null) _QboItems = FetchQboObjects<Intuit.Ipp.Data.Item>("Item").Select(i => i).ToList<Intuit.Ipp.Data.Item>();
                return _QboItems;
            }

            set
            {
                _QboItems = value;
            }
        }

        public List<Term> QboTerms
        {
            get
            {
                if (_QboTerms == null) _QboTerms = FetchQboObjects<Term>("Term").Select(i => i).ToList<Term>();
                return _QboTerms;
            }

            set
            {
                _QboTerms = value;
            }
        }

        public List<TaxRate> QboTaxRates
        {
            get
            {
                if (_QboTaxRates == null) _QboTaxRates = FetchQboObjects<TaxRate>("TaxRate").Select(i => i).ToList<TaxRate>();
                return _QboTaxRates;
            }

            set
            {
                _QboTaxRates = value;
            }
        }

        public List<TaxCode> QboTaxCodes
        {
            get
            {
                if (_QboTaxCodes == null) _QboTaxCodes = FetchQboObjects<TaxCode>("TaxCode").Select(i => i).ToList<TaxCode>();
                return _QboTaxCodes;
            }

            set
            {
                _QboTaxCodes = value;
            }
        }

        public List<PaymentMethod> QboPaymentMethods
        {
            get
            {
                if (_QboPaymentMethods == null) _QboPaymentMethods = FetchQboObjects<PaymentMethod>("PaymentMethod").Select(i => i).ToList<PaymentMethod>();
                return _QboPaymentMethods;
            }

            set
            {
                _QboPaymentMethods = value;
            }
        }

        public List<Account> QboAccounts
        {
            get
            {
                if (_QboAccounts == null) _QboAccounts = FetchQboObjects<Account>("Account").Select(i => i).ToList<Account>();
                return _QboAccounts;
            }

            set
            {
                _QboAccounts = value;
            }
        }

        public List<Class> QboClasses
        {
            get
            {
                if (_QboClasses == null) _QboClasses = FetchQboObjects<Class>("Class").Select(qboClass => qboClass).ToList<Class>();
                return _QboClasses;
            }

            set
            {
                _QboClasses = value;
            }
        }

        public void SaveRestProfile(OrganisationUser organisationUser, RestProfile restProfile)
        {
            // The profile is stored as JSON keyed by user Id, Username and the QuickBooksOnline
            // provider code.
            var sessionDetails = JsonConvert.SerializeObject(restProfile);
            _db.ConnectSessionDetails.AddOrUpdate(organisationUser.Id, organisationUser.Username, (int)StdConnectProvider.QuickBooksOnline, sessionDetails);
            // The database is committed before either cache changes, so if SaveChanges throws, the
            // instance and session copies still hold the old tokens.
            _db.SaveChanges();
            _currentQboRestProfile = restProfile;
            // Both caches are updated so that later calls through either GetRestProfile or
            // CurrentQboRestProfile see the new tokens.
            CurrentQboRestProfile = restProfile;
        }

        private RestProfile RestoreRestProfile(OrganisationUser organisationUser)
        {
            // Looks up the row for this user, username and provider; when a row exists it is
            // deserialised and cached, otherwise a fresh empty profile is returned and only
            // GetRestProfile caches it.
            var sessionDetails = _db.ConnectSessionDetails.Get(organisationUser.Id, organisationUser.Username, (int)StdConnectProvider.QuickBooksOnline);
            if (sessionDetails != null) {
                _currentQboRestProfile = JsonConvert.DeserializeObject<RestProfile>(sessionDetails.SessionDetails);
                return _currentQboRestProfile;
            }
            return new RestProfile();
        }

        public RestProfile GetRestProfile(OrganisationUser organisationUser)
        {
            // The database is read only on the first call per instance; later calls return the
            // cached profile even when a different user is passed in.
            if (_currentQboRestProfile == null)
            {
                _currentQboRestProfile = RestoreRestProfile(organisationUser);
            }
            return _currentQboRestProfile;
        }

        public void DeleteRestProfile(OrganisationUser organisationUser)
        {
            // Removes only the stored row; the instance field and the session copy are left as
            // they are.
            _db.ConnectSessionDetails.Delete(organisationUser.Id, organisationUser.Username, (int)StdConnectProvider.QuickBooksOnline);
            _db.SaveChanges();
        }

        private ServiceContext GetServiceContext(RestProfile profile)
        {
            // The access token is used exactly as stored, with no refresh here, so an expired
            // token only shows up when a request is made.
            OAuth2RequestValidator oauthValidator = new OAuth2RequestValidator(profile.OAuthAccessToken);
            ServiceContext context = new ServiceContext(profile.RealmId, IntuitServicesType.QBO, oauthValidator);
            // Overrides the SDK's QBO base URL with the qboApiBaseUrl app setting before the
            // context is used or logged.
            context.IppConfiguration.BaseUrl.Qbo = ConfigurationManager.AppSettings["qboApiBaseUrl"].ToString();
            TraceLogger.LogTrace("QBOServiceContextCreated:" + context.IppConfiguration.BaseUrl.ToString(), null, false);
            return context;
        }

        private DataService GetQboDataService()
        {
            // Uses the user set by InitialiseUser, so a null _organisationUser reaches
            // GetRestProfile when InitialiseUser has not been called.
            RestProfile profile = GetRestProfile(_organisationUser);
            ServiceContext context = GetServiceContext(profile);
            return new DataService(context);
        }

        public bool ResetConnection()
        {
            // Returns true without changing any state.
            return true;
        }

        public void ConnectAndCreateRestProfile(OrganisationUser organisationUser, string remoteCompanyName, Guid ConnectionGuid)
        {
            // Always throws for this provider.
            throw new NotImplementedException("Not implemented for QBO");
        }

        public bool GetQboConnectionStatus()
        {
            // Checks only the session copy and ignores expiry; reading it on an empty session
            // creates an empty profile, so the result is false.
            return CurrentQboRestProfile.OAuthAccessToken != null;
        }

        public bool GetQboConnectionStatus(OrganisationUser organisationUser)
        {
            // this will try and establish a connection - call this the first time we have a user request and store the profile
            RestProfile profile = GetRestProfile(organisationUser);
            // A refresh is tried only when a token exists, its expiry has passed, and the expiry
            // is not DateTime.MinValue, which is treated as having no expiry; with ExpiresAtUtc at
            // 10:00 UTC and now 10:05 UTC a refresh runs.
            if ((profile.OAuthAccessToken != null) && profile.ExpiresAtUtc < DateTime.UtcNow && profile.ExpiresAtUtc != DateTime.MinValue)
            {
                // With no refresh token, an expired profile is left as it is and still reports
                // connected because its access token is not null.
                if (!string.IsNullOrEmpty(profile.RefreshToken))
                {
                    // The refreshed profile replaces the local one, and its access token decides
                    // the return value.
                    profile = RefreshAccessToken(organisationUser);
                }
            }
            return (profile.OAuthAccessToken != null);
        }

        public RestProfile GetQboConnectionProfile()
        {
            return CurrentQboRestProfile;
        }

        public RestProfile GetQboConnectionProfile(OrganisationUser organisationUser)
        {
            return GetRestProfile(organisationUser);
        }

        // disconnect on session - null connection items only
        public void Disconnect()
        {
            // Clears only the session copy; the database row and the instance cache remain, and
            // the next session read makes a new empty profile.
            CurrentQboRestProfile = null;
        }

        // disconnect on database - revoke the token and null
        public void Disconnect(OrganisationUser organisationUser)
        {
            RestProfile currentRestProfile = GetRestProfile(organisationUser);
            // Revokes the refresh token with Intuit, running the async call on the thread pool and
            // blocking on its result; if revocation throws, the stored row is not deleted.
            var revokeToken = Task.Run(() => OAuthClient.RevokeTokenAsync(currentRestProfile.RefreshToken)).GetAwaiter().GetResult();
            // After revocation the database row is deleted and the instance cache is cleared, but
            // the session copy is not touched.
            DeleteRestProfile(organisationUser);
            _currentQboRestProfile = null;
        }

        private CompanyInfo GetQboCompanyInfo(OrganisationUser organisationUser)
        {
            CompanyInfo retCompanyInfo = new CompanyInfo();
            RestProfile profile = GetRestProfile(organisationUser);
            ServiceContext context = GetServiceContext(profile);
            QueryService<CompanyInfo> querySvc = new QueryService<CompanyInfo>(context);
            // Queries CompanyInfo with the user's profile and returns the first row, or an empty
            // CompanyInfo when the query returns none.
            ReadOnlyCollection<CompanyInfo> companyInfo = querySvc.ExecuteIdsQuery("Select * from CompanyInfo");
            if (companyInfo.Count > 0) retCompanyInfo = companyInfo.FirstOrDefault();
            return retCompanyInfo;
        }

        public List<StdConnectItem> FetchAllItems()
        {
            List<StdConnectItem> items = new List<StdConnectItem>();
            // Each cached item is converted by ItemToQboItem in the order the fetch returned them.
            foreach (Intuit.Ipp.Data.Item item in QboItems)
            {
                items.Add(ItemToQboItem(item));
            }
            return items;
        }

        public List<StdConnectPaymentMethod> FetchAllPaymentMethods()
        {
            List<StdConnectPaymentMethod> paymentMethods = new List<StdConnectPaymentMethod>();
            // Same one-to-one conversion for payment methods, with no filter on active state.
            foreach (PaymentMethod paymentMethod in QboPaymentMethods)
            {
                paymentMethods.Add(PaymentMethodToQboPaymentMethod(paymentMethod));
            }
            return paymentMethods;
        }

        // NOTE: QBO Terms don't seem to be used for invoices (seems to be AccountsReceivableDays at the Customer level for this)
        // and the API returns 500 for 'invoice' terms - only returning 'bill' terms - however for safety do that here for later
        public List<StdConnectTerm> FetchAllTerms()
        {
            // Keeps only terms whose ItemsElementName contains DueDays; AnyIntuitObjects runs in
            // parallel with ItemsElementName, so the index of DueDays picks its value, e.g. names
            // [DiscountPercent, DueDays] give AnyIntuitObjects[1] cast to int.
            return QboTerms.Where(a => a.ItemsElementName.Contains(ItemsChoiceType.DueDays)).Select(x => new StdConnectTerm()
            {
                QboId = x.Id,
                Name = x.Name,
                //NOTE: I needed to look at all the elements and select at the right location, hopefully this is reasonably stable and won't be changed by the API
                DueDays = (int)x.AnyIntuitObjects[x.ItemsElementName.ToList().FindIndex(i => i == ItemsChoiceType.DueDays)]
            }).ToList();
        }

        public List<StdConnectTaxRate> FetchAllTaxRates()
        {
            // Straight projection of every cached tax rate; unlike tax codes, no active filter is
            // applied.
            return QboTaxRates.Select(x => new StdConnectTaxRate()
            {
                QboId = x.Id,
                Name = x.Name,
                Description = x.Description,
                RateValue = x.RateValue
            }).ToList();
        }

        public List<StdConnectTaxCode> FetchAllTaxCodes()
        {
            List<StdConnectTaxCode> taxCodes = new List<StdConnectTaxCode>();
            foreach (TaxCode taxCode in QboTaxCodes)
            {
                // Inactive tax codes are skipped entirely.
                if (taxCode.Active)
                {
                    StdConnectTaxCode staxCode = new StdConnectTaxCode()
                    {
                        QboId = taxCode.Id,
                        Name = taxCode.Name,
                        Description = taxCode.Description,
                        SalesTaxRateIds = new List<string>(),
                    };
                    // Rate id lists default to empty lists and are replaced only when detail rows
                    // exist, so both lists on each result are never null.
                    if(taxCode.SalesTaxRateList != null && taxCode.SalesTaxRateList.TaxRateDetail != null && taxCode.SalesTaxRateList.TaxRateDetail.Count() > 0){
                        // Each id is the TaxRateRef value of a detail row, in detail order.
                        staxCode.SalesTaxRateIds = taxCode.SalesTaxRateList.TaxRateDetail.Select(detail => detail.TaxRateRef.Value.ToString()).ToList();
                    }
                    
                    staxCode.PurchaseTaxRateIds = new List<string>();
                    if (taxCode.PurchaseTaxRateList != null && taxCode.PurchaseTaxRateList.TaxRateDetail != null && taxCode.PurchaseTaxRateList.TaxRateDetail.Count() > 0)
                    {
                        staxCode.PurchaseTaxRateIds = taxCode.PurchaseTaxRateList.TaxRateDetail.Select(detail => detail.TaxRateRef.Value.ToString()).ToList();
                    }
                    taxCodes.Add(staxCode);
                }
            }

            return taxCodes;
        }

        public List<StdConnectContact> FetchAllCustomers()
        {
            // Delegates to FindContactsByDisplayName and returns its list unchanged.
            return FindContactsByDisplayName("");
        }

        public List<StdConnectContact> FetchAllSuppliers()
        {
            // Delegates to FindVendorsByDisplayName and returns its list unchanged.
            return FindVendorsByDisplayName("");
        }

        public List<StdConnectAccount> FetchAllAccounts()
        {
            // Converts every cached account, including non-payment types, and sorts the result by
            // account name.
            return QboAccounts.Select(a => a.IntuitAccountTostdConnectAccount()).OrderBy(y => y.AccountName).ToList();
        }

        public string GetPaymentAccount()
        {
            // Keeps only Bank accounts from the payment accounts and returns the QboId of the
            // first by name, or null; fixed asset accounts are never chosen here.
            return FetchAllPaymentAccounts().Where(account => account.AccountType == QboAccountTypeEnum.Bank).OrderBy(a =>
                a.AccountName)?.FirstOrDefault()?.QboId;
        }

        public List<StdConnectAccount> FetchAllPaymentAccounts()
        {
            // Payment accounts are filtered on the Intuit AccountTypeEnum before conversion, so
            // only Bank and FixedAsset accounts pass, sorted by name.
            AccountTypeEnum[] AccountTypes = { AccountTypeEnum.Bank, AccountTypeEnum.FixedAsset };
            return QboAccounts.Where(a => AccountTypes.Contains(a.AccountType)).Select(a => a.IntuitAccountTostdConnectAccount()).OrderBy(y => y.AccountName).ToList();
        }
    }
}
