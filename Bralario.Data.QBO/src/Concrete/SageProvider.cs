/*
 * Connects the application's standard connect interfaces to a remote accounting system reached
 * through a broker whose URL comes from app settings. Each read or write that reaches the broker
 * builds a SageRequest, serialises it to JSON and posts it with SenderUtils under _identifier,
 * then takes back a typed list. The connection profile is stored as JSON in the database per user
 * and provider code, loaded lazily into a field and mirrored in the web session. _identifier is
 * set by BuildIdentifier, either while a stored profile is restored or while connecting, and must
 * be set before any broker call. Reference lists are fetched on first access and kept for the
 * instance's life, while document lists are replaced by each date fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Configuration;
using Bralario.Data.QBO.Entities;
using Bralario.Data.QBO.Entities.Wiise;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Models.Abstract;
using Bralario.Models.Abstract.Connect;
using Bralario.Models.Connect;
using BralarioRequests;
using Intuit.Ipp.Core;
using Intuit.Ipp.Data;
using Bill = Intuit.Ipp.Data.Bill;
using Invoice = Intuit.Ipp.Data.Invoice;
using Item = Intuit.Ipp.Data.Item;
using TaxCode = Intuit.Ipp.Data.TaxCode;
using Intuit.Ipp.DataService;
using Intuit.Ipp.OAuth2PlatformClient;
using Intuit.Ipp.QueryFilter;
using Intuit.Ipp.Security;
using Newtonsoft.Json;
using Bralario.Connect.DTOs;
using Bralario.Models.Common;

namespace Bralario.Data.QBO.Concrete
{
    /// <summary>
    /// One instance carries one user's state: the user, the loaded profile, _identifier and every
    /// cache. Calls that post to the broker rely on InitialiseUser or ConnectAndCreateRestProfile
    /// having set the identifier first.
    /// </summary>
    public class SageProvider : IStdConnectProvider, ISageProvider
    {
        #region Private Fields
        //Database Unit of Work
        private IDatabaseUnitOfWork _db;

        /// <summary>
        /// Static, so it is read once when the type is first used and shared by every instance; a
        /// missing key leaves it null for every SenderUtils built below.
        /// </summary>
        private static string brokerUrl = System.Configuration.ConfigurationManager.AppSettings["BROKER_URL"];

        /// <summary>
        /// Set only by InitialiseUser, so GetUser returns null until that has run.
        /// </summary>
        private OrganisationUser _organisationUser;
        /// <summary>
        /// Per-instance copy of the stored profile; null means not loaded yet. It is separate from
        /// the session-wide CurrentQboRestProfile, and the two are updated at different points.
        /// </summary>
        private RestProfile _currentQboRestProfile;

        //Cache QBO objects retrieved during this session.
        
        private List<StdConnectContact> _QboCustomers;
        private List<StdConnectSupplier> _QboVendors;
        /// <summary>
        /// Null in any of these fields means not loaded yet. Invoices, payments, credits, bills and
        /// terms start as empty lists, while the other properties fetch from the broker on first
        /// access.
        /// </summary>
        private List<StdConnectInvoice> _QboInvoices;
        private List<StdConnectPayment> _QboPayments;
        private List<StdConnectCredit> _QboCredits;
        private List<StdConnectBill> _QboBills;
        private List<StdConnectItem> _QboItems;
        private List<StdConnectTerm> _QboTerms;
        private List<StdConnectTaxRate> _QboTaxRates;
        private List<StdConnectTaxCode> _QboTaxCodes;
        private List<StdConnectPaymentMethod> _QboPaymentMethods;
        private List<StdConnectAccount> _QboAccounts;
        #endregion

        /// <summary>
        /// Lowercase GUID string set by BuildIdentifier and passed as the first argument of every
        /// PostRequestAndPullResponseList call; it stays null until a profile with a GUID is
        /// restored or a connection is made.
        /// </summary>
        private string _identifier;
        private string Slug = "";

        /// <summary>
        /// Only stores the unit of work; no database or broker call happens until a method needs
        /// one.
        /// </summary>
        public SageProvider(IDatabaseUnitOfWork db)
        {
            _db = db;
        }


        #region IStdConnectProvider
        /// <summary>
        /// Goes through GetRestProfile, so once a profile is cached the same one is returned even
        /// if a different user is passed.
        /// </summary>
        public IConnectSessionProfile GetSessionProfile(OrganisationUser organisationUser)
        {
            return GetRestProfile(organisationUser);
        }

        /// <summary>
        /// If the profile is already cached, for example by an earlier GetSessionProfile call, the
        /// restore step is skipped and _identifier is not rebuilt.
        /// </summary>
        public void InitialiseUser(OrganisationUser organisationUser)
        {
            _organisationUser = organisationUser;
            Slug = organisationUser.Slug;
            // The stored profile names the connection that every broker call is sent on.
            GetRestProfile(organisationUser);
        }

        public OrganisationUser GetUser()
        {
            return _organisationUser;
        }

        /// <summary>
        /// Starts from the revenue list (Income and OtherIncome), keeps only Income, and returns
        /// the QboId of the first by name, or null when there is none. For example, Income accounts
        /// "Sales" and "Fees" plus OtherIncome "Interest" give the id of "Fees".
        /// </summary>
        public string GetAccountCode()
        {
            return
                FetchAllRevenueAccounts()
                .Where(account => account.AccountType == QboAccountTypeEnum.Income)
                .OrderBy(a => a.AccountName)
                .FirstOrDefault()
                ?.QboId;
        }

        /// <summary>
        /// Backed by the ASP.NET session key "CurrentQboRestProfile", so it needs an active request
        /// with session state. The getter stores and returns a new empty RestProfile when the slot
        /// is empty, so it does not return null even after Disconnect sets it to null.
        /// </summary>
        public static RestProfile CurrentQboRestProfile
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["CurrentQboRestProfile"] == null)
                    System.Web.HttpContext.Current.Session["CurrentQboRestProfile"] = new RestProfile();
                return (RestProfile)System.Web.HttpContext.Current.Session["CurrentQboRestProfile"];
            }
            set
            {
                System.Web.HttpContext.Current.Session["CurrentQboRestProfile"] = value;
            }
        }

        /// <summary>
        /// No OAuth2 client is built here; see GetAuthorizationCodeUrl.
        /// </summary>
        public OAuth2Client OAuthClient
        {
            get { return null; }
        }

        /// <summary>
        /// Returns the same fixed date for any user.
        /// </summary>
        public DateTime GetLockDate(OrganisationUser organisationUser)
        {
            return new DateTime(2000, 01, 01);
        }

        #region QBO Object Cache
        /// <summary>
        /// The first access posts GetSageCustomers with no date range and keeps the list.
        /// AddCustomers appends to it. If the fetch throws, the field stays null and the next
        /// access tries again.
        /// </summary>
        private List<StdConnectContact> QboCustomers
        {
            get
            {
                if (_QboCustomers == null)
                {
                    _QboCustomers = FetchSageObjects<StdConnectContact>(SageRequestedData.GetSageCustomers, null, null);
                }
                return _QboCustomers;
            }
        }

        /// <summary>
        /// Fetched the same way with GetSageVendors. AddSupplier appends to it, and
        /// FetchAllSuppliers and FindVendorByNames read from it.
        /// </summary>
        private List<StdConnectSupplier> QboVendors
        {
            get
            {
                if (_QboVendors == null)
                {
                    _QboVendors = FetchSageObjects<StdConnectSupplier>(SageRequestedData.GetSageVendors, null, null);
                }
                return _QboVendors;
            }
        }

        /// <summary>
        /// Not fetched on access: it stays empty until FetchInvoicesFromDate or
        /// FetchInvoicesFromDateRange replaces it. FetchInvoiceById and FetchInvoiceByNumberAndDate
        /// search whatever the last such fetch left here.
        /// </summary>
        private List<StdConnectInvoice> QboInvoices
        {
            get
            {
                // valiant hack to fix the issue of multiple GetInvoices being run, including the ones in the past
                if (_QboInvoices == null)
                {
                    _QboInvoices = new List<StdConnectInvoice>();
                }
                return _QboInvoices;
            }
            
            set
            {
                _QboInvoices = value;
            }
        }
        /// <summary>
        /// Empty until FetchPaymentsFromDate replaces it with the broker's result.
        /// </summary>
        private List<StdConnectPayment> QboPayments
        {
            get
            {
                if (_QboPayments == null)
                {
                    _QboPayments = new List<StdConnectPayment>();
                }
                return _QboPayments;
            }
            set
            {
                _QboPayments = value;
            }
        }
        /// <summary>
        /// Empty until FetchCreditsFromDate replaces it.
        /// </summary>
        private List<StdConnectCredit> QboCredits
        {
            get
            {
                if (_QboCredits == null)
                {
                    _QboCredits = new List<StdConnectCredit>();
                }
                return _QboCredits;
            }
            set
            {
                _QboCredits = value;
            }
        }

        /// <summary>
        /// Starts empty; AddBill appends every bill the broker returns.
        /// </summary>
        public List<StdConnectBill> QboBills
        {
            get
            {
                if (_QboBills == null)
                {
                    _QboBills = new List<StdConnectBill>();
                }
                return _QboBills;
            }
            set
            {
                _QboBills = value;
            }
        }


        /// <summary>
        /// Fetched with GetSageItems on first access and kept until the setter replaces it.
        /// </summary>
        private List<StdConnectItem> QboItems
        {
            get
            {
                if (_QboItems == null) _QboItems = FetchSageObjects<StdConnectItem>(SageRequestedData.GetSageItems, null, null);
                        
                return _QboItems;
            }
            set
            {
                _QboItems = value;
            }
        }
        /// <summary>
        /// Starts empty, and only the setter changes it.
        /// </summary>
        private List<StdConnectTerm> QboTerms
        {
            get
            {
                if (_QboTerms == null) _QboTerms = new List<StdConnectTerm>();
                return _QboTerms;
            }
            set
            {
                _QboTerms = value;
            }
        }
        /// <summary>
        /// Fetched with GetSageTaxRates on first access. Setting null through the public setter
        /// makes the next get fetch again.
        /// </summary>
        public List<StdConnectTaxRate> QboTaxRates
        {
            get
            {
                if (_QboTaxRates == null)
                {
                    _QboTaxRates = FetchSageObjects<StdConnectTaxRate>(SageRequestedData.GetSageTaxRates, null, null);
                }
                return _QboTaxRates;
            }
            set
            {
                _QboTaxRates = value;
            }
        }
        /// <summary>
        /// Fetched with GetSageTaxCodes on first access; setting null forces a new fetch on the
        /// next get.
        /// </summary>
        public List<StdConnectTaxCode> QboTaxCodes
        {
            get
            {
                if (_QboTaxCodes == null)
                {
                    _QboTaxCodes = FetchSageObjects<StdConnectTaxCode>(SageRequestedData.GetSageTaxCodes, null, null);
                }
                return _QboTaxCodes;
            }
            set
            {
                _QboTaxCodes = value;
            }
        }
        /// <summary>
        /// Fetched with GetSagePaymentMethods on first access; setting null forces a new fetch on
        /// the next get.
        /// </summary>
        public List<StdConnectPaymentMethod> QboPaymentMethods
        {
            get
            {
                if (_QboPaymentMethods == null)
                {
                    _QboPaymentMethods = FetchSageObjects<StdConnectPaymentMethod>(SageRequestedData.GetSagePaymentMethods, null, null);
                }
                return _QboPaymentMethods;
            }
            set
            {
                _QboPaymentMethods = value;
            }
        }
        /// <summary>
        /// One GetSageAccounts fetch serves FetchAllAccounts and the payment, revenue and expense
        /// filters, since each of them reads this list.
        /// </summary>
        public List<StdConnectAccount> QboAccounts
        {
            get
            {
                if (_QboAccounts == null)
                {
                    _QboAccounts = FetchSageObjects<StdConnectAccount>(SageRequestedData.GetSageAccounts, null, null);
                }
                return _QboAccounts;
            }

            set
            {
                _QboAccounts = value;
            }
        }
        #endregion

        #region restProfile
        /// <summary>
        /// The whole profile is stored as JSON under the user's id, username and the
        /// QuickBooksOnline provider code. RestoreRestProfile and DeleteRestProfile use the same
        /// key. The session copy is updated, but _currentQboRestProfile is not; callers set it
        /// themselves.
        /// </summary>
        public void SaveRestProfile(OrganisationUser organisationUser, RestProfile restProfile)
        {
            var json = JsonConvert.SerializeObject(restProfile);
            _db.ConnectSessionDetails.AddOrUpdate(organisationUser.Id, organisationUser.Username, (int)StdConnectProvider.QuickBooksOnline, json);
            _db.SaveChanges();
            CurrentQboRestProfile = restProfile;
        }

        /// <summary>
        /// When no row exists, it returns a new empty profile without touching _identifier.
        /// GetRestProfile then caches that empty profile, so later calls do not read the database
        /// again.
        /// </summary>
        private RestProfile RestoreRestProfile(OrganisationUser organisationUser)
        {
            var connectSessionDetail = _db.ConnectSessionDetails.Get(organisationUser.Id, organisationUser.Username, (int)StdConnectProvider.QuickBooksOnline);
            if (connectSessionDetail != null)
            {
                _currentQboRestProfile = JsonConvert.DeserializeObject<RestProfile>(connectSessionDetail.SessionDetails);
                // An empty GUID means no connection was recorded, so _identifier keeps whatever
                // value it already had.
                if (_currentQboRestProfile.ConnectionGuid != Guid.Empty)
                {
                    BuildIdentifier(_currentQboRestProfile.ConnectionGuid);
                }
                return _currentQboRestProfile;
            }
            return new RestProfile();
        }

        /// <summary>
        /// The database is read only on the first call per instance, and the organisationUser
        /// argument is ignored after that.
        /// </summary>
        public RestProfile GetRestProfile(OrganisationUser organisationUser)
        {
            if (_currentQboRestProfile == null)
            {
                _currentQboRestProfile = RestoreRestProfile(organisationUser);
            }
            return _currentQboRestProfile;
        }

        /// <summary>
        /// Removes and commits the stored row only; the instance field and the session copy keep
        /// their values.
        /// </summary>
        public void DeleteRestProfile(OrganisationUser organisationUser)
        {
            _db.ConnectSessionDetails.Delete(organisationUser.Id, organisationUser.Username, (int)StdConnectProvider.QuickBooksOnline);
            _db.SaveChanges();
        }

        /// <summary>
        /// Reports success without posting anything to the broker.
        /// </summary>
        public bool ResetConnection()
        {
            SenderUtils sender = new SenderUtils(brokerUrl);

            return true;
        }

        /// <summary>
        /// Reads the session copy: an empty session yields a fresh profile with no
        /// ReceivedCompanyName, so this returns false until a connect stores a named profile.
        /// </summary>
        public bool GetQboConnectionStatus()
        {
            return (CurrentQboRestProfile.ReceivedCompanyName != null);
        }

        public void ConnectAndCreateRestProfile(OrganisationUser organisationUser, string remoteCompanyName, Guid ConnectionGuid)
        {
            //delete any existing connection profile for this user (just in case, on a sesrve reset for exampple)
            RestProfile currentRestProfile = GetRestProfile(organisationUser);
            // GetRestProfile returns an empty profile when nothing is stored, so in practice the
            // delete runs on every connect.
            if (currentRestProfile != null)
            {
                DeleteRestProfile(organisationUser);
            }

            //set identifier to thr connection guid, and connect the service
            BuildIdentifier(ConnectionGuid);

            // This is the first broker call in the connect, so _identifier must already be built.
            // If it throws, the old profile has already been deleted and no new one is saved.
            var qboCompanyInfo = GetQboCompanyInfo(organisationUser);

            //configure a basic , incomplete RestProfile
            RestProfile restProfile = new RestProfile()
            {
                OAuthAccessToken = null,
                RefreshToken = null,
                RemoteCompanyIdentifier = remoteCompanyName,
                RealmId = qboCompanyInfo.CompanyName,
                ReceivedCompanyName = remoteCompanyName,
                ConnectionGuid = ConnectionGuid
            };

            //save the profile and put it in memory so that when we follow with a connection info request , the broker will have its details and be able, for example,
            //to destroy the connection, or at least , be able to tell the service it doesnt need to try to get the connection details.
            SaveRestProfile(organisationUser, restProfile);

            //now gather the complete profile and update
            restProfile.CompanyName = qboCompanyInfo.CompanyName;
            // Fixed literal; the broker reply supplies only the company name here.
            restProfile.Country = "UK";

            SaveRestProfile(organisationUser, restProfile);
            // Needed because SaveRestProfile updates only the session copy, not the instance
            // field.
            _currentQboRestProfile = restProfile;
        }

        /// <summary>
        /// Loads the profile as a side effect, which may also set _identifier, and then returns
        /// true whatever the profile holds.
        /// </summary>
        public bool GetQboConnectionStatus(OrganisationUser organisationUser)
        {
            RestProfile restProfile = GetRestProfile(organisationUser);
            return true;
        }

        /// <summary>
        /// Session copy; by the getter's rule it is not null.
        /// </summary>
        public RestProfile GetQboConnectionProfile()
        {
            return CurrentQboRestProfile;
        }

        /// <summary>
        /// Per-instance copy, loaded from the database on first use.
        /// </summary>
        public RestProfile GetQboConnectionProfile(OrganisationUser organisationUser)
        {
            return GetRestProfile(organisationUser);
        }

        /// <summary>
        /// Clears only the session copy: the stored row and the instance field remain, and the next
        /// session read creates an empty profile.
        /// </summary>
        public void Disconnect()
        {
            CurrentQboRestProfile = null;
        }

        /// <summary>
        /// Deletes the stored row and clears the instance field, so the next GetRestProfile
        /// re-reads the database and caches an empty profile. The session copy and _identifier keep
        /// their values.
        /// </summary>
        public void Disconnect(OrganisationUser organisationUser)
        {
            RestProfile restProfile = GetRestProfile(organisationUser);
            DeleteRestProfile(organisationUser);
            _currentQboRestProfile = null;

        }
        #endregion
        #region Company Info

        /// <summary>
        /// Uses only the first entry of the reply; an empty reply makes First throw. A non-empty
        /// Error on that entry is rethrown as an exception with the same message.
        /// </summary>
        private StdConnectCompanyInfo GetQboCompanyInfo(OrganisationUser organisationUser)
        
        {
            //set up the singular request identifier and push the request
            SenderUtils sender = new SenderUtils(brokerUrl);

            SageRequest theRequest = new SageRequest
            {
                RequestedData = SageRequestedData.GetSageCompanyInfo
            };

            List<StdConnectCompanyInfo> theResult = sender.PostRequestAndPullResponseList<StdConnectCompanyInfo>(_identifier, theRequest.ToJson());

            StdConnectCompanyInfo companyInfo = theResult.First();

            if (!String.IsNullOrEmpty(companyInfo.Error))
            {
                //bubble the exception
                throw new Exception(companyInfo.Error);
            }
            else
            {
                return companyInfo;
            }


        }

        /// <summary>
        /// Returns a new empty list on each call.
        /// </summary>
        public List<StdConnectItem> FetchAllItems()
        {
            return new List<StdConnectItem>();
        }

        /// <summary>
        /// Returns the cached list itself, so a caller that changes it changes the cache too. The
        /// same holds for the tax, customer and account getters below.
        /// </summary>
        public List<StdConnectPaymentMethod> FetchAllPaymentMethods()
        {
            return QboPaymentMethods;
        }

        public List<StdConnectTerm> FetchAllTerms()
        {
            return new List<StdConnectTerm>();
        }


        public List<StdConnectTaxRate> FetchAllTaxRates()
        {
            return QboTaxRates;
        }

        public List<StdConnectTaxCode> FetchAllTaxCodes()
        {
            return QboTaxCodes;
        }

        public List<StdConnectContact> FetchAllCustomers()
        {
            return QboCustomers;
        }

        /// <summary>
        /// Copies only QboId, DisplayName, SynergyUniqueId and FirstName into a new contact, so
        /// edits to the result do not reach the vendor cache.
        /// </summary>
        private StdConnectContact SupplierToContact(StdConnectSupplier supplier)
        {
            return new StdConnectContact()
            {
                QboId = supplier.QboId,
                DisplayName = supplier.DisplayName,
                SynergyUniqueId = supplier.SynergyUniqueId,
                FirstName = supplier.FirstName

            };
        }
        /// <summary>
        /// Builds a new list of contact copies on each call.
        /// </summary>
        public List<StdConnectContact> FetchAllSuppliers()
        {
            return QboVendors.Select(vend => SupplierToContact(vend)).ToList();
        }

        public List<StdConnectAccount> FetchAllAccounts()
        {
            return QboAccounts;
        }

        /// <summary>
        /// FetchAllPaymentAccounts already keeps only Bank accounts sorted by name, so this returns
        /// the first one's QboId, or null when there are none.
        /// </summary>
        public string GetPaymentAccount()
        {
            return FetchAllPaymentAccounts()
                .Where(account => account.AccountType == QboAccountTypeEnum.Bank)
                .OrderBy(a => a.AccountName)
                .FirstOrDefault()
                ?.QboId;
        }

        /// <summary>
        /// Only Bank accounts count as payment accounts, and the result is sorted by AccountName.
        /// </summary>
        public List<StdConnectAccount> FetchAllPaymentAccounts()
        {
            QboAccountTypeEnum[] AccountTypes = new QboAccountTypeEnum[] { QboAccountTypeEnum.Bank };
            return QboAccounts.Where(a => AccountTypes.Contains(a.AccountType)).OrderBy(y => y.AccountName).ToList();
        }

        /// <summary>
        /// Income and OtherIncome accounts, sorted by name; GetAccountCode narrows this to Income.
        /// </summary>
        public List<StdConnectAccount> FetchAllRevenueAccounts()
        {
            QboAccountTypeEnum[] AccountTypes = new QboAccountTypeEnum[] { QboAccountTypeEnum.Income, QboAccountTypeEnum.OtherIncome };
            return QboAccounts.Where(a => AccountTypes.Contains(a.AccountType)).OrderBy(y => y.AccountName).ToList();
        }

        public List<StdConnectAccount> FetchAllExpenseAccounts()
        {
            QboAccountTypeEnum[] AccountTypes = new QboAccountTypeEnum[] { QboAccountTypeEnum.Expense, QboAccountTypeEnum.OtherExpense, QboAccountTypeEnum.CostofGoodsSold };
            // Expense, other-expense and cost-of-goods-sold accounts count as expense, and the
            // result is sorted by name.
            return QboAccounts.Where(a => AccountTypes.Contains(a.AccountType)).OrderBy(y => y.AccountName).ToList();
        }

        /// <summary>
        /// Returns a new empty list.
        /// </summary>
        public List<StdConnectClass> FetchAllCategories() //used for Classes in QBO
        {
            return new List<StdConnectClass>();
        }
        #endregion
        #region Find Methods


        /// <summary>
        /// Returns an empty list for any name.
        /// </summary>
        public List<StdConnectContact> FindContactsByDisplayName(string name)
        {
            return new List<StdConnectContact>();
        }

        private List<StdConnectContact> FindContacts(String queryString, String whereString)
        {
            return new List<StdConnectContact>();
        }

        /// <summary>
        /// The name goes into a LIKE pattern, so "Acme" gives "SELECT * FROM Vendor WHERE
        /// DisplayName like '%Acme%'"; FindVendors returns an empty list whatever strings it
        /// receives.
        /// </summary>
        public List<StdConnectContact> FindVendorsByDisplayName(string name)
        {
            String whereString = "WHERE DisplayName like '%" + name + "%'";
            String sqlQueryString = "SELECT * FROM Vendor " + whereString;

            return FindVendors(sqlQueryString, whereString);
        }

        private List<StdConnectContact> FindVendors(String queryString, String whereString)
        {
            return new List<StdConnectContact>();
        }

        /// <summary>
        /// Searches only the cached invoices, so it returns null before any date fetch or when the
        /// id is absent.
        /// </summary>
        private StdConnectInvoice FetchInvoiceById(string id)
        {
            return
                QboInvoices.Where(inv => inv.QboId == id).FirstOrDefault();
        }

        /// <summary>
        /// Replaces the invoice cache with invoices from DateFrom onward, with no end date passed.
        /// </summary>
        public List<StdConnectInvoice> FetchInvoicesFromDate(DateTime DateFrom)
        {
            QboInvoices = FetchSageObjects<StdConnectInvoice>(SageRequestedData.GetSageCustomerInvoice, DateFrom, null);
            return QboInvoices;
        }

        /// <summary>
        /// Replaces the cache with the broker's result for the given start and end dates.
        /// </summary>
        public List<StdConnectInvoice> FetchInvoicesFromDateRange(DateTime dateFrom, DateTime dateTo)
        {
            QboInvoices = FetchSageObjects<StdConnectInvoice>(SageRequestedData.GetSageCustomerInvoice, dateFrom, dateTo);

            return QboInvoices;
        }

        public StdConnectInvoice FetchInvoiceByNumberAndDate(string number, DateTime invoiceDate)
        {
            // Looks in the invoices read by the last fetch first; otherwise that day's invoices
            // are read from the broker, which replaces the invoice cache.
            var invoice = QboInvoices.Find(inv => inv.DocNumber == number && inv.TxnDate.Date == invoiceDate.Date);
            // The first pass compares only the date part, so a time of day on invoiceDate does not
            // stop a match.
            if (invoice == null)
            {
                // The broker range is that single day, so only the number is checked here; the
                // fetch also replaces the invoice cache, dropping the earlier range.
                invoice = FetchInvoicesFromDateRange(invoiceDate.Date, invoiceDate.Date).Find(inv => inv.DocNumber == number);
            }
            return invoice;
        }

        /// <summary>
        /// Replaces the credit cache with credits from dateFrom onward.
        /// </summary>
        public List<StdConnectCredit> FetchCreditsFromDate(DateTime dateFrom)
        {
            QboCredits = FetchSageObjects<StdConnectCredit>(SageRequestedData.GetSageCustomerCredit, dateFrom, null);

            return QboCredits;
        }

        private List<Invoice> FindInvoice(String queryString)
        {
            return new List<Invoice>();
        }

        private List<CreditMemo> FindCredit(String queryString)
        {
            return null;
        }


        /// <summary>
        /// Replaces the payment cache with payments from dateFrom onward; the request carries only
        /// the date.
        /// </summary>
        public List<StdConnectPayment> FetchPaymentsFromDate(DateTime dateFrom, List<StdConnectCredit> credits, String cusPaymentJournalId)
        {
            QboPayments = FetchSageObjects<StdConnectPayment>(SageRequestedData.GetSageCustomerPayment, dateFrom, null);

            return QboPayments;
        }


        /// <summary>
        /// Returns a new empty list for any date.
        /// </summary>
        public List<StdConnectBill> FetchBillsFromDate(DateTime DateFrom)
        {
            return new List<StdConnectBill>();
        }

        private List<Bill> FindBills(String queryString)
        {
            return null;
        }



        /// <summary>
        /// Supplier ids are resolved first, so an unknown supplier throws before anything is
        /// posted.
        /// </summary>
        public List<StdConnectBill> AddBill(List<StdConnectBill> ItemsToAdd)
        {
            //Populate the Qbo Values - i.e replace the values for the Contct etc - this happens here as we need to pass the QBO ID references.
            ItemsToAdd = PopulateQboBillValues(ItemsToAdd);
            SenderUtils sender = new SenderUtils(brokerUrl);

            SageRequest theRequest = new SageRequest()
            {
                RequestedData = SageRequestedData.SendSageBill,
                AdditionalRequestPayload = ItemsToAdd.ToJson()
            };

            List<StdConnectBill> theResult = sender.PostRequestAndPullResponseList<StdConnectBill>(_identifier, theRequest.ToJson());

            //After we sent them, add them to the cache
            foreach (StdConnectBill bill in theResult)
            {
                // Each returned bill is appended with no duplicate check, unlike the customer and
                // vendor merges.
                QboBills.Add(bill);
            }

            return theResult;
        }

        /// <summary>
        /// Exact, case-sensitive match on DisplayName that returns the first cached customer or
        /// null; the first use loads the customer cache.
        /// </summary>
        private StdConnectContact FindCustomerByNames(string displayName)
        {
            return
                QboCustomers.Find(customer => customer.DisplayName == displayName);
        }

        /// <summary>
        /// Same match against the vendor cache, converted to a contact copy, or null when nothing
        /// matches.
        /// </summary>
        public StdConnectContact FindVendorByNames(string displayName)
        {
            StdConnectSupplier found = QboVendors.Find(vendor => vendor.DisplayName == displayName);
            return
                found == null ? null : SupplierToContact(found);
        }

        private Item FindItemByName(string name)
        {
            return null;

        }

        private TaxCode FindTaxCodeByRateId(string id)
        {
            return null;
        }
        #endregion
        #region Populate Values

        /// <summary>
        /// The parameter hides the QboInvoices property, so the loop walks the caller's list rather
        /// than the cache. Contacts that already have a QboId are left as they are. The list is
        /// changed in place and returned.
        /// </summary>
        private List<StdConnectInvoice> PopulateQboInvoiceValues(List<StdConnectInvoice> QboInvoices)
        {
            foreach (var invoice in QboInvoices)
            {
                if (String.IsNullOrEmpty(invoice.Contact.QboId))
                {
                    //Find the Id Reference and replace it
                    if (QboCustomers.Any(cust => cust.SynergyUniqueId == invoice.Contact.SynergyUniqueId && !String.IsNullOrEmpty(cust.QboId) ))
                    {
                        // For example, an invoice whose contact has an empty QboId and
                        // SynergyUniqueId "C1" gets the cached customer with "C1", whose QboId
                        // then travels in the payload. An exception on a later invoice leaves
                        // earlier invoices already swapped.
                        invoice.Contact = QboCustomers.Where(cust => cust.SynergyUniqueId == invoice.Contact.SynergyUniqueId).First();
                        
                    }
                    else
                    {
                        //The customer wasn't found in the list of qbo customers. Or the Unique Id was blank because the contact on the original invoice is 
                        //wrong.
                        throw new Exception("Invalid contact - could not be found:" + invoice.Contact);
                    }
                }
            }
            return QboInvoices;
        }

        /// <summary>
        /// Same rule for credits: a contact without a QboId is replaced by the cached customer with
        /// the same SynergyUniqueId, otherwise it throws.
        /// </summary>
        private List<StdConnectCredit> PopulateQboCreditValues(List<StdConnectCredit> QboCredits)
        {
            foreach (StdConnectCredit credit in QboCredits)
            {
                if (String.IsNullOrEmpty(credit.Contact.QboId))
                {
                    //Find the Id Reference and replace it
                    if (QboCustomers.Any(cust => cust.SynergyUniqueId == credit.Contact.SynergyUniqueId && !String.IsNullOrEmpty(cust.QboId)))
                    {
                        credit.Contact = QboCustomers.Where(cust => cust.SynergyUniqueId == credit.Contact.SynergyUniqueId).First();

                    }
                    else
                    {
                        //The customer wasn't found in the list of qbo customers. Or the Unique Id was blank because the contact on the original invoice is 
                        //wrong.
                        throw new Exception("Invalid contact - could not be found:" + credit.Contact);
                    }
                }
            }
            return QboCredits;
        }

        /// <summary>
        /// The parameter hides the QboBills property. Suppliers are matched against the vendor
        /// cache by SynergyUniqueId, and the first unmatched one throws.
        /// </summary>
        private List<StdConnectBill> PopulateQboBillValues(List<StdConnectBill> QboBills)
        {

            foreach (StdConnectBill bill in QboBills)
            {
                if (String.IsNullOrEmpty(bill.Supplier.QboId))
                {
                    //Find the Id Reference and replace it
                    if (QboVendors.Any(cust => cust.SynergyUniqueId == bill.Supplier.SynergyUniqueId && !String.IsNullOrEmpty(cust.QboId)))
                    {
                        bill.Supplier = QboVendors.Where(cust => cust.SynergyUniqueId == bill.Supplier.SynergyUniqueId).First();

                    }
                    else
                    {
                        //The customer wasn't found in the list of qbo customers. Or the Unique Id was blank because the contact on the original invoice is 
                        //wrong.
                        throw new Exception("Invalid contact - could not be found:" + bill.Supplier);
                    }
                }
            }
            return QboBills;
        }

        private List<StdConnectPayment> PopulateQboPaymentValues(List<StdConnectPayment> QboPayments)
        {
            return null;
        }
        #endregion
        #region helpers
        /// <summary>
        /// Called from RestoreRestProfile and ConnectAndCreateRestProfile; every later broker post
        /// sends this 36-character hyphenated string.
        /// </summary>
        private void BuildIdentifier(Guid guid)
        {
            //for some reason the browser replaces all uppercase to lower - this is a security issue , so we will have to convert everything
            //to lower case at both ends to ensure the identifier stays consistent.
            SenderUtils sender = new SenderUtils(brokerUrl);
            _identifier = guid.ToString().ToLower();
        }

        #endregion
        #region MissingRestProfile
        /// <summary>
        /// This sends one request to the broker and returns its list unchanged, unless an entry
        /// carries the connector's error for a read it could not make: that is thrown, as
        /// GetQboCompanyInfo throws the company info Error. A null startDate or endDate is passed
        /// through as is, and _identifier must already be set.
        /// </summary>
        private List<T> FetchSageObjects<T>(SageRequestedData requestData , DateTime? startDate , DateTime? endDate)
        {

            SenderUtils sender = new SenderUtils(brokerUrl);

            SageRequest theRequest = new SageRequest
            {
                RequestedData = requestData,
                StartDate = startDate,
                EndDate = endDate
            };

            List<T> theResult = sender.PostRequestAndPullResponseList<T>(_identifier, theRequest.ToJson());
            // OfType picks entries that are StdConnectValidationErrors<QboValidationError>; when T
            // is unrelated to that type, nothing matches and the list comes back as is. Only the
            // first failing entry's first message is thrown.
            var failed = theResult.OfType<StdConnectValidationErrors<QboValidationError>>().FirstOrDefault(r => r.AnyValidationErrors);
            if (failed != null)
            {
                throw new Exception(failed.ValidationErrors.First().Message);
            }
            return theResult;

        }
        /// <summary>
        /// Wraps the item in a one-element list; the result is the first returned item, or null if
        /// the list comes back empty.
        /// </summary>
        public StdConnectItem AddLineItems(StdConnectItem item)
        {
            List<StdConnectItem> lineItems = new List<StdConnectItem>() { item };

            item = AddLineItems(lineItems).FirstOrDefault();
            return item;
        }

        /// <summary>
        /// Returns the same list it was given; no request is posted.
        /// </summary>
        public List<StdConnectItem> AddLineItems(List<StdConnectItem> ItemsToAddOrUpdate)
        {
            SenderUtils sender = new SenderUtils(brokerUrl);
            {
                return ItemsToAddOrUpdate;

            }
        }
        #endregion

        #region Add Methods
        /// <summary>
        /// Returns null if the broker replies with an empty list.
        /// </summary>
        private StdConnectContact AddCustomer(StdConnectContact customer)
        {
            List<StdConnectContact> customers = new List<StdConnectContact>() { customer };
            customer = AddCustomers(customers).FirstOrDefault();
            return customer;
        }

        //Adds all Customers (these are contacts) in a collection to the QBO database.

        public List<StdConnectContact> AddCustomers(List<StdConnectContact> CustomersToAdd)
        {
            
            // Unlike invoices and credits, customers are posted as given, with no id lookup
            // beforehand.
            SenderUtils sender = new SenderUtils(brokerUrl);
                SageRequest theRequest = new SageRequest()
                {
                    RequestedData = SageRequestedData.SendCustomer,
                    AdditionalRequestPayload = CustomersToAdd.ToJson()

                };

                List<StdConnectContact> theResult = sender.PostRequestAndPullResponseList<StdConnectContact>(_identifier, theRequest.ToJson());

                //Update the Cached result.
                foreach (StdConnectContact contact in theResult)
                {
                    // Reading QboCustomers here loads the cache if needed, and that load may
                    // already hold the new contact; a match on either QboId or SynergyUniqueId
                    // skips the add. Two null SynergyUniqueId values also count as a match.
                    if (!QboCustomers.Any(cust => cust.QboId == contact.QboId) && !QboCustomers.Any(cust => cust.SynergyUniqueId == contact.SynergyUniqueId))
                    {
                        //Only add the customer if it doesn't already exist cached.
                        QboCustomers.Add(contact);

                    }
                }
                return theResult;
        }
        //Adds all Vendors (these are contacts) in a collection to the QBO database.

        public List<StdConnectSupplier> AddSupplier(List<StdConnectSupplier> SuppliersToAdd)
        {

            // Posts the suppliers as given; the reply is merged into the vendor cache by the same
            // two-key rule as customers.
            SenderUtils sender = new SenderUtils(brokerUrl);
            SageRequest theRequest = new SageRequest()
            {
                RequestedData = SageRequestedData.SendVendor,
                AdditionalRequestPayload = SuppliersToAdd.ToJson()

            };

            List<StdConnectSupplier> theResult = sender.PostRequestAndPullResponseList<StdConnectSupplier>(_identifier, theRequest.ToJson());

            //Update the Cached result.
            foreach (StdConnectSupplier contact in theResult)
            {
                if (!QboVendors.Any(cust => cust.QboId == contact.QboId) && !QboVendors.Any(cust => cust.SynergyUniqueId == contact.SynergyUniqueId))
                {
                    //Only add the customer if it doesn't already exist cached.
                    QboVendors.Add(contact);

                }
            }
            return theResult;
        }

        //Add a Single Invoice
        public StdConnectInvoice AddInvoice(StdConnectInvoice Invoice)
        {
            // Returns the first invoice the broker sends back, or null if there is none.
            List<StdConnectInvoice> invoices = new List<StdConnectInvoice>() { Invoice };
            Invoice = AddInvoice(invoices).FirstOrDefault();
            return Invoice;
        }

        //Add a Collection of Invoices
        public List<StdConnectInvoice> AddInvoice(List<StdConnectInvoice> ItemsToAdd)
        {
            //Populate the Qbo Values - i.e replace the values for the Contct etc - this happens here as we need to pass the QBO ID references.
            ItemsToAdd = PopulateQboInvoiceValues(ItemsToAdd);
            // Contact ids have been resolved above, so an unknown contact throws before the post.
            // The reply is returned without being added to the invoice cache.
            SenderUtils sender = new SenderUtils(brokerUrl);
            {
                SageRequest theRequest = new SageRequest()
                {
                    RequestedData = SageRequestedData.SendCustomerInvoice,
                    AdditionalRequestPayload = ItemsToAdd.ToJson()
                };

                return sender.PostRequestAndPullResponseList<StdConnectInvoice>(_identifier, theRequest.ToJson());
            }
        }

        //Add a Single Credit.
        public StdConnectCredit AddCredit(StdConnectCredit credit)
        {
            List<StdConnectCredit> credits = new List<StdConnectCredit>() { credit };


            // Returns the first credit returned, or null when the reply is empty.
            credit = AddCredits(credits).FirstOrDefault();
            return credit;
        }
        //Add a Collection of Credits.

        public List<StdConnectCredit> AddCredits(List<StdConnectCredit> ItemsToAdd)
        {
            // Resolves contact ids in place, throwing on the first contact not in the customer
            // cache, before anything is sent.
            ItemsToAdd = PopulateQboCreditValues(ItemsToAdd);

            SenderUtils sender = new SenderUtils(brokerUrl);
            {
                SageRequest theRequest = new SageRequest()
                {
                    RequestedData = SageRequestedData.SendCustomerCredit,
                    AdditionalRequestPayload = ItemsToAdd.ToJson()
                };

                return sender.PostRequestAndPullResponseList<StdConnectCredit>(_identifier, theRequest.ToJson());
            }
        }
        //Add a Single Payment

        public StdConnectPayment AddPayment(StdConnectPayment Payment, string cusPaymentJournalId)
        {
            List<StdConnectPayment> Payments = new List<StdConnectPayment>() { Payment };
            Payment = AddPayments(Payments, cusPaymentJournalId).FirstOrDefault();
            return Payment;
        }
        //Add a Collection of Payents.

        public List<StdConnectPayment> AddPayments(List<StdConnectPayment> PaymentsToAdd, string cusPaymentJournalId)
        {
            return null;
        }

        #endregion
        #region Conversion Methods

        private StdConnectInvoice InvoiceToQboInvoice(Invoice Invoice)
        {
            return null;
        }


        private Line QboLineToLine(StdConnectInvoiceLineItem qboInvoiceLine, string qboCountry)
        {
            return null;
        }

        private StdConnectBill BillToQboBill(Bill bill)
        {
            return null;
        }


        private Bill QboBillToBill(StdConnectBill QboBill)
        {
            return null;
        }

        private Line QboBillLineToLine(QboBillLine qboLineItem)
        {
            return null;
        }


        private CreditMemo QboCreditToCreditMemo(StdConnectCredit qboCredit)
        {
            return null;
        }

        /// <summary>
        /// Copies only Name and UnitPrice into a new Item.
        /// </summary>
        private Item QboLineItemToItem(StdConnectInvoiceLineItem item)
        {
            Item qboItem = new Item()
            {
                Name = item.Name,
                UnitPrice = item.UnitPrice
            };

            return qboItem;
        }

        /// <summary>
        /// Copies Id, Name, Description and RatePercent; other Item fields are not carried over.
        /// </summary>
        private StdConnectItem ItemToQboItem(Item Item)
        {
            StdConnectItem StdConnectItem = new StdConnectItem()
            {
                Id = Item.Id,
                Name = Item.Name,
                Description = Item.Description,
                RatePercent = Item.RatePercent
                        

            };
            return StdConnectItem;
        }

        private Payment QboPaymentToPayment(StdConnectPayment QboPayment)
        {
            return null;
        }

        #endregion
        #region Auth Methods

        public string GetAuthorizationCodeUrl(OrganisationUser organisationUser)
        {
            //for now, because we are using a broker API, we will simple return null to indicate we don't need to open an authorisation popup.
            return null;
        }

        /// <summary>
        /// Any call throws.
        /// </summary>
        public RestProfile GetAccessTokenUsingCode(OrganisationUser organisationUser, string code, string realmId)
        {
            throw new Exception("not implemented");
        }


        #endregion
        /// <summary>
        /// Fixed display name for this provider.
        /// </summary>
        public string GetDisplayName()
        {
            return "Sage";
        }

        /// <summary>
        /// Passes the Sage provider code and then one true flag followed by five false flags, in
        /// the constructor's order.
        /// </summary>
        public StdConnectCapabilities GetConnectCapabilities()
        {
            return new StdConnectCapabilities((int)StdConnectProvider.Sage, true, false, false, false, false, false);
        }

        #region Not Implemented
        /// <summary>
        /// Returns a new empty list.
        /// </summary>
        public List<CustomerPaymentJournal> FetchAllCustomerPaymentJournals()
        {
            return new List<CustomerPaymentJournal>();
        }
        #endregion

        #endregion
    }





}
