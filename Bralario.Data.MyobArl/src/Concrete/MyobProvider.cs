/*
 * Links one organisation user to an accounting company file through the MYOB AccountRight SDK. It
 * converts contacts, suppliers, employees, jobs, accounts, tax codes, invoices, bills and payments
 * between local models and SDK contracts. The expected call order is InitialiseUser, then OAuth
 * through ConnectionUrl and SaveAuthorizationCode, then Login to pick a company file. Tokens,
 * credentials and the chosen file live in a session profile stored as JSON through the unit of
 * work. Each later API call runs RefreshTokensIfExpired and GetAuthentication first, reads pages
 * through MyobConnectRetry, and uses per-instance lists that fill on first use and that inserts
 * and updates keep current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using Address = MYOB.AccountRight.SDK.Contracts.Version2.Contact.Address;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
using MYOB.AccountRight.SDK.Contracts.Version2.Company;
using MYOB.AccountRight.SDK.Services;
using MYOB.AccountRight.SDK.Services.Contact;
using MYOB.AccountRight.SDK.Services.GeneralLedger;
using MYOB.AccountRight.SDK.Services.Sale;
using MYOB.AccountRight.SDK.Services.Purchase;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Data.MyobArl.Abstract;
using Bralario.Data.MyobArl.Entities;
using Bralario.Infrastructure;
using System.Configuration;
using System.Diagnostics;
using Newtonsoft.Json;
using System.Web;
using MYOB.AccountRight.SDK.Contracts.Version2;
using MYOB.AccountRight.SDK.Services.Company;


namespace Bralario.Data.MyobArl.Concrete
{
    /// <summary>
    /// One instance carries the state of one user: a cached session profile, lazily loaded lists of
    /// company-file records and the lock and year-end dates found at login. Mixing users on the
    /// same instance would mix these caches, because nothing here keys them by user.
    /// </summary>
    public class MyobProvider : IMyobProvider
    {

        #region local fields
        private const int PageSize = 400;
        /// <summary>
        /// Used only to read, upsert and delete the persisted session profile row;
        /// SaveSessionProfile and DeleteSessionProfile commit straight away through SaveChanges.
        /// </summary>
        private IDatabaseUnitOfWork _db;
        /// <summary>
        /// Set by InitialiseUser and read by every private API helper (token refresh,
        /// authentication, retry ids). InitialiseUser therefore has to run before any fetch, find
        /// or add method, or those helpers dereference null.
        /// </summary>
        private OrganisationUser _organisationUser;
        /// <summary>
        /// Assigned only by SetEnvironment. The session-based overloads (CurrentConnection(),
        /// SaveAuthorizationCode(code), FindCompanyFiles(), Logout) index into it without a null
        /// check. Only ClearAuthorizationCode() guards against it being unset.
        /// </summary>
        private HttpSessionStateBase session;
        /// <summary>
        /// In-memory copy of the persisted profile. GetSessionProfile fills it once, and setting it
        /// back to null is how the class forces the next GetSessionProfile to reload from storage.
        /// </summary>
        private MyobSessionProfile _currentMyobSessionProfile = null;

        /// <summary>
        /// Record caches: null means not loaded yet, and the matching public property fills the
        /// field on first read. Assigning null through a property setter makes the next read call
        /// the API again.
        /// </summary>
        private List<Customer> _MyobContacts = null;
        private List<Supplier> _myobSuppliers = null;
        private List<Employee> _myobEmployees = null;
        private List<ServiceInvoice> _MyobInvoices = null;
        private List<ServiceBill> _myobBills = null;
        private List<Account> _MyobAccounts = null;
        private List<Job> _MyobJobs = null;
        private List<TaxCode> _MyobTaxCodes = null;
        /// <summary>
        /// Default tax codes, resolved once per instance from the company file's country. They are
        /// used when building customers, suppliers and bill freight tax codes.
        /// </summary>
        private TaxCode _DefaultContactTaxCode = null;
        private TaxCode _defaultSupplierTaxCode = null;

        /// <summary>
        /// Client id and secret are read from app settings on every access. Together with
        /// AuthorizedCallbackUrl they form the ApiConfiguration that each API method builds afresh.
        /// </summary>
        private string ClientID { get { return ConfigurationManager.AppSettings["MyobArlClientID"]; } }
        private string Secret { get { return ConfigurationManager.AppSettings["MyobArlClientSecret"]; } }
        /// <summary>
        /// Sent as the OAuth state value by ConnectionUrl. It holds whichever value InitialiseUser
        /// or SetEnvironment assigned last.
        /// </summary>
        private string Slug = "";

        #endregion


        #region Constructor

        /// <summary>
        /// Only stores the unit of work. No user or session exists yet, so InitialiseUser (and
        /// SetEnvironment for the session-based overloads) must follow before other calls.
        /// </summary>
        public MyobProvider(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        /// <summary>
        /// Binds the instance to a user and copies the user's slug for ConnectionUrl. It does not
        /// load the session profile; GetSessionProfile does that lazily on first need.
        /// </summary>
        public void InitialiseUser(OrganisationUser organisationUser)
        {
            _organisationUser = organisationUser;
            Slug = organisationUser.Slug;
        }

        #endregion


        #region Connection related

        /// <summary>
        /// Redirect URI used both in the authorization URL and in every ApiConfiguration, so the
        /// token exchange sends the same value as the login request. With CallbackUrl set to X, the
        /// result is X/MyobConnect/Authorized.
        /// </summary>
        private string AuthorizedCallbackUrl
        {
            get
            {
                return string.Format("{0}/MyobConnect/Authorized", ConfigurationManager.AppSettings["CallbackUrl"]);
            }
        }


        public string ConnectionUrl
        {
            get
            {
                // Builds an OAuth authorization-code request to the configured auth URL with scope
                // CompanyFile. The slug goes in the state parameter, which an OAuth server returns
                // with the code to the redirect URI. The values are inserted as they stand, with
                // no URL encoding in this method.
                var loginUrl = string.Format("{0}?client_id={1}&redirect_uri={2}&response_type=code&scope={3}&state={4}",
                    ConfigurationManager.AppSettings["MyobAuthUrl"],
                    ClientID,
                    AuthorizedCallbackUrl,
                    "CompanyFile",
                    Slug);
                return loginUrl;
            }
        }

        #endregion


        #region Object Caching in Memory


        /// <summary>
        /// The first read loads only active customers, because GetContactsFromApi defaults
        /// activeOnly to true. FindContactByCardId and the payment and invoice population steps
        /// look up customers here, so an inactive customer is not found through this cache.
        /// </summary>
        public List<Customer> MyobContacts
        {
            get
            {
                if (_MyobContacts == null)
                {
                    _MyobContacts = GetContactsFromApi();
                }
                return _MyobContacts;
            }
            set
            {
                _MyobContacts = value;
            }
        }

        /// <summary>
        /// The first read loads active suppliers only. AddSupplier and PopulateMyobBillValues read
        /// and extend this list.
        /// </summary>
        public List<Supplier> MyobSuppliers
        {
            get
            {
                if (_myobSuppliers == null)
                {
                    _myobSuppliers = GetSuppliersFromApi();
                }
                return _myobSuppliers;
            }
            set { _myobSuppliers = value; }
        }


        /// <summary>
        /// Loaded from the API with a fixed IsActive filter. FindEmployeeFromCache searches only
        /// this list and never calls the API once it is filled.
        /// </summary>
        public List<Employee> MyobEmployees
        {
            get
            {
                if (_myobEmployees == null)
                {
                    _myobEmployees = GetEmployeesFromApi();
                }
                return _myobEmployees;
            }
            set { _myobEmployees = value; }
        }

        /// <summary>
        /// Never fetched on first read; it starts as an empty list. FetchInvoicesFromDate replaces
        /// it, and AddInvoice and FindInvoiceByNameAndDate append to it, so its content depends on
        /// what this instance has already done.
        /// </summary>
        public List<ServiceInvoice> MyobInvoices
        {
            get
            {
                if (_MyobInvoices == null)
                {
                    _MyobInvoices = new List<ServiceInvoice>();
                }
                return _MyobInvoices;
            }
            set { _MyobInvoices = value; }
        }

        /// <summary>
        /// An empty query makes FindBills return every bill in the company file. The first access,
        /// for example the first successful AddBill, triggers that full paged download.
        /// </summary>
        public List<ServiceBill> MyobBills
        {
            get
            {
                if (_myobBills == null)
                {
                    _myobBills = FindBills("");
                }
                return _myobBills;
            }
            set { _myobBills = value; }
        }

        /// <summary>
        /// Holds every account, headers and all types included. The Fetch*Accounts and
        /// Get*AccountByCode methods filter this list in memory.
        /// </summary>
        public List<Account> MyobAccounts
        {
            get
            {
                if (_MyobAccounts == null)
                {
                    _MyobAccounts = GetAccountsFromApi();
                }
                return _MyobAccounts;
            }
            set { _MyobAccounts = value; }
        }

        public List<Job> MyobJobs
        {
            get
            {
                if (_MyobJobs == null)
                {
                    _MyobJobs = GetJobsFromApi();
                }
                return _MyobJobs;
            }
            set { _MyobJobs = value; }
        }

        /// <summary>
        /// Filled from the API on first read. FindDefaultContactTaxCode scans it for the country's
        /// default codes.
        /// </summary>
        public List<TaxCode> MyobTaxCodes
        {
            get
            {
                if (_MyobTaxCodes == null)
                {
                    _MyobTaxCodes = GetTaxCodesFromApi();
                }
                return _MyobTaxCodes;
            }
            set { _MyobTaxCodes = value; }
        }

        /// <summary>
        /// Resolved once per instance. When no matching code exists, FindDefaultContactTaxCode
        /// returns a new, non-null TaxCode. That object is cached too, so the lookup is not retried
        /// and its UID stays the default Guid.
        /// </summary>
        public TaxCode DefaultContactTaxCode
        {
            get
            {
                if (_DefaultContactTaxCode == null)
                {
                    _DefaultContactTaxCode = FindDefaultContactTaxCode();
                }
                return _DefaultContactTaxCode;
            }
        }

        /// <summary>
        /// Filled through the same FindDefaultContactTaxCode lookup as the contact default, but
        /// cached in its own field. Both defaults therefore come from the same country rule.
        /// </summary>
        public TaxCode DefaultSupplierTaxCode
        {
            get
            {
                if (_defaultSupplierTaxCode == null)
                {
                    _defaultSupplierTaxCode = FindDefaultContactTaxCode();
                }
                return _defaultSupplierTaxCode;
            }
        }

        /// <summary>
        /// Set by Login and copied into the persisted profile. GetLockDate reads the profile's copy
        /// rather than this property, so the property is only meaningful on the instance that ran
        /// Login.
        /// </summary>
        public DateTime LockDate { get; set; }

        public DateTime FinancialYearEndDate { get; set; }

        public string MYOBCountry { get; set; }
        #endregion


        #region connection authentication

        /// <summary>
        /// Serializes the whole profile, tokens, credentials and company file included, and upserts
        /// it under the key of user id, username and 2L. It does not touch
        /// _currentMyobSessionProfile, so the in-memory copy stays whatever object the caller
        /// passed or already held.
        /// </summary>
        public void SaveSessionProfile(OrganisationUser organisationUser, MyobSessionProfile myobSessionData)
        {
            string myobSessionDataJson = JsonConvert.SerializeObject(myobSessionData);

            // Save to DB
            _db.ConnectSessionDetails.AddOrUpdate(organisationUser.Id, organisationUser.Username, 2L, myobSessionDataJson);
            _db.SaveChanges();
        }

        /// <summary>
        /// When a stored row exists, the JSON is deserialized, stamped with the row id and cached
        /// in _currentMyobSessionProfile. Without a row, a fresh empty profile is returned, whose
        /// null Tokens make the connection checks report not connected.
        /// </summary>
        public MyobSessionProfile RestoreSessionProfile(OrganisationUser organisationUser)
        {
            var sessionDetail = _db.ConnectSessionDetails
                .Get(organisationUser.Id, organisationUser.Username, 2L);

            if (sessionDetail != null) //if user Signed in from any of the computers
            {
                _currentMyobSessionProfile = JsonConvert.DeserializeObject<MyobSessionProfile>(sessionDetail.SessionDetails);
                _currentMyobSessionProfile.ConnectSessionDetailId = sessionDetail.Id;
                return _currentMyobSessionProfile;
            }
            else //if user Signed out from all the computers; so kill all exisitng sessions
            {
                return new MyobSessionProfile();
            }
        }

        /// <summary>
        /// Loads the profile only once per instance. Later calls return the same object, so changes
        /// a caller makes before saving are seen by other methods. The organisationUser argument
        /// only matters on the first load; after that a different user still gets the cached
        /// profile.
        /// </summary>
        public MyobSessionProfile GetSessionProfile(OrganisationUser organisationUser)
        {
            if (_currentMyobSessionProfile == null)
            {
                _currentMyobSessionProfile = RestoreSessionProfile(organisationUser);
            }

            return _currentMyobSessionProfile;
        }


        /// <summary>
        /// Removes the stored row for the same key that SaveSessionProfile uses. The in-memory copy
        /// is left as it is, which is why DeleteSessionProfileIfInvalid clears
        /// _currentMyobSessionProfile itself.
        /// </summary>
        public void DeleteSessionProfile(OrganisationUser organisationUser)
        {

            // DELETE Record
            _db.ConnectSessionDetails
                .Delete(organisationUser.Id, organisationUser.Username, 2L);

            _db.SaveChanges();
        }


        /// <summary>
        /// A profile with no tokens is left alone. Otherwise it is deleted once the seconds elapsed
        /// since ReceivedTime reach Tokens.ExpiresIn. For example, with ExpiresIn 1200 the row
        /// survives at 1199 seconds and is removed at 1200.
        /// </summary>
        public void DeleteSessionProfileIfInvalid(OrganisationUser organisationUser)
        {
            //check if token and session is valid
            MyobSessionProfile myobSessionProfile = GetSessionProfile(organisationUser);

            if (myobSessionProfile.Tokens != null)
            {
                // The subtraction takes UtcNow, so ReceivedTime is treated as a UTC time.
                var timeSinceReceived = DateTime.UtcNow - myobSessionProfile.Tokens.ReceivedTime;
                if (timeSinceReceived.TotalSeconds >= myobSessionProfile.Tokens.ExpiresIn)
                {
                    // Nulling the cached copy after deleting the row makes the next
                    // GetSessionProfile find no row and return an empty profile.
                    DeleteSessionProfile(organisationUser);
                    _currentMyobSessionProfile = null;
                }
            }

        }



        /// <summary>
        /// The parameter Slug shadows the field, so this.Slug is needed to assign the field. Only
        /// this method supplies the session used by the session-based overloads.
        /// </summary>
        public void SetEnvironment(HttpSessionStateBase session, string Slug)
        {
            this.session = session;
            this.Slug = Slug;
        }


        /// <summary>
        /// Reads connection state from the web session rather than the stored profile. Stored
        /// tokens under "myob_oauth" mean connected, and a stored company file under
        /// "myob_company_file" means logged in. When not connected, IsLoggedIn keeps its default.
        /// </summary>
        public MyobConnectionStatus CurrentConnection()
        {
            var loginStatus = new MyobConnectionStatus
            {
                IsConnected = session["myob_oauth"] != null
            };


            if (loginStatus.IsConnected)
            {
                if (session["myob_company_file"] != null)
                {
                    // The temporary profile only holds the cast company file. Its
                    // CompanyFile.CompanyFile supplies the name and the id as a string.
                    var myobSessionProfile = new MyobSessionProfile();
                    myobSessionProfile.CompanyFile = (CompanyFileWithResources)session["myob_company_file"];
                    loginStatus.IsLoggedIn = true;
                    loginStatus.CompanyFileName = myobSessionProfile.CompanyFile.CompanyFile.Name;
                    loginStatus.RemoteCompanyIdentifier = myobSessionProfile.CompanyFile.CompanyFile.Id.ToString();

                }
                else
                {
                    loginStatus.IsLoggedIn = false;
                }
            }

            return loginStatus;
        }

        /// <summary>
        /// Same rules as the session overload, but it reads the stored profile: non-null Tokens
        /// means connected, and a non-null CompanyFile means logged in. This is the check that
        /// reflects Login, because Login writes to the profile.
        /// </summary>
        public MyobConnectionStatus CurrentConnection(OrganisationUser organisationUser)
        {

            var loginStatus = new MyobConnectionStatus();
            var myobSessionProfile = GetSessionProfile(organisationUser);

            loginStatus.IsConnected = myobSessionProfile.Tokens != null;


            if (loginStatus.IsConnected)
            {

                if (myobSessionProfile.CompanyFile != null)
                {

                    loginStatus.IsLoggedIn = true;
                    var companyFile = myobSessionProfile.CompanyFile;
                    loginStatus.CompanyFileName = companyFile.CompanyFile.Name;
                    loginStatus.RemoteCompanyIdentifier = companyFile.CompanyFile.Id.ToString();
                }
                else
                {
                    loginStatus.IsLoggedIn = false;
                }
            }

            return loginStatus;

        }


        /// <summary>
        /// Exchanges the authorization code for tokens with the SDK OAuth service and keeps both
        /// code and tokens in the web session. Any failure from GetTokens propagates, and nothing
        /// is persisted.
        /// </summary>
        public void SaveAuthorizationCode(string code)
        {
            session["myob_code"] = code;
            var config = new ApiConfiguration(ClientID, Secret, AuthorizedCallbackUrl);
            var authService = new MYOB.AccountRight.SDK.Services.OAuthService(config);
            session["myob_oauth"] = authService.GetTokens(code);

        }

        /// <summary>
        /// Profile-based version: the code and the returned tokens are set on the cached profile
        /// and saved straight away. Any existing company file and credentials on the profile stay
        /// as they were.
        /// </summary>
        public void SaveAuthorizationCode(OrganisationUser organisationUser, string code)
        {

            var myobSessionProfile = GetSessionProfile(organisationUser);

            myobSessionProfile.AuthorizationCode = code;
            var config = new ApiConfiguration(ClientID, Secret, AuthorizedCallbackUrl);
            var authService = new MYOB.AccountRight.SDK.Services.OAuthService(config);
            myobSessionProfile.Tokens = authService.GetTokens(code);

            //Save session to DB
            SaveSessionProfile(organisationUser, myobSessionProfile);
        }


        /// <summary>
        /// Nulls the company file, tokens and credentials session entries; the code entry is left
        /// alone. When SetEnvironment was never called, the method does nothing.
        /// </summary>
        public void ClearAuthorizationCode()
        {
            if (session != null)
            {
                if (session["myob_company_file"] != null)
                {
                    session["myob_company_file"] = null;
                }
                if (session["myob_oauth"] != null)
                {
                    session["myob_oauth"] = null;
                }
                if (session["myob_credentials"] != null)
                {
                    session["myob_credentials"] = null;
                }
            }
        }


        /// <summary>
        /// Clears the company file, tokens and credentials on the cached profile and saves it. The
        /// stored row remains, but its null Tokens make CurrentConnection(user) report not
        /// connected.
        /// </summary>
        public void ClearAuthorizationCode(OrganisationUser organisationUser)
        {

            var myobSessionProfile = GetSessionProfile(organisationUser);

            if (myobSessionProfile != null)
            {

                if (myobSessionProfile.CompanyFile != null)
                {
                    myobSessionProfile.CompanyFile = null;
                }
                if (myobSessionProfile.Tokens != null)
                {
                    myobSessionProfile.Tokens = null;
                }
                if (myobSessionProfile.Credentials != null)
                {
                    myobSessionProfile.Credentials = null;
                }

                SaveSessionProfile(organisationUser, myobSessionProfile);
            }

        }


        /// <summary>
        /// Resets the SDK key service that holds the current tokens, then clears and persists the
        /// profile. The order matters, because ClearAuthorizationCode nulls the tokens that Reset
        /// is given.
        /// </summary>
        public void LogoutMyobOnline(OrganisationUser organisationUser)
        {
            var myobSessionProfile = GetSessionProfile(organisationUser);

            var keyService = new OAuthKeyService
            {
                OAuthResponse = myobSessionProfile.Tokens
            };
            keyService.Reset();

            ClearAuthorizationCode(organisationUser);
        }


        /// <summary>
        /// Opens a company file for the user. The file is chosen by id from the files visible to
        /// the OAuth tokens and opened with the given username and password. On success it reads
        /// the country, lock date and financial year end, stores them on the instance and the
        /// profile, and saves. Validation and communication errors return false and leave the
        /// profile unchanged; other exceptions propagate.
        /// </summary>
        public bool Login(OrganisationUser organisationUser, string id, string username, string password)
        {
            var myobSessionProfile = GetSessionProfile(organisationUser);

            bool isLogedInSucesfull = true;
            CompanyFileWithResources companyFile = null;
            var config = new ApiConfiguration(ClientID, Secret, AuthorizedCallbackUrl);
            var keyService = new OAuthKeyService
            {
                OAuthResponse = myobSessionProfile.Tokens
            };
            var companyFileService = new CompanyFileService(config, null, keyService);
            // The id is compared with Guid.ToString(), so it must be in that lowercase hyphenated
            // form to match.
            var selection = companyFileService.GetRange().ToList().Where(c => c.Id.ToString() == id).FirstOrDefault();
            var myobCredentials = new CompanyFileCredentials(username, password);
            try
            {
                companyFile = companyFileService.Get(selection, myobCredentials);
            }
            catch (ApiValidationException eApiValidationException)
            {
                var errorMessage = eApiValidationException.Message;
                isLogedInSucesfull = false; // Used this indicate login failed
            }
            catch (ApiCommunicationException eApiCommunication)
            {
                var errorMessage = eApiCommunication.Message;
                isLogedInSucesfull = false; // Used this indicate login failed
            }
            
            // The company file, credentials and dates are only stored after the file has been
            // opened with the credentials.
            if (companyFile != null)
            {

                myobSessionProfile.CompanyFile = companyFile;
                myobSessionProfile.Credentials = myobCredentials;

                // The country saved here is what GetMyobCountry later reads from the profile to
                // choose default tax codes.
                MYOBCountry = companyFile.CompanyFile.Country;
                

                //get the lock date                
                var companyPrefService = new CompanyPreferencesService(config, null, keyService);
                CompanyPreferences companyPref = companyPrefService.Get(
                    selection, myobCredentials);
                if (companyPref != null)
                {
                    // A missing preferences object or a null LockPeriodPriorTo both fall back to
                    // the fixed early date, so LockDate always holds a value after a successful
                    // login.
                    if (companyPref.System.LockPeriodPriorTo != null)
                    {
                        LockDate = companyPref.System.LockPeriodPriorTo ?? new DateTime(2000, 01, 01);
                    }
                    else
                    {
                        LockDate = new DateTime(2000, 01, 01);
                    }
                }
                else
                {
                    LockDate = new DateTime(2000, 01, 01);
                }

                //get the financial year from accounting service properties
                var accProvider = new AccountingPropertiesService(config, null, keyService);
                AccountingProperties accountingProperties = accProvider.Get(selection, selection.Id, myobCredentials);
                if (accountingProperties != null)
                {
                    int currentFinacialYear = accountingProperties.CurrentFinancialYear;
                    int endMonth = accountingProperties.LastMonthFinancialYear;
                    // The year end is the last day of the end month in the year before
                    // CurrentFinancialYear. With financial year Y and end month 6 this gives 30
                    // June of Y-1. With end month 2, DaysInMonth gives the 29th when Y-1 is a leap
                    // year.
                    FinancialYearEndDate = new DateTime(currentFinacialYear - 1,
                        endMonth, DateTime.DaysInMonth(currentFinacialYear - 1, endMonth));
                }
                else
                {
                    FinancialYearEndDate = new DateTime(2000, 01, 01);
                }

                // Copies the dates and country into the profile so that GetLockDate and
                // GetMyobCountry can read them on later requests, through any instance that loads
                // this row.
                myobSessionProfile.LockDate = LockDate;
                myobSessionProfile.FinancialYearEndDate = FinancialYearEndDate;
                myobSessionProfile.Country = MYOBCountry;

                //Save to DB
                SaveSessionProfile(organisationUser, myobSessionProfile);

            }

            return isLogedInSucesfull;
        }


        /// <summary>
        /// Clears only the session's company file. The OAuth tokens stay, so CurrentConnection()
        /// then reports connected but not logged in.
        /// </summary>
        public void Logout()
        {
            session["myob_company_file"] = null;
        }
        #endregion




        //****************************************************************************************

        #region Customers

        public List<MyobCompanyFile> FindCompanyFiles()
        {
            // Lists every company file visible to the OAuth tokens kept in the web session,
            // copying id, library path, name, product version and URI. No company-file credentials
            // are needed for this listing.
            List<MyobCompanyFile> companyFiles = new List<MyobCompanyFile>();

            var config = new ApiConfiguration(ClientID, Secret, AuthorizedCallbackUrl);
            var keyService = new OAuthKeyService
            {
                OAuthResponse = (OAuthTokens)session["myob_oauth"]
            };
            var companyFileService = new CompanyFileService(config, null, keyService);
            var files = companyFileService.GetRange().ToList();
            files.ForEach(f =>
            {
                companyFiles.Add(new MyobCompanyFile
                {
                    Id = f.Id,
                    LibraryPath = f.LibraryPath,
                    Name = f.Name,
                    ProductVersion = f.ProductVersion,
                    Uri = f.Uri
                });

            });


            return companyFiles;
        }

        /// <summary>
        /// Same listing as the session overload, but it authenticates with the tokens from the
        /// stored profile. That lets it run after SaveAuthorizationCode(user, code) and before
        /// Login.
        /// </summary>
        public List<MyobCompanyFile> FindCompanyFiles(OrganisationUser organisationUser)
        {

            List<MyobCompanyFile> companyFiles = new List<MyobCompanyFile>();

            var myobSessionProfile = GetSessionProfile(organisationUser);

            var config = new ApiConfiguration(ClientID, Secret, AuthorizedCallbackUrl);

            var keyService = new OAuthKeyService
            {
                OAuthResponse = myobSessionProfile.Tokens
            };
            var companyFileService = new CompanyFileService(config, null, keyService);
            var files = companyFileService.GetRange().ToList();
            files.ForEach(f =>
            {
                companyFiles.Add(new MyobCompanyFile
                {
                    Id = f.Id,
                    LibraryPath = f.LibraryPath,
                    Name = f.Name,
                    ProductVersion = f.ProductVersion,
                    Uri = f.Uri
                });

            });


            return companyFiles;
        }


        /// <summary>
        /// Gathers the configuration, token holder, company file and credentials that every data
        /// call needs. It dereferences the profile's CompanyFile, so a completed Login is required;
        /// without one this throws before any request is made.
        /// </summary>
        private MyobAuthentication GetAuthentication()
        {
            var config = new ApiConfiguration(ClientID, Secret, AuthorizedCallbackUrl);

            MyobSessionProfile myobSessionProfile = GetSessionProfile(_organisationUser);

            var keyService = new OAuthKeyService()
            {
                OAuthResponse = myobSessionProfile.Tokens
            };
            var companyFile = myobSessionProfile.CompanyFile;
            var myobCredentials = myobSessionProfile.Credentials;

            return new MyobAuthentication()
            {
                OAuthKeyService = keyService,
                ApiConfiguration = config,
                CompanyFile = companyFile.CompanyFile,
                CompanyFileCredentials = myobCredentials
            };

        }

        /// <summary>
        /// Runs before nearly every API call. It uses a fixed threshold of 900 seconds, not
        /// Tokens.ExpiresIn: tokens received 600 seconds ago are kept, and at 900 seconds a refresh
        /// starts. It dereferences Tokens, so a profile without tokens throws here.
        /// </summary>
        public void RefreshTokensIfExpired(OrganisationUser organisationUser)
        {

            MyobSessionProfile myobSessionProfile = GetSessionProfile(organisationUser);

            double timeSinceReceived = (DateTime.UtcNow - myobSessionProfile.Tokens.ReceivedTime).TotalSeconds;
            double expiresIn = 900; //This is the duration before the Oauth tokens expire, by default is 15 minutes (900 seconds)
            if (timeSinceReceived >= expiresIn)
            {
                TraceLogger.LogTrace(string.Format("myob-{0} -> " +
                    "Access Token nearing Expiry. Current token duration: {1} -> " +
                    "Refreshing Access Token", organisationUser.Username, timeSinceReceived));
                RefreshTokens(organisationUser);
            }
        }

        /// <summary>
        /// Runs AttemptRefreshToken through MyobConnectRetry keyed by the user's id. The refresh
        /// itself works on the user given to InitialiseUser; the argument only supplies the retry
        /// helper's id.
        /// </summary>
        public void RefreshTokens(OrganisationUser organisationUser)
        {
            MyobConnectRetry _myobConnectRetry = new MyobConnectRetry(organisationUser.Id);


            _myobConnectRetry.RefreshTokens(
                () => { AttemptRefreshToken(); });

        }

        /// <summary>
        /// Renews tokens from freshly loaded stored state. Dropping the cache first means the
        /// renewal starts from the latest persisted tokens rather than a stale copy. After saving,
        /// the cache is dropped again and reloaded, so the in-memory profile becomes the one read
        /// back from storage, whose ReceivedTime is logged.
        /// </summary>
        private void AttemptRefreshToken()
        {
            OrganisationUser organisationUser = _organisationUser;

            _currentMyobSessionProfile = null;

            var config = new ApiConfiguration(ClientID, Secret, AuthorizedCallbackUrl);

            MyobSessionProfile myobSessionProfile = GetSessionProfile(organisationUser);

            var authProvider = new OAuthService(config);
            var _oldTokens = myobSessionProfile.Tokens;
            var _tokens = authProvider.RenewTokens(_oldTokens);
            myobSessionProfile.Tokens = _tokens;

            _currentMyobSessionProfile = null;

            SaveSessionProfile(organisationUser, myobSessionProfile);

            MyobSessionProfile dbMyobSessionProfile = GetSessionProfile(organisationUser);

            TraceLogger.LogTrace(string.Format("myob-{0} -> RefreshTokens() -> New Token ReceivedTime: {1}",
                organisationUser.Username,
                dbMyobSessionProfile.Tokens.ReceivedTime));
        }


        /// <summary>
        /// Goes through the session-based CurrentConnection, so it needs SetEnvironment and returns
        /// null when no company file is in the session.
        /// </summary>
        public string GetCompanyName()
        {
            return CurrentConnection().CompanyFileName;
        }

        /// <summary>
        /// Builds an OData filter for payments dated on or after the day of DateFrom, formatted as
        /// yyyy-MM-dd. Each payment is then split into one MyobPayment per invoice it was applied
        /// to, so a payment spread over three invoices yields three rows.
        /// </summary>
        public List<MyobPayment> FetchPaymentsFromDate(DateTime DateFrom)
        {
            string paymentQueryFormat = "$filter=Date ge datetime'{0}'";
            string queryString = String.Format(paymentQueryFormat, DateFrom.ToString("yyyy-MM-dd"));
            List<MyobPayment> lRetVal = new List<MyobPayment>();

            FindPayment(queryString).ForEach(x =>
            {
                lRetVal.AddRange(PaymentToMyobPayments(x));
            });

            return lRetVal;
        }

        /// <summary>
        /// Pages through customer payments matching the filter, newest first. The filter is always
        /// joined to the count and paging clauses with "&amp;", so this method expects a non-empty
        /// queryString. Unlike FindInvoice, it does not catch validation exceptions.
        /// </summary>
        private List<CustomerPayment> FindPayment(string queryString)
        {

            List<CustomerPayment> lRetVal = new List<CustomerPayment>();


            RefreshTokensIfExpired(_organisationUser);

            var authentication = GetAuthentication();
            var paymentSvc = new CustomerPaymentService(
                authentication.ApiConfiguration,
                null,
                authentication.OAuthKeyService);

            // A new retry helper is made per call, keyed by user id. The count lambda is run
            // through UpdateTableCount before QueryAllData calls the page lambda, which reports
            // how many items each page returned.
            MyobConnectRetry _myobConnectRetry = new MyobConnectRetry(_organisationUser.Id);

            _myobConnectRetry.UpdateTableCount("Get payment count",
                () => { return (int)(paymentSvc.GetRange(
                    authentication.CompanyFile,
                    queryString + "&" + _myobConnectRetry.GetCountQuery(),
                    authentication.CompanyFileCredentials)).Count.GetValueOrDefault(); });


            _myobConnectRetry.QueryAllData("Get all payments",
                (page) =>
                {
                    var payments = paymentSvc.GetRange(
                        authentication.CompanyFile,
                        queryString + "&" + _myobConnectRetry.GetPagingQuery(page) + "&$orderby=Date desc",
                        authentication.CompanyFileCredentials);

                    lRetVal.AddRange(payments.Items);

                    return payments.Items.Count();
                });

            return lRetVal;
        }



        /// <summary>
        /// Resolves customer and invoice ids first, then inserts the payments one at a time.
        /// Successful payments and failed ones both come back in input order, with failures
        /// carrying messages in ValidationErrors. Only ApiValidationException is caught, so any
        /// other error stops the remaining inserts and propagates.
        /// </summary>
        public List<MyobPayment> AddPayment(List<MyobPayment> Payments)
        {

            Payments = PopulateMyobPaymentValues(Payments);

            List<MyobPayment> result = new List<MyobPayment>();

            RefreshTokensIfExpired(_organisationUser);

            var authentication = GetAuthentication();
            var service = new CustomerPaymentService(
                                    authentication.ApiConfiguration,
                                    null,
                                    authentication.OAuthKeyService); CustomerPayment oServicePayment;
            if (Payments.Count > 0)
            {
                Payments.ForEach(x =>
                {
                    oServicePayment = MyobPaymentToPayment(x);
                    try
                    {
                        var query = service.Insert(
                                        authentication.CompanyFile,
                                        oServicePayment, authentication.CompanyFileCredentials);

                        oServicePayment.UID = ExtractNewRecordId(query);

                        result.Add(x);
                    }
                    catch (ApiValidationException eApiValidationException)
                    {
                        TraceLogger.LogError(createExceptionString(eApiValidationException));
                        // This is the same object as the input payment, so the messages are added
                        // to the caller's instance.
                        MyobPayment newMyobPayment = x;

                        // The API's error list is preferred. If the exception carries none, its
                        // message is used, and if that is blank a fixed text is added so every
                        // failed payment has at least one message.
                        if (eApiValidationException.Errors != null)
                        {
                            foreach (Error err in eApiValidationException.Errors)
                            {
                                newMyobPayment.ValidationErrors.Add(err.Message);
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(eApiValidationException.Message))
                            { newMyobPayment.ValidationErrors.Add(eApiValidationException.Message); }
                            else
                            { newMyobPayment.ValidationErrors.Add("Payment has validation errors"); }
                        }
                        result.Add(newMyobPayment);
                    }

                });
            }
            return result;

        }


        /// <summary>
        /// Updates the input list in place. CustomerID comes from the active-customer cache by card
        /// id. InvoiceID comes from FindInvoiceByNameAndDate, which may call the API. When either
        /// lookup fails, the existing id on the payment is left unchanged.
        /// </summary>
        private List<MyobPayment> PopulateMyobPaymentValues(List<MyobPayment> MyobPayments)
        {
            MyobPayments.ForEach(payment =>
            {
                var customer = FindContactByCardId(payment.Contact.CardID);
                if (customer != null)
                { payment.CustomerID = customer.UID; }

                var invoice = FindInvoiceByNameAndDate(payment.InvoiceNumber, payment.InvoiceDate);
                if (invoice != null)
                { payment.InvoiceID = invoice.UID; }

            });

            return MyobPayments;
        }

        /// <summary>
        /// Besides converting the results, it replaces the MyobInvoices cache with them. A later
        /// FindInvoiceByNameAndDate for an invoice in this date range is then answered without an
        /// API call.
        /// </summary>
        public List<MyobInvoice> FetchInvoicesFromDate(DateTime DateFrom)
        {
            string invoiceQueryFormat = "$filter=Date ge datetime'{0}'";
            string queryString = String.Format(invoiceQueryFormat, DateFrom.ToString("yyyy-MM-dd"));

            List<MyobInvoice> lRetVal = new List<MyobInvoice>();

            var oInvoices = FindInvoice(queryString);

            MyobInvoices = oInvoices.ToList();

            oInvoices.ToList().ForEach(x =>
            {
                lRetVal.Add(InvoiceToMyobInvoice(x));
            });

            return lRetVal;
        }


        public List<MyobInvoice> FetchInvoicesFromDateRange(DateTime dateFrom, DateTime dateTo)
        {
            // Both ends are inclusive (ge and le), compared on the yyyy-MM-dd day strings. This
            // method does not touch the invoice cache.
            string invoiceQueryFormat = "$filter=Date ge datetime'" + dateFrom.ToString("yyyy-MM-dd") +
                                            "' and Date le datetime'" + dateTo.ToString("yyyy-MM-dd") + "'";
                                                
            List<MyobInvoice> lRetVal = new List<MyobInvoice>();

            FindInvoice(invoiceQueryFormat).ForEach(x =>
            {
                lRetVal.Add(InvoiceToMyobInvoice(x));
            });

            return lRetVal;
        }


        /// <summary>
        /// Pages through service invoices, newest first. A non-empty filter gets a trailing "&amp;"
        /// so the count and paging clauses can follow it; an empty filter leaves those clauses
        /// standing alone. A validation failure is logged in full and rethrown as a plain Exception
        /// carrying only the message.
        /// </summary>
        private List<ServiceInvoice> FindInvoice(string queryString)
        {

            List<ServiceInvoice> lRetVal = new List<ServiceInvoice>();

            try
            {
                RefreshTokensIfExpired(_organisationUser);

                var authentication = GetAuthentication();

                var invoiceSvc = new ServiceInvoiceService(
                                    authentication.ApiConfiguration,
                                    null,
                                    authentication.OAuthKeyService);

                MyobConnectRetry _myobConnectRetry = new MyobConnectRetry(_organisationUser.Id);

                if (!string.IsNullOrEmpty(queryString))
                { queryString += "&"; }

                _myobConnectRetry.UpdateTableCount("Get invoice count",
                    () =>
                    {
                        return (int)(invoiceSvc.GetRange(
                        authentication.CompanyFile,
                        queryString + _myobConnectRetry.GetCountQuery(),
                        authentication.CompanyFileCredentials)).Count.GetValueOrDefault();
                    });

                _myobConnectRetry.QueryAllData("Get all invoices",
                        (page) =>
                        {
                            var invoices = invoiceSvc.GetRange(
                                authentication.CompanyFile,
                                queryString + _myobConnectRetry.GetPagingQuery(page) + "&$orderby=Date desc",
                                authentication.CompanyFileCredentials);

                            lRetVal.AddRange(invoices.Items);

                            return invoices.Items.Count();
                        });


            }
            catch (ApiValidationException eApiValidationException)
            {
                TraceLogger.LogError(createExceptionString(eApiValidationException));
                throw new Exception(eApiValidationException.Message);
            }
            return lRetVal;
        }


        /// <summary>
        /// Populates customer ids and tax flags, then inserts each invoice separately. On success
        /// the SDK invoice, with the UID parsed from the returned location, is added to
        /// MyobInvoices. A later AddPayment on this instance can then find it by number and date.
        /// Failures return the input invoice with messages; other exception types propagate.
        /// </summary>
        public List<MyobInvoice> AddInvoice(List<MyobInvoice> Invoices)
        {

            Invoices = PopulateMyobInvoiceValues(Invoices);

            List<MyobInvoice> result = new List<MyobInvoice>();

            RefreshTokensIfExpired(_organisationUser);

            var authentication = GetAuthentication();
            var service = new ServiceInvoiceService(
                                    authentication.ApiConfiguration,
                                    null,
                                    authentication.OAuthKeyService); ServiceInvoice oServiceInvoice;
            if (Invoices.Count > 0)
            {
                Invoices.ForEach(x =>
                {
                    oServiceInvoice = MyobInvoiceToInvoice(x);
                    try
                    {
                        var query = service.Insert(
                                        authentication.CompanyFile,
                                        oServiceInvoice, authentication.CompanyFileCredentials);

                        oServiceInvoice.UID = ExtractNewRecordId(query);
                        MyobInvoices.Add(oServiceInvoice);
                        result.Add(x);
                    }
                    catch (ApiValidationException eApiValidationException)
                    {
                        TraceLogger.LogError(createExceptionString(eApiValidationException));

                        MyobInvoice newMyobInvoice = x;

                        if (eApiValidationException.Errors != null)
                        {
                            foreach (Error err in eApiValidationException.Errors)
                            {
                                newMyobInvoice.ValidationErrors.Add(err.Message);
                            }

                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(eApiValidationException.Message))
                            { newMyobInvoice.ValidationErrors.Add(eApiValidationException.Message); }
                            else
                            { newMyobInvoice.ValidationErrors.Add("Invoice has validation errors"); }
                        }
                        result.Add(newMyobInvoice);
                    }
                });
            }
            return result;

        }


        /// <summary>
        /// Updates the invoices in place before conversion. CustomerID is resolved through the
        /// active-customer cache by card id and left unchanged when no match is found.
        /// </summary>
        private List<MyobInvoice> PopulateMyobInvoiceValues(List<MyobInvoice> MyobInvoices)
        {
            MyobInvoices.ForEach(inv =>
            {
                var customer = FindContactByCardId(inv.Contact.CardID);
                if (customer != null)
                { inv.CustomerID = customer.UID; }

                //http://help.myob.com/wiki/display/ar/Invoice, under 'Australian Goods and Service Tax'
                //set IsTaxInclusive always to True.
                //All the rates set in Synergy, Tax columns, are
                //expected to be tax inclusive.
                //Effectively this means we can also ignore the .ShowTaxInclusiveAmounts flag
                //We dont set it to false either because the default on API is True and
                //originally when IsTaxInclusive() was used for inv and line,
                //we only let it override to True and not False.
                inv.IsTaxInclusive = true;

                // Null lines and description-only lines are skipped; description-only lines become
                // header lines, which carry no tax setting.
                inv.Lines.Where(a => a != null && !a.DescriptionOnly).ToList().ForEach(y =>
                {
                    if (y != null)
                    {
                        y.IsTaxInclusive = true;
                    }
                });

            });

            return MyobInvoices;
        }


        /// <summary>
        /// Checks the cache first, matching the number trimmed and case-insensitively and the date
        /// by value against TxnDate's day. A miss builds an OData filter with single quotes
        /// doubled, so "AB'12" becomes 'AB''12'. A found invoice is cached. A miss on the API side
        /// returns null and is not cached.
        /// </summary>
        private ServiceInvoice FindInvoiceByNameAndDate(string DocNumber, DateTime TxnDate)
        {
            var lRetVal = MyobInvoices.Find(x => x.Number.Trim().ToLower() == DocNumber.Trim().ToLower() && x.Date == TxnDate.Date);
            if (lRetVal == null)
            {
                var queryString = String.Format("$filter=trim(Number) eq '{0}' and Date eq datetime'{1}'", DocNumber.Trim().Replace("'", "''"), TxnDate.Date.ToString("yyyy-MM-dd"));
                lRetVal = FindInvoice(queryString).FirstOrDefault();

                //add to the cache so we don't call api again for a similar query
                if (lRetVal != null)
                {
                    MyobInvoices.Add(lRetVal);
                }

            }
            return lRetVal;
        }

        #endregion


        #region Accounts / GET

        /// <summary>
        /// Returns non-header Income accounts from the account cache, sorted by DisplayID.
        /// </summary>
        public List<MyobAccount> FetchRevenueAccounts()
        {
            /*
                Speciafic account types must be fethed:
                    - Revenue
            */
            List<AccountType> AllowedTypes = new List<AccountType>
                {
                    AccountType.Income
                };
            return MyobAccounts.Where(a => a.IsHeader == false).Where(z => AllowedTypes.Contains(z.Type)).Select(x => new MyobAccount
            {
                AccountID = x.UID,
                Name = x.Name,
                DisplayID = x.DisplayID,
                Number = x.Number,
                Type = x.Type.ToString()
            }).OrderBy(y => y.DisplayID).ToList();
        }

        public List<MyobAccount> FetchPaymentAccounts()
        {
            /*
                Speciafic account types must be fethed:
                     - Bank
            */
            List<AccountType> AllowedTypes = new List<AccountType>
                {
                    AccountType.Bank
                };
            // Unlike the other account lists, this one reloads every account from the API and
            // replaces the cache before filtering for non-header Bank accounts.
            MyobAccounts = GetAccountsFromApi();
            return MyobAccounts.Where(a => a.IsHeader == false).Where(z => AllowedTypes.Contains(z.Type)).Select(x => new MyobAccount
            {
                AccountID = x.UID,
                Name = x.Name,
                DisplayID = x.DisplayID,
                Number = x.Number,
                Type = x.Type.ToString()
            }).OrderBy(y => y.DisplayID).ToList();
        }

        /// <summary>
        /// Cost-of-sales, expense and other-expense accounts, headers excluded, taken from the
        /// cache and sorted by DisplayID.
        /// </summary>
        public List<MyobAccount> FetchExpenseAccounts()
        {
            /*
                Speciafic account types must be fethed:
                    - COGS
                    - Expense
                    - Other Expense
            */
            List<AccountType> AllowedTypes = new List<AccountType>
                {
                    AccountType.CostOfSales, AccountType.Expense, AccountType.OtherExpense
                };
            return MyobAccounts.Where(a => a.IsHeader == false).Where(z => AllowedTypes.Contains(z.Type)).Select(x => new MyobAccount
            {
                AccountID = x.UID,
                Name = x.Name,
                DisplayID = x.DisplayID,
                Number = x.Number,
                Type = x.Type.ToString()
            }).OrderBy(y => y.DisplayID).ToList();
        }


        /// <summary>
        /// Returns only non-header Bank and Income accounts, the same types that GetAccountByCode
        /// searches.
        /// </summary>
        public List<MyobAccount> FetchAllAccounts()
        {
            /*
                Speciafic account types must be fethed:
                    - Bank
                    - Revenue
            */
            List<AccountType> AllowedTypes = new List<AccountType>
                {
                    AccountType.Bank, AccountType.Income
                };
            return MyobAccounts.Where(a => a.IsHeader == false).Where(z => AllowedTypes.Contains(z.Type)).Select(x => new MyobAccount
            {
                AccountID = x.UID,
                Name = x.Name,
                DisplayID = x.DisplayID,
                Number = x.Number,
                Type = x.Type.ToString()
            }).OrderBy(y => y.DisplayID).ToList();
        }

        /// <summary>
        /// Loads every account with no filter. The ?? "" keeps the query string non-null should the
        /// retry helper return null.
        /// </summary>
        private List<Account> GetAccountsFromApi()
        {
            List<Account> lRetVal = new List<Account>();
            RefreshTokensIfExpired(_organisationUser);

            var authentication = GetAuthentication();
            var svc = new AccountService(
                                authentication.ApiConfiguration,
                                null,
                                authentication.OAuthKeyService);
            MyobConnectRetry _myobConnectRetry = new MyobConnectRetry(_organisationUser.Id);


            _myobConnectRetry.UpdateTableCount("Get accounts count",
                () =>
                {
                    return (int)(svc.GetRange(
                                    authentication.CompanyFile,
                                    _myobConnectRetry.GetCountQuery() ?? "",
                                    authentication.CompanyFileCredentials)).Count.GetValueOrDefault();
                });

            _myobConnectRetry.QueryAllData("Get all accounts",
                (page) =>
                {
                    var accounts = svc.GetRange(
                        authentication.CompanyFile,
                        _myobConnectRetry.GetPagingQuery(page) ?? "",
                        authentication.CompanyFileCredentials);

                    lRetVal.AddRange(accounts.Items);

                    return accounts.Items.Count();
                });

            return lRetVal;
        }

        /// <summary>
        /// Exact, case-sensitive DisplayID match among non-header Bank and Income accounts. Returns
        /// null when nothing matches.
        /// </summary>
        public MyobAccount GetAccountByCode(string accountCode)
        {
            List<AccountType> AllowedTypes = new List<AccountType>
                {
                    AccountType.Bank, AccountType.Income
                };
            return MyobAccounts.Where(a => a.IsHeader == false).Where(z => AllowedTypes.Contains(z.Type)).Where(a => a.DisplayID == accountCode).Select(x => new MyobAccount
            {
                AccountID = x.UID,
                Name = x.Name,
                DisplayID = x.DisplayID,
                Number = x.Number,
                Type = x.Type.ToString()
            }).FirstOrDefault();

        }

        /// <summary>
        /// Same exact DisplayID match, limited to non-header cost-of-sales and expense accounts.
        /// Null when nothing matches.
        /// </summary>
        public MyobAccount GetExpenseAccountByCode(string accountCode)
        {
            List<AccountType> AllowedTypes = new List<AccountType>
                {
                    AccountType.CostOfSales,
                    AccountType.Expense,
                    AccountType.OtherExpense
                };

            return MyobAccounts.Where(a => a.IsHeader == false).Where(z => AllowedTypes.Contains(z.Type)).Where(a => a.DisplayID == accountCode).Select(x => new MyobAccount
            {
                AccountID = x.UID,
                Name = x.Name,
                DisplayID = x.DisplayID,
                Number = x.Number,
                Type = x.Type.ToString()
            }).FirstOrDefault();
        }

        #endregion


        #region TaxCodes

        /// <summary>
        /// Projects the cached tax codes. The first call triggers the API load through
        /// MyobTaxCodes.
        /// </summary>
        public List<MyobTaxCode> FetchAllTaxCodes()
        {
            return MyobTaxCodes.Select(x => new MyobTaxCode
            {
                TaxCodeID = x.UID,
                Code = x.Code,
                Description = x.Description,
                Rate = x.Rate
            }).ToList();
        }

        /// <summary>
        /// Loads every tax code, page by page, after first asking for the total count.
        /// </summary>
        private List<TaxCode> GetTaxCodesFromApi()
        {
            List<TaxCode> lRetVal = new List<TaxCode>();

            RefreshTokensIfExpired(_organisationUser);

            var authentication = GetAuthentication();
            var service = new TaxCodeService(
                                authentication.ApiConfiguration,
                                null,
                                authentication.OAuthKeyService);



            //keep requesting the next page of results from myobapi
            //up to the total available number of records
            MyobConnectRetry _myobConnectRetry = new MyobConnectRetry(_organisationUser.Id);

            _myobConnectRetry.UpdateTableCount("Get taxcode count",
                () =>
                {
                    return (int)(service.GetRange(
                                    authentication.CompanyFile,
                                    _myobConnectRetry.GetCountQuery() ?? "",
                                    authentication.CompanyFileCredentials)).Count.GetValueOrDefault();
                });

            _myobConnectRetry.QueryAllData("Get all tax codes",
                (page) =>
                {
                    var taxCodes = service.GetRange(
                        authentication.CompanyFile,
                        _myobConnectRetry.GetPagingQuery(page) ?? "",
                        authentication.CompanyFileCredentials);

                    lRetVal.AddRange(taxCodes.Items);

                    return taxCodes.Items.Count();
                });

            return lRetVal;
        }

        /// <summary>
        /// For AU the GST code is preferred and FRE is used only if no GST code exists. For NZ the
        /// code S is used. Any other country, or a missing code, yields a new TaxCode whose UID is
        /// the default Guid. A blank country counts as AU through GetMyobCountry.
        /// </summary>
        private TaxCode FindDefaultContactTaxCode()
        {

            var country = GetMyobCountry();
            switch (country)
            {
                case "AU":
                    foreach (TaxCode oT in MyobTaxCodes)
                    {
                        if (oT.Code == "GST")
                        { return oT; }
                    }
                    foreach (TaxCode oT in MyobTaxCodes)
                    {
                        if (oT.Code == "FRE")
                        { return oT; }
                    }
                    break;
                case "NZ":
                    foreach (TaxCode oT in MyobTaxCodes)
                    {
                        if (oT.Code == "S")
                        { return oT; }
                    }
                    break;
            }

            return new TaxCode();
        }

        #endregion

        /// <summary>
        /// Jobs
        /// </summary>

        public List<MyobJob> FetchAllJobs()
        {
            // Always calls the API and replaces the job cache, then returns every job, headers
            // included.
            var resultJobs = GetJobsFromApi();
            MyobJobs = resultJobs;

            return resultJobs.Select(x => new MyobJob
            {
                JobId = x.UID,
                Name = x.Name,
                Description = x.Description,
                Number = x.Number,
                IsHeader = x.IsHeader
            }).ToList();

        }


        /// <summary>
        /// Loads all jobs without a filter, after asking for the count.
        /// </summary>
        private List<Job> GetJobsFromApi()
        {

            List<Job> lRetVal = new List<Job>();
            RefreshTokensIfExpired(_organisationUser);

            var authentication = GetAuthentication();
            var service = new JobService(
                                authentication.ApiConfiguration,
                                null,
                                authentication.OAuthKeyService);



            //keep requesting the next page of results from myobapi
            //up to the total available number of records
            MyobConnectRetry _myobConnectRetry = new MyobConnectRetry(_organisationUser.Id);

            _myobConnectRetry.UpdateTableCount("Get job count",
                () =>
                {
                    return (int)(service.GetRange(
                                    authentication.CompanyFile,
                                    _myobConnectRetry.GetCountQuery() ?? "",
                                    authentication.CompanyFileCredentials)).Count.GetValueOrDefault();
                });

            _myobConnectRetry.QueryAllData("Get all jobs",
                (page) =>
                {
                    var jobs = service.GetRange(
                        authentication.CompanyFile,
                        _myobConnectRetry.GetPagingQuery(page) ?? "",
                        authentication.CompanyFileCredentials);

                    lRetVal.AddRange(jobs.Items);

                    return jobs.Items.Count();
                });

            return lRetVal;
        }

        private Job FindJobByNumber(string number)
        {
            return MyobJobs.Find(x => x.Number == number);
        }

        private Job FindJobById(Guid id)
        {
            return MyobJobs.Find(x => x.UID == id);
        }


        /// <summary>
        /// Insert only: jobs are never updated here. On success the new job joins the cache, and
        /// the returned MyobJob is rebuilt from the SDK job so JobId carries the new UID. A failure
        /// returns a fresh MyobJob built from the same data plus messages, so the input objects
        /// stay unchanged.
        /// </summary>
        public List<MyobJob> AddJob(List<MyobJob> Jobs)
        {

            List<MyobJob> result = new List<MyobJob>();

            RefreshTokensIfExpired(_organisationUser);

            var authentication = GetAuthentication();
            var service = new JobService(
                                authentication.ApiConfiguration,
                                null,
                                authentication.OAuthKeyService);
            Job oJob;

            if (Jobs.Count > 0)
            {
                Jobs.ForEach(x =>
                {
                    oJob = MyobJobToJob(x);

                    try
                    {
                        var query = service.Insert(
                                        authentication.CompanyFile,
                                        oJob, authentication.CompanyFileCredentials);

                        // The insert answers with the new record's location, and the UID is parsed
                        // from its last path segment.
                        oJob.UID = ExtractNewRecordId(query);
                        MyobJobs.Add(oJob);
                        result.Add(JobToMyobJob(oJob));
                    }
                    catch (ApiValidationException eApiValidationException)
                    {
                        TraceLogger.LogError(createExceptionString(eApiValidationException));

                        var newMyobJob = JobToMyobJob(oJob);

                        if (eApiValidationException.Errors != null)
                        {
                            foreach (Error err in eApiValidationException.Errors)
                            {
                                newMyobJob.ValidationErrors.Add(err.Message);
                            }

                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(eApiValidationException.Message))
                            { newMyobJob.ValidationErrors.Add(eApiValidationException.Message); }
                            else
                            { newMyobJob.ValidationErrors.Add("Job has validation errors"); }
                        }
                        result.Add(newMyobJob);
                    }
                });
            }
            return result;

        }

        /// <summary>
        /// Plain field copy. An empty JobId leaves the UID empty, which the insert in AddJob
        /// expects for new jobs.
        /// </summary>
        private Job MyobJobToJob(MyobJob job)
        {
            var newJob = new Job();
            newJob.UID = job.JobId;
            newJob.Name = job.Name;
            newJob.Description = job.Description;
            newJob.Number = job.Number;
            newJob.IsHeader = job.IsHeader;
            return newJob;
        }

        private MyobJob JobToMyobJob(Job job)
        {

            return new MyobJob
            {
                JobId = job.UID,
                Name = job.Name,
                Description = job.Description,
                Number = job.Number,
                IsHeader = job.IsHeader
            };

        }


        #region Customers

        /// <summary>
        /// Lists all customers, inactive ones included, straight from the API. The cache is not
        /// used or refreshed.
        /// </summary>
        public List<MyobContact> FetchAllCustomers()
        {
            return FindCustomers("");
        }



        #endregion


        #region Suppliers

        public List<MyobContact> FetchAllSuppliers()
        {
            return FindSuppliers("");
        }

        /// <summary>
        /// With activeOnly the query starts with "$filter=IsActive eq true&amp;". Without it the
        /// clause is empty and the query is just the count or paging clause. A validation failure
        /// is logged and rethrown as a plain Exception with the message.
        /// </summary>
        private List<Supplier> GetSuppliersFromApi(bool activeOnly = true)
        {

            List<Supplier> result = new List<Supplier>();

            try
            {
                RefreshTokensIfExpired(_organisationUser);

                var authentication = GetAuthentication();
                var service = new SupplierService(
                                    authentication.ApiConfiguration,
                                    null,
                                    authentication.OAuthKeyService);

                string activeOnlyClause = string.Empty;
                if (activeOnly)
                    activeOnlyClause = "$filter=IsActive eq true&";

                //keep requesting the next page of results from myobapi
                //up to the total available number of records
                MyobConnectRetry _myobConnectRetry = new MyobConnectRetry(_organisationUser.Id);

                _myobConnectRetry.UpdateTableCount("Get supplier count",
                    () =>
                    {
                        return (int)(service.GetRange(
                                        authentication.CompanyFile,
                                        activeOnlyClause + _myobConnectRetry.GetCountQuery(),
                                        authentication.CompanyFileCredentials)).Count.GetValueOrDefault();
                    });

                _myobConnectRetry.QueryAllData("Get all suppliers",
                    (page) =>
                    {
                        var suppliers = service.GetRange(
                            authentication.CompanyFile,
                            activeOnlyClause + _myobConnectRetry.GetPagingQuery(page),
                            authentication.CompanyFileCredentials);

                        result.AddRange(suppliers.Items);

                        return suppliers.Items.Count();
                    });
            }
            catch (ApiValidationException eApiValidationException)
            {
                TraceLogger.LogError(createExceptionString(eApiValidationException));
                throw new Exception(eApiValidationException.Message);
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Same paging pattern as suppliers. The default activeOnly is what keeps the MyobContacts
        /// cache limited to active customers.
        /// </summary>
        private List<Customer> GetContactsFromApi(bool activeOnly = true)
        {
            List<Customer> lRetVal = new List<Customer>();


            try
            {
                RefreshTokensIfExpired(_organisationUser);

                var authentication = GetAuthentication();
                var service = new CustomerService(
                                    authentication.ApiConfiguration,
                                    null,
                                    authentication.OAuthKeyService);

                string activeOnlyClause = string.Empty;
                if (activeOnly)
                    activeOnlyClause = "$filter=IsActive eq true&";


                //keep requesting the next page of results from myobapi
                //up to the total available number of records
                MyobConnectRetry _myobConnectRetry = new MyobConnectRetry(_organisationUser.Id);


                _myobConnectRetry.UpdateTableCount("Get contact count",
                    () =>
                    {
                        return (int)(service.GetRange(
                                        authentication.CompanyFile,
                                        activeOnlyClause + _myobConnectRetry.GetCountQuery(),
                                        authentication.CompanyFileCredentials)).Count.GetValueOrDefault();
                    });

                _myobConnectRetry.QueryAllData("Get all contacts",
                    (page) =>
                    {
                        var contacts = service.GetRange(
                            authentication.CompanyFile,
                            activeOnlyClause + _myobConnectRetry.GetPagingQuery(page),
                            authentication.CompanyFileCredentials);

                        lRetVal.AddRange(contacts.Items);

                        return contacts.Items.Count();

                    });

            }
            catch (ApiValidationException eApiValidationException)
            {
                TraceLogger.LogError(createExceptionString(eApiValidationException));
                throw new Exception(eApiValidationException.Message);
            }
            return lRetVal;
        }


        /// <summary>
        /// Employees are always filtered to active ones. A validation failure is logged and
        /// rethrown with the message only.
        /// </summary>
        private List<Employee> GetEmployeesFromApi()
        {
            List<Employee> lRetVal = new List<Employee>();
            try
            {
                RefreshTokensIfExpired(_organisationUser);

                var authentication = GetAuthentication();
                var service = new EmployeeService(
                                    authentication.ApiConfiguration,
                                    null,
                                    authentication.OAuthKeyService);


                //keep requesting the next page of results from myobapi
                //up to the total available number of records
                MyobConnectRetry _myobConnectRetry = new MyobConnectRetry(_organisationUser.Id);

                _myobConnectRetry.UpdateTableCount("Get employee count",
                    () =>
                    {
                        return (int)(service.GetRange(
                                        authentication.CompanyFile,
                                        "$filter=IsActive eq true&" + _myobConnectRetry.GetCountQuery(),
                                        authentication.CompanyFileCredentials)).Count.GetValueOrDefault();
                    });

                _myobConnectRetry.QueryAllData("Get all employees",
                        (page) =>
                        {
                            var contacts = service.GetRange(
                                authentication.CompanyFile,
                                "$filter=IsActive eq true&" + _myobConnectRetry.GetPagingQuery(page),
                                authentication.CompanyFileCredentials);

                            lRetVal.AddRange(contacts.Items);

                            return contacts.Items.Count();
                        });
            }
            catch (ApiValidationException eApiValidationException)
            {
                TraceLogger.LogError(createExceptionString(eApiValidationException));
                throw new Exception(eApiValidationException.Message);
            }
            return lRetVal;
        }



        #region Customers 

        private Customer FindContactByName(bool IsIndividual, string FirstName, string LastName, string CompanyName)
        {
            /*
                Don't search by CardID because CardID is often null. Also it will be null for new contacts.
            */
            Customer lRetVal;
            if (IsIndividual)
            {
                lRetVal = MyobContacts.Find(x => (String.IsNullOrEmpty(FirstName) || x.FirstName.Trim().ToLower() == FirstName.TruncateAndTrim(25).Replace(":", "").ToLower()) &&
                                                        (String.IsNullOrEmpty(LastName) || x.LastName.Trim().ToLower() == LastName.TruncateAndTrim(25).Replace(":", "").ToLower()));
            }
            else
            {
                lRetVal = MyobContacts.Find(x => x.CompanyName != null && x.CompanyName.Trim().ToLower() == CompanyName.TruncateAndTrim(100).Replace(":", "").ToLower());
            }
            return lRetVal;
        }

        /// <summary>
        /// Exact match on DisplayID against the active-customer cache; returns null when none
        /// matches.
        /// </summary>
        private Customer FindContactByCardId(string uniqueId)
        {
            return MyobContacts.Find(x => x.DisplayID == uniqueId);
        }



        /// <summary>
        /// A contact with an empty ContactID is inserted and one with an id is updated, with its
        /// RowVersion sent along. The cache is kept in step either way. Every contact comes back in
        /// input order; any exception is caught per contact and recorded in its ValidationErrors,
        /// so one failure does not stop the rest.
        /// </summary>
        public List<MyobContact> AddCustomer(List<MyobContact> Customers)
        {
            Customer oCustomer;
            RefreshTokensIfExpired(_organisationUser);

            var authentication = GetAuthentication();
            var service = new CustomerService(
                                authentication.ApiConfiguration,
                                null,
                                authentication.OAuthKeyService);


            List<MyobContact> result = new List<MyobContact>();
            if (Customers.Count > 0)
            {
                Customers.ForEach(x =>
                {
                    // Conversion reads DefaultContactTaxCode. On the first call this can trigger
                    // the tax-code and country lookups.
                    oCustomer = MyobContactToCustomer(x);
                    if (oCustomer.UID == Guid.Empty)
                    {
                        try
                        {
                            var query = service.Insert(
                                        authentication.CompanyFile,
                                        oCustomer, authentication.CompanyFileCredentials);

                            // The UID parsed from the returned location is set on the SDK object
                            // before caching. The input contact's ContactID is not updated.
                            oCustomer.UID = ExtractNewRecordId(query);

                            MyobContacts.Add(oCustomer);

                            result.Add(x);
                        }
                        catch (ApiValidationException eApiValidationException)
                        {
                            TraceLogger.LogError(createExceptionString(eApiValidationException));
                            MyobContact newMyobContact = x;

                            if (eApiValidationException.Errors != null)
                            {
                                foreach (Error err in eApiValidationException.Errors)
                                {
                                    newMyobContact.ValidationErrors.Add(err.Message);
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(eApiValidationException.Message))
                                { newMyobContact.ValidationErrors.Add(eApiValidationException.Message); }
                                else
                                { newMyobContact.ValidationErrors.Add("Customer has validation errors"); }
                            }
                            result.Add(newMyobContact);

                        }
                        catch (Exception e)
                        {
                            TraceLogger.LogError(createExceptionString(e));
                            x.ValidationErrors.Add(e.Message);
                            result.Add(x);
                        }
                    }
                    else if (oCustomer.UID != Guid.Empty)
                    {
                        try
                        {
                            service.Update(
                                            authentication.CompanyFile,
                                            oCustomer, authentication.CompanyFileCredentials);

                            //update cached customer with UID match, else just add
                            var result2 = MyobContacts.Where(c => c.UID == oCustomer.UID).FirstOrDefault();

                            if (result2 != null)
                            {
                                MyobContacts[MyobContacts.IndexOf(result2)] = oCustomer;
                            }
                            else
                            {
                                MyobContacts.Add(oCustomer);
                            }

                            result.Add(x);

                        }
                        catch (ApiValidationException eApiValidationException)
                        {
                            TraceLogger.LogError(createExceptionString(eApiValidationException));
                            MyobContact newMyobContact = x;

                            if (eApiValidationException.Errors != null)
                            {
                                foreach (Error err in eApiValidationException.Errors)
                                {
                                    newMyobContact.ValidationErrors.Add(err.Message);
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(eApiValidationException.Message))
                                { newMyobContact.ValidationErrors.Add(eApiValidationException.Message); }
                                else
                                { newMyobContact.ValidationErrors.Add("Customer has validation errors"); }
                            }
                            result.Add(newMyobContact);

                        }
                        catch (Exception e)
                        {
                            TraceLogger.LogError(createExceptionString(e));
                            x.ValidationErrors.Add(e.Message);
                            result.Add(x);
                        }
                    }


                });

            }

            return result;
        }

        #endregion


        #region Supplier

        /// <summary>
        /// Same insert-or-update rule as AddCustomer, decided by an empty SupplierID. Reading
        /// MyobSuppliers here loads the active-supplier cache if it is not filled yet. Errors of
        /// any type are written onto the input supplier, and the loop continues.
        /// </summary>
        public List<MyobSupplier> AddSupplier(List<MyobSupplier> suppliers)
        {

            Supplier myobSupplier;
            RefreshTokensIfExpired(_organisationUser);

            var authentication = GetAuthentication();
            var service = new SupplierService(
                                authentication.ApiConfiguration,
                                null,
                                authentication.OAuthKeyService);

            List<MyobSupplier> result = new List<MyobSupplier>();

            if (suppliers.Count > 0)
            {
                suppliers.ForEach(supplier =>
                {
                    myobSupplier = MyobSupplierToSupplier(supplier);

                    if (myobSupplier.UID == Guid.Empty)
                    {
                        try
                        {
                            var query = service.Insert(
                                authentication.CompanyFile,
                                myobSupplier, authentication.CompanyFileCredentials);

                            myobSupplier.UID = ExtractNewRecordId(query);

                            MyobSuppliers.Add(myobSupplier);

                            result.Add(supplier);
                        }
                        catch (ApiValidationException eApiValidationException)
                        {
                            TraceLogger.LogError(createExceptionString(eApiValidationException));
                            if (eApiValidationException.Errors != null)
                            {
                                foreach (Error err in eApiValidationException.Errors)
                                {
                                    supplier.ValidationErrors.Add(err.Message);
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(eApiValidationException.Message))
                                { supplier.ValidationErrors.Add(eApiValidationException.Message); }
                                else
                                { supplier.ValidationErrors.Add("Supplier has validation errors"); }
                            }
                            result.Add(supplier);
                        }
                        catch (Exception e)
                        {
                            TraceLogger.LogError(createExceptionString(e));
                            supplier.ValidationErrors.Add(e.Message);
                            result.Add(supplier);
                        }
                    }
                    else
                    {
                        try
                        {
                            service.Update(
                                authentication.CompanyFile,
                                myobSupplier, authentication.CompanyFileCredentials);

                            //update cached customer with UID match, else just add
                            var result2 = MyobSuppliers.Where(c => c.UID == myobSupplier.UID).FirstOrDefault();

                            if (result2 != null)
                            {
                                // Replaces the cached supplier in place to keep list order;
                                // appends when the supplier is not cached yet.
                                MyobSuppliers[MyobSuppliers.IndexOf(result2)] = myobSupplier;
                            }
                            else
                            {
                                MyobSuppliers.Add(myobSupplier);
                            }

                            result.Add(supplier);
                        }
                        catch (ApiValidationException eApiValidationException)
                        {
                            TraceLogger.LogError(createExceptionString(eApiValidationException));
                            if (eApiValidationException.Errors != null)
                            {
                                foreach (Error err in eApiValidationException.Errors)
                                {
                                    supplier.ValidationErrors.Add(err.Message);
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(eApiValidationException.Message))
                                { supplier.ValidationErrors.Add(eApiValidationException.Message); }
                                else
                                { supplier.ValidationErrors.Add("Supplier has validation errors"); }
                            }
                            result.Add(supplier);
                        }
                        catch (Exception e)
                        {
                            TraceLogger.LogError(createExceptionString(e));
                            supplier.ValidationErrors.Add(e.Message);
                            result.Add(supplier);
                        }
                    }

                });

            }

            return result;
        }


        #endregion

        #region Customer

        private MyobContact CustomerToMyobContact(Customer customer)
        {
            MyobContact myobContact = new MyobContact
            {
                ContactID = customer.UID,
                FirstName = customer.FirstName,
                LastName = customer.LastName,
                ContactType = "Customer",
                Name = customer.IsIndividual ? String.Format("{0} {1}", customer.FirstName, customer.LastName).Trim() : customer.CompanyName,
                CardID = customer.DisplayID ?? "",
                IsIndividual = customer.IsIndividual,
                RowVersion = customer.RowVersion
            };

            var billAddress = customer.Addresses.Where(a => a.Location == 1).FirstOrDefault();
            if (billAddress != null)
            {
                myobContact.BillToStreet = billAddress.Street;
                myobContact.BillToCity = billAddress.City;
                myobContact.BillToState = billAddress.State;
                myobContact.BillToPostCode = billAddress.PostCode;
                myobContact.BillToCountry = billAddress.Country;
                myobContact.BillToPhone1 = billAddress.Phone1;
                myobContact.BillToPhone2 = billAddress.Phone2;
                myobContact.BillToFax = billAddress.Fax;
                myobContact.BillToEmail = billAddress.Email;
                myobContact.BillToWebsite = billAddress.Website;
            }

            var shipAddress = customer.Addresses.Where(a => a.Location == 2).FirstOrDefault();
            if (shipAddress != null)
            {
                myobContact.AddressStreet = shipAddress.Street;
                myobContact.AddressCity = shipAddress.City;
                myobContact.AddressState = shipAddress.State;
                myobContact.AddressPostCode = shipAddress.PostCode;
                myobContact.AddressCountry = shipAddress.Country;
            }
            return myobContact;
        }
        /// <summary>
        /// Contact.Name becomes CompanyName, and IsActive is always true, so an update also
        /// reactivates the card. Both addresses are always sent, with location 1 fed from the
        /// BillTo fields and location 2 from the Address fields. Both tax code links use
        /// DefaultContactTaxCode.
        /// </summary>
        private Customer MyobContactToCustomer(MyobContact Contact)
        {
            Customer myobCustomer;

            myobCustomer = new Customer()
            {
                UID = Contact.ContactID,
                FirstName = Contact.FirstName,
                LastName = Contact.LastName,
                CompanyName = Contact.Name,
                IsIndividual = Contact.IsIndividual,
                DisplayID = Contact.CardID,
                IsActive = true,
                RowVersion = Contact.RowVersion,
                SellingDetails = new CustomerSellingDetails
                {
                    TaxCode = new TaxCodeLink { UID = DefaultContactTaxCode.UID },
                    FreightTaxCode = new TaxCodeLink { UID = DefaultContactTaxCode.UID }
                },
                Addresses = new Address[]
                    {
                        new Address(){
                            Location = 1,
                            Street = Contact.BillToStreet,
                            City = Contact.BillToCity,
                            State = Contact.BillToState,
                            PostCode = Contact.BillToPostCode,
                            Country = Contact.BillToCountry,
                            Phone1 = Contact.BillToPhone1,
                            Phone2 = Contact.BillToPhone2,
                            Fax = Contact.BillToFax,
                            Email = Contact.BillToEmail,
                            Website = Contact.BillToWebsite},
                        new Address(){
                            Location = 2,
                            Street = Contact.AddressStreet,
                            City = Contact.AddressCity,
                            State = Contact.AddressState,
                            PostCode = Contact.AddressPostCode,
                            Country = Contact.AddressCountry}

                    }
            };

            return myobCustomer;
        }

        /// <summary>
        /// Mirrors MyobContactToCustomer for suppliers, with DefaultSupplierTaxCode and the
        /// IsReportable flag in the buying details.
        /// </summary>
        private Supplier MyobSupplierToSupplier(MyobSupplier supplier)
        {

            var result = new Supplier()
            {
                UID = supplier.SupplierID,
                FirstName = supplier.FirstName,
                LastName = supplier.LastName,
                CompanyName = supplier.Name,
                IsIndividual = supplier.IsIndividual,
                DisplayID = supplier.CardID,
                IsActive = true,
                RowVersion = supplier.RowVersion,
                BuyingDetails = new SupplierBuyingDetails()
                {
                    TaxCode = new TaxCodeLink { UID = DefaultSupplierTaxCode.UID },
                    FreightTaxCode = new TaxCodeLink { UID = DefaultSupplierTaxCode.UID },
                    IsReportable = supplier.IsReportable
                },
                Addresses = new Address[]
                    {
                        new Address(){
                            Location = 1,
                            Street = supplier.BillToStreet,
                            City = supplier.BillToCity,
                            State = supplier.BillToState,
                            PostCode = supplier.BillToPostCode,
                            Country = supplier.BillToCountry,
                            Phone1 = supplier.BillToPhone1,
                            Phone2 = supplier.BillToPhone2,
                            Fax = supplier.BillToFax,
                            Email = supplier.BillToEmail,
                            Website = supplier.BillToWebsite
                        },
                        new Address(){
                            Location = 2,
                            Street = supplier.AddressStreet,
                            City = supplier.AddressCity,
                            State = supplier.AddressState,
                            PostCode = supplier.AddressPostCode,
                            Country = supplier.AddressCountry
                        }

                    }
            };


            // FORMAT ABN - Australian Business Number
            if (!string.IsNullOrWhiteSpace(supplier.ABN))
            {
                // Only an 11-character value is formatted, as 2-3-3-3 groups: "12345678901"
                // becomes "12 345 678 901". Any other length leaves BuyingDetails.ABN unset.
                if (supplier.ABN.Length == 11)
                {
                    // 11 digit number is a valid for ABN no. Now format it as "NN NNN NNN NNN"
                    result.BuyingDetails.ABN = supplier.ABN.Substring(0, 2) + " " + supplier.ABN.Substring(2, 3) + " " + supplier.ABN.Substring(5, 3) + " " + supplier.ABN.Substring(8, 3);
                }
            }

            return result;

        }

        #endregion




        #region Bills

        /// <summary>
        /// Bills dated on or after the day of DateFrom, converted to MyobBill. The MyobBills cache
        /// is not touched.
        /// </summary>
        public List<MyobBill> FetchBillsFromDate(DateTime DateFrom)
        {
            string billsQueryFormat = "$filter=Date ge datetime'{0}'";
            String queryString = String.Format(billsQueryFormat, DateFrom.ToString("yyyy-MM-dd"));
            var result = new List<MyobBill>();
            FindBills(queryString).ToList().ForEach(bill =>
            {
                result.Add(BillToMyobBill(bill));
            });

            return result;
        }


        /// <summary>
        /// Same paging and error handling as FindInvoice. An empty queryString, as MyobBills
        /// passes, returns all bills.
        /// </summary>
        private List<ServiceBill> FindBills(String queryString)
        {
            var result = new List<ServiceBill>();

            try
            {
                RefreshTokensIfExpired(_organisationUser);

                var authentication = GetAuthentication();

                var billsService = new ServiceBillService(
                                    authentication.ApiConfiguration,
                                    null,
                                    authentication.OAuthKeyService);

                MyobConnectRetry _myobConnectRetry = new MyobConnectRetry(_organisationUser.Id);

                if (!string.IsNullOrEmpty(queryString))
                { queryString += "&"; }

                _myobConnectRetry.UpdateTableCount("Get bill count",
                    () =>
                    {
                        return (int)(billsService.GetRange(
                        authentication.CompanyFile,
                        queryString + _myobConnectRetry.GetCountQuery(),
                        authentication.CompanyFileCredentials)).Count.GetValueOrDefault();
                    });

                _myobConnectRetry.QueryAllData("Get all bills",
                        (page) =>
                        {
                            var bills = billsService.GetRange(
                                authentication.CompanyFile,
                                queryString + _myobConnectRetry.GetPagingQuery(page) + "&$orderby=Date desc",
                                authentication.CompanyFileCredentials);


                            result.AddRange(bills.Items);

                            return bills.Items.Count();
                        });
            }
            catch (ApiValidationException eApiValidationException)
            {
                TraceLogger.LogError(createExceptionString(eApiValidationException));
                throw new Exception(eApiValidationException.Message);
            }
            return result;
        }

        /// <summary>
        /// Updates the bills in place. SupplierID comes from the active-supplier cache by card id
        /// and stays as it was when none matches.
        /// </summary>
        private List<MyobBill> PopulateMyobBillValues(List<MyobBill> myobBills)
        {
            myobBills.ForEach(bill =>
            {
                var supplier = FindSupplierByCardId(bill.Supplier.CardID);
                if (supplier != null)
                { bill.SupplierID = supplier.UID; }

                //http://help.myob.com/wiki/display/ar/Bills, under 'Australian Goods and Service Tax'
                //set IsTaxInclusive always to False.
                //All the rates set in Synergy, Tax columns, are
                //expected to be tax exclusive.
                //Effectively this means we can also ignore the .ShowTaxInclusiveAmounts flag
                bill.IsTaxInclusive = false;

                // As for invoices, null and description-only lines are skipped when setting the
                // tax flag.
                bill.Lines.Where(a => a != null && !a.DescriptionOnly).ToList().ForEach(y =>
                {
                    if (y != null)
                    {
                        y.IsTaxInclusive = false;
                    }
                });

            });
            return myobBills;
        }

        /// <summary>
        /// Each bill is converted, which may call the API to read the supplier, and then inserted.
        /// On success the new UID is written back to the input bill's BillID, and the SDK bill
        /// joins MyobBills. The first such access loads every bill in the file. Non-validation
        /// exceptions propagate.
        /// </summary>
        public List<MyobBill> AddBill(List<MyobBill> bills)
        {
            bills = PopulateMyobBillValues(bills);

            var result = new List<MyobBill>();

            RefreshTokensIfExpired(_organisationUser);

            var authentication = GetAuthentication();
            var service = new ServiceBillService(
                authentication.ApiConfiguration,
                null,
                authentication.OAuthKeyService);
            ServiceBill serviceBill;

            if (bills.Count > 0)
            {
                bills.ForEach(x =>
                {
                    serviceBill = MyobBillToBill(x);
                    try
                    {
                        var query = service.Insert(
                                        authentication.CompanyFile,
                                        serviceBill, authentication.CompanyFileCredentials);

                        serviceBill.UID = ExtractNewRecordId(query);
                        MyobBills.Add(serviceBill);
                        x.BillID = serviceBill.UID;
                        result.Add(x);
                    }
                    catch (ApiValidationException eApiValidationException)
                    {
                        // Unlike the other add methods, this failure is written with
                        // Trace.TraceInformation rather than TraceLogger.LogError.
                        Trace.TraceInformation(createExceptionString(eApiValidationException));

                        MyobBill newMyobBill = x;

                        if (eApiValidationException.Errors != null)
                        {
                            foreach (Error err in eApiValidationException.Errors)
                            {
                                // Only entries with Severity "Error" are kept. When every entry
                                // has another severity, the failed bill comes back with no
                                // messages at all.
                                if (err.Severity == "Error")
                                {
                                    newMyobBill.ValidationErrors.Add(err.Message);
                                }
                            }

                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(eApiValidationException.Message))
                            { newMyobBill.ValidationErrors.Add(eApiValidationException.Message); }
                            else
                            { newMyobBill.ValidationErrors.Add("Bill has validation errors"); }
                        }

                        result.Add(newMyobBill);
                    }
                });
            }
            return result;

        }
        #endregion

        #region Search 

        /// <summary>
        /// Calls the API for all customers, inactive included, on every call, bypassing the cache.
        /// Addresses and selling details are null-checked here. A non-empty search keeps contacts
        /// whose Name or CardID contains it, ignoring case: "ab" matches a name like "Abbott" or a
        /// card id like "CAB01".
        /// </summary>
        public List<MyobContact> FindCustomers(string search)
        {
            List<MyobContact> result = new List<MyobContact>();
            GetContactsFromApi(false).ForEach(x =>
            {
                MyobContact myobContact = new MyobContact
                {
                    ContactID = x.UID,
                    FirstName = x.FirstName,
                    LastName = x.LastName,
                    ContactType = "Customer",
                    Name = x.IsIndividual ? String.Format("{0} {1}", x.FirstName, x.LastName).Trim() : x.CompanyName,
                    CardID = x.DisplayID ?? "",
                    IsIndividual = x.IsIndividual,
                    RowVersion = x.RowVersion,
                    IsActive = x.IsActive
                };

                // Location 1 feeds the BillTo fields, including the third phone that the other
                // converters leave out, and location 2 feeds the Address fields.
                if (x.Addresses != null)
                {
                    var billAddress = x.Addresses.Where(a => a.Location == 1).FirstOrDefault();
                    if (billAddress != null)
                    {
                        myobContact.BillToStreet = billAddress.Street;
                        myobContact.BillToCity = billAddress.City;
                        myobContact.BillToState = billAddress.State;
                        myobContact.BillToPostCode = billAddress.PostCode;
                        myobContact.BillToCountry = billAddress.Country;
                        myobContact.BillToPhone1 = billAddress.Phone1;
                        myobContact.BillToPhone2 = billAddress.Phone2;
                        myobContact.BillToPhone3 = billAddress.Phone3;
                        myobContact.BillToFax = billAddress.Fax;
                        myobContact.BillToEmail = billAddress.Email;
                        myobContact.BillToWebsite = billAddress.Website;
                    }

                    var shipAddress = x.Addresses.Where(a => a.Location == 2).FirstOrDefault();
                    if (shipAddress != null)
                    {
                        myobContact.AddressStreet = shipAddress.Street;
                        myobContact.AddressCity = shipAddress.City;
                        myobContact.AddressState = shipAddress.State;
                        myobContact.AddressPostCode = shipAddress.PostCode;
                        myobContact.AddressCountry = shipAddress.Country;
                    }
                }

                if (x.SellingDetails != null)
                {
                    myobContact.ABN = x.SellingDetails.ABN;
                }
                result.Add(myobContact);
            });
            if (!string.IsNullOrEmpty(search))
            {
                search = search.ToLower();
                result = result.Where(c => c.Name.ToLower().Contains(search) || c.CardID.ToLower().Contains(search)).ToList();
            }
            return result;
        }

        /// <summary>
        /// Lists all suppliers, inactive included, from the API, and filters by search the same way
        /// as FindCustomers. It adds the ABN and IsReportable from the buying details when they are
        /// present.
        /// </summary>
        public List<MyobContact> FindSuppliers(string search)
        {
            List<MyobContact> result = new List<MyobContact>();
            var authentication = GetAuthentication();
            var service = new SupplierService(
                authentication.ApiConfiguration,
                null,
                authentication.OAuthKeyService);

            GetSuppliersFromApi(false).ForEach(x =>
            {
                MyobContact myobContact = new MyobContact
                {
                    ContactID = x.UID,
                    FirstName = x.FirstName,
                    LastName = x.LastName,
                    ContactType = "Supplier",
                    Name = x.IsIndividual ? String.Format("{0} {1}", x.FirstName, x.LastName).Trim() : x.CompanyName,
                    CardID = x.DisplayID ?? "",
                    IsIndividual = x.IsIndividual,
                    RowVersion = x.RowVersion,
                    IsActive = x.IsActive
                };

                if (x.Addresses != null)
                {
                    var billAddress = x.Addresses.Where(a => a.Location == 1).FirstOrDefault();
                    if (billAddress != null)
                    {
                        myobContact.BillToStreet = billAddress.Street;
                        myobContact.BillToCity = billAddress.City;
                        myobContact.BillToState = billAddress.State;
                        myobContact.BillToPostCode = billAddress.PostCode;
                        myobContact.BillToCountry = billAddress.Country;
                        myobContact.BillToPhone1 = billAddress.Phone1;
                        myobContact.BillToPhone2 = billAddress.Phone2;
                        myobContact.BillToPhone3 = billAddress.Phone3;
                        myobContact.BillToFax = billAddress.Fax;
                        myobContact.BillToEmail = billAddress.Email;
                        myobContact.BillToWebsite = billAddress.Website;
                    }

                    var shipAddress = x.Addresses.Where(a => a.Location == 2).FirstOrDefault();
                    if (shipAddress != null)
                    {
                        myobContact.AddressStreet = shipAddress.Street;
                        myobContact.AddressCity = shipAddress.City;
                        myobContact.AddressState = shipAddress.State;
                        myobContact.AddressPostCode = shipAddress.PostCode;
                        myobContact.AddressCountry = shipAddress.Country;
                    }
                }

                if (x.BuyingDetails != null)
                {
                    myobContact.ABN = x.BuyingDetails.ABN;
                    myobContact.IsReportable = x.BuyingDetails.IsReportable;
                }
                result.Add(myobContact);
            });


            if (!string.IsNullOrEmpty(search))
            {
                search = search.ToLower();
                result = result.Where(c => c.Name.ToLower().Contains(search) || c.CardID.ToLower().Contains(search)).ToList();
            }
            return result;


        }
        /// <summary>
        /// Exact DisplayID match against the active-supplier cache; null when none matches.
        /// </summary>
        private Supplier FindSupplierByCardId(string uniqueId)
        {
            return MyobSuppliers.Find(x => x.DisplayID == uniqueId);
        }


        /// <summary>
        /// Searches only the active-employee cache. Candidates share the last name, or the card id
        /// when one is given. An exact CardID match wins even with a different surname. Otherwise
        /// the first candidate with the same first and last name and no card id is chosen. CardID
        /// is never null after ?? "", so a null cardId skips the first match, while "" takes any
        /// candidate without a card id.
        /// </summary>
        public MyobContact FindEmployeeFromCache(string lastName, string firstName, string cardId)
        {
            List<MyobContact> result = new List<MyobContact>();
            List<Employee> data = MyobEmployees;
            if (!string.IsNullOrEmpty(cardId))
            {
                data = data.Where(e => e.LastName == lastName || e.DisplayID == cardId).ToList();
            }
            else
            {
                data = data.Where(e => e.LastName == lastName).ToList();
            }
            data.ForEach(x =>
            {
                MyobContact myobContact = new MyobContact
                {
                    ContactID = x.UID,
                    FirstName = x.FirstName,
                    LastName = x.LastName,
                    ContactType = "Employee",
                    Name = x.IsIndividual ? String.Format("{0} {1}", x.FirstName, x.LastName).Trim() : x.CompanyName,
                    CardID = x.DisplayID ?? "",
                    IsIndividual = x.IsIndividual,
                    RowVersion = x.RowVersion
                };

                var billAddress = x.Addresses.Where(a => a.Location == 1).FirstOrDefault();
                if (billAddress != null)
                {
                    myobContact.BillToStreet = billAddress.Street;
                    myobContact.BillToCity = billAddress.City;
                    myobContact.BillToState = billAddress.State;
                    myobContact.BillToPostCode = billAddress.PostCode;
                    myobContact.BillToCountry = billAddress.Country;
                    myobContact.BillToPhone1 = billAddress.Phone1;
                    myobContact.BillToPhone2 = billAddress.Phone2;
                    myobContact.BillToFax = billAddress.Fax;
                    myobContact.BillToEmail = billAddress.Email;
                    myobContact.BillToWebsite = billAddress.Website;
                }

                var shipAddress = x.Addresses.Where(a => a.Location == 2).FirstOrDefault();
                if (shipAddress != null)
                {
                    myobContact.AddressStreet = shipAddress.Street;
                    myobContact.AddressCity = shipAddress.City;
                    myobContact.AddressState = shipAddress.State;
                    myobContact.AddressPostCode = shipAddress.PostCode;
                    myobContact.AddressCountry = shipAddress.Country;
                }

                result.Add(myobContact);
            });

            MyobContact myobEmployee = result.Where(c => c.CardID == cardId).FirstOrDefault();
            if (myobEmployee != null)
            {
                return myobEmployee;
            }
            myobEmployee = result.Where(c => c.FirstName == firstName && c.LastName == lastName && string.IsNullOrEmpty(c.CardID)).FirstOrDefault();
            return myobEmployee;
        }

        /// <summary>
        /// Same selection rule as FindEmployeeFromCache, but the candidates come from one
        /// server-side query with single quotes doubled. For example lastName "O'Hara" and cardId
        /// "E1" give "$filter=LastName eq 'O''Hara' or DisplayID eq 'E1'". Inactive employees can
        /// match, and only the single page returned is read.
        /// </summary>
        public MyobContact FindEmployee(string lastName, string firstName, string cardId)
        {
            List<MyobContact> result = new List<MyobContact>();
            string queryString = "$filter=";
            if (!string.IsNullOrEmpty(cardId))
            {
                queryString = queryString + string.Format("LastName eq '{0}' or DisplayID eq '{1}'", lastName.Replace("'", "''"), cardId.Replace("'", "''"));
            }
            else
            {
                queryString = queryString + string.Format("LastName eq '{0}' ", lastName.Replace("'", "''"));
            }
            RefreshTokensIfExpired(_organisationUser);

            var authentication = GetAuthentication();
            var svcEmployee = new EmployeeService(authentication.ApiConfiguration, null, authentication.OAuthKeyService);

            foreach (var x in svcEmployee.GetRange(authentication.CompanyFile, queryString, authentication.CompanyFileCredentials).Items)
            {
                MyobContact myobContact = new MyobContact
                {
                    ContactID = x.UID,
                    FirstName = x.FirstName,
                    LastName = x.LastName,
                    ContactType = "Employee",
                    Name = x.IsIndividual ? String.Format("{0} {1}", x.FirstName, x.LastName).Trim() : x.CompanyName,
                    CardID = x.DisplayID ?? "",
                    IsIndividual = x.IsIndividual,
                    RowVersion = x.RowVersion
                };

                var billAddress = x.Addresses.Where(a => a.Location == 1).FirstOrDefault();
                if (billAddress != null)
                {
                    myobContact.BillToStreet = billAddress.Street;
                    myobContact.BillToCity = billAddress.City;
                    myobContact.BillToState = billAddress.State;
                    myobContact.BillToPostCode = billAddress.PostCode;
                    myobContact.BillToCountry = billAddress.Country;
                    myobContact.BillToPhone1 = billAddress.Phone1;
                    myobContact.BillToPhone2 = billAddress.Phone2;
                    myobContact.BillToFax = billAddress.Fax;
                    myobContact.BillToEmail = billAddress.Email;
                    myobContact.BillToWebsite = billAddress.Website;
                }

                var shipAddress = x.Addresses.Where(a => a.Location == 2).FirstOrDefault();
                if (shipAddress != null)
                {
                    myobContact.AddressStreet = shipAddress.Street;
                    myobContact.AddressCity = shipAddress.City;
                    myobContact.AddressState = shipAddress.State;
                    myobContact.AddressPostCode = shipAddress.PostCode;
                    myobContact.AddressCountry = shipAddress.Country;
                }
                result.Add(myobContact);
            }

            MyobContact myobEmployee = result.Where(c => c.CardID == cardId).FirstOrDefault();
            if (myobEmployee != null)
            {
                return myobEmployee;
            }
            myobEmployee = result.Where(c => c.FirstName == firstName && c.LastName == lastName && string.IsNullOrEmpty(c.CardID)).FirstOrDefault();
            return myobEmployee;
        }

        /// <summary>
        /// Makes one unpaged request with no filter, so only the records in that first response are
        /// returned, inactive ones included. The search then filters in memory on Name or CardID.
        /// </summary>
        public List<MyobContact> FindEmployees(string search)
        {
            List<MyobContact> result = new List<MyobContact>();
            RefreshTokensIfExpired(_organisationUser);

            var authentication = GetAuthentication();
            var svcEmployee = new EmployeeService(
                                authentication.ApiConfiguration,
                                null,
                                authentication.OAuthKeyService);

            foreach (var x in svcEmployee.GetRange(authentication.CompanyFile, "", authentication.CompanyFileCredentials).Items)
            {
                MyobContact myobContact = new MyobContact
                {
                    ContactID = x.UID,
                    FirstName = x.FirstName,
                    LastName = x.LastName,
                    ContactType = "Employee",
                    Name = x.IsIndividual ? String.Format("{0} {1}", x.FirstName, x.LastName).Trim() : x.CompanyName,
                    CardID = x.DisplayID ?? "",
                    IsIndividual = x.IsIndividual,
                    RowVersion = x.RowVersion
                };

                var billAddress = x.Addresses.Where(a => a.Location == 1).FirstOrDefault();
                if (billAddress != null)
                {
                    myobContact.BillToStreet = billAddress.Street;
                    myobContact.BillToCity = billAddress.City;
                    myobContact.BillToState = billAddress.State;
                    myobContact.BillToPostCode = billAddress.PostCode;
                    myobContact.BillToCountry = billAddress.Country;
                    myobContact.BillToPhone1 = billAddress.Phone1;
                    myobContact.BillToPhone2 = billAddress.Phone2;
                    myobContact.BillToFax = billAddress.Fax;
                    myobContact.BillToEmail = billAddress.Email;
                    myobContact.BillToWebsite = billAddress.Website;
                }

                var shipAddress = x.Addresses.Where(a => a.Location == 2).FirstOrDefault();
                if (shipAddress != null)
                {
                    myobContact.AddressStreet = shipAddress.Street;
                    myobContact.AddressCity = shipAddress.City;
                    myobContact.AddressState = shipAddress.State;
                    myobContact.AddressPostCode = shipAddress.PostCode;
                    myobContact.AddressCountry = shipAddress.Country;
                }

                result.Add(myobContact);
            };


            if (!string.IsNullOrEmpty(search))
            {
                search = search.ToLower();
                result = result.Where(c => c.Name.ToLower().Contains(search) || c.CardID.ToLower().Contains(search)).ToList();

            }
            return result;
        }
        #endregion

        #region GET Categories

        /// <summary>
        /// One request with an empty query; every category in that response is mapped, active or
        /// not.
        /// </summary>
        public List<MyobCategory> FetchCategories()
        {
            var result = new List<MyobCategory>();
            RefreshTokensIfExpired(_organisationUser);

            var authentication = GetAuthentication();
            var service = new CategoryService(
                authentication.ApiConfiguration,
                null,
                authentication.OAuthKeyService);

            foreach (var x in service.GetRange(authentication.CompanyFile, "", authentication.CompanyFileCredentials).Items)
            {
                var category = new MyobCategory
                {
                    CategoryId = x.UID,
                    DisplayId = x.DisplayID,
                    Name = x.Name,
                    Description = x.Description,
                    IsActive = x.IsActive
                };

                result.Add(category);
            }
            return result;
        }


        #endregion

        /// <summary>
        /// PromisedDate starts at the invoice date and moves BalanceDueDays later when that is
        /// positive: 14 days gives the date plus 14. The terms are always InAGivenNumberOfDays. An
        /// optional header goes first, and descriptions are cut to 255 characters, which also
        /// shortens the caller's line objects. Only transaction lines get account, tax code and job
        /// links.
        /// </summary>
        private ServiceInvoice MyobInvoiceToInvoice(MyobInvoice Invoice)
        {

            ServiceInvoice myobInvoice = new ServiceInvoice();
            myobInvoice.Number = Invoice.InvoiceNumber;
            myobInvoice.Date = Invoice.Date;
            myobInvoice.PromisedDate = Invoice.Date;
            myobInvoice.IsTaxInclusive = Invoice.IsTaxInclusive;
            myobInvoice.ShipToAddress = Invoice.ShipToAddress;
            myobInvoice.Comment = Invoice.Comment;
            myobInvoice.JournalMemo = Invoice.Memo;
            myobInvoice.Customer = new CardLink
            {
                UID = Invoice.CustomerID
            };
            if (Invoice.SalespersonId != Guid.Empty)
            {
                if (myobInvoice.Salesperson == null)
                    myobInvoice.Salesperson = new CardLink();

                myobInvoice.Salesperson.UID = Invoice.SalespersonId;
            }

            if (myobInvoice.Terms == null)
                myobInvoice.Terms = new InvoiceTerms();

            //Set the payment to be due in a set date, specified via BalanceDueDays, by default 14 days
            myobInvoice.Terms.PaymentIsDue = TermsPaymentType.InAGivenNumberOfDays;
            myobInvoice.Terms.BalanceDueDate = Invoice.BalanceDueDays;

            if (Invoice.BalanceDueDays > 0)
            {
                myobInvoice.PromisedDate = Invoice.Date.AddDays(Invoice.BalanceDueDays);
            }

            // The presence test uses CategoryID, but the link is filled from the Category object,
            // so a non-empty CategoryID needs a populated Category.
            if (Invoice.CategoryID != Guid.Empty)
            {
                myobInvoice.Category = new CategoryLink
                {
                    UID = Invoice.Category.CategoryId,
                    DisplayID = Invoice.Category.DisplayId,
                    Name = Invoice.Category.Name
                };
            }

            var newLines = new List<ServiceInvoiceLine>();

            if (!String.IsNullOrEmpty(Invoice.Header))
            {
                ServiceInvoiceLine header = new ServiceInvoiceLine
                {
                    Description = Invoice.Header,
                    Type = InvoiceLineType.Header
                };
                if (header.Description.Length > 255)
                    header.Description = header.Description.Substring(0, 255);
                newLines.Add(header);
            }

            Invoice.Lines.ForEach(e =>
            {
                if (e.Description.Length > 255)
                    e.Description = e.Description.Substring(0, 255);
                ServiceInvoiceLine line = new ServiceInvoiceLine
                {
                    Description = e.Description,
                    Total = e.Total,
                    Type = e.DescriptionOnly ? InvoiceLineType.Header : InvoiceLineType.Transaction
                };

                if (line.Type == InvoiceLineType.Transaction)
                {
                    if (line.Account == null)
                        line.Account = new AccountLink();
                    line.Account.UID = e.AccountID;

                    if (line.TaxCode == null)
                        line.TaxCode = new TaxCodeLink();
                    line.TaxCode.UID = e.TaxCodeID;

                    if (e.JobID != Guid.Empty)
                    {
                        if (line.Job == null)
                            line.Job = new JobLink();
                        line.Job.UID = e.JobID;
                        line.Job.Number = e.JobNumber;
                    }
                }

                newLines.Add(line);
            });


            myobInvoice.Lines = newLines;
            return myobInvoice;
        }

        /// <summary>
        /// Also makes an API call per bill to fetch the supplier and copy its freight tax code,
        /// falling back to DefaultSupplierTaxCode. The terms come from the whole days between Date
        /// and DueDate: 0 days means cash on delivery, and 30 days means due in 30 days. Status is
        /// always Open.
        /// </summary>
        private ServiceBill MyobBillToBill(MyobBill bill)
        {
            RefreshTokensIfExpired(_organisationUser);

            var authentication = GetAuthentication();
            var service = new SupplierService(
                                authentication.ApiConfiguration,
                                null,
                                authentication.OAuthKeyService);

            ServiceBill myobBill = new ServiceBill();
            myobBill.Number = bill.Number;
            myobBill.SupplierInvoiceNumber = bill.SynergyBillNumber;
            myobBill.Date = bill.Date;
            myobBill.PromisedDate = bill.Date;
            myobBill.IsTaxInclusive = bill.IsTaxInclusive;
            myobBill.ShipToAddress = bill.ShipToAddress;
            myobBill.Comment = bill.Comment;
            myobBill.Status = PurchaseStatus.Open;

            myobBill.Supplier = new SupplierLink
            {
                UID = bill.SupplierID
            };

            if (myobBill.FreightTaxCode == null)
                myobBill.FreightTaxCode = new TaxCodeLink();

            if (bill.SupplierID != Guid.Empty)
            {
                //get freight tax code from supplier
                var supplier = service
                                .Get(
                                    authentication.CompanyFile,
                                    bill.SupplierID,
                                    authentication.CompanyFileCredentials);

                if (supplier != null)
                {
                    // This reads through the supplier's buying details and freight tax code link,
                    // so both must be present on the fetched supplier.
                    myobBill.FreightTaxCode.UID = supplier.BuyingDetails.FreightTaxCode.UID;
                }
                else
                {
                    myobBill.FreightTaxCode.UID = DefaultSupplierTaxCode.UID;
                }
            }
            else
            {
                //just give a default freight taxcode
                myobBill.FreightTaxCode.UID = DefaultSupplierTaxCode.UID;
            }

            if (myobBill.Terms == null)
                myobBill.Terms = new InvoiceTerms();

            var diffdays = (bill.DueDate.Date - bill.Date.Date).Days;

            if (diffdays == 0)
            {
                myobBill.Terms.PaymentIsDue = TermsPaymentType.CashOnDelivery;
            }
            else
            {
                //Set the payment to be due in a set date, specified via BalanceDueDays, by default 14 days
                myobBill.Terms.PaymentIsDue = TermsPaymentType.InAGivenNumberOfDays;
                myobBill.Terms.BalanceDueDate = diffdays;
            }

            var newLines = new List<ServiceBillLine>();

            if (!String.IsNullOrEmpty(bill.Header))
            {
                ServiceBillLine header = new ServiceBillLine
                {
                    Description = bill.Header,
                    Type = InvoiceLineType.Header
                };

                if (header.Description.Length > 255)
                    header.Description = header.Description.Substring(0, 255);

                newLines.Add(header);
            }

            // As for invoices, descriptions longer than 255 characters are cut on the input lines
            // themselves before copying.
            bill.Lines.ForEach(line =>
            {
                if (line.Description.Length > 255)
                    line.Description = line.Description.Substring(0, 255);

                ServiceBillLine newLine = new ServiceBillLine
                {
                    Description = line.Description,
                    Total = line.Total,
                    Type = line.DescriptionOnly ? InvoiceLineType.Header : InvoiceLineType.Transaction
                };

                if (newLine.Type == InvoiceLineType.Transaction)
                {
                    if (newLine.Account == null)
                        newLine.Account = new AccountLink();
                    newLine.Account.UID = line.AccountID;

                    if (newLine.TaxCode == null)
                        newLine.TaxCode = new TaxCodeLink();
                    newLine.TaxCode.UID = line.TaxCodeID;

                    if (line.JobID != Guid.Empty)
                    {
                        if (newLine.Job == null)
                            newLine.Job = new JobLink();
                        newLine.Job.UID = line.JobID;
                        newLine.Job.Number = line.JobNumber;
                    }
                }

                newLines.Add(newLine);
            });


            myobBill.Lines = newLines;
            return myobBill;
        }

        private MyobPayment PaymentToMyobPayment(CustomerPayment Payment)
        {

            var myobMyobPayment = new MyobPayment
            {
                RecieptNumber = Payment.ReceiptNumber,
                AccountID = Payment.Account.UID,
                AccountCode = Payment.Account.DisplayID,
                Amount = Payment.AmountReceived,
                Customer = Payment.Customer.Name,
                CustomerID = Payment.Customer.UID,
                Date = Payment.Date,
                Memo = Payment.Memo,
                PaymentID = Payment.UID,
                PaymentMethod = Payment.PaymentMethod
            };

            return myobMyobPayment;
        }

        /// <summary>
        /// Produces one row per invoice line of the payment, numbered from 0 in RowID. Each row's
        /// Amount is that line's AmountApplied, not the payment total: 300 applied as 100 and 200
        /// gives rows 0 and 1 with 100 and 200.
        /// </summary>
        private List<MyobPayment> PaymentToMyobPayments(CustomerPayment Payment)
        {
            List<MyobPayment> lRetVal = new List<MyobPayment>();
            int rowCount = 0;
            Payment.Invoices.ToList().ForEach(x =>
            {

                var _myobPayment = new MyobPayment
                {
                    RowID = rowCount++,
                    RecieptNumber = Payment.ReceiptNumber,
                    AccountID = Payment.Account.UID,
                    AccountCode = Payment.Account.DisplayID,
                    Amount = x.AmountApplied,
                    Customer = Payment.Customer.Name,
                    CustomerID = Payment.Customer.UID,
                    Date = Payment.Date,
                    InvoiceID = x.UID,
                    InvoiceNumber = x.Number,
                    Memo = Payment.Memo,
                    PaymentID = Payment.UID,
                    PaymentMethod = Payment.PaymentMethod
                };

                lRetVal.Add(_myobPayment);

            });

            return lRetVal;
        }

        /// <summary>
        /// The reverse direction always produces a single line that applies the full Amount to
        /// InvoiceID, deposited to the given account.
        /// </summary>
        public CustomerPayment MyobPaymentToPayment(MyobPayment Payment)
        {
            var myobPayment = new CustomerPayment
            {
                Date = Payment.Date,
                Memo = Payment.Memo,
                PaymentMethod = Payment.PaymentMethod,
                AmountReceived = Payment.Amount,
                DepositTo = DepositTo.Account,
                Account = new AccountLink
                {
                    UID = Payment.AccountID
                },
                Customer = new CardLink
                {
                    UID = Payment.CustomerID
                },
                Invoices = new List<CustomerPaymentLine> { new CustomerPaymentLine() { UID = Payment.InvoiceID, Type = CustomerPaymentLineType.AppliedAgainstAnInvoice, AmountApplied = Payment.Amount } }
            };

            return myobPayment;
        }

        /// <summary>
        /// Copies header totals and only transaction lines. Missing account, job or tax code links
        /// become empty strings and empty Guids. Terms and Customer are read without checks, so
        /// they must be present.
        /// </summary>
        private MyobInvoice InvoiceToMyobInvoice(ServiceInvoice Invoice)
        {
            MyobInvoice oMyobInvoice = new MyobInvoice()
            {
                InvoiceID = Invoice.UID,
                InvoiceNumber = Invoice.Number,
                BalanceDueDays = Invoice.Terms.BalanceDueDate,
                CustomerID = Invoice.Customer.UID,
                Comment = Invoice.Comment,
                CustomerName = Invoice.Customer.Name,
                Date = Invoice.Date,
                IsTaxInclusive = Invoice.IsTaxInclusive,
                ShipToAddress = Invoice.ShipToAddress,
                Status = Invoice.Status.ToString(),
                TotalAmount = Invoice.TotalAmount,
                TotalTax = Invoice.TotalTax,
                TotalOwingIncTax = Invoice.BalanceDueAmount
            };

            Invoice.Lines.Where(l => l.Type == InvoiceLineType.Transaction).ToList().ForEach(l =>
            {
                MyobInvoiceLine myobInvoiceLine = new MyobInvoiceLine()
                {
                    Description = l.Description,
                    AccountDisplayID = l.Account == null ? "" : l.Account.DisplayID,
                    AccountID = l.Account == null ? Guid.Empty : l.Account.UID,
                    AccountName = l.Account == null ? "" : l.Account.Name,
                    JobID = l.Job == null ? Guid.Empty : l.Job.UID,
                    JobNumber = l.Job == null ? "" : l.Job.Number,
                    TaxCode = l.TaxCode == null ? "" : l.TaxCode.Code,
                    TaxCodeID = l.TaxCode == null ? Guid.Empty : l.TaxCode.UID,
                    Total = l.Total
                };

                oMyobInvoice.Lines.Add(myobInvoiceLine);
            });
            return oMyobInvoice;
        }

        /// <summary>
        /// Same mapping as InvoiceToMyobInvoice for bills, except that a null Lines collection is
        /// tolerated and yields a bill without lines.
        /// </summary>
        private MyobBill BillToMyobBill(ServiceBill bill)
        {
            MyobBill myobBill = new MyobBill()
            {
                BillID = bill.UID,
                Number = bill.Number,
                BalanceDueDays = bill.Terms.BalanceDueDate,
                SupplierID = bill.Supplier.UID,
                Comment = bill.Comment,
                SupplierName = bill.Supplier.Name,
                Date = bill.Date,
                IsTaxInclusive = bill.IsTaxInclusive,
                ShipToAddress = bill.ShipToAddress,
                Status = bill.Status.ToString(),
                TotalIncTax = bill.TotalAmount,
                TotalTax = bill.TotalTax,
                TotalOwingIncTax = bill.BalanceDueAmount
            };

            if (bill.Lines != null)
            {
                bill.Lines.Where(l => l.Type == InvoiceLineType.Transaction).ToList().ForEach(l =>
                {
                    MyobBillLine myobBillLine = new MyobBillLine()
                    {
                        Description = l.Description,
                        AccountDisplayID = l.Account == null ? "" : l.Account.DisplayID,
                        AccountID = l.Account == null ? Guid.Empty : l.Account.UID,
                        AccountName = l.Account == null ? "" : l.Account.Name,
                        JobID = l.Job == null ? Guid.Empty : l.Job.UID,
                        JobNumber = l.Job == null ? "" : l.Job.Number,
                        TaxCode = l.TaxCode == null ? "" : l.TaxCode.Code,
                        TaxCodeID = l.TaxCode == null ? Guid.Empty : l.TaxCode.UID,
                        Total = l.Total
                    };

                    myobBill.Lines.Add(myobBillLine);
                });
            }
            return myobBill;
        }

        /// <summary>
        /// Flattens an exception, its inner chain and any API validation errors into one log
        /// string.
        /// </summary>
        private String createExceptionString(Exception e)
        {
            StringBuilder builder = new StringBuilder();
            CreateExceptionString(builder, e, String.Empty);
            return builder.ToString();
        }

        /// <summary>
        /// Recursive: each inner exception is printed after a newline, prefixed "Inner " and
        /// indented two more spaces per level. Validation errors are appended after the inner
        /// chain, and only when the runtime type is exactly ApiValidationException, so subclasses
        /// are not listed.
        /// </summary>
        private void CreateExceptionString(StringBuilder sb, Exception e, String indent)
        {

            if (indent == null)
            {
                indent = String.Empty;
            }
            else if (indent.Length > 0)
            {
                sb.AppendFormat("{0}Inner ", indent);
            }

            sb.AppendFormat("Exception Found:\n{0}Type: {1}", indent, e.GetType().FullName);
            sb.AppendFormat("\n{0}Message: {1}", indent, e.Message);
            sb.AppendFormat("\n{0}Source: {1}", indent, e.Source);
            sb.AppendFormat("\n{0}Stacktrace: {1}", indent, e.StackTrace);
            sb.AppendFormat("\n{0}TargetSite : {1}", indent, e.TargetSite);

            if (e.InnerException != null)
            {
                sb.Append("\n");
                CreateExceptionString(sb, e.InnerException, indent + "  ");
            }

            if (e.GetType() == typeof(ApiValidationException))
            {
                sb.AppendLine("Error collection : ");
                IList<Error> errors = ((ApiValidationException)e).Errors;

                if (errors != null)
                {
                    errors.ToList().ForEach(x =>
                    {
                        sb.AppendFormat("\nCode : {0} Message : {1}", x.ErrorCode, x.Message);
                    });
                }
            }

        }

        /// <summary>
        /// Takes the text after the last "/" of the returned location and parses it as a Guid.
        /// Empty input or input without a slash gives Guid.Empty. A location ending in "/" leaves
        /// an empty segment, which the Guid constructor rejects with a FormatException.
        /// </summary>
        private Guid ExtractNewRecordId(string NewRecordURI)
        {
            Guid lRetVal;
            lRetVal = new Guid();
            string id = "";

            if (String.IsNullOrEmpty(NewRecordURI))
            {
                return lRetVal;
            }

            if (NewRecordURI.IndexOf("/") == -1)
            {
                return lRetVal;
            }

            id = NewRecordURI.Substring(NewRecordURI.LastIndexOf("/") + 1);
            lRetVal = new Guid(id);

            return lRetVal;

        }

        /// <summary>
        /// Returns the later of the stored lock date and financial year end, compared by day. A
        /// lock date after the year end wins; equal days return the year end. If either value is
        /// null the lifted comparison is false, so the year end, or the fixed fallback date, is
        /// returned.
        /// </summary>
        public DateTime GetLockDate()
        {
            var _myobSessionProfile = GetSessionProfile(_organisationUser);
            DateTime? _dbLockDate = _myobSessionProfile.LockDate;
            DateTime? _finYearDate = _myobSessionProfile.FinancialYearEndDate;
            DateTime? _compareDbLockDate = _dbLockDate != null ? _dbLockDate.GetValueOrDefault().Date : (DateTime?)null;
            DateTime? _comparefinYearDate = _finYearDate != null ? _finYearDate.GetValueOrDefault().Date : (DateTime?)null;

            if (_compareDbLockDate > _comparefinYearDate)
                return _dbLockDate ?? new DateTime(2000, 01, 01); //lock date in MYOB
            else
                return _finYearDate ?? new DateTime(2000, 01, 01);  //End of financial year in MYOB
        }

        /// <summary>
        /// Reads the country saved at login; a blank value is treated as "AU", which then selects
        /// the AU default tax codes.
        /// </summary>
        private string GetMyobCountry()
        {
            var myobSessionProfile = GetSessionProfile(_organisationUser);

            string lockCountry = myobSessionProfile.Country;

            if (string.IsNullOrWhiteSpace(lockCountry))
            {
                lockCountry = "AU";
            }

            return lockCountry;
        }
    }
}
