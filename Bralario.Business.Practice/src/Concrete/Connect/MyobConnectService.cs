/*
 * Wraps the provider held in _myob so callers can set up users, manage their stored session
 * profiles and refresh tokens through one service. It also queues a sync by posting the sync data
 * to an API task endpoint. It also builds and clears per-organisation cache keys for export data.
 * The constructor stores its repositories and services for the partial class. Some constructor
 * arguments go only to BaseConnectService. The constructor also fixes per-user cache key strings
 * from the current user's name.
 */
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data;
using Bralario.Data.Abstract;
using Bralario.Data.MyobArl.Abstract;
using Bralario.Data.MyobArl.Entities;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Bralario.Models.Connect;
using System.Diagnostics;
using System.Web;

namespace Bralario.Business.Practice.Concrete.Connect
{
	public partial class MyobConnectService : BaseConnectService, IMyobConnectService
	{
		Data.Abstract.IInvoicesRepository _Invoices;
		Data.Abstract.IDisciplineRepository _Discipline;
		Data.Abstract.ICostCentreRepository _CostCentre;
		Data.Abstract.IPaymentTypeRepository _PaymentType;
		Abstract.IInvoicesService _InvoicesService;
		IProjectsService _projectsService;
		Data.Abstract.IInvoicePaymentsRepository _invoicePayments;
		Data.Abstract.IImportsRepository _importsRepository;
		IAddressFormatterService _addressFormatter;
		IContactsService _contactsService;
		IMyobProvider _myob;
		IRoleService _roles;
		Data.Abstract.IDatabaseUnitOfWork _db;
		Data.Abstract.ITableUnitOfWork _tables;
		Data.Abstract.IBillRepository _bills;
		Data.Abstract.ITransactionRepository _transactions;
		Data.Abstract.IExpenseTypesRepository _expenseTypes;
		Data.Abstract.IConnectSynchronisedRecordsRepository _synchronisedRecords;
		IApiTaskConnectRepository _apiTaskRepositoryConnect;
		MeasureDuration _myobTimer;
		/// <summary>
		/// Both keys are built once in the constructor from the current user's name. For example,
		/// user name u1 gives myob_last_search_u1 and myob_contacts_u1, so cached entries are kept
		/// apart per user.
		/// </summary>
		string _cacheSearchKey = "";
		string _cacheListKey = "";

		#region "Init"
		/// <summary>
		/// InvoiceTerms, TaxRules, Numbering and currencyService are handed only to the base
		/// constructor. db, tables and projectsService go to the base and are also kept in fields
		/// here.
		/// </summary>
		public MyobConnectService(
			IDatabaseUnitOfWork db,
			IInvoicesRepository Invoices,
			IInvoiceTermRepository InvoiceTerms,
			ITaxRuleRepository TaxRules,
			INumberingRepository Numbering,
			IDisciplineRepository Discipline,
			ICostCentreRepository CostCentre,
			IPaymentTypeRepository PaymentType,
			IInvoicesService InvoicesService,
			IContactsService contactsService,
			ICurrentUser currentUser,
			IRoleService roles,
			IMyobProvider myob,
			IProjectsService projectsService,
			ITableUnitOfWork tables,
			IInvoicePaymentsRepository invoicePayments,
			IImportsRepository importsRepository,
			IAddressFormatterService addressFormatter,
			IBillRepository bills,
			ITransactionRepository transactions,
			IExpenseTypesRepository expenseTypes,
			IConnectSynchronisedRecordsRepository synchronisedRecords,
			ICurrencyService currencyService,
			Data.Abstract.IApiTaskConnectRepository apiTaskRepositoryConnect
		) : base(db, InvoiceTerms, TaxRules, Numbering, tables, currencyService, projectsService)
		{
			_db = db;
			_Invoices = Invoices;
			_Discipline = Discipline;
			_CostCentre = CostCentre;
			_PaymentType = PaymentType;
			_InvoicesService = InvoicesService;
			_contactsService = contactsService;
			_myob = myob;
			_roles = roles;
			_cacheSearchKey = string.Format("myob_last_search_{0}", currentUser.UserName);
			_cacheListKey = string.Format("myob_contacts_{0}", currentUser.UserName);
			_projectsService = projectsService;
			_tables = tables;
			_invoicePayments = invoicePayments;
			_importsRepository = importsRepository;
			_addressFormatter = addressFormatter;
			_bills = bills;
			_transactions = transactions;
			_expenseTypes = expenseTypes;
			_synchronisedRecords = synchronisedRecords;

			_apiTaskRepositoryConnect = apiTaskRepositoryConnect;
		}
		#endregion

		#region "Public Methods"

		/// <summary>
		/// This method and the session profile methods after it pass straight through to the
		/// provider, adding no checks or state of their own.
		/// </summary>
		public void InitialiseUser(Bralario.Models.OrganisationUser organisationUser)
		{
			_myob.InitialiseUser(organisationUser);
		}

		public void SaveSessionProfile(Bralario.Models.OrganisationUser organisationUser, MyobSessionProfile myobSessionData)
		{
			_myob.SaveSessionProfile(organisationUser, myobSessionData);
		}

		public MyobSessionProfile RestoreSessionProfile(Bralario.Models.OrganisationUser organisationUser)
		{
			return _myob.RestoreSessionProfile(organisationUser);
		}

		public MyobSessionProfile GetSessionProfile(Bralario.Models.OrganisationUser organisationUser)
		{
			return _myob.GetSessionProfile(organisationUser);
		}

		public void DeleteSessionProfileIfInvalid(Bralario.Models.OrganisationUser organisationUser)
		{
			_myob.DeleteSessionProfileIfInvalid(organisationUser);
		}

		public void DeleteSessionProfile(Bralario.Models.OrganisationUser organisationUser)
		{
			_myob.DeleteSessionProfile(organisationUser);
		}

		public void RefreshTokensIfExpired(OrganisationUser organisationUser)
		{
			// The provider is initialised for this user before the expiry check, so the refresh
			// works on the given user's session.
			_myob.InitialiseUser(organisationUser);
			_myob.RefreshTokensIfExpired(organisationUser);
		}

		/// <summary>
		/// Nothing here awaits or starts a task. The method looks up the organisation only to get
		/// its slug for the route, then posts the sync data to the Myob Process endpoint with
		/// connectSettingsId in the query string.
		/// </summary>
		public void ProcessDataAsync(ConnectSyncData syncData, long organisationId, long connectSettingsId)
		{
			var organisation = _db.Organisations.GetById(organisationId);

			// Pending unit-of-work changes are committed before the request is posted.
			_db.SaveChanges();

			_apiTaskRepositoryConnect.Post(
				$"/Api/v2/Organisation/{organisation.Slug}/Myob/Process?connectSettingsId={connectSettingsId}",
				syncData);
		}
		#endregion

		#region Cache

		/// <summary>
		/// The key is returned whether or not an entry existed, so the caller always learns which
		/// key was targeted.
		/// </summary>
		public string RemoveCacheForExportData(OrganisationUser organisationUser, long OrganisationId)
		{
			var searchRequest = GetCacheKeyForExportData(organisationUser, OrganisationId);
			if (ApplicationDataCache.Exists(searchRequest))
			{
				ApplicationDataCache.Clear(searchRequest);
			}

			return searchRequest;
		}

		public string GetCacheKeyForExportData(OrganisationUser organisationUser, long OrganisationId)
		{
			// The profile is dereferenced directly, so a null profile would throw a
			// NullReferenceException when building the key.
			var sessionProfile = _myob.GetSessionProfile(organisationUser);

			// For example, organisation 12 with session detail 7 gives
			// GetMyobExportData_Organisation_12_sessionProfileId_7. A different session profile
			// therefore maps to a separate cache entry.
			return string.Format("GetMyobExportData_Organisation_{0}_sessionProfileId_{1}", OrganisationId, sessionProfile.ConnectSessionDetailId);

		}
		#endregion
	}
}
