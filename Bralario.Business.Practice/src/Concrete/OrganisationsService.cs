/*
 * Wraps the organisation data layer for a practice. Most public methods forward to a repository on
 * the database unit of work, and the write methods then call SaveChanges. The larger operations
 * validate organisation and numbering-rule edits, and they add terms-acceptance records when
 * registration identifiers change. Two batch jobs push flagged organisations and their active
 * staff to Zendesk and Intercom, then clear the flags. Each job catches failures per organisation
 * and logs them, so one bad record does not end the run. Office sync claims use a half-hour
 * window, so a second reader host cannot take over an office that another host reported recently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Common.Concrete;
using Bralario.Data;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete;
using Bralario.Data.Intercom.Abstract;
using Bralario.Data.Zendesk.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Infrastructure.Utilities;
using Bralario.Business.Practice.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// CurrentUser is passed to the base constructor and supplies the acting user's email, user
    /// name and local date to several methods below.
    /// </summary>
    public class OrganisationsService : BasePracticeService, IOrganisationsService
    {

        /// <summary>
        /// Window in hours (0.5 = 30 minutes) during which the host that last reported a sync for
        /// an office keeps its claim; VerifyReader reads it.
        /// </summary>
        public static readonly double FileSyncReadersConflictTimeHrs = 0.5;

        /// <summary>
        /// Used to look up the current user's primary email and to record the last-accessed
        /// organisation.
        /// </summary>
        private IUserIdentityService _identityService;
        private IDatabaseUnitOfWork _db;
        /// <summary>
        /// In the shown code this is only used to record job exceptions from the Zendesk run, keyed
        /// by job name and organisation slug.
        /// </summary>
        private ITableUnitOfWork _table;
        private IZendeskProxy _zendesk;
        private IIntercomProxy _intercomProxy;
        private IOrganisationDeleteQueueRepository _organisationDeleteQueueRepository;


        /// <summary>
        /// context and currentUser go to the base class; every other collaborator is kept in a
        /// field for the life of the service.
        /// </summary>
        public OrganisationsService(ICurrentUser currentUser, IUserIdentityService userManger,
            IDatabaseUnitOfWork db, ITableUnitOfWork table, IZendeskProxy zendesk, IIntercomProxy intercomProxy,
            IPracticeDbContext context, IOrganisationDeleteQueueRepository organisationDeleteQueueRepository) : base(context, currentUser)
        {
            _identityService = userManger;
            _db = db;
            _table = table;
            _zendesk = zendesk;
            _intercomProxy = intercomProxy;
            _organisationDeleteQueueRepository = organisationDeleteQueueRepository;
        }

        public Dictionary<string, string> DeveloperAccess()
        {
            return _db.Organisations.DeveloperAccess();
        }

        /// <summary>
        /// The developer-access methods pass straight through by slug; Set and Revoke call no
        /// SaveChanges at this level, so storing the change is up to the repository.
        /// </summary>
        public bool HasDeveloperAccess(string slug)
        {
            return _db.Organisations.GetDeveloperAccess(slug);
        }

        public void SetDeveloperAccess(string slug)
        {
            _db.Organisations.SetDeveloperAccess(slug);
        }

        public void RevokeDeveloperAccess(string slug)
        {
            _db.Organisations.RevokeDeveloperAccess(slug);
        }

        /// <summary>
        /// Turns a null lookup into a Failed result instead of returning null, so callers branch on
        /// the result status rather than on null.
        /// </summary>
        public CommonResult<OrganisationUser> GetOrganisationUserBySlugAndUserName(string slug, string userName)
        {
            OrganisationUser organisation = _db.Organisations.GetOrganisationUserBySlugAndUserName(slug, userName);
            if (organisation == null)
            {
                return CommonResult<OrganisationUser>.Failed("Can't find any matched result for username and slug");
            }
            return CommonResult<OrganisationUser>.Success(organisation);
        }

        public Organisation GetById(long id)
        {
            return _db.Organisations.GetById(id);
        }

        public Organisation GetBySlug(string slug)
        {
            return _db.Organisations.GetBySlug(slug);
        }

        public OnBoardingStatus GetOnboardingStatus(string slug)
        {
            return  _db.Organisations.GetOnboardingStatus(slug);
        }
        
        /// <summary>
        /// Visits every organisation and loads its staff through a StaffCriteria that filters only
        /// by organisation id.
        /// </summary>
        public void UpdateEmployeeStatus() {
            foreach (var org in _db.Organisations.All()) {
                var staff = new StaffCriteria();
                staff.OrganisationId = org.Id;
               foreach (var item in _db.Staff.GetAll(staff)) {
                   // Only staff with a termination date are touched. Each match is passed to Edit,
                   // and the changes are saved once all organisations are processed.
                   if (item.DateTermination != null && item.DateTermination <= DateTime.Now) {
                       item.IsActive = false;
                       _db.Staff.Edit(item);
                  }
              }
          }
            // One call stores the deactivations from all organisations together, after the loops
            // end.
            _db.SaveChanges();
        }


        /// <summary>
        /// Flattens the organisation and its subscription into one account object; both the
        /// organisation and its Subscription must exist, or a NullReferenceException is thrown.
        /// </summary>
        public OrganisationAccount GetAccount(long id)
        {
            var org = _db.Organisations.GetById(id);
            var account = new OrganisationAccount
            {
                Id = org.Id,
                SubscriptionId = org.SubscriptionId,
                IndustryId = org.IndustryId,
                ProductId = org.Subscription.ProductTypeId,
                Expiry = org.Subscription.Expiry,
                EWayGatewayId = org.Subscription.EWayGatewayId,
                StripeGatewayId = org.Subscription.StripeGatewayId,
                SaveForFuturePayment = org.Subscription.SaveForFuturePayment,
                LegacyId = org.Subscription.LegacyId,
                IsMigrated = org.Subscription.IsMigrated,
                PriceLineId = org.Subscription.PriceLineId,
                TimeZoneId = org.TimeZoneId
            };

            // Seeds the local expiry with the raw value, so the field is still filled if the
            // time-zone conversion below throws.
            account.ExpiryLocalTime = account.Expiry;
            try
            {
                // A conversion failure is logged and swallowed, so the account is still returned.
                account.ExpiryLocalTime = account.Expiry.AsLocalTime(org.TimeZoneId);
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }

            return account;
        }

        /// <summary>
        /// Each logo write saves at once, so the change is stored when the call returns.
        /// </summary>
        public void RemoveLogo(long organisationId)
        {
            _db.Organisations.RemoveLogo(organisationId);
            _db.SaveChanges();
        }

        public string GetLogoUrl(long organisationId)
        {
            return _db.Organisations.GetLogoUrl(organisationId);
        }

        public string GetReportLogoUrl(long organisationId)
        {
            return _db.Organisations.GetReportLogoUrl(organisationId);
        }

        public void UpdateLogo(long organisationId, string logoPath)
        {
            _db.Organisations.UpdateLogo(organisationId, logoPath);
            _db.SaveChanges();
        }

        public void UpdateReportLogo(long organisationId, string logoPath)
        {
            _db.Organisations.UpdateReportLogo(organisationId, logoPath);
            _db.SaveChanges();
        }

        /// <summary>
        /// All three settings are required; a null or empty value throws before anything is loaded,
        /// with the three labels joined by spaces into the required-field message.
        /// </summary>
        public Organisation UpdateAdvanceSetting(long organisationId, string timeZoneId, string cultureId, string langurageId)
        {
            if (string.IsNullOrEmpty(timeZoneId) || string.IsNullOrEmpty(cultureId) ||
                string.IsNullOrEmpty(langurageId))
            {
                throw new Exception($"{string.Format(Strings.XYZIsRequired, $"{Strings.Timezone} {Strings.DisplayLanguage} {Strings.Culture}")}");
            }

            // UpdateById applies the lambda to the stored organisation and returns it; the same
            // instance is returned after saving.
            var organisation = _db.Organisations.UpdateById(organisationId, o =>
            {
                o.TimeZoneId = timeZoneId;
                o.CultureId = cultureId;
                o.LanguageId = langurageId;
            });

            _db.SaveChanges();
            return organisation;
        }

        /// <summary>
        /// Name and TradingAs are checked first, so an invalid organisation is never loaded or
        /// changed.
        /// </summary>
        public Organisation Update(Organisation organisation)
        {
            if (string.IsNullOrEmpty(organisation.Name))
            {
                throw new Exception($"{string.Format(Strings.XYZIsRequired, Strings.Name)}");
            }

            if (string.IsNullOrEmpty(organisation.TradingAs))
            {
                throw new Exception($"{string.Format(Strings.XYZIsRequired, Strings.TradingAs)}");
            }

            var org = _db.Organisations.UpdateById(organisation.Id, o =>
            {
                // Compares incoming values with stored ones before copying; after the copy they
                // would always match. For example, stored ABN "A" and incoming "B" add one
                // approved acceptance, stamped in UTC with the current user's email.
                if (
                    organisation.Name != o.Name  ||
                    organisation.ABN != o.ABN  ||
                    organisation.ACN != o.ACN
                    )
                {
                    o.OrganisationTermsAcceptances.Add(new OrganisationTermsAcceptance
                    {
                        IsApproved = true,
                        ApprovedDate = DateTime.UtcNow,
                        OwnerEmail = this.CurrentUser.UserEmail
                    });
                }

                // Only the listed properties are copied; fields such as time zone, culture and
                // language keep their stored values.
                organisation.CopyPropertiesTo(o, new List<string>
                {
                    "Name", "TradingAs", "ACN", "ABN", "Email", "Website", "Description"
                });
                organisation.Phones.CopyPropertiesTo(o.Phones);
                // Id and AddressTypeId are excluded, so the stored address keeps its identity and
                // type while the other fields are overwritten.
                organisation.Address.CopyPropertiesToExcept(o.Address, "Id", "AddressTypeId");
                // Marks the organisation for the next RunZendeskUpdate and RunIntercomUpdate,
                // which clear these flags after a successful push.
                o.ZendeskUpdate = true;
                o.IntercomUpdate = true;

                // From view orgnisation
                if (organisation.ScenarioImported != null) {
                    o.ScenarioImported = organisation.ScenarioImported;
                }
            });

            _db.SaveChanges();
            return org;
        }

        /// <summary>
        /// Gets the current user's name from the unit of work; if no login is marked primary, any
        /// acceptance is recorded with an empty email.
        /// </summary>
        public Organisation UpdateWithOfficeDetails(long organisationId, Office office)
        {
            var primaryEmail = string.Empty;
            var primaryLogin = this._identityService
                .GetEmailsByUserName(_db.CurrentUser.UserName)
                .Where(l => l.IsPrimary)
                .FirstOrDefault();

            if (primaryLogin != null)
            {
                primaryEmail = primaryLogin.ClaimEmail;
            }

            var org = _db.Organisations.UpdateById(organisationId, o =>
            {
                // Only ABN or ACN changes add an acceptance here; name changes are not compared.
                if (
                    office.ABN != o.ABN ||
                    office.ACN != o.ACN
                    )
                {

                    o.OrganisationTermsAcceptances.Add(new OrganisationTermsAcceptance
                    {
                        IsApproved = true,
                        ApprovedDate = DateTime.UtcNow,
                        OwnerEmail = primaryEmail
                    });
                }
                office.CopyPropertiesTo(o, new List<string>
                {
                    "ABN", "ACN", "Email", "Website"
                });
                office.Phones.CopyPropertiesTo(o.Phones);
                office.Address.CopyPropertiesToExcept(o.Address, "Id", "AddressTypeId");

                // The office Comment becomes the organisation Description. Unlike Update, this
                // sets no Zendesk or Intercom flags.
                o.Description = office.Comment;
            });
            _db.SaveChanges();
            return org;
        }
        
        /// <summary>
        /// Does nothing but log one exception when the API connection cannot be made.
        /// </summary>
        public void RunZendeskUpdate(string zendeskUrl, string username, string apiToken, string locale)
        {
            if (_zendesk.CreateApiConnection(zendeskUrl, username, apiToken, locale))
            {
                // Loads all organisations, then keeps those flagged for Zendesk with completed
                // onboarding. ToList copies them before the loop, so the updates inside do not
                // affect the sequence being walked.
                _db.Organisations.All().Where(o => o.ZendeskUpdate == true && o.OnBoardingStatus == WellKnownConstants.OnBoardingStatus.Completed.ToString())
                    .ToList()
                    .ForEach(o =>
                    {
                        try
                        {
                            var organisation = new Data.Zendesk.Entities.Organisation()
                            {
                                ExternalId = o.Slug,
                                Name = o.Name,
                                Country = o.Address.Country
                            };
                            // Makes duplicate names unique by adding the slug. For example, two
                            // organisations named "Acme" with slugs "acme" and "acme2" are sent as
                            // "Acme [acme]" and "Acme [acme2]".
                            if (_db.Organisations.GetByName(o.Name).Where(s => s.Id != o.Id).Count() > 0)
                            {
                                organisation.Name = $"{o.Name} [{o.Slug}]";
                            }
                            long zendeskOrganisationId = _zendesk.AddOrUpdateOrganistaion(organisation);
                            // A zero id counts as failure; the flag stays set, so the organisation
                            // is tried again on the next run.
                            if (zendeskOrganisationId != 0)
                            {
                                // The flag is cleared and saved before the user sync, so a user
                                // failure below is logged under ".Users" but does not cause the
                                // organisation to be re-sent.
                                _db.Organisations.UpdateById(o.Id, updateOrganisation => updateOrganisation.ZendeskUpdate = false);
                                _db.SaveChanges();
                                try
                                {
                                    var zendeskUsers = new List<Data.Zendesk.Entities.User>();
                                    // Only active staff with a non-blank email are sent.
                                    _db.Staff.All(o.Id).Where(s => s.IsActive && !string.IsNullOrWhiteSpace(s.Email)).ToList().ForEach(s =>
                                    {
                                        var user = new Data.Zendesk.Entities.User
                                        {
                                            Name = s.Name,
                                            Email = s.Email,
                                            Phone = s.Phones.Phone,
                                            Organization_id = zendeskOrganisationId
                                        };
                                        // Staff time zones are stored as TimeZoneInfo names and
                                        // converted to Olson ids for Zendesk.
                                        user.Time_zone = OlsonTimeZoneConverter.TimeZoneInfoNameToOlsonTimeZone(s.TimezoneId);
                                        zendeskUsers.Add(user);
                                    });
                                    // Skips the call when no eligible staff exist.
                                    if (zendeskUsers.Count > 0)
                                    {
                                        _zendesk.AddOrUpdateUsers(zendeskOrganisationId, zendeskUsers);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _table.JobExceptions.Add($"RunZendeskUpdate.Users", o.Slug, ex.Message);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An organisation-level failure leaves ZendeskUpdate set and moves on
                            // to the next organisation.
                            _table.JobExceptions.Add($"RunZendeskUpdate.Organisation", o.Slug, ex.Message);
                        }
                    });
            }
            else
            {
                _table.JobExceptions.Add($"RunZendeskUpdate.Organisation", "", "Unable to connect to Zendesk API");
            }
        }

        public void RunIntercomUpdate(string intercomAccessToken)
        {
            // A blank token logs an error and returns before the proxy is touched.
            if (string.IsNullOrWhiteSpace(intercomAccessToken))
            {
                TraceLogger.LogError("OrganisationsService:RunIntercomUpdate quitting. Intercom access token not specified.");
                return;
            }

            // The token is set on the shared proxy once, before any company or user call.
            _intercomProxy.AccessToken = intercomAccessToken;
            foreach (var o in _db.Organisations.GetPendingIntercomSync())
            {
                try
                {
                    var users = new List<Data.Intercom.Entities.User>();
                    // Same eligibility as the Zendesk job: active staff with a non-blank email.
                    var staff = _db.Staff.All(o.Id).Where(s => s.IsActive && !string.IsNullOrWhiteSpace(s.Email)).ToList();

                    var invoiceCounts = _db.Invoices.GetInvoiceCountsByStatus(o.Id);
                    var company = new Data.Intercom.Entities.Company
                    {
                        CompanyId = o.Slug,
                        Name = o.Name,
                        CompanyStatus = o.Subscription.CompanyStatus,
                        Industry = o.Industry.Name,
                        Country = o.Address.Country,
                        Website = o.Website,
                        CompanySizeBracket = o.OrganisationSize ?? string.Empty,
                        CreatedDate = o.CreatedDate,
                        Product = o.Subscription.Product,
                        ProjectsAdded = (int)_db.Projects.GetActiveExternal(o.Id) + (int)_db.Projects.GetActiveInternal(o.Id),
                        ContactsAdded = (int)_db.Contacts.GetActiveTotal(o.Id),
                        InvoicesAdded = invoiceCounts.DraftInvoiceCount + invoiceCounts.UnpaidInvoiceCount,
                        TransactionsAdded = _db.Transactions.GetCountByOrganisationId(o.Id)
                    };

                    // The id returned by Intercom links each user to this company.
                    string companyId = _intercomProxy.AddOrUpdateOrganisation(company);

                    staff.ForEach(s =>
                    {
                        // The first invoice and project dates are looked up per staff member and
                        // formatted with the "g" pattern, or left as an empty string when none
                        // exist.
                        DateTime? firstInvoiceCreateDate = _db.Invoices.GetFirstInvoiceCreateDateTime(s.OrganisationId, s.UserName);
                        DateTime? firstProjectCreateDate = _db.ProjectContacts.GetFirstProjectCreateDateTime(s.OrganisationId, s.UserName);
                        users.Add(new Data.Intercom.Entities.User
                        {
                            OrganizationId = companyId,
                            Name = s.Name,
                            Phone = s.PhoneDisplay,
                            Email = s.Email,
                            Time_zone = s.TimezoneId,
                            UserLevel = s.SecurityLevelDisplay,
                            OrganisationOwner = s.Organisation.Subscription.OwnerEmail == s.Email ? true : false,
                            FirstInvoiceCreateDateTime = firstInvoiceCreateDate.HasValue ? $"{ firstInvoiceCreateDate:g}" : string.Empty,
                            FirstProjectCreateDateTime = firstProjectCreateDate.HasValue ? $"{firstProjectCreateDate:g}" : string.Empty
                        });
                    });

                    if (users.Count() > 0)
                    {
                        _intercomProxy.AddOrUpdateUsers(users);
                    }
                    // Runs only after both pushes succeed; an exception earlier leaves
                    // IntercomUpdate set, so the organisation is picked up again. The timestamp is
                    // local server time.
                    _db.Organisations.UpdateById(
                        o.Id,
                        updateOrganisation =>
                        {
                            updateOrganisation.IntercomUpdate = false;
                            updateOrganisation.IntercomStatUpdatedTime = DateTime.Now;
                        });
                    // Save any changes.
                    _db.SaveChanges();

                }
                catch (Exception e)
                {
                    // The exception is logged and the loop continues with the next organisation.
                    TraceLogger.LogException(e);
                }
            }
        }

        /// <summary>
        /// Tests the ranges in ascending order and returns the first matching label; any count that
        /// matches none of the ranges, including counts above 200, returns "200 plus".
        /// </summary>
        private string GetCompanySizeBracket(int staffCount)
        {
            if(staffCount.IsBetween(0,1))
            {
                return "1";
            }
            if (staffCount.IsBetween(2, 5))
            {
                return "2 to 5";
            }
            if (staffCount.IsBetween(6, 10))
            {
                return "6 to 10";
            }
            if (staffCount.IsBetween(11, 25))
            {
                return "11 to 25";
            }
            if (staffCount.IsBetween(26, 50))
            {
                return "26 to 50";
            }
            if (staffCount.IsBetween(51, 100))
            {
                return "51 to 100";
            }
            if (staffCount.IsBetween(101, 200))
            {
                return "101 to 200";
            }
            return "200 plus";
        }

        public IList<Organisation> All()
        {
            return _db.Organisations.All();
        }
        public IQueryable<Organisation> AllQueryable()
        {
            return _db.Organisations.AllQueryable();
        }

        /// <summary>
        /// Sorted by organisation name for display; the next method does the same for the unit of
        /// work's current user.
        /// </summary>
        public List<OrganisationUser> GetActiveOrganizationsForUser(string userName)
        {
            return _db.Organisations.GetUserActiveOrganisations(userName).OrderBy(o => o.OrganisationName).ToList();
        }

        public List<OrganisationUser> GetActiveOrganizations()
        {
            return _db.Organisations.GetUserActiveOrganisations(_db.CurrentUser.UserName).OrderBy(o => o.OrganisationName).ToList();
        }

        public IList<ContactStaffView> GetOrganisationAdmins(long organisationId)
        {
            return _db.Organisations.GetAdmins(organisationId);
        }

        public DashboardSummary GetSummary(long organisationId)
        {
            return new DashboardSummary
            {
                TotalActiveProjects = _db.Projects.GetActiveTotal(organisationId),
                TotalContacts = _db.Contacts.GetActiveTotal(organisationId)
            };
        }

        public void UpdateSecurity(OrganisationSecurity security)
        {
            _db.Organisations.UpdateSecurity(security);
            _db.SaveChanges();
        }

        /// <summary>
        /// Records the organisation the user last opened, at most once per organisation change or
        /// per day in the user's local time, using a per-user cache entry.
        /// </summary>
        public void SetCurrentUserLastAccessedOrganisation(UserLastAccess userLastAccess)
        {
            var date = CurrentUser.UserNow.Date;

            // Check whether current user is in cache.            
            var key = $"user_service_last_accessed_{this.CurrentUser.UserName}";

            // The seed entry has an empty slug and today's date, so the first call with any real
            // slug writes through.
            var currentUserLastAccess = Infrastructure.ApplicationDataCache.GetOrAdd(key, () => new UserLastAccess
            {
                UserName = this.CurrentUser.UserName,
                OrganisationSlug = "",
                LastAccessDate = date
            });

            // For example, opening "alpha" twice on one day writes once. Opening "beta" afterwards
            // writes again, and so does opening "alpha" on the next day.
            if (currentUserLastAccess.OrganisationSlug != userLastAccess.OrganisationSlug || currentUserLastAccess.LastAccessDate != date)
            {
                currentUserLastAccess.OrganisationSlug = userLastAccess.OrganisationSlug;
                currentUserLastAccess.LastAccessDate = date;
                // The identity store is updated before the cache, then the updated entry is stored
                // back under the same key.
                this._identityService.UpdateLastAccessInfo(this.CurrentUser.UserName, userLastAccess.OrganisationSlug, date);
                Infrastructure.ApplicationDataCache.Set(key, currentUserLastAccess);
            }
        }

        public void UpdateOrganisationAccount(OrganisationAccount account)
        {
            // Update organisation.
            _db.Subscriptions.UpdateById(account.SubscriptionId, s =>
            {
                // Expiry and product type are set along with the payment preference.
                s.SaveForFuturePayment = account.SaveForFuturePayment;
                s.Expiry = account.Expiry;
                s.ProductTypeId = account.ProductId;

                // Reset CreditCardExpires info if SaveForFuturePayment is false.
                if (!account.SaveForFuturePayment)
                {
                    s.CreditCardExpires = null;
                    s.CreditCardExpiryEmailSent = false;
                }
            });

            // Saved before the cache reset, so a reload of the user's organisations sees the new
            // values.
            _db.SaveChanges();

            // Clear the user active organisation cache as user details might be changed.
            _db.Organisations.ResetUserActiveOrganisationsCache(CurrentUser.UserName);
        }

        public void UpdatePaymentGatewayDetails(OrganisationAccount account)
        {
            // Update organisation.
            _db.Subscriptions.UpdateById(account.SubscriptionId, s =>
            {
                // Only the payment preference and the gateway ids change here. Expiry and product
                // are left as stored.
                s.SaveForFuturePayment = account.SaveForFuturePayment;
                s.EWayGatewayId = account.EWayGatewayId;
                s.StripeGatewayId = account.StripeGatewayId;

                // Reset CreditCardExpires info if SaveForFuturePayment is false.
                if (!s.SaveForFuturePayment)
                {
                    s.CreditCardExpires = null;
                    s.CreditCardExpiryEmailSent = false;
                }
            });

            _db.SaveChanges();
        }

        public Numbering GetNumberRule(long organisationId, long id)
        {
            return _db.Numberings.GetById(organisationId, id);
        }

        public IList<ListItem> GetNumberRuleItems(long organisationId, string type)
        {
            return _db.Numberings.GetItems(organisationId, type);
        }

        public IList<Numbering> GetNumberRules(long organisationId, string type)
        {
            return _db.Numberings.GetNumberRules(organisationId, type);
        }

        public IPagingList<Numbering> GetPagedNumberRules(long organisationId, string type, FilterCriteria criteria)
        {
            return _db.Numberings.GetPaged(organisationId, type, criteria);
        }

        /// <summary>
        /// Checks run in order: last active rule, then whether the numbering is in use, and only
        /// then the delete.
        /// </summary>
        public void DeleteNumberRule(long organisationId, long id, string type)
        {
            // Is this the last one.
            if (_db.Numberings.IsLastActive(organisationId, id, type))
            {
                // Attempt to delete the last record of a particular type.
                throw new Exception(string.Format(Strings.DeleteNotAllowedThereMustBeOneRecord, Strings.ProjectNumberString));
            }

            // Is the numbering used?
            if ((type.Equals("Project") && _db.Projects.IsProjectNumberUsed(organisationId, id)) ||
                ((type.Equals("Invoice") || type.Equals("Credit")) && _db.Invoices.IsNumberUsed(organisationId, id, type)))
            {
                // A numbering that is in use is set inactive rather than deleted, and the
                // exception tells the caller so.
                _db.Numberings.SetAsNotActive(organisationId, id);
                throw new Exception(string.Format(Strings.XYZCannotBeDeletedSetAsNotActive, type + " " + Strings.Numbering));
            }

            // Else just delete it.
            _db.Numberings.DeleteNumberRule(organisationId, id);



            _db.SaveChanges();
        }

        /// <summary>
        /// Validates the rule first, then checks uniqueness; 0 is passed as the id because a new
        /// rule has no id of its own to exclude.
        /// </summary>
        public Numbering CreateNumberRule(long organisationId, Numbering numbering)
        {
            ValidateNumbering(numbering);

            // Check if prefix already exists,            
            // If yes then throw an exception.
            string complementaryType = GetComplementaryType(numbering.NumberingType);

            if (!_db.Numberings.IsUnique(organisationId, 0, numbering.Prefix, numbering.NumberingType, complementaryType))
            {
                throw new Exception(Strings.NumberingAlreadyExists);
            }

            var _numbering = _db.Numberings.CreateNumberRule(organisationId, numbering);

            _db.SaveChanges();

            return _numbering;
        }

        public Numbering UpdateNumberRule(Numbering numbering)
        {

            ValidateNumbering(numbering);

            // if it is not default and not active
            if (!numbering.IsDefault || !numbering.IsActive)
            {
                // update the status, Is this the last one.
                if (_db.Numberings.IsLastActive(numbering.OrganisationId, numbering.Id, numbering.NumberingType))
                {
                    // Attempt to delete the last record of a particular type.
                    throw new Exception(Strings.UpdateNotAllowedThereMustBeOneDefault);
                }
            }

            // If status is inactive, then check whether the particular office is using that prefix..
            if (!numbering.IsActive)
            {
                // Collects the offices whose type-specific numbering id points at this rule.
                var offices = _db.Offices.GetOffices(numbering.OrganisationId);
                int count = 0;
                var errormsg = numbering.NumberingType + " prefix '" + numbering.Prefix + "' is being used by";
                var officeName = string.Empty;
                foreach (var office in offices)
                {
                    if ((office.ProjectNumberingId == numbering.Id && numbering.NumberingType == "Project") ||
                        (office.InvoiceNumberingId == numbering.Id && numbering.NumberingType == "Invoice") ||
                        (office.CreditNumberingId == numbering.Id && numbering.NumberingType == "Credit"))
                    {
                        officeName = officeName + " '" + office.Name + "',";
                        count++;
                    }
                }

                if (count > 0)
                {
                    // For example, prefix "P" used by offices "Head" and "Branch" gives "Project
                    // prefix 'P' is being used by 'Head', 'Branch' office" once the trailing comma
                    // is trimmed.
                    errormsg = errormsg + officeName.TrimEnd(',') + " office";
                    //if it is calling from office edit o display specific error message
                    if (new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().Name == "Edit")
                    {
                        errormsg = errormsg + ". Please edit the office " + numbering.NumberingType.ToLower() +
                                   " numbers.";
                    }
                    throw new Exception(errormsg);
                }
            }

            // Check if prefix already exists,            
            // If yes then throw an exception.
            string complementaryType = GetComplementaryType(numbering.NumberingType);
            // The rule's own id is passed, so the rule does not clash with itself.
            if (!_db.Numberings.IsUnique(numbering.OrganisationId, numbering.Id, numbering.Prefix, numbering.NumberingType, complementaryType))
            {
                throw new Exception(Strings.NumberingAlreadyExists);
            }

            var _numbering = _db.Numberings.UpdateNumberRule(numbering);

            _db.SaveChanges();

            return _numbering;
        }

        /// <summary>
        /// Prefix is required, StartFrom must be at least 1, and StartFrom's digit count must not
        /// exceed the format length.
        /// </summary>
        private void ValidateNumbering(Numbering numbering)
        {

            if (string.IsNullOrEmpty(numbering.Prefix))
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Name));
            }

            if (string.IsNullOrEmpty(numbering.Prefix))
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Name));
            }

            if (numbering.StartFrom < 1)
            {
                throw new Exception(string.Format(Strings.XYZMinimumIs, Strings.StartFrom, 0));
            }

            // For example, StartFrom 1000 has 4 digits, so a Format of "000" (3 characters) throws
            // and "00000" passes.
            if (numbering.StartFrom.ToString().Length > numbering.Format.Length)
            {
                throw new Exception(string.Format(Strings.XYZMustBeLongerThanABC, Strings.NumberFormat, Strings.StartFrom));
            }
        }

        private string GetComplementaryType(string type)
        {
            string complementaryType = "";
            if (type == "Invoice" || type == "Credit")
            {
                // "Invoice" maps to "Credit" and "Credit" to "Invoice"; the assignments to type
                // change only the local parameter.
                complementaryType = type == "Invoice" ? type = "Credit" : type = "Invoice";
            }

            return complementaryType;
        }

        /// <summary>
        /// Changes the entity returned by GetBySlug and saves it; an unknown slug throws a
        /// NullReferenceException, and any other outcome returns true.
        /// </summary>
        public bool UpdateOnBoardingStatus(string slug, string status)
        {
            GetBySlug(slug).OnBoardingStatus = status;
            _db.SaveChanges();
            return true;
        }

        public void UpdateVAT(long id, string VAT, bool chargeVAT)
        {
            _db.Organisations.UpdateById(id, orgToUpdate =>
            {
                // The VAT number is stored in the ABN field.
                orgToUpdate.ABN = VAT;
                orgToUpdate.ChargeVAT = chargeVAT;
            });
        }

        /// <summary>
        /// Lets a reader host claim an office for syncing. Another host inside the window is
        /// refused, and an expired or empty claim passes to the caller.
        /// </summary>
        public void VerifyReader(long organisationID, long officeID, string readerHostName) {
            var office =_db.Offices.GetOffice(organisationID,officeID);
            if (office.LastReportedSync != null )
            {
                // For example, a claim by "srv-a" 10 minutes ago (about 0.17 hours) makes a call
                // from "srv-b" throw; a call from "srv-a" passes.
                if ((DateTime.UtcNow - office.LastReportedSync.Value).TotalHours < FileSyncReadersConflictTimeHrs && office.LastReportedSyncServer != readerHostName )
                {
                    throw new Exception("Cannot sync as another server is connected "+ office.LastReportedSyncServer + " new reader " + readerHostName );
                }
            }

            // The claim is renewed only once it is older than the window, so the same host calling
            // within 30 minutes does not move the timestamp. At exactly 0.5 hours the call neither
            // throws nor renews.
            if (office.LastReportedSync == null || (DateTime.UtcNow - office.LastReportedSync.Value).TotalHours > FileSyncReadersConflictTimeHrs)
            {
                office.LastReportedSync = DateTime.UtcNow;
                office.LastReportedSyncServer = readerHostName;
                _db.SaveChanges();
            }
          
        }

        /// <summary>
        /// The status string is stored as given and saved at once; the next method does the same
        /// for the unearned income status.
        /// </summary>
        public void UpdateRescourcingRecalculationStatus(long organisationId, string status)
        {
            _db.Organisations.UpdateById(organisationId, orgToUpdate => orgToUpdate.ResourceRecalcStatus = status);
            _db.SaveChanges();
        }

        public void UpdateUnearnedIncomeOpeningBalanceStatus(long organisationId, string status)
        {            
            _db.Organisations.UpdateById(organisationId, orgToUpdate => orgToUpdate.UnearnedIncomeOpeningBalanceStatus = status);
            _db.SaveChanges();
        }

        public IList<Organisation> GetUserActiveOrganisationsByAddonType(string userName, string addonName)
        {
            return _db.Organisations.GetUserActiveOrganisationsByAddonType(userName, addonName);
        }
    }
}
