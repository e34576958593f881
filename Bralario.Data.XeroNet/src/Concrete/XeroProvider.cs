/*
 * Wraps the Xero .NET API client for one organisation user. It builds OAuth-authenticated API
 * clients, keeps each user's request and access tokens in a database row, and pushes and pulls
 * contacts, invoices, bills, credit notes, payments, items, accounts, tax rates, currencies and
 * tracking categories. The public connection runs InitialiseNewconnection, then
 * GetRequestTokenAuthorizeUrl, then RetrieveAndStoreAccessToken, while SaveRestProfile and
 * RestoreRestProfile move tokens between memory and the ConnectSessionDetails store.
 * GetRestProfile caches the restored profile in a field that CoreApi reads, reference lists are
 * cached lazily, and the bulk add methods post 50-record batches and turn failures into per-record
 * error entries. A separate certificate-signed private profile backs the Private… methods, and
 * payroll calls read a profile kept in the web session.
 */
using System;
using System.Web;
using System.Diagnostics;
using System.Collections.Generic;

using System.Linq;


using System.IO;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;
using System.Configuration;

using Bralario.Data.Xero_Net.Abstract;
using Bralario.Data.Xero_Net.Models;
using Xero.Api.Core.Model.Status;

using Xero.Api.Example.Applications.Public;
using Xero.Api.Example.Applications.Private;

using Xero.Api;
using Xero.Api.Core;
using Xero.Api.Core.Model;
using Xero.Api.Infrastructure.Http;
using Xero.Api.Payroll;
using Xero.Api.Payroll.Australia.Model;
using Xero.Api.Infrastructure.OAuth;
using Xero.Api.Infrastructure.Exceptions;
using Xero.Api.Infrastructure.Interfaces;
using Xero.Api.Serialization;

using Bralario.Data.XeroNet;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure;


namespace Bralario.Data.Xero_Net.Concrete
{
    /// <summary>
    /// Instances hold per-user state: the cached profile, the organisation user, the list caches
    /// and the retry flag. GetRestProfile restores only while its cached field is null, so using
    /// one instance for a second user keeps returning the first user's profile. The static
    /// session-backed profile is shared by every instance in the same web session.
    /// </summary>
    public class XeroProvider : IXeroProvider
    {
        /// <summary>
        /// Page size the list endpoints are expected to return. A paging loop keeps asking for the
        /// next page while a page holds exactly this many records. For example, 250 contacts arrive
        /// as 100, 100 and 50, and the short third page ends the loop. With exactly 200 records, a
        /// third request returns 0 records and ends it.
        /// </summary>
        private const int XERO_REQUEST_PAGE_SIZE = 100;
        /// <summary>
        /// Batch size for bulk creates and updates. The batch count is count / 50 + 1 in integer
        /// maths, so 120 records give 3 batches of 50, 50 and 20.
        /// </summary>
        private const int XERO_UPDATE_PAGE_SIZE = 50;
        /// <summary>
        /// maxAttempts and retryDelay are passed unchanged to every RetryHelper.RetryOnException
        /// call in this class.
        /// </summary>
        private const int maxAttempts = 4;
        private const int retryDelay = 20000;

        /// <summary>
        /// Used only to read, write and delete the ConnectSessionDetails row that holds the
        /// serialised tokens for a user.
        /// </summary>
        private IDatabaseUnitOfWork _db;
        /// <summary>
        /// User that CoreApi resolves its profile for. InitialiseUser sets it, and GetLockDate sets
        /// it again before calling CoreApi.
        /// </summary>
        private OrganisationUser _organisationUser;
        /// <summary>
        /// Cached public-app profile. InitialiseNewconnection and a successful RestoreRestProfile
        /// assign it, and GetRestProfile fills it only while it is null.
        /// Disconnect(OrganisationUser) clears it, so the next read goes back to the database.
        /// </summary>
        private RestProfile _currentXeroRestProfile;
        /// <summary>
        /// Employees, contacts and the reference lists below load on the first read of their
        /// property. Expenses, invoices and credit notes start empty and are filled by the fetch
        /// and add methods.
        /// </summary>
        private List<Xero.Api.Payroll.Australia.Model.Employee> _employees;
        private List<Xero.Api.Core.Model.Contact> _contacts;
        private List<Xero.Api.Core.Model.Invoice> _expenses;
        private List<Xero.Api.Core.Model.Invoice> _invoices;
        private List<Xero.Api.Core.Model.CreditNote> _credits;
        private List<Xero.Api.Core.Model.Item> _items;
        private List<Xero.Api.Core.Model.TaxRate> _taxRates;
        private List<Xero.Api.Core.Model.Currency> _currencies;
        private List<Xero.Api.Core.Model.Account> _accounts;
        private List<Xero.Api.Core.Model.TrackingCategory> _trackingCategories;
        /// <summary>
        /// Profile for the private-application connection. It is kept apart from the public one and
        /// exposed through CurrentXeroPrivateRestProfile.
        /// </summary>
        private RestProfile _CurrentXeroPrivateRestProfile;
        public long OrganisationId { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Shared flag handed to every RetryHelper.RetryOnException call and then overwritten with
        /// that call's result. The outcome of one retried call therefore becomes the input to the
        /// next retried call anywhere in this instance.
        /// </summary>
        bool shouldContinueFurther = true;

        public XeroProvider(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public void InitialiseUser(OrganisationUser organisationUser)
        {
            _organisationUser = organisationUser;
        }

        /// <summary>
        /// Starts a public OAuth connection. It builds fresh in-memory token stores, a consumer
        /// from the key and secret, and a PublicMvcAuthenticator that takes BaseApiUrl for both of
        /// its URL arguments and CallBackUrl as the callback. The profile is cached in
        /// _currentXeroRestProfile and returned, but nothing is written to the database here.
        /// SaveRestProfile writes it later, when GetRequestTokenAuthorizeUrl runs.
        /// </summary>
        public RestProfile InitialiseNewconnection(
            string CallBackUrl,
            string BaseApiUrl,
            string PublicAppConsumerKey,
            string PublicAppConsumerSecret,
            bool includePayroll,
            string username,
            long organisationId,
            string xeroReturnUrl
        ) {
            // Replaces any profile already cached on this instance, so a restored profile is
            // discarded once a new connection starts.
            _currentXeroRestProfile = new RestProfile();

            MemoryAccessTokenStore accessTokenStore = new MemoryAccessTokenStore();
            MemoryRequestTokenStore requestTokenStore = new MemoryRequestTokenStore();

            var consumer = new Xero.Api.Infrastructure.OAuth.Consumer(PublicAppConsumerKey, PublicAppConsumerSecret);

            var authenticator = new PublicMvcAuthenticator(BaseApiUrl, BaseApiUrl, CallBackUrl, accessTokenStore, consumer, requestTokenStore);
            // The includePayroll choice reaches only this authenticator. RestoreRestProfile always
            // rebuilds the authenticator with Payroll set to false.
            authenticator.Payroll = includePayroll;

           
            var applicationSettings = new ApplicationSettings
            {
                BaseApiUrl = BaseApiUrl,
                Consumer = consumer,
                Authenticator = authenticator
            };

            _currentXeroRestProfile.Username = username;
            _currentXeroRestProfile.OrganisationId = organisationId;
            _currentXeroRestProfile.XeroReturnUrl = xeroReturnUrl;
            _currentXeroRestProfile.ApplicationSettings = applicationSettings;
            // Token stores are looked up by this ApiUser name, which equals the username. That is
            // why SaveRestProfile and RestoreRestProfile find tokens by organisationUser.Username.
            _currentXeroRestProfile.User = new ApiUser { Name = username };

            // clear the existing token - we don't want old tokens staying around for the life of the server
            // when we could just rely on the stored version in the database
            accessTokenStore.Clear(_currentXeroRestProfile.User.Name);
            // GetRequestTokenAuthorizeUrl and RetrieveAndStoreAccessToken call through this
            // Authenticator property, which points at the same PublicMvcAuthenticator object held
            // in ApplicationSettings.
            _currentXeroRestProfile.Authenticator = (IMvcAuthenticator)_currentXeroRestProfile.ApplicationSettings.Authenticator;

            return _currentXeroRestProfile;
        }

        /// <summary>
        /// Writes the user's OAuth tokens, the remote company identifier and the return URL into
        /// one ConnectSessionDetails row keyed by the user's Id, the Username and 1L. The profile
        /// must carry a PublicMvcAuthenticator, as profiles from InitialiseNewconnection and
        /// RestoreRestProfile do. A profile from InitialiseNewPrivateConnection fails this cast.
        /// Only tokens filed under organisationUser.Username are copied into the fresh stores, so
        /// other users' tokens in the same authenticator are not written.
        /// </summary>
        public void SaveRestProfile(OrganisationUser organisationUser, RestProfile restProfile)
        {
            // Retrieve the authenicator from the the restprofile
            var authenticator = (PublicMvcAuthenticator)restProfile.ApplicationSettings.Authenticator;

            // Get the request and access token stores from the authenticator
            ITokenStore requestTokenStore = authenticator.GetRequestTokenStore();
            // Both stores come from the authenticator itself, so they hold whatever tokens the
            // OAuth calls have added so far.
            ITokenStore accessTokenStore = authenticator.GetAccessTokenStore();

            // Create an empty token store to store only the token concern for the passing user
            MemoryRequestTokenStore tokenRequestStore = new MemoryRequestTokenStore();
            // When Find returns null, the fresh store is left empty instead of receiving a null
            // token.
            IToken requestToken = requestTokenStore.Find(organisationUser.Username);
            if (requestToken != null)
            {
                tokenRequestStore.Add(requestToken);
            }


            // Create an empty token store to store only the token concern for the passing user
            MemoryAccessTokenStore tokenAccessStore = new MemoryAccessTokenStore();
            IToken accessToken = accessTokenStore.Find(organisationUser.Username);
            if (accessToken != null)
            {
                tokenAccessStore.Add(accessToken);
            }

            // Serialize the request and access token assoicated with the user. This will generate a json string
            // with a list of request and access token and store in the db
            var serializeDico = new Dictionary<string, IDictionary<string, IToken>>
                                {
                                    { "Request", tokenRequestStore.GetRequestTokenStore(organisationUser.Username) },
                                    { "Access", tokenAccessStore.GetAccessTokenStore(organisationUser.Username) }
                                 };
            // The JSON has the shape {"Request": {...}, "Access": {...}}. Each inner dictionary is
            // keyed by username, and RestoreRestProfile reads it back as Dictionary<string,
            // Dictionary<string, Token>>.
            var sessionDetails = JsonConvert.SerializeObject(serializeDico);

            // Two text markers follow the JSON, for example JSON + "__RemoteCompanyIdentifier__" +
            // "ABC" + "__XeroReturnUrl__" + "/home". RestoreRestProfile splits on both markers and
            // reads parts 0, 1 and 2 by position, so the marker text and their order must match
            // that split. A null identifier or URL joins as an empty string.
            var endMarker = "__RemoteCompanyIdentifier__" + restProfile.RemoteCompanyIdentifier + "__XeroReturnUrl__" + restProfile.XeroReturnUrl;
            sessionDetails = sessionDetails + endMarker;

            // save to database
            _db.ConnectSessionDetails.AddOrUpdate(
                organisationUser.Id,
                organisationUser.Username,
                1L,
                sessionDetails);
            _db.SaveChanges();
        }

        /// <summary>
        /// Rebuilds a public profile from the stored row. It splits off the identifier and return
        /// URL, deserialises the tokens into fresh memory stores, reads the callback URL, base URL,
        /// consumer key and consumer secret from appSettings, and builds a new authenticator. It
        /// returns an empty RestProfile when no row exists, or when the "Request" or "Access"
        /// dictionary is non-empty but has no entry for this username. An empty profile has no
        /// RemoteCompanyIdentifier, so GetXeroConnectionStatus reports false for it.
        /// </summary>
        private RestProfile RestoreRestProfile(OrganisationUser organisationUser)
        {
            // fetch from database
            var connectSessionDetails = _db.ConnectSessionDetails.Get(
                                                                        organisationUser.Id,
                                                                        organisationUser.Username,
                                                                        1L);

            if (connectSessionDetails != null)
            {

                // A stored value "{json}__RemoteCompanyIdentifier__ABC__XeroReturnUrl__/home"
                // splits into ["{json}", "ABC", "/home"]. StringSplitOptions.None keeps empty
                // parts, so an empty identifier still leaves the URL at index 2.
                var tokenInfoArray = connectSessionDetails.SessionDetails.Split(new string[] { "__RemoteCompanyIdentifier__", "__XeroReturnUrl__" }, StringSplitOptions.None);
                var sessionDetails = tokenInfoArray[0];
                // Part 1 is the remote company identifier. It becomes RemoteCompanyIdentifier,
                // which is the value GetXeroConnectionStatus tests.
                var sessionValue = tokenInfoArray[1];
                var xeroReturnUrl = tokenInfoArray[2];

                // deserialize the session details into a dico
                var tokenDico = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, Token>>>(sessionDetails);

                // Create an empty request token store
                MemoryRequestTokenStore tokenRequestStore = new MemoryRequestTokenStore();

                // Retrieve the request token store by 'Request' key from serialized dico
                var requestTokens = tokenDico.FirstOrDefault(t => t.Key == "Request");

                // An empty "Request" dictionary skips the lookup and leaves the request store
                // empty. A non-empty dictionary without this user's key ends the restore with an
                // empty profile.
                if (requestTokens.Value.Count > 0)
                {

                    // Retrieve the user's request token and add to token store
                    var userRequestTokens = requestTokens.Value.Where(item => item.Key == organisationUser.Username).ToList();

                    if (userRequestTokens == null || userRequestTokens.Count == 0)
                    {
                        return new RestProfile();
                    }

                    // Dictionary keys are unique, so at most one entry matches and FirstOrDefault
                    // takes it.
                    var requestToken = userRequestTokens.FirstOrDefault().Value;
                    tokenRequestStore.Add(requestToken);

                }

                // Create an empty access token store
                MemoryAccessTokenStore tokenAccessStore = new MemoryAccessTokenStore();

                // Retrieve the access token store by 'Access' key from serialized dico
                var accessTokens = tokenDico.FirstOrDefault(t => t.Key == "Access");
                // Access tokens follow the same rule. An empty dictionary lets the restore
                // continue without a token, and entries that lack this user return an empty
                // profile.
                if (accessTokens.Value.Count > 0)
                {

                    // Retrieve the user's access token and othonorized session and add to token store
                    var userAccessTokens = accessTokens.Value.Where(item => item.Key == organisationUser.Username).ToList();

                    if (userAccessTokens == null || userAccessTokens.Count == 0)
                    {
                        return new RestProfile();
                    }

                    var accessToken = userAccessTokens.FirstOrDefault().Value;
                    tokenAccessStore.Add(accessToken);
                }

                // Every "--slug--" in the callback template becomes the user's Slug, so
                // "/x/--slug--/cb" with Slug "s1" gives "/x/s1/cb". A missing XeroCallbackUrl
                // setting would make Replace run on null.
                var callBackUrl = System.Configuration.ConfigurationManager.AppSettings["XeroCallbackUrl"];
                callBackUrl = callBackUrl.Replace("--slug--", organisationUser.Slug).Replace("--slug--", organisationUser.Slug);
                
                var baseApiUrl = ConfigurationManager.AppSettings["XeroBaseApiUrl"];
                var publicAppConsumerKey = ConfigurationManager.AppSettings["XeroPublicAppConsumerKey"];
                var publicAppConsumerSecret = ConfigurationManager.AppSettings["XeroPublicAppConsumerSecret"];

                var consumer = new Xero.Api.Infrastructure.OAuth.Consumer(publicAppConsumerKey, publicAppConsumerSecret);
                var authenticator = new PublicMvcAuthenticator(baseApiUrl, baseApiUrl, callBackUrl, tokenAccessStore, consumer, tokenRequestStore);
                // Payroll is always off for restored profiles, whatever flag
                // InitialiseNewconnection was given.
                authenticator.Payroll = false;
                var applicationSettings = new ApplicationSettings
                {
                    BaseApiUrl = baseApiUrl,
                    Consumer = consumer,
                    Authenticator = authenticator
                };

                // Caching here means a successful restore is reused by later GetRestProfile,
                // CoreApi and status calls without another database read.
                _currentXeroRestProfile = new RestProfile();
                _currentXeroRestProfile.Username = organisationUser.Username;
                // OrganisationId takes the user's Id here, while InitialiseNewconnection receives
                // it as a separate parameter.
                _currentXeroRestProfile.OrganisationId = organisationUser.Id;
                _currentXeroRestProfile.XeroReturnUrl = xeroReturnUrl;
                _currentXeroRestProfile.ApplicationSettings = applicationSettings;
                _currentXeroRestProfile.User = new ApiUser { Name = organisationUser.Username };
                _currentXeroRestProfile.Authenticator = (IMvcAuthenticator)_currentXeroRestProfile.ApplicationSettings.Authenticator;

                // OAuthAccessToken is set only when an access token was restored. A null token
                // makes GetXeroConnectionStatus disconnect and makes GetTokenExpiryMinutes return
                // 0.
                var accessTokenValue = tokenAccessStore.Find(organisationUser.Username);
                if (accessTokenValue != null)
                {
                    _currentXeroRestProfile.OAuthAccessToken = (Token)accessTokenValue;
                }

                _currentXeroRestProfile.RemoteCompanyIdentifier = sessionValue;
                // Records which database row this profile was restored from.
                _currentXeroRestProfile.ConnectSessionDetailId = connectSessionDetails.Id;
               
                return _currentXeroRestProfile;
            }
            else
            {
                return new RestProfile();
            }
        }

        // fetch rest profile no longer just off the httpcontext object
        // with this change this is used now for mvc and console purposes
        // for console api we use InitialiseNewPrivateConnection
        public RestProfile GetRestProfile(OrganisationUser organisationUser)
        {
            // The organisationUser argument is used only when nothing is cached yet. An empty
            // profile returned by RestoreRestProfile is cached too, so later calls keep getting it
            // until Disconnect(OrganisationUser) sets the field back to null.
            if (_currentXeroRestProfile == null)
            {
                _currentXeroRestProfile = this.RestoreRestProfile(organisationUser);
            }

            return _currentXeroRestProfile;
        }

        /// <summary>
        /// Session-backed profile shared by every XeroProvider in the same web session. It reads
        /// HttpContext.Current.Session, so it only works inside an ASP.NET request that has session
        /// state. AustralianPayrollApi and GetXeroConnectionProfile read it, and Disconnect() sets
        /// it to null.
        /// </summary>
        public static RestProfile CurrentXeroRestProfile
        {
            get
            {
                // The first read stores a new empty profile, so the getter does not return null
                // even after Disconnect() cleared it.
                if (HttpContext.Current.Session["CurrentXeroRestProfile"] == null)
                {
                    HttpContext.Current.Session["CurrentXeroRestProfile"] = new RestProfile();
                }

                return (RestProfile)HttpContext.Current.Session["CurrentXeroRestProfile"];
            }
            set
            {
                HttpContext.Current.Session["CurrentXeroRestProfile"] = value;
            }
        }

        /// <summary>
        /// Employees are loaded once through the session profile, not the database-backed one, and
        /// kept until the setter replaces them.
        /// </summary>
        public List<Xero.Api.Payroll.Australia.Model.Employee> Employees
        {
            get
            {
                if (_employees == null)
                {
                    _employees = AustralianPayrollApi().Employees.Find().ToList();
                }

                return _employees;
            }
            set
            {
                _employees = value;
            }
        }

        /// <summary>
        /// Contacts are loaded on first read by walking every page. FindContactByUniqueId,
        /// FindContactByName and the Populate… methods read this cache. The first bulk expense,
        /// bill, invoice or credit-note add with at least one record therefore triggers a full
        /// contact download if nothing loaded the cache before.
        /// </summary>
        public List<Xero.Api.Core.Model.Contact> Contacts
        {
            get
            {
                if (_contacts == null)
                {
                    _contacts = AllXeroContacts();
                }

                return _contacts;
            }
            set
            {
                _contacts = value;
            }
        }

        public List<Xero.Api.Core.Model.Invoice> Expenses
        {
            get
            {
                if (_expenses == null)
                {
                    // Expenses, invoices and credit notes start as empty lists, not loaded lists.
                    // They are filled only by the Fetch…FromDate and FetchAll… methods, or the
                    // Add methods.
                    _expenses = new List<Xero.Api.Core.Model.Invoice>();
                }

                return _expenses;
            }
            set
            {
                _expenses = value;
            }
        }

        public List<Xero.Api.Core.Model.Invoice> Invoices
        {
            get
            {
                if (_invoices == null)
                {
                    _invoices = new List<Xero.Api.Core.Model.Invoice>();
                }

                return _invoices;
            }
            set
            {
                _invoices = value;
            }
        }

        public List<Xero.Api.Core.Model.CreditNote> CreditNotes
        {
            get
            {
                if (_credits == null)
                {
                    _credits = new List<Xero.Api.Core.Model.CreditNote>();
                }

                return _credits;
            }
            set
            {
                _credits = value;
            }
        }

        public List<Xero.Api.Core.Model.Item> Items
        {
            get
            {
                if (_items == null)
                {
                    // If the retried action never completes, _items stays null, the getter returns
                    // null, and the next read tries the download again.
                    shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                        _items = CoreApi().Items.Find().ToList();
                    });
                }

                return _items;
            }
            set
            {
                _items = value;
            }
        }

        public List<Xero.Api.Core.Model.TaxRate> TaxRates
        {
            get
            {
                if (_taxRates == null)
                {
                    // All tax rates are cached whatever their status. FetchAllTaxRates filters to
                    // active ones on each call.
                    shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                        _taxRates = CoreApi().TaxRates.Find().ToList();
                    });
                }

                return _taxRates;
            }
            set
            {
                _taxRates = value;
            }
        }

        public List<Xero.Api.Core.Model.Currency> Currencies
        {
            get
            {
                if (_currencies == null)
                {
                    shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                        _currencies = CoreApi().Currencies.Find().ToList();
                    });
                }

                return _currencies;
            }
            set
            {
                _currencies = value;
            }
        }

        public List<Xero.Api.Core.Model.Account> Accounts
        {
            get
            {
                  if (_accounts == null)
                  {
                        // FetchAllAccounts, FetchRevenueAccounts, FetchExpenseAccounts,
                        // FetchPaymentAccounts and CheckXeroAccountCode all read this one cached
                        // list. Remote account changes made after the first read are not seen
                        // until the setter replaces the list.
                        shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                             _accounts = CoreApi().Accounts.Find().ToList();
                        });
                  }

                  return _accounts;
            }
            set
            {
                  _accounts = value;
            }
        }
        
        public List<Xero.Api.Core.Model.TrackingCategory> TrackingCategories
        {
            get
            {
                if (_trackingCategories == null)
                {
                    shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                        _trackingCategories = CoreApi().TrackingCategories.Find().ToList();
                    });
                }

                return _trackingCategories;
            }
            set
            {
                _trackingCategories = value;
            }
        }

        /// <summary>
        /// Returns the session-backed profile, not the database-backed one that GetRestProfile
        /// uses.
        /// </summary>
        public RestProfile GetXeroConnectionProfile()
        {
            return CurrentXeroRestProfile;
        }

        /// <summary>
        /// Whole minutes until the access token expires, found by adding one to the remaining
        /// minutes and truncating. For example, 12.4 minutes left gives Truncate(13.4) = 13, and
        /// exactly 12.0 gives 13. The result is 0 when there is no token, when it has expired, or
        /// when ExpiresAt is null.
        /// </summary>
        public double GetTokenExpiryMinutes(OrganisationUser organisationUser)
        {
            var restProfile = GetRestProfile(organisationUser);

            if (restProfile.OAuthAccessToken == null)
            {
                return 0.0;
            }
            if (restProfile.OAuthAccessToken.HasExpired)
            {
                return 0.0;
            }
            if (restProfile.OAuthAccessToken.ExpiresAt != null)
            {
                return Math.Truncate((restProfile.OAuthAccessToken.ExpiresAt.Value - DateTime.UtcNow).TotalMinutes + 1);
            }

            return 0.0;
        }

        /// <summary>
        /// Builds a fresh ApiUser for each call. Both API factories pass it the profile's Username.
        /// </summary>
        public static ApiUser User(string username)
        {
            return new ApiUser { Name = username };
        }

        /// <summary>
        /// Creates a new XeroCoreApi on each call from the profile GetRestProfile returns for
        /// _organisationUser. It uses separate DefaultMapper instances for the two mapper arguments
        /// and sets a fixed UserAgent string. It returns null when the profile's authenticator is
        /// not an IAuthenticator, and the callers use the result directly inside their retried
        /// actions.
        /// </summary>
        private XeroCoreApi CoreApi()
        {
            var restProfile = GetRestProfile(_organisationUser);

            if (restProfile.ApplicationSettings.Authenticator is IAuthenticator)
            {
                var xeroCoreApi = new XeroCoreApi(restProfile.ApplicationSettings.BaseApiUrl, restProfile.ApplicationSettings.Authenticator as IAuthenticator, restProfile.ApplicationSettings.Consumer, User(restProfile.Username), new DefaultMapper(), new DefaultMapper());
                xeroCoreApi.UserAgent = "Synergy";
                return xeroCoreApi;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Payroll API factory. Being static, it reads the session profile rather than
        /// _currentXeroRestProfile, and it returns null when that profile's authenticator is not an
        /// IAuthenticator.
        /// </summary>
        private static AustralianPayroll AustralianPayrollApi()
        {
            if (CurrentXeroRestProfile.ApplicationSettings.Authenticator is IAuthenticator)
            {
                return new AustralianPayroll(CurrentXeroRestProfile.ApplicationSettings.BaseApiUrl, CurrentXeroRestProfile.ApplicationSettings.Authenticator as IAuthenticator, CurrentXeroRestProfile.ApplicationSettings.Consumer, User(CurrentXeroRestProfile.Username), new DefaultMapper(), new DefaultMapper());
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Checks the connection and clears stale state. A missing or expired access token triggers
        /// Disconnect(organisationUser), which deletes the stored row and clears the cached
        /// profile. The second GetRestProfile call then finds no row and gets an empty profile. The
        /// result is true only when the profile finally has a non-empty RemoteCompanyIdentifier, so
        /// a valid token alone is not enough.
        /// </summary>
        public bool GetXeroConnectionStatus(OrganisationUser organisationUser)
        {
            bool connectionStatus = false;

            var restProfile = GetRestProfile(organisationUser);

            if (restProfile.OAuthAccessToken == null || (restProfile.OAuthAccessToken != null && restProfile.OAuthAccessToken.HasExpired))
            {
                TraceLogger.LogTrace(string.Format("xero-{0} -> GetXeroConnectionStatus() -> restProfile.OAuthAccessToken:{1}",
                    organisationUser.Username,
                    restProfile.OAuthAccessToken == null));

                if (restProfile.OAuthAccessToken != null)
                {
                    TraceLogger.LogTrace(string.Format("xero-{0} -> GetXeroConnectionStatus() -> restProfile.OAuthAccessToken.HasExpired:{1}",
                    organisationUser.Username,
                    restProfile.OAuthAccessToken.HasExpired));
                }


                Disconnect(organisationUser);
            }

            // Without a disconnect, this returns the same cached profile. After a disconnect, it
            // runs RestoreRestProfile against the row that was just deleted.
            restProfile = GetRestProfile(organisationUser);

            connectionStatus = !string.IsNullOrEmpty(restProfile.RemoteCompanyIdentifier);

            TraceLogger.LogTrace(string.Format("xero-{0} -> Xero Connected Status:{1}", organisationUser.Username, connectionStatus));
            return connectionStatus;
        }

        /// <summary>
        /// Clears only the session-backed profile and leaves the database row and
        /// _currentXeroRestProfile untouched.
        /// </summary>
        public void Disconnect()
        {
            CurrentXeroRestProfile = null;
        }

        /// <summary>
        /// Deletes the user's stored tokens and drops the cached profile, so the next
        /// GetRestProfile reads the database again. The log line includes Environment.StackTrace,
        /// the calling chain at this point.
        /// </summary>
        public void Disconnect(OrganisationUser organisationUser)
        {
            _db.ConnectSessionDetails.Delete(organisationUser.Id, organisationUser.Username, 1L);
            _db.SaveChanges();

            _currentXeroRestProfile = null;

            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> Completed Disconnect() -> [StackTrace:" + Environment.StackTrace + "]");
        }

        /// <summary>
        /// Returns the organisation name. It returns "" when not connected or when the retried
        /// action never completes. When GetXeroConnectionStatus returns true, the cached profile is
        /// set, so CoreApi, which resolves through _organisationUser, uses that same cached
        /// profile.
        /// </summary>
        public string GetCompanyName(OrganisationUser organisationUser)
        {
            string sRetVal = "";

            if (GetXeroConnectionStatus(organisationUser))
            {
                shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                    var organisation = CoreApi().Organisation;
                    sRetVal = organisation.Name;
                });
            }

            return sRetVal;
        }

        /// <summary>
        /// Returns the later of the organisation's period lock date and end-of-year lock date.
        /// Either date falls back to the fixed default when null, and the default is also returned
        /// when the user is not connected. The status check runs inside the retried action, so each
        /// retry repeats it, and InitialiseUser points CoreApi at this user first. For example,
        /// with PeriodLockDate null and EndOfYearLockDate later than the default, the end-of-year
        /// date is returned.
        /// </summary>
        public DateTime GetLockDate(OrganisationUser organisationUser)
        {
            DateTime lockDate = new DateTime(2000, 1, 1);

            shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                if (GetXeroConnectionStatus(organisationUser))
                {
                    InitialiseUser(organisationUser);
                    var xeroApi = CoreApi();

                    DateTime periodLockDate = (DateTime)(xeroApi.Organisation.PeriodLockDate ?? new DateTime(2000, 1, 1));
                    DateTime endOfYearLockDate = (DateTime)(xeroApi.Organisation.EndOfYearLockDate ?? new DateTime(2000, 1, 1));

                    if (periodLockDate > endOfYearLockDate)
                    {
                        lockDate = periodLockDate;
                    }
                    else
                    {
                        lockDate = endOfYearLockDate;
                    }
                }
            });

            return lockDate;
        }

        /// <summary>
        /// Asks the profile's authenticator for the authorise URL under the profile user's name. It
        /// then saves the profile, so the token stores' contents at that point, including anything
        /// the call added, reach the database for RestoreRestProfile to load on the callback.
        /// </summary>
        public string GetRequestTokenAuthorizeUrl(OrganisationUser organisationUser)
        {
            _currentXeroRestProfile = GetRestProfile(organisationUser);

            var url = _currentXeroRestProfile.Authenticator.GetRequestTokenAuthorizeUrl(_currentXeroRestProfile.User.Name);

            // save the rest profile with request token
            this.SaveRestProfile(organisationUser, _currentXeroRestProfile);
            return url;
        }

        /// <summary>
        /// Completes the OAuth exchange using the token key, verifier and organisation short code.
        /// On success, the token and short code go onto the cached profile before GetCompanyName
        /// runs. That order matters: GetCompanyName calls GetXeroConnectionStatus, which would
        /// disconnect on a null token and report false on an empty identifier. A null token returns
        /// false and saves nothing.
        /// </summary>
        public bool RetrieveAndStoreAccessToken(string tokenKey, string verfier, string organisationShortCode, OrganisationUser organisationUser)
        {
            bool connectionStatus = false;

            _currentXeroRestProfile = GetRestProfile(organisationUser);

            var oAuthAccessToken = _currentXeroRestProfile.Authenticator.RetrieveAndStoreAccessToken(_currentXeroRestProfile.User.Name, tokenKey, verfier, organisationShortCode);
            if (oAuthAccessToken != null)
            {
                TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> RetrieveAndStoreAccessToken() -> OAuthAccessToken is NOT null");
                _currentXeroRestProfile.OAuthAccessToken = (Token)oAuthAccessToken;

                // at this point xero will have returned a company name already (xv/123654) - if we want a human readable one we'll need to get it the normal way
                _currentXeroRestProfile.RemoteCompanyIdentifier = organisationShortCode;
                // CompanyName lives only on the in-memory profile, because SaveRestProfile writes
                // tokens, the identifier and the return URL but not the name.
                _currentXeroRestProfile.CompanyName = GetCompanyName(organisationUser);

                this.SaveRestProfile(organisationUser, _currentXeroRestProfile);

                TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> RetrieveAndStoreAccessToken() -> Completed SaveRestProfile() -> saved OAuthAccessToken to rest profile in db");

                connectionStatus = true;
            }

            TraceLogger.LogTrace("xero-" + organisationUser.Username + " -> RetrieveAndStoreAccessToken() -> OAuthAccessToken is null");

            return connectionStatus;
        }

        /// <summary>
        /// Requests pages from 1 upward through the retried action and appends each page until one
        /// holds fewer than XERO_REQUEST_PAGE_SIZE records. The Contacts getter uses the result as
        /// its cache.
        /// </summary>
        private List<Xero.Api.Core.Model.Contact> AllXeroContacts()
        {
            int page = 1;

            var contactsPage = new List<Xero.Api.Core.Model.Contact>();
            var allContacts = new List<Xero.Api.Core.Model.Contact>();

            do
            {
                shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                    contactsPage = CoreApi().Contacts.Page(page).Find().ToList();
                });

                allContacts.AddRange(contactsPage);

                page++;
            }
            while (contactsPage.Count == XERO_REQUEST_PAGE_SIZE);

            return allContacts;
        }

        /// <summary>
        /// Downloads all contacts again on each call, without using or filling the cache. It keeps
        /// those whose Name contains the search text, comparing in upper case, so "smi" matches
        /// "Smith Ltd".
        /// </summary>
        public List<XeroContact> FindContacts(string name)
        {
            int page = 1;

            var contactsPage = new List<Xero.Api.Core.Model.Contact>();
            var allContacts = new List<Xero.Api.Core.Model.Contact>();

            do
            {
                shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                    contactsPage = CoreApi().Contacts.Page(page).Find().ToList();
                });
                
                // The name filter runs on each whole page, so a full page still leads to the next.
                allContacts.AddRange(contactsPage.Where(x => x.Name.ToUpper().Contains(name.ToUpper())));

                page++;
            }
            while (contactsPage.Count == XERO_REQUEST_PAGE_SIZE);

            var lRetVal = new List<XeroContact>();
            lRetVal.AddRange(allContacts.Select(c => XeroContact.ConvertFromModel(c)));
            return lRetVal;
        }

        /// <summary>
        /// Reads employees from the payroll API on each call, bypassing the Employees cache. A null
        /// or empty name returns everyone. Otherwise it returns employees whose first or last name
        /// contains the text, ignoring case.
        /// </summary>
        public List<XeroEmployee> FindEmployees(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return AustralianPayrollApi().Employees.Find().Select(e => XeroEmployee.ConvertFromModel(e)).ToList();
            }
            else
            {
                return AustralianPayrollApi().Employees.Find().Where(x => x.FirstName.ToUpper().Contains(name.ToUpper()) || x.LastName.ToUpper().Contains(name.ToUpper())).ToList().Select(e => XeroEmployee.ConvertFromModel(e)).ToList();
            }
        }

        /// <summary>
        /// Compares lower-cased names, with each cached contact's Name first passed through
        /// TruncateAndTrim(500). Reading Contacts may trigger the full download.
        /// </summary>
        private Xero.Api.Core.Model.Contact FindContactByName(string Name)
        {
            return this.Contacts.Find(a => a.Name.TruncateAndTrim(500).ToLower() == Name.ToLower());
        }

        /// <summary>
        /// Exact, case-sensitive match on ContactNumber against the Contacts cache. It returns null
        /// when nothing matches and the first match when several contacts share a number.
        /// </summary>
        private Xero.Api.Core.Model.Contact FindContactByUniqueId(string uniqueId)
        {
            return this.Contacts.Find(a => a.ContactNumber == uniqueId);
        }

        /// <summary>
        /// Converts the cached contacts, so the first call downloads them all and later calls
        /// return the same snapshot plus any contacts added or updated through AddContact.
        /// </summary>
        public List<XeroContact> FetchAllContacts()
        {
            return this.Contacts.Select(c => XeroContact.ConvertFromModel(c)).ToList();
        }

        public List<XeroEmployee> FetchAllEmployees()
        {
            return this.Employees.Select(e => XeroEmployee.ConvertFromModel(e)).ToList();
        }

        /// <summary>
        /// Sends contacts in batches of 50. Entries with Action "Add" are created, entries with
        /// "Update" are updated, and any other Action value is dropped. Each batch has its own try,
        /// so a validation or other failure marks only that batch with a "Batch Error:" entry and
        /// the loop goes on. A RenewTokenException instead marks the current and all later records
        /// as session-expired and stops. The result lists add results first, then update results.
        /// </summary>
        public List<XeroContact> AddContact(IEnumerable<XeroContact> contacts)
        {
            var addedContacts = new List<XeroContact>();
            var updatedContacts = new List<XeroContact>();

            List<Xero.Api.Core.Model.Contact> xContactsAdd = new List<Xero.Api.Core.Model.Contact>();
            xContactsAdd.AddRange(contacts.Where(c => c.Action == "Add").Select(c => XeroContact.ConvertToModel(c)));

            List<Xero.Api.Core.Model.Contact> xContactsUpdate = new List<Xero.Api.Core.Model.Contact>();
            xContactsUpdate.AddRange(contacts.Where(c => c.Action == "Update").Select(c => XeroContact.ConvertToModel(c)));

            int xContactsAddCount = xContactsAdd.Count();
            int xContactsUpdateCount = xContactsUpdate.Count();

            // For example, 120 adds give 120 / 50 + 1 = 3 batches.
            int addContactsPage = (xContactsAddCount / XERO_UPDATE_PAGE_SIZE) + 1;
            int updateContactsPage = (xContactsUpdateCount / XERO_UPDATE_PAGE_SIZE) + 1;

            if (xContactsAddCount > 0)
            {
                Trace.TraceInformation("Creating contacts");

                for (int i = 0; i < addContactsPage; i++)
                {
                    // Skip and Take are lazy. itemsAdded is replaced by the created contacts only
                    // after Create returns, so in the RenewTokenException handler it still holds
                    // the slice that was sent.
                    var itemsAdded = xContactsAdd.Skip(i * XERO_UPDATE_PAGE_SIZE).Take(XERO_UPDATE_PAGE_SIZE);
                    try
                    {
                        shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                            itemsAdded = CoreApi().Contacts.SummarizeErrors(false).Create(itemsAdded);
                            // Created contacts join the cache, so later Populate… lookups by
                            // ContactNumber in the same run can find them.
                            Contacts.AddRange(itemsAdded);
                            addedContacts.AddRange(itemsAdded.Select(c => XeroContact.ConvertFromModel(c)));

                            Console.WriteLine("Created {0} contacts", itemsAdded.Count());
                        });

                    }
                    catch (Xero.Api.Infrastructure.Exceptions.ValidationException e1)
                    {
                        // BatchErrorContacts recomputes the same 50-record slice from the batch
                        // index i, so one joined message is attached to every record in the batch.
                        addedContacts.AddRange(this.BatchErrorContacts(xContactsAdd, XERO_UPDATE_PAGE_SIZE, i, string.Join(",", e1.ValidationErrors.Select(x => x.Message))));
                    }
                    catch (Bralario.Data.XeroNet.RenewTokenException e2)
                    {
                        // The handler adds this batch and every remaining record to the result, so
                        // the loop ends here.
                        addedContacts = this.HandleTokenErrorContacts(itemsAdded, xContactsAdd, addedContacts);
                        break;
                    }
                    catch (Exception e3)
                    {
                        addedContacts.AddRange(this.BatchErrorContacts(xContactsAdd, XERO_UPDATE_PAGE_SIZE, i, e3.Message));
                    }
                }

                Trace.TraceInformation(string.Format("Finished creating {0} contacts", xContactsAddCount));
            }

            if (xContactsUpdateCount > 0)
            {
                Trace.TraceInformation("Updating contacts");

                for (int i = 0; i < updateContactsPage; i++)
                {
                    var itemsUpdated = xContactsUpdate.Skip(i * XERO_UPDATE_PAGE_SIZE).Take(XERO_UPDATE_PAGE_SIZE);
                    try
                    {
                        shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                            itemsUpdated = CoreApi().Contacts.SummarizeErrors(false).Update(itemsUpdated);
                            
                            // replace the original entries with the updated entries in the uploaded contact
                            foreach (var contact in itemsUpdated)
                            {
                                // Each updated contact replaces the cached entry with the same
                                // ContactNumber in place, or is appended when none matches. The
                                // first match wins if numbers repeat.
                                var originalItem = this.Contacts.Where(c => c.ContactNumber == contact.ContactNumber).FirstOrDefault();
                                
                                if (originalItem != null)
                                    this.Contacts[this.Contacts.IndexOf(originalItem)] = contact;
                                else
                                    this.Contacts.Add(contact);
                            }

                            updatedContacts.AddRange(itemsUpdated.Select(c => XeroContact.ConvertFromModel(c)));

                            Console.WriteLine("Updated {0} contacts", itemsUpdated.Count());
                        });

                    }
                    catch (Xero.Api.Infrastructure.Exceptions.ValidationException e1)
                    {
                        updatedContacts.AddRange(this.BatchErrorContacts(xContactsUpdate, XERO_UPDATE_PAGE_SIZE, i, string.Join(",", e1.ValidationErrors.Select(x => x.Message))));
                    }
                    catch (Bralario.Data.XeroNet.RenewTokenException e2)
                    {
                        updatedContacts = this.HandleTokenErrorContacts(itemsUpdated, xContactsUpdate, updatedContacts);
                        break;
                    }
                    catch (Exception e3)
                    {
                        updatedContacts.AddRange(this.BatchErrorContacts(xContactsUpdate, XERO_UPDATE_PAGE_SIZE, i, e3.Message));
                    }
                }

                Trace.TraceInformation(string.Format("Finished updating {0} contacts", xContactsUpdateCount));
            }

            var syncedContacts = new List<XeroContact>();

            syncedContacts.AddRange(addedContacts);
            syncedContacts.AddRange(updatedContacts);

            return syncedContacts;
        }

        /// <summary>
        /// Builds the result after the session expired. Each record of the interrupted batch is
        /// converted, and an expiry message is added to those already in Error status. Then every
        /// record in allContacts from index syncedCount onward is marked Error with the same
        /// message. This relies on syncedContacts holding exactly one entry per earlier record, in
        /// order. For example, with 120 adds where batch 0 created 50 and batch 1 hits the token
        /// error, 50 + 50 = 100 entries are synced, so records 100 to 119 are marked expired.
        /// </summary>
        private List<XeroContact> HandleTokenErrorContacts(IEnumerable<Xero.Api.Core.Model.Contact> batchItems, List<Xero.Api.Core.Model.Contact> allContacts, List<XeroContact> syncedContacts)
        {
            foreach (var item in batchItems)
            {
                if (item.ValidationStatus == Xero.Api.Core.Model.Status.ValidationStatus.Error)
                {
                    if (item.Errors == null)
                    {
                        item.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                    }
                    item.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Error: Session has expired. Please disconnect and connect again" });
                }

                syncedContacts.Add(XeroContact.ConvertFromModel(item));
            }
            var syncedCount = syncedContacts.Count();
            var allCount = allContacts.Count();

            if (syncedCount < allCount)
            {
                for (var i = syncedCount; i < allCount; i++)
                {
                    var item = allContacts[i];
                    item.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                    item.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Error: Session has expired. Please disconnect and connect again" });
                    item.ValidationStatus = Xero.Api.Core.Model.Status.ValidationStatus.Error;

                    syncedContacts.Add(XeroContact.ConvertFromModel(item));
                }
            }
            return syncedContacts;
        }

        /// <summary>
        /// Marks every record in one batch slice. It replaces any existing Errors with a single
        /// "Batch Error: …" message and sets Error status, changing the API models in place before
        /// conversion. For example, pageNumber 2 with pageSize 50 covers records 100 to 149.
        /// </summary>
        private List<XeroContact> BatchErrorContacts(List<Xero.Api.Core.Model.Contact> contacts, int pageSize, int pageNumber, string errorMessage)
        {
            var batchErrors = new List<XeroContact>();

            foreach (var contact in contacts.Skip(pageNumber * pageSize).Take(pageSize).ToList())
            {
                contact.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                contact.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Batch Error: " + errorMessage });
                contact.ValidationStatus = Xero.Api.Core.Model.Status.ValidationStatus.Error;
                batchErrors.Add(XeroContact.ConvertFromModel(contact));
            }

            return batchErrors;
        }

        /// <summary>
        /// Pulls every ACCPAY invoice, the type this class treats as expenses and bills, newest
        /// first, with the usual full-page test. FetchAllExpenses uses it only when the Expenses
        /// cache is empty.
        /// </summary>
        private List<Xero.Api.Core.Model.Invoice> AllXeroExpenses()
        {
            int page = 1;
            var expensesPage = new List<Xero.Api.Core.Model.Invoice>();
            var allExpenses = new List<Xero.Api.Core.Model.Invoice>();

            do
            {
                shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                    expensesPage = CoreApi().Invoices.Page(page).Where(string.Format("Type == \"{0}\"", "ACCPAY")).OrderByDescending("Date").Find().ToList();
                });
                
                allExpenses.AddRange(expensesPage);

                page++;
            }
            while (expensesPage.Count == XERO_REQUEST_PAGE_SIZE);

            return allExpenses;
        }

        /// <summary>
        /// Pulls every ACCREC invoice, the receivable type used for sales invoices, newest first,
        /// with the same paging.
        /// </summary>
        private List<Xero.Api.Core.Model.Invoice> AllXeroInvoices()
        {
            int page = 1;
            var invoicesPage = new List<Xero.Api.Core.Model.Invoice>();
            var allInvoices = new List<Xero.Api.Core.Model.Invoice>();

            do
            {
                shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                    invoicesPage = CoreApi().Invoices.Page(page).Where(string.Format("Type == \"{0}\"", "ACCREC")).OrderByDescending("Date").Find().ToList();
                });
                
                allInvoices.AddRange(invoicesPage);

                page++;
            }
            while (invoicesPage.Count == XERO_REQUEST_PAGE_SIZE);

            return allInvoices;
        }

        /// <summary>
        /// A single request for all credit notes, newest first, with no paging and no type filter.
        /// </summary>
        private List<Xero.Api.Core.Model.CreditNote> AllXeroCreditNotes()
        {
            var allCredits = new List<Xero.Api.Core.Model.CreditNote>();
            shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                allCredits = CoreApi().CreditNotes.OrderByDescending("Date").Find().ToList();
            });

            return allCredits;
        }

        /// <summary>
        /// Fetches non-deleted ACCPAY invoices dated on or after DateFrom, oldest first, and
        /// replaces the Expenses cache with them. The filter carries only the year, month and day,
        /// so a DateFrom with Year y, Month m and Day d becomes Date &gt;= DateTime(y,m,d) and its
        /// time of day is ignored. Because the cache is no longer empty afterwards,
        /// FetchAllExpenses returns this subset instead of downloading everything.
        /// </summary>
        public List<XeroInvoice> FetchExpenesFromDate(DateTime DateFrom)
        {
            int page = 1;
            var invoicesPage = new List<Xero.Api.Core.Model.Invoice>();
            var allInvoices = new List<Xero.Api.Core.Model.Invoice>();

            do
            {
                shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                    invoicesPage = CoreApi().Invoices.Page(page).Where(string.Format("Date >= DateTime({0},{1},{2})", DateFrom.Year, DateFrom.Month, DateFrom.Day)).And(string.Format("Type == \"{0}\"", "ACCPAY")).And(string.Format("Status != \"{0}\"", "DELETED")).OrderBy("Date").Find().ToList();
                });
                  
                allInvoices.AddRange(invoicesPage);

                page++;
            }
            while (invoicesPage.Count == XERO_REQUEST_PAGE_SIZE);

            Expenses = allInvoices;
            return allInvoices.Select(i => XeroInvoice.ConvertFromModel(i)).ToList();
        }

        /// <summary>
        /// Uses the same filter plus an inclusive Date &lt;= DateTo bound. Unlike
        /// FetchExpenesFromDate, it leaves the Expenses cache unchanged.
        /// </summary>
        public List<XeroInvoice> FetchExpensesFromDateRange(DateTime DateFrom, DateTime DateTo)
        {
            int page = 1;
            var invoicesPage = new List<Xero.Api.Core.Model.Invoice>();
            var allInvoices = new List<Xero.Api.Core.Model.Invoice>();
            
            do
            {
                shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                    invoicesPage = CoreApi().Invoices.Page(page).Where(string.Format("Date >= DateTime({0},{1},{2})", DateFrom.Year, DateFrom.Month, DateFrom.Day)).And(string.Format("Date <= DateTime({0},{1},{2})", DateTo.Year, DateTo.Month, DateTo.Day)).And(string.Format("Type == \"{0}\"", "ACCPAY")).And(string.Format("Status != \"{0}\"", "DELETED")).OrderBy("Date").Find().ToList();
                });
                
                allInvoices.AddRange(invoicesPage);

                page++;
            }
            while (invoicesPage.Count == XERO_REQUEST_PAGE_SIZE);

            return allInvoices.Select(i => XeroInvoice.ConvertFromModel(i)).ToList();
        }

        /// <summary>
        /// Downloads all expenses only when the cache is empty. An organisation with no expenses is
        /// queried again on each call, and a cache filled by a from-date fetch or by adds is
        /// returned as it is.
        /// </summary>
        public List<XeroInvoice> FetchAllExpenses()
        {
            if (this.Expenses.Count() == 0)
                this.Expenses = AllXeroExpenses();

            return this.Expenses.Select(i => XeroInvoice.ConvertFromModel(i)).ToList();
        }

        /// <summary>
        /// Receivable counterpart of FetchExpenesFromDate, which replaces the Invoices cache. Here
        /// AddRange and page++ run inside the retried action, so both happen only after the fetch
        /// in that action returns.
        /// </summary>
        public List<XeroInvoice> FetchInvoicesFromDate(DateTime DateFrom)
        {
            int page = 1;
            var invoicesPage = new List<Xero.Api.Core.Model.Invoice>();

            var allInvoices = new List<Xero.Api.Core.Model.Invoice>();
            do
            {
                shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                    invoicesPage = CoreApi().Invoices.Page(page).Where(string.Format("Date >= DateTime({0},{1},{2})", DateFrom.Year, DateFrom.Month, DateFrom.Day)).And(string.Format("Type == \"{0}\"", "ACCREC")).And(string.Format("Status != \"{0}\"", "DELETED")).OrderBy("Date").Find().ToList();
                    allInvoices.AddRange(invoicesPage);

                    page++;
                });
            }
            while (invoicesPage.Count == XERO_REQUEST_PAGE_SIZE);

            Invoices = allInvoices;
            return allInvoices.Select(i => XeroInvoice.ConvertFromModel(i)).ToList();
        }

        /// <summary>
        /// Non-deleted ACCREC invoices within the inclusive date range, oldest first. The Invoices
        /// cache is left unchanged.
        /// </summary>
        public List<XeroInvoice> FetchInvoicesFromDateRange(DateTime DateFrom, DateTime DateTo)
        {
            int page = 1;
            var invoicesPage = new List<Xero.Api.Core.Model.Invoice>();
            var allInvoices = new List<Xero.Api.Core.Model.Invoice>();
            
            do
            {
                shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                    invoicesPage = CoreApi().Invoices.Page(page).Where(string.Format("Date >= DateTime({0},{1},{2})", DateFrom.Year, DateFrom.Month, DateFrom.Day)).And(string.Format("Date <= DateTime({0},{1},{2})", DateTo.Year, DateTo.Month, DateTo.Day)).And(string.Format("Type == \"{0}\"", "ACCREC")).And(string.Format("Status != \"{0}\"", "DELETED")).OrderBy("Date").Find().ToList();
                });
                
                allInvoices.AddRange(invoicesPage);
                page++;
            }
            while (invoicesPage.Count == XERO_REQUEST_PAGE_SIZE);

            return allInvoices.Select(i => XeroInvoice.ConvertFromModel(i)).ToList();
        }

        /// <summary>
        /// If the retried action never completes, the empty Invoice created first is converted and
        /// returned instead of null.
        /// </summary>
        public XeroInvoice FetchBillById(Guid id)
        {
            Xero.Api.Core.Model.Invoice invoice = new Xero.Api.Core.Model.Invoice();

            shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                invoice = CoreApi().Invoices.Find(id);
            });

            return XeroInvoice.ConvertFromModel(invoice);
        }

        /// <summary>
        /// Uses the same caching rule as FetchAllExpenses, applied to receivable invoices.
        /// </summary>
        public List<XeroInvoice> FetchAllInvoices()
        {
            if (this.Invoices.Count() == 0)
                this.Invoices = AllXeroInvoices();

            return this.Invoices.Select(i => XeroInvoice.ConvertFromModel(i)).ToList();
        }

        /// <summary>
        /// A single unpaged request for non-deleted ACCRECCREDIT credit notes from DateFrom, oldest
        /// first. The result replaces the CreditNotes cache.
        /// </summary>
        public List<XeroCreditNote> FetchCreditNotesFromDate(DateTime DateFrom)
        {
            var credits = new List<Xero.Api.Core.Model.CreditNote>();
            shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                credits = CoreApi().CreditNotes.Where(string.Format("Date >= DateTime({0},{1},{2})", DateFrom.Year, DateFrom.Month, DateFrom.Day)).And(string.Format("Type == \"{0}\"", "ACCRECCREDIT")).And(string.Format("Status != \"{0}\"", "DELETED")).OrderBy("Date").Find().ToList();
            });
            CreditNotes = credits;

            return credits.Select(i => XeroCreditNote.ConvertFromModel(i)).ToList();
        }

        /// <summary>
        /// Creates one invoice without adding it to the Invoices cache. As in FetchBillById, the
        /// empty placeholder is converted and returned if the retried call never completes.
        /// </summary>
        public XeroInvoice AddInvoice(XeroInvoice Invoice)
        {
            Xero.Api.Core.Model.Invoice invoiceToAdd = new Xero.Api.Core.Model.Invoice();

            invoiceToAdd = XeroInvoice.ConvertToModel(Invoice);

            Xero.Api.Core.Model.Invoice createdInvoice = new Xero.Api.Core.Model.Invoice();
            shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                createdInvoice = CoreApi().Invoices.Create(invoiceToAdd);
            });

            return XeroInvoice.ConvertFromModel(createdInvoice);
        }

        /// <summary>
        /// Creates one credit note. The placeholder is returned if the retried call never
        /// completes, and the CreditNotes cache is not touched.
        /// </summary>
        public XeroCreditNote AddCreditNote(XeroCreditNote credit)
        {
            Xero.Api.Core.Model.CreditNote creditToAdd = new Xero.Api.Core.Model.CreditNote();
            creditToAdd = XeroCreditNote.ConvertToModel(credit);

            Xero.Api.Core.Model.CreditNote createdCreditNote = new Xero.Api.Core.Model.CreditNote();
            shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                createdCreditNote = CoreApi().CreditNotes.Create(creditToAdd);
            });

            return XeroCreditNote.ConvertFromModel(createdCreditNote);
        }

        /// <summary>
        /// Creates expenses in batches of 50 after PopulateXeroExpenseValues swaps in cached
        /// contacts and blanks "(None)" item codes. Only a validation catch and a general catch
        /// exist here, so any non-validation exception marks its batch with the message and the
        /// loop carries on. Afterwards, each returned entry whose Number matches an input expense
        /// gets that input's expense id copied back, with the first match winning for repeated
        /// numbers.
        /// </summary>
        public List<XeroInvoice> AddExpenses(IEnumerable<XeroInvoice> expenses)
        {
            int xExpensesAddCount = expenses.Count();

            var lRetVal = new List<XeroInvoice>();

            // convert expenses to xero invoices
            List<Xero.Api.Core.Model.Invoice> xExpensesAdd = new List<Xero.Api.Core.Model.Invoice>();
            xExpensesAdd.AddRange(expenses.Select(i => XeroInvoice.ConvertToModel(i)));
            // Populate reads Contacts once per record, so an empty input does not trigger a
            // contact download.
            xExpensesAdd = PopulateXeroExpenseValues(xExpensesAdd.ToList());

            int addExpensesPage = (xExpensesAddCount / XERO_UPDATE_PAGE_SIZE) + 1;

            if (xExpensesAddCount > 0)
            {
                Trace.TraceInformation("Creating expenses");
                for (int i = 0; i < addExpensesPage; i++)
                {
                    var itemsAdded = xExpensesAdd.Skip(i * XERO_UPDATE_PAGE_SIZE).Take(XERO_UPDATE_PAGE_SIZE);
                    try
                    {
                        shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                            itemsAdded = CoreApi().Invoices.SummarizeErrors(false).Create(itemsAdded);
                            // Created expenses join the Expenses cache. FetchAllExpenses then sees
                            // them, but the non-empty cache also stops it from doing the full
                            // download.
                            Expenses.AddRange(itemsAdded);
                            lRetVal.AddRange(itemsAdded.Select(x => XeroInvoice.ConvertFromModel(x)));
                            Trace.TraceInformation(string.Format("Created {0} expenses", itemsAdded.Count()));
                        });
                    }
                    catch (Xero.Api.Infrastructure.Exceptions.ValidationException e1)
                    {
                        lRetVal.AddRange(this.BatchErrorExpenses(xExpensesAdd, XERO_UPDATE_PAGE_SIZE, i, string.Join(",", e1.ValidationErrors.Select(x => x.Message))));
                    }
                    catch (Exception e3)
                    {
                        lRetVal.AddRange(this.BatchErrorExpenses(xExpensesAdd, XERO_UPDATE_PAGE_SIZE, i, e3.Message));
                    }
                }

                Trace.TraceInformation(string.Format("Finished creating {0} expenses", xExpensesAddCount));

                lRetVal.ForEach(returnedExpense =>
                    {
                        var matchingExpense = expenses.Where(expense => expense.Number == returnedExpense.Number).FirstOrDefault();
                        if (matchingExpense != null)
                        {
                            returnedExpense.SynergyExpenseId = matchingExpense.SynergyExpenseId;
                        }
                    }
                );
            }

            return lRetVal;
        }

        /// <summary>
        /// Follows the same flow as AddExpenses, adding a RenewTokenException branch that marks the
        /// rest as session-expired and stops. Created bills also go into the Expenses cache. A
        /// returned bill gets its bill id back only when its Reference equals the string form of an
        /// input bill's id.
        /// </summary>
        public List<XeroInvoice> AddBills(IEnumerable<XeroInvoice> bills)
        {
            int xExpensesAddCount = bills.Count();

            var lRetVal = new List<XeroInvoice>();

            // convert expenses to xero invoices
            List<Xero.Api.Core.Model.Invoice> xExpensesAdd = new List<Xero.Api.Core.Model.Invoice>();
            xExpensesAdd.AddRange(bills.Select(i => XeroInvoice.ConvertToModel(i)));
            xExpensesAdd = PopulateXeroExpenseValues(xExpensesAdd.ToList());

            int addExpensesPage = (xExpensesAddCount / XERO_UPDATE_PAGE_SIZE) + 1;

            if (xExpensesAddCount > 0)
            {
                Trace.TraceInformation("Creating bills");
                for (int i = 0; i < addExpensesPage; i++)
                {
                    var itemsAdded = xExpensesAdd.Skip(i * XERO_UPDATE_PAGE_SIZE).Take(XERO_UPDATE_PAGE_SIZE);
                    try
                    {
                        shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                            itemsAdded = CoreApi().Invoices.SummarizeErrors(false).Create(itemsAdded);
                            Expenses.AddRange(itemsAdded);
                            lRetVal.AddRange(itemsAdded.Select(x => XeroInvoice.ConvertFromModel(x)));
                            Trace.TraceInformation(string.Format("Created {0} bills", itemsAdded.Count()));
                        });
                    }
                    catch (Xero.Api.Infrastructure.Exceptions.ValidationException e1) 
                    {
                        lRetVal.AddRange(this.BatchErrorExpenses(xExpensesAdd, XERO_UPDATE_PAGE_SIZE, i, string.Join(",", e1.ValidationErrors.Select(x => x.Message))));
                    }
                    catch (Bralario.Data.XeroNet.RenewTokenException e2)
                    {
                        lRetVal = HandleTokenErrorInvoices(itemsAdded, xExpensesAdd, lRetVal);
                        break;
                    }
                    catch (Exception e3)
                    {
                        lRetVal.AddRange(this.BatchErrorExpenses(xExpensesAdd, XERO_UPDATE_PAGE_SIZE, i, e3.Message));
                    }
                }

                Trace.TraceInformation(string.Format("Finished creating {0} bills", xExpensesAddCount));

                lRetVal.ForEach(returnedBill =>
                    {
                        var matchingBill = bills.Where(bill => bill.SynergyBillId.ToString() == returnedBill.Reference).FirstOrDefault();
                        if (matchingBill != null)
                        {
                            returnedBill.SynergyBillId = matchingBill.SynergyBillId;
                        }
                    }
                );
            }

            return lRetVal;
        }

        /// <summary>
        /// Same expiry handling as HandleTokenErrorContacts, applied to invoices; both AddBills and
        /// AddInvoices use it. Records from index syncedCount onward in allInvoices are marked, so
        /// syncedInvoices must hold one entry per earlier record.
        /// </summary>
        private List<XeroInvoice> HandleTokenErrorInvoices(IEnumerable<Xero.Api.Core.Model.Invoice> batchItems, List<Xero.Api.Core.Model.Invoice> allInvoices, List<XeroInvoice> syncedInvoices)
        {
            foreach (var item in batchItems)
            {
                if (item.ValidationStatus == Xero.Api.Core.Model.Status.ValidationStatus.Error)
                {
                    if (item.Errors == null)
                    {
                        item.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                    }
                    item.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Error: Session has expired. Please disconnect and connect again" });
                }

                syncedInvoices.Add(XeroInvoice.ConvertFromModel(item));
            }
            var syncedCount = syncedInvoices.Count();
            var allCount = allInvoices.Count();

            if (syncedCount < allCount)
            {
                for (var i = syncedCount; i < allCount; i++)
                {
                    var item = allInvoices[i];
                    item.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                    item.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Error: Session has expired. Please disconnect and connect again" });
                    item.ValidationStatus = Xero.Api.Core.Model.Status.ValidationStatus.Error;

                    syncedInvoices.Add(XeroInvoice.ConvertFromModel(item));
                }
            }
            return syncedInvoices;
        }

        /// <summary>
        /// Marks one 50-record slice of expenses or bills with a single "Batch Error:" message and
        /// Error status, changing the models in place.
        /// </summary>
        private List<XeroInvoice> BatchErrorExpenses(List<Xero.Api.Core.Model.Invoice> expenses, int pageSize, int pageNumber, string errorMessage)
        {
            var batchErrors = new List<XeroInvoice>();

            foreach (var expense in expenses.Skip(pageNumber * pageSize).Take(pageSize).ToList())
            {
                expense.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                expense.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Batch Error: " + errorMessage });
                expense.ValidationStatus = Xero.Api.Core.Model.Status.ValidationStatus.Error;
                batchErrors.Add(XeroInvoice.ConvertFromModel(expense));
            }

            return batchErrors;
        }

        /// <summary>
        /// Creates receivable invoices in batches of 50, like AddBills, after
        /// PopulateXeroInvoiceValues. Successes go into the Invoices cache. Each result is
        /// converted one by one so it can take the foreign-currency fields from the matching input.
        /// </summary>
        public List<XeroInvoice> AddInvoices(IEnumerable<XeroInvoice> invoices)
        {
            int xInvoicesAddCount = invoices.Count();

            var lRetVal = new List<XeroInvoice>();

            // convert invoices to xero invoices
            List<Xero.Api.Core.Model.Invoice> xInvoicesAdd = new List<Xero.Api.Core.Model.Invoice>();
            xInvoicesAdd.AddRange(invoices.Select(i => XeroInvoice.ConvertToModel(i)));
            xInvoicesAdd = PopulateXeroInvoiceValues(xInvoicesAdd.ToList());

            int addInvoicesPage = (xInvoicesAddCount / XERO_UPDATE_PAGE_SIZE) + 1;

            if (xInvoicesAddCount > 0)
            {
                Trace.TraceInformation("Creating invoices");
                for (int i = 0; i < addInvoicesPage; i++)
                {
                    var itemsAdded = xInvoicesAdd.Skip(i * XERO_UPDATE_PAGE_SIZE).Take(XERO_UPDATE_PAGE_SIZE);
                    try
                    {
                        shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                            itemsAdded = CoreApi().Invoices.SummarizeErrors(false).Create(itemsAdded);
                            Invoices.AddRange(itemsAdded);

                            // we lose 'Sent' invoice status detail here as the endpoint does not reflect the status change. Hence, fetching manually
                            foreach (var invoice in itemsAdded)
                            {
                                var convertedInvoice = XeroInvoice.ConvertFromModel(invoice);

                                // fetch sent status from invoices
                                var matchingInvoice = invoices.Where(inv => inv.Number == invoice.Number).FirstOrDefault();

                                if (matchingInvoice != null)
                                {
                                    convertedInvoice.IsForeignCurrency = matchingInvoice.IsForeignCurrency;
                                    convertedInvoice.ForeignCurrencySymbol = matchingInvoice.ForeignCurrencySymbol;
                                    convertedInvoice.ForeignCurrencyCode = matchingInvoice.ForeignCurrencyCode;
                                }

                                lRetVal.Add(convertedInvoice);
                            }

                            Trace.TraceInformation(string.Format("Created {0} invoices", itemsAdded.Count()));
                        });
                    }
                    catch (Xero.Api.Infrastructure.Exceptions.ValidationException e1)
                    {
                        lRetVal.AddRange(this.BatchErrorInvoices(xInvoicesAdd, XERO_UPDATE_PAGE_SIZE, i, string.Join(",", e1.ValidationErrors.Select(x => x.Message))));
                    }
                    catch (Bralario.Data.XeroNet.RenewTokenException e2)
                    {
                        lRetVal = HandleTokenErrorInvoices(itemsAdded, xInvoicesAdd, lRetVal);
                        break;
                    }
                    catch (Exception e3)
                    {
                        lRetVal.AddRange(this.BatchErrorInvoices(xInvoicesAdd, XERO_UPDATE_PAGE_SIZE, i, e3.Message));
                    }
                }

                Trace.TraceInformation(string.Format("Finished creating {0} invoices", xInvoicesAddCount));
            }

            return lRetVal;
        }

        /// <summary>
        /// Marks one slice of receivable invoices with a single "Batch Error:" message and Error
        /// status, changing the models in place before conversion.
        /// </summary>
        private List<XeroInvoice> BatchErrorInvoices(List<Xero.Api.Core.Model.Invoice> invoices, int pageSize, int pageNumber, string errorMessage)
        {
            var batchErrors = new List<XeroInvoice>();

            foreach (var invoice in invoices.Skip(pageNumber * pageSize).Take(pageSize).ToList())
            {
                invoice.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                invoice.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Batch Error: " + errorMessage });
                invoice.ValidationStatus = Xero.Api.Core.Model.Status.ValidationStatus.Error;
                batchErrors.Add(XeroInvoice.ConvertFromModel(invoice));
            }

            return batchErrors;
        }

        /// <summary>
        /// Creates credit notes in batches of 50 after PopulateXeroCreditNoteValues. Successes join
        /// the CreditNotes cache, and results take their foreign-currency fields from the input
        /// credit note matched by Number.
        /// </summary>
        public List<XeroCreditNote> AddCredits(IEnumerable<XeroCreditNote> credits)
        {
            int xCreditsAddCount = credits.Count();

            var lRetVal = new List<XeroCreditNote>();

            // convert credits to xero credits
            List<Xero.Api.Core.Model.CreditNote> xCreditsAdd = new List<Xero.Api.Core.Model.CreditNote>();
            xCreditsAdd.AddRange(credits.Select(c => XeroCreditNote.ConvertToModel(c)));
            xCreditsAdd = PopulateXeroCreditNoteValues(xCreditsAdd.ToList());
            // Total, TotalTax and SubTotal are cleared on every credit note before batching, so
            // whatever ConvertToModel set for these three fields is not sent.
            xCreditsAdd.ForEach(eachXeroCredit =>
                {
                    eachXeroCredit.Total = null;
                    eachXeroCredit.TotalTax = null;
                    eachXeroCredit.SubTotal = null;
                });

            int addCreditsPage = (xCreditsAddCount / XERO_UPDATE_PAGE_SIZE) + 1;

            if (xCreditsAddCount > 0)
            {
                Trace.TraceInformation("Creating credit notes");
                for (int i = 0; i < addCreditsPage; i++)
                {
                    var itemsAdded = xCreditsAdd.Skip(i * XERO_UPDATE_PAGE_SIZE).Take(XERO_UPDATE_PAGE_SIZE);
                    try
                    {
                        shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                            itemsAdded = CoreApi().CreditNotes.SummarizeErrors(false).Create(itemsAdded);
                            CreditNotes.AddRange(itemsAdded);

                            foreach (var credit in itemsAdded)
                            {
                                var convertedCredit = XeroCreditNote.ConvertFromModel(credit);

                                // fetch sent status from invoices
                                var matchingCredit = credits.Where(inv => inv.Number == credit.Number).FirstOrDefault();

                                if (matchingCredit != null)
                                {
                                    convertedCredit.IsForeignCurrency = matchingCredit.IsForeignCurrency;
                                    convertedCredit.ForeignCurrencySymbol = matchingCredit.ForeignCurrencySymbol;
                                    convertedCredit.ForeignCurrencyCode = matchingCredit.ForeignCurrencyCode;
                                }

                                lRetVal.Add(convertedCredit);
                            }

                            Trace.TraceInformation(string.Format("Created {0} credit notes", itemsAdded.Count()));
                        });
                    }
                    catch (Xero.Api.Infrastructure.Exceptions.ValidationException e1)
                    {
                        lRetVal.AddRange(this.BatchErrorCredits(xCreditsAdd, XERO_UPDATE_PAGE_SIZE, i, string.Join(",", e1.ValidationErrors.Select(x => x.Message))));
                    }
                    catch (Bralario.Data.XeroNet.RenewTokenException e2)
                    {
                        lRetVal = HandleTokenErrorCredits(itemsAdded, xCreditsAdd, lRetVal);
                        break;
                    }
                    catch (Exception e3)
                    {
                        lRetVal.AddRange(this.BatchErrorCredits(xCreditsAdd, XERO_UPDATE_PAGE_SIZE, i, e3.Message));
                    }
                }

                Trace.TraceInformation(string.Format("Finished creating {0} credit notes", xCreditsAddCount));
            }

            return lRetVal;
        }

        /// <summary>
        /// Same expiry handling as for contacts, applied to credit notes. The interrupted batch is
        /// converted, and every record in allCredits from index syncedCount onward is marked
        /// session-expired.
        /// </summary>
        private List<XeroCreditNote> HandleTokenErrorCredits(IEnumerable<Xero.Api.Core.Model.CreditNote> batchItems, List<Xero.Api.Core.Model.CreditNote> allCredits, List<XeroCreditNote> syncedCreditNotes)
        {
            foreach (var credit in batchItems)
            {
                if (credit.ValidationStatus == Xero.Api.Core.Model.Status.ValidationStatus.Error)
                {
                    if (credit.Errors == null)
                    {
                        credit.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                    }
                    credit.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Error: Session has expired. Please disconnect and connect again" });
                }

                syncedCreditNotes.Add(XeroCreditNote.ConvertFromModel(credit));
            }

            var syncedCount = syncedCreditNotes.Count();
            var allCount = allCredits.Count();

            if (syncedCount < allCount)
            {
                for (var i = syncedCount; i < allCount; i++)
                {
                    var credit = allCredits[i];
                    credit.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                    credit.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Error: Session has expired. Please disconnect and connect again" });
                    credit.ValidationStatus = Xero.Api.Core.Model.Status.ValidationStatus.Error;

                    syncedCreditNotes.Add(XeroCreditNote.ConvertFromModel(credit));
                }
            }
            return syncedCreditNotes;
        }

        /// <summary>
        /// Marks one 50-record slice of credit notes with a single "Batch Error:" message and Error
        /// status, in place.
        /// </summary>
        private List<XeroCreditNote> BatchErrorCredits(List<Xero.Api.Core.Model.CreditNote> credits, int pageSize, int pageNumber, string errorMessage)
        {
            var batchErrors = new List<XeroCreditNote>();

            foreach (var credit in credits.Skip(pageNumber * pageSize).Take(pageSize).ToList())
            {
                credit.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                credit.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Batch Error: " + errorMessage });
                credit.ValidationStatus = Xero.Api.Core.Model.Status.ValidationStatus.Error;
                batchErrors.Add(XeroCreditNote.ConvertFromModel(credit));
            }

            return batchErrors;
        }

        /// <summary>
        /// For each expense, replaces Contact with the cached contact whose ContactNumber matches,
        /// when one exists, and turns "(None)" item codes into empty strings. The list is changed
        /// in place and returned. The first lookup reads Contacts, which downloads all contacts if
        /// they are not cached yet.
        /// </summary>
        private List<Xero.Api.Core.Model.Invoice> PopulateXeroExpenseValues(List<Xero.Api.Core.Model.Invoice> xeroExpenses)
        {
            foreach (var expense in xeroExpenses)
            {
                var contact = this.FindContactByUniqueId(expense.Contact.ContactNumber);

                if (contact != null)
                {
                    expense.Contact = contact;
                }

                // line item 'none' should be empty value
                expense.LineItems.ForEach(x =>
                {
                    if (x.ItemCode == "(None)")
                    {
                        x.ItemCode = "";
                    }
                });
            }

            return xeroExpenses;
        }

        /// <summary>
        /// Applies the same contact swap and "(None)" blanking to receivable invoices, in place.
        /// </summary>
        private List<Xero.Api.Core.Model.Invoice> PopulateXeroInvoiceValues(List<Xero.Api.Core.Model.Invoice> XeroInvoices)
        {
            foreach (var invoice in XeroInvoices)
            {
                var contact = this.FindContactByUniqueId(invoice.Contact.ContactNumber);

                if (contact != null)
                {
                    invoice.Contact = contact;
                }

                // line item 'none' should be empty value
                invoice.LineItems.ForEach(x =>
                {
                    if (x.ItemCode == "(None)")
                    {
                        x.ItemCode = "";
                    }
                });
            }

            return XeroInvoices;
        }

        /// <summary>
        /// Applies the same contact swap and "(None)" blanking to credit notes, in place.
        /// </summary>
        private List<Xero.Api.Core.Model.CreditNote> PopulateXeroCreditNoteValues(List<Xero.Api.Core.Model.CreditNote> XeroCreditNotes)
        {
            foreach (var credit in XeroCreditNotes)
            {
                var contact = this.FindContactByUniqueId(credit.Contact.ContactNumber);
                if (contact != null)
                {
                    credit.Contact = contact;
                }

                // line item 'none' should be empty value
                credit.LineItems.ForEach(x =>
                {
                    if (x.ItemCode == "(None)")
                    {
                        x.ItemCode = "";
                    }
                });
            }

            return XeroCreditNotes;
        }

        /// <summary>
        /// A single unpaged request for non-deleted payments from DateFrom, oldest first. Payments
        /// are not cached.
        /// </summary>
        public List<XeroPayment> FetchPaymentsFromDate(DateTime DateFrom)
        {
            var payments = new List<Xero.Api.Core.Model.Payment>();
            shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                payments = CoreApi().Payments.Where(string.Format("Date >= DateTime({0},{1},{2})", DateFrom.Year, DateFrom.Month, DateFrom.Day)).And(string.Format("Status != \"{0}\"", "DELETED")).OrderBy("Date").Find().ToList();
            });

            var lRetVal = new List<XeroPayment>();
            if (payments != null)
            {
                foreach (var p in payments)
                {
                    lRetVal.Add(XeroPayment.ConvertFromModel(p));
                }
            }

            return lRetVal;
        }

        /// <summary>
        /// Creates payments in batches of 50 with the same error and token handling as the other
        /// adds. Payments have no Populate step and no cache.
        /// </summary>
        public List<XeroPayment> AddPayments(IEnumerable<XeroPayment> payments)
        {
            int xPaymentsAddCount = payments.Count();

            var lRetVal = new List<XeroPayment>();

            // convert payments to xero payments
            List<Xero.Api.Core.Model.Payment> xPaymentsAdd = new List<Xero.Api.Core.Model.Payment>();
            xPaymentsAdd.AddRange(payments.Select(p => XeroPayment.ConvertToModel(p)));

            int addPaymentsPage = (xPaymentsAddCount / XERO_UPDATE_PAGE_SIZE) + 1;

            if (xPaymentsAddCount > 0)
            {
                Trace.TraceInformation("Creating payments");
                for (int i = 0; i < addPaymentsPage; i++)
                {
                    var itemsAdded = xPaymentsAdd.Skip(i * XERO_UPDATE_PAGE_SIZE).Take(XERO_UPDATE_PAGE_SIZE);
                    try
                    {
                        shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                            itemsAdded = CoreApi().Payments.SummarizeErrors(false).Create(itemsAdded);
                            lRetVal.AddRange(itemsAdded.Select(x => XeroPayment.ConvertFromModel(x)));
                            Trace.TraceInformation(string.Format("Created {0} payments", itemsAdded.Count()));
                        });

                    }
                    catch (Xero.Api.Infrastructure.Exceptions.ValidationException e1)
                    {
                        lRetVal.AddRange(this.BatchErrorPayments(xPaymentsAdd, XERO_UPDATE_PAGE_SIZE, i, string.Join(",", e1.ValidationErrors.Select(x => x.Message))));
                    }
                    catch (Bralario.Data.XeroNet.RenewTokenException e2)
                    {
                        lRetVal = HandleTokenErrorPayments(itemsAdded, xPaymentsAdd, lRetVal);
                        break;
                    }
                    catch (Exception e3)
                    {
                        lRetVal.AddRange(this.BatchErrorPayments(xPaymentsAdd, XERO_UPDATE_PAGE_SIZE, i, e3.Message));
                    }
                }

                Trace.TraceInformation(string.Format("Finished creating {0} payments", xPaymentsAddCount));
            }

            return lRetVal;
        }

        private List<XeroPayment> HandleTokenErrorPayments(IEnumerable<Xero.Api.Core.Model.Payment> batchItems, List<Xero.Api.Core.Model.Payment> allPayments, List<XeroPayment> syncedPayments)
        {
            foreach (var item in batchItems)
            {
                if (item.ValidationStatus == Xero.Api.Core.Model.Status.ValidationStatus.Error)
                {
                    if (item.Errors == null)
                    {
                        item.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                    }
                    item.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Error: Session has expired. Please disconnect and connect again" });
                }

                syncedPayments.Add(XeroPayment.ConvertFromModel(item));
            }
            var syncedCount = syncedPayments.Count();
            var allCount = allPayments.Count();

            if (syncedCount < allCount)
            {
                for (var i = syncedCount; i < allCount; i++)
                {
                    var item = allPayments[i];
                    item.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                    item.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Error: Session has expired. Please disconnect and connect again" });
                    item.ValidationStatus = Xero.Api.Core.Model.Status.ValidationStatus.Error;

                    syncedPayments.Add(XeroPayment.ConvertFromModel(item));
                }
            }
            return syncedPayments;
        }

        private List<XeroPayment> BatchErrorPayments(List<Xero.Api.Core.Model.Payment> payments, int pageSize, int pageNumber, string errorMessage)
        {
            var batchErrors = new List<XeroPayment>();

            foreach (var payment in payments.Skip(pageNumber * pageSize).Take(pageSize).ToList())
            {
                payment.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                payment.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Batch Error: " + errorMessage });
                payment.ValidationStatus = Xero.Api.Core.Model.Status.ValidationStatus.Error;
                batchErrors.Add(XeroPayment.ConvertFromModel(payment));
            }

            return batchErrors;
        }

        public List<XeroItem> FetchAllItems()
        {
            return this.Items.Select(i => XeroItem.ConvertFromModel(i)).ToList();
        }

        /// <summary>
        /// Creates items in batches of 50. Successes join the Items cache, and failures become
        /// per-batch "Batch Error:" entries or session-expired entries.
        /// </summary>
        public List<XeroItem> AddItems(IEnumerable<XeroItem> items)
        {
            int xItemAddCount = items.Count();

            var lRetVal = new List<XeroItem>();

            // convert items to xero items
            List<Xero.Api.Core.Model.Item> xItemsAdd = new List<Xero.Api.Core.Model.Item>();
            xItemsAdd.AddRange(items.Select(i => XeroItem.ConvertToModel(i)));

            int addItemsPage = (xItemAddCount / XERO_UPDATE_PAGE_SIZE) + 1;
            if (xItemAddCount > 0)
            {
                Console.WriteLine("Creating items");

                for (int i = 0; i < addItemsPage; i++)
                {
                    // newItems keeps the sent slice until Create returns, which
                    // HandleTokenErrorItems relies on.
                    var newItems = xItemsAdd.Skip(i * XERO_UPDATE_PAGE_SIZE).Take(XERO_UPDATE_PAGE_SIZE);
                    try
                    {
                        shouldContinueFurther = RetryHelper.RetryOnException(maxAttempts, retryDelay, shouldContinueFurther, () => {
                            newItems = CoreApi().Items.SummarizeErrors(false).Create(newItems);
                            Items.AddRange(newItems);
                            lRetVal.AddRange(newItems.Select(x => XeroItem.ConvertFromModel(x)));
                            Console.WriteLine("Created {0} items", items.Count());
                        });
                    }
                    catch (Xero.Api.Infrastructure.Exceptions.ValidationException e1)
                    {
                        lRetVal.AddRange(this.BatchErrorItems(xItemsAdd, XERO_UPDATE_PAGE_SIZE, i, string.Join(",", e1.ValidationErrors.Select(x => x.Message))));
                    }
                    catch (Bralario.Data.XeroNet.RenewTokenException e2)
                    {
                        lRetVal = this.HandleTokenErrorItems(newItems, xItemsAdd, lRetVal);
                        break;
                    }
                    catch (Exception e3)
                    {
                        lRetVal.AddRange(this.BatchErrorItems(xItemsAdd, XERO_UPDATE_PAGE_SIZE, i, e3.Message));
                    }
                }

                Console.WriteLine("Finished creating {0} items", xItemAddCount);
            }

            return lRetVal;
        }

        /// <summary>
        /// Same expiry handling as for contacts, applied to items. Records from index syncedCount
        /// onward in allItems are marked session-expired.
        /// </summary>
        private List<XeroItem> HandleTokenErrorItems(IEnumerable<Xero.Api.Core.Model.Item> batchItems, List<Xero.Api.Core.Model.Item> allItems, List<XeroItem> syncedItems)
        {
            foreach (var item in batchItems)
            {
                if (item.ValidationStatus == Xero.Api.Core.Model.Status.ValidationStatus.Error)
                {
                    if (item.Errors == null)
                    {
                        item.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                    }
                    item.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Error: Session has expired. Please disconnect and connect again" });
                }

                syncedItems.Add(XeroItem.ConvertFromModel(item));
            }
            var syncedCount = syncedItems.Count();
            var allCount = allItems.Count();

            if (syncedCount < allCount)
            {
                for (var i = syncedCount; i < allCount; i++)
                {
                    var item = allItems[i];
                    item.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                    item.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Error: Session has expired. Please disconnect and connect again" });
                    item.ValidationStatus = Xero.Api.Core.Model.Status.ValidationStatus.Error;

                    syncedItems.Add(XeroItem.ConvertFromModel(item));
                }
            }
            return syncedItems;
        }

        /// <summary>
        /// Marks one 50-item slice with a single "Batch Error:" message and Error status, in place.
        /// </summary>
        private List<XeroItem> BatchErrorItems(List<Xero.Api.Core.Model.Item> items, int pageSize, int pageNumber, string errorMessage)
        {
            var batchErrors = new List<XeroItem>();

            foreach (var item in items.Skip(pageNumber * pageSize).Take(pageSize).ToList())
            {
                item.Errors = new List<Xero.Api.Infrastructure.Model.ValidationError>();
                item.Errors.Add(new Xero.Api.Infrastructure.Model.ValidationError { Message = "Batch Error: " + errorMessage });
                item.ValidationStatus = Xero.Api.Core.Model.Status.ValidationStatus.Error;
                batchErrors.Add(XeroItem.ConvertFromModel(item));
            }

            return batchErrors;
        }

        /// <summary>
        /// Returns only tax rates whose Status is Active, filtered on each call from the cache that
        /// holds all statuses.
        /// </summary>
        public List<XeroTaxRate> FetchAllTaxRates()
        {
            return this.TaxRates.Where(tax => tax.Status == TaxRateStatus.Active).Select(t => XeroTaxRate.ConvertFromModel(t)).ToList();
        }

        /// <summary>
        /// Converts each cached currency through XeroCurrency.ConvertToModel.
        /// </summary>
        public List<XeroCurrency> FetchAllCurrencies()
        {
            return this.Currencies.Select(currency => XeroCurrency.ConvertToModel(currency)).ToList();
        }

        /// <summary>
        /// Copies the cached accounts. A null cache, which the Accounts getter returns when its
        /// fetch never completed, gives an empty list.
        /// </summary>
        public List<XeroAccount> FetchAllAccounts()
        {
            var returnAccounts = new List<XeroAccount>();
            var xeroAccounts = this.Accounts;
            if (xeroAccounts != null)
            {
                foreach (var account in xeroAccounts)
                {
                    returnAccounts.Add(XeroAccount.ConvertFromModel(account));
                }
            }

            return returnAccounts;
        }

        /// <summary>
        /// Exact match of Code against the cached accounts.
        /// </summary>
        public bool CheckXeroAccountCode(string AccountCode)
        {
            var xeroAccounts = this.Accounts;
            return (xeroAccounts.Exists(a => a.Code == AccountCode));
        }

        /// <summary>
        /// Accounts of type Revenue, Sales or OtherIncome, sorted by Code.
        /// </summary>
        public List<XeroAccount> FetchRevenueAccounts()
        {
            var returnAccounts = new List<XeroAccount>();
            var xeroAccounts = this.Accounts.Where(a => a.Type == Xero.Api.Core.Model.Types.AccountType.Revenue || a.Type == Xero.Api.Core.Model.Types.AccountType.Sales || a.Type == Xero.Api.Core.Model.Types.AccountType.OtherIncome).OrderBy(b => b.Code).ToList();
            if (xeroAccounts != null)
            {
                foreach (var account in xeroAccounts)
                {
                    returnAccounts.Add(XeroAccount.ConvertFromModel(account));
                }
            }

            return returnAccounts;
        }

        /// <summary>
        /// Accounts of type Expense, Depreciation or DirectCosts, sorted by Code.
        /// </summary>
        public List<XeroAccount> FetchExpenseAccounts()
        {
            var returnAccounts = new List<XeroAccount>();
            var xeroAccounts = this.Accounts.Where(a => a.Type == Xero.Api.Core.Model.Types.AccountType.Expense || a.Type == Xero.Api.Core.Model.Types.AccountType.Depreciation || a.Type == Xero.Api.Core.Model.Types.AccountType.DirectCosts).OrderBy(b => b.Code).ToList();
            if (xeroAccounts != null)
            {
                foreach (var account in xeroAccounts)
                {
                    returnAccounts.Add(XeroAccount.ConvertFromModel(account));
                }
            }

            return returnAccounts;
        }

        /// <summary>
        /// Accounts with payments enabled or of type Bank, sorted by Code.
        /// </summary>
        public List<XeroAccount> FetchPaymentAccounts()
        {
            var returnAccounts = new List<XeroAccount>();
            var xeroAccounts = this.Accounts.Where(a => a.EnablePaymentsToAccount.Value || a.Type == Xero.Api.Core.Model.Types.AccountType.Bank).OrderBy(b => b.Code).ToList();
            if (xeroAccounts != null)
            {
                foreach (var account in xeroAccounts)
                {
                    returnAccounts.Add(XeroAccount.ConvertFromModel(account));
                }
            }

            return returnAccounts;
        }

        public List<XeroTrackingCategory> FetchAllTrackingCategories()
        {
            return this.TrackingCategories.Select(i => XeroTrackingCategory.ConvertFromModel(i)).ToList();
        }

        /// <summary>
        /// Sets up the private-application connection. It builds a new profile holding the consumer
        /// key and secret, a PrivateAuthenticator made from the certificate CertificateRepository
        /// returns, and the username. This profile has no tokens, no company identifier and no
        /// database row. The Private… methods use it through PrivateCoreApi without RetryHelper, so
        /// exceptions reach the caller unless a method catches them itself.
        /// </summary>
        public void InitialiseNewPrivateConnection(
            string baseApiUrl,
            string privateAppConsumerKey,
            string privateAppConsumerSecret,
            string username
        ) {
            CurrentXeroPrivateRestProfile = new RestProfile();
            var consumer = new Xero.Api.Infrastructure.OAuth.Consumer(privateAppConsumerKey, privateAppConsumerSecret);

            var authenticator = new PrivateAuthenticator(CertificateRepository.GetOAuthSigningCertificate());
            var applicationSettings = new ApplicationSettings
            {
                BaseApiUrl = baseApiUrl,
                Consumer = consumer,
                Authenticator = authenticator
            };

            CurrentXeroPrivateRestProfile.Username = username;
            CurrentXeroPrivateRestProfile.ApplicationSettings = applicationSettings;
            CurrentXeroPrivateRestProfile.User = new ApiUser { Name = username };

            // PrivateCoreApi reads this PrivateAuthenticator property, not
            // ApplicationSettings.Authenticator.
            CurrentXeroPrivateRestProfile.PrivateAuthenticator = (PrivateAuthenticator)CurrentXeroPrivateRestProfile.ApplicationSettings.Authenticator;
        }

        /// <summary>
        /// Created on first read, so it is not null. Before InitialiseNewPrivateConnection runs, it
        /// is an empty profile.
        /// </summary>
        public RestProfile CurrentXeroPrivateRestProfile
        {
            get
            {
                if (_CurrentXeroPrivateRestProfile == null)
                {
                    _CurrentXeroPrivateRestProfile = new RestProfile();
                }

                return _CurrentXeroPrivateRestProfile;
            }
            set
            {
                _CurrentXeroPrivateRestProfile = value;
            }
        }

        /// <summary>
        /// Builds a new client on each call from the private profile.
        /// </summary>
        private XeroCoreApi PrivateCoreApi()
        {
            return new XeroCoreApi(CurrentXeroPrivateRestProfile.ApplicationSettings.BaseApiUrl, CurrentXeroPrivateRestProfile.PrivateAuthenticator, CurrentXeroPrivateRestProfile.ApplicationSettings.Consumer, User(CurrentXeroPrivateRestProfile.Username), new DefaultMapper(), new DefaultMapper());
        }

        /// <summary>
        /// Downloads every contact page through the private client, with the usual full-page test
        /// and no caching.
        /// </summary>
        public List<XeroContact> PrivateFindAllContacts()
        {
            int page = 1;
            var contacts = new List<Xero.Api.Core.Model.Contact>();
            var allContacts = new List<Xero.Api.Core.Model.Contact>();

            do
            {
                contacts = PrivateCoreApi().Contacts.Page(page).Find().ToList();
                allContacts.AddRange(contacts);

                page++;
            } while (contacts.Count() == XERO_REQUEST_PAGE_SIZE);

            return allContacts.Select(c => XeroContact.ConvertFromModel(c)).ToList();
        }

        /// <summary>
        /// Filters server-side on an exact Name by placing name between quotes in the filter text.
        /// Returns the first match or null.
        /// </summary>
        public XeroContact PrivateFindContactByName(string name)
        {
            var contacts = PrivateCoreApi().Contacts.Where("Name == \"" + name + "\"").Find().ToList();

            var contactsRetVal = new List<XeroContact>();
            contactsRetVal.AddRange(contacts.Select(c => XeroContact.ConvertFromModel(c)).ToList());

            return contactsRetVal.FirstOrDefault();
        }

        /// <summary>
        /// Returns the first non-deleted ACCREC invoice with this number, or null.
        /// </summary>
        public XeroInvoice PrivateFindInvoice(string invoiceNumber)
        {
            var invoices = PrivateCoreApi().Invoices.Where("InvoiceNumber == \"" + invoiceNumber + "\"").And("Type == \"ACCREC\"").And("Status != \"DELETED\"").Find().ToList();

            var invoiceRetVal = new List<XeroInvoice>();
            invoiceRetVal.AddRange(invoices.Select(c => XeroInvoice.ConvertFromModel(c)).ToList());

            return invoiceRetVal.FirstOrDefault();
        }

        /// <summary>
        /// Creates the contact when Action is "Add" and updates it for any other Action value.
        /// Every exception is caught, so a failure returns the empty XeroContact made at the start.
        /// </summary>
        public XeroContact PrivateAddContact(XeroContact contact)
        {
            var lRetVal = new XeroContact();

            var newContact = XeroContact.ConvertToModel(contact);

            if (contact.Action == "Add")
            {
                try
                {
                    lRetVal = XeroContact.ConvertFromModel(PrivateCoreApi().Contacts.SummarizeErrors(false).Create(newContact));
                }
                catch (Xero.Api.Infrastructure.Exceptions.ValidationException e1) { }
                catch (Exception e2) { }
            }
            else
            {
                try
                {
                    lRetVal = XeroContact.ConvertFromModel(PrivateCoreApi().Contacts.SummarizeErrors(false).Update(newContact));
                }
                catch (Xero.Api.Infrastructure.Exceptions.ValidationException e1) { }
                catch (Exception e2) { }
            }

            return lRetVal;
        }

        /// <summary>
        /// Every exception is caught, so a failed create returns the empty XeroInvoice made at the
        /// start.
        /// </summary>
        public XeroInvoice PrivateAddInvoice(XeroInvoice invoice)
        {
            var lRetVal = new XeroInvoice();

            var newInvoice = XeroInvoice.ConvertToModel(invoice);

            try
            {
                lRetVal = XeroInvoice.ConvertFromModel(PrivateCoreApi().Invoices.SummarizeErrors(false).Create(newInvoice));
            }
            catch (Xero.Api.Infrastructure.Exceptions.ValidationException e1) { }
            catch (Exception e2) { }

            return lRetVal;
        }

        /// <summary>
        /// Returns all accounts in one unfiltered request.
        /// </summary>
        public List<XeroAccount> PrivateFindAccounts()
        {
            var accounts = new List<XeroAccount>();

            var xeroAccounts = PrivateCoreApi().Accounts.Find().ToList();
            return xeroAccounts.Select(acct => XeroAccount.ConvertFromModel(acct)).ToList();
        }

        public List<XeroTaxRate> PrivateFindTaxRates()
        {
            var taxRates = PrivateCoreApi().TaxRates.Find().ToList();
            return taxRates.Select(tax => XeroTaxRate.ConvertFromModel(tax)).ToList();
        }

        public List<XeroTrackingCategory> PrivateFindTrackingCategories()
        {
            var trackCategories = PrivateCoreApi().TrackingCategories.Find().ToList();
            return trackCategories.Select(track => XeroTrackingCategory.ConvertFromModel(track)).ToList();
        }

        /// <summary>
        /// Uses the same inclusive date-range filter as FetchInvoicesFromDateRange but calls the
        /// private client directly, without retries or caching.
        /// </summary>
        public List<XeroInvoice> PrivateFindInvoicesFromDateRange(DateTime DateFrom, DateTime DateTo)
        {
            int page = 1;
            var invoicesPage = new List<Xero.Api.Core.Model.Invoice>();
            var allInvoices = new List<Xero.Api.Core.Model.Invoice>();
            

            do
            {
                invoicesPage = PrivateCoreApi().Invoices.Page(page).Where(string.Format("Date >= DateTime({0},{1},{2})", DateFrom.Year, DateFrom.Month, DateFrom.Day)).And(string.Format("Date <= DateTime({0},{1},{2})", DateTo.Year, DateTo.Month, DateTo.Day)).And(string.Format("Type == \"{0}\"", "ACCREC")).And(string.Format("Status != \"{0}\"", "DELETED")).OrderBy("Date").Find().ToList();
                allInvoices.AddRange(invoicesPage);

                page++;

            } while (invoicesPage.Count() == XERO_REQUEST_PAGE_SIZE);

            return allInvoices.Select(i => XeroInvoice.ConvertFromModel(i)).ToList();
        }
    }
}
