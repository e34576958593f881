/*
 * Reads and changes Organisation rows through the shared practice context, and builds the per-user
 * organisation lists used to decide which organisations a user name can open. Entity edits mostly
 * go through UpdateById, which loads the tracked entity, runs a callback and then clamps
 * AgedWipTo1. The only SaveChanges calls here are the unit-of-work ones in the statistics
 * recalculation, so other entity edits wait for the caller to save, while the raw SQL methods
 * write at once. Per-user lists come from hand-written SQL over a new SqlConnection and are kept
 * in ApplicationDataCache under user-keyed entries; configuration entries are cleared by prefix
 * after settings or logo changes. Developer access is a ten-minute cache entry that later lets the
 * developer account act as the user who granted it.
 */
using Bralario.Data.Abstract;
using Bralario.Data.Helpers;
using Bralario.Identity.Concrete;
using Bralario.Identity.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Configuration = Bralario.Models.Configuration;
using Address = Bralario.Models.Address;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Derives from EfRepository over ContactRelation, yet its own methods work on Organisations,
    /// Contacts and Subscriptions through the base Context property, the _db field and raw SQL.
    /// </summary>
    public class OrganisationRepository :
        EfRepository<IPracticeDbContext, ContactRelation>, IOrganisationRepository
    {
        /// <summary>
        /// The same IPracticeDbContext instance handed to the base constructor; methods use _db and
        /// the base Context property interchangeably, including for the ForceAllowAllOrganisations
        /// switch.
        /// </summary>
        private IPracticeDbContext _db;
        /// <summary>
        /// Gives access to the sibling repositories (Contacts, Staff, Projects, Invoices,
        /// SecurityLevels, Organisations), to SaveChanges, to API task queueing and to the
        /// SuppressAPITasks and SuppressTimestampUpdate switches used by the recalculation methods.
        /// </summary>
        private DatabaseUnitOfWork _unitOfWork;
        /// <summary>
        /// A separate login context, read only to find SynergyLogins rows whose ClaimEmail matches
        /// a subscription owner when the per-user organisation lists decide IsOwner.
        /// </summary>
        private SynergyDbContext _loginContext;

        public OrganisationRepository(IPracticeDbContext context, DatabaseUnitOfWork unitOfWork, SynergyDbContext loginContext)
            : base(context)
        {
            _db = context;
            _unitOfWork = unitOfWork;
            _loginContext = loginContext;
        }

        /// <summary>
        /// Marks an organisation's statistics stale and queues a rebuild through the API task
        /// queue; UpdateById does the marking, so the change reaches the database only when the
        /// caller saves, and the task is posted after that save.
        /// </summary>
        public void ResetStatistics(long id)
        {
            // While timestamp updates are suppressed, as RecalculateAllFinancialsAndStatistics
            // does around its statistics writes, no rebuild is queued at all.
            if (_db.SuppressTimestampUpdate)
                return;

            // The work sits inside the factory of a one-minute get-or-add entry keyed by
            // organisation id, so a second call that finds the key still cached queues nothing.
            // For example, two calls for id 42 a few seconds apart produce a single rebuild task.
            ApplicationDataCache.InMemoryGetOrAddMinutes("reset_org_statistics_" + id.ToString(), 1
                , () =>
                {
                    UpdateById(id,
                    org =>
                    {
                        var url = "/Api/v2/Organisation/" + org.Slug + "/Statistics/RebuildOrganisation";
                        // Cleared here and set back to the current UTC time by UpdateStatistics,
                        // so a null value means a rebuild is pending.
                        org.StatisticsUpdatedDate = null;

                        // The URL uses the organisation's slug while the payload carries the
                        // numeric id; the task goes to the UpdateStats queue and is only posted
                        // once the unit of work saves.
                        _unitOfWork.PostApiTaskAfterSave(url, new { id }, WellKnownConstants.JobQueueType.UpdateStats);
                    });

                    // The empty string is only the value stored under the throttle key; nothing
                    // reads it.
                    return "";
                });
        }

        /// <summary>
        /// Always issues a query, so the result is whatever the context's Organisations set lets
        /// through; returns null when no row has that id.
        /// </summary>
        public Organisation GetById(long id)
        {
            return Context.Organisations.Where(x => x.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// DbSet.Find returns an entity already tracked by the context without a database round
        /// trip and queries by key only when none is tracked, which is where the saving over
        /// GetById comes from.
        /// </summary>
        public Organisation GetByIdOptimised(long id)
        {
            return Context.Organisations.Find(id);
        }


        /// <summary>
        /// All three values must match exactly, including officeIds as one stored string; the first
        /// match is returned with no ordering, or null.
        /// </summary>
        public Organisation FindLegacyOffice(long subscriptionId, string officeIds, string slug)
        {
            return Context.Organisations.Where(
                x => x.SubscriptionId == subscriptionId
                && x.LegacyMultiOfficeIds == officeIds
                && x.Slug == slug
                ).FirstOrDefault();
        }

        /// <summary>
        /// Builds a new active organisation with default time zone, update flags and a primary
        /// address, lets the caller fill it in, then checks it and adds it to the context without
        /// saving.
        /// </summary>
        public Organisation Create(Action<Organisation> onCreated)
        {
            TraceLogger.LogTrace("OnBoarding - OrganisationRepository.Create - step 1");
            var organisation = new Organisation
            {
                IsActive = true,
                IndustryId = 0,
                TimeZoneId = "AUS Eastern Standard Time",
                ZendeskUpdate = true,
                IntercomUpdate = true,             
                Address = new Address
                {
                    AddressTypeId = (long)WellKnownConstants.SystemType.AddressTypePrimary
                },
                Version = 12
            };

            // The callback may overwrite any default, including clearing TimeZoneId, which the
            // next check puts back.
            onCreated(organisation);

            // An empty or null time zone from the callback falls back to the same default the
            // initializer used.
            if (String.IsNullOrEmpty(organisation.TimeZoneId))
            {
                organisation.TimeZoneId = "AUS Eastern Standard Time";
            }

            // Checked before Add so an organisation without a subscription never enters the
            // context; the ValidationException reaches the caller with nothing tracked.
            if (organisation.Subscription == null)
            {
                throw new ValidationException("Subscription is required");
            }

            // Only marks the entity for insert; its Id stays unassigned until the unit of work
            // saves.
            _db.Organisations.Add(organisation);

            Bralario.Infrastructure.TraceLogger.LogTrace("OnBoarding - OrganisationRepository.Create - step 2");

            return organisation;
        }

        /// <summary>
        /// Returns null without calling onUpdate when the id is not found; otherwise the callback
        /// edits the tracked entity and the change is saved by the caller's next SaveChanges.
        /// </summary>
        public Organisation UpdateById(long id, Action<Organisation> onUpdate)
        {
            var organisation = GetById(id);
            if (organisation != null)
            {
                onUpdate(organisation);
                // Runs after every callback, so AgedWipTo1 can never be stored below 1: a callback
                // that sets it to 0, to -5 or to null leaves it at 1, while 30 stays 30.
                if (organisation.AgedWipTo1 == null || organisation.AgedWipTo1 < 1)
                {
                    organisation.AgedWipTo1 = 1;
                }
            }
            return organisation;
        }

        /// <summary>
        /// Flags the organisation for the next ZendeskUpdate run; a missing id is ignored and
        /// nothing is saved here.
        /// </summary>
        public void SetZendeskUpdateById(long id)
        {
            var organisation = GetById(id);
            if (organisation != null)
            {
                organisation.ZendeskUpdate = true;
            }
        }

        /// <summary>
        /// Same pattern for the IntercomUpdate flag, which GetPendingIntercomSync reads; a missing
        /// id is ignored.
        /// </summary>
        public void SetIntercomUpdateById(long id)
        {
            var organisation = GetById(id);
            if (organisation != null)
            {
                organisation.IntercomUpdate = true;
            }
        }

        /// <summary>
        /// Accepts only ASCII letters and digits, at least one of them: "acme2" passes, while
        /// "acme-2", "prepared|x" and the empty string fail. A null slug makes Regex.IsMatch throw
        /// ArgumentNullException.
        /// </summary>
        public bool IsSlugValid(string slug)
        {
            var regex = new Regex("^[0-9a-zA-Z]+$");

            return regex.IsMatch(slug);
        }

        /// <summary>
        /// Determines if a slug is available taking into consideration the slug is valid
        /// </summary>
        /// <param name="slug"></param>
        /// <returns></returns>
        public bool IsSlugAvailable(string slug)
        {
            // The organisation filter is lifted so GetBySlug sees slugs owned by every
            // organisation; without it a slug taken by another tenant would look free.
            _db.ForceAllowAllOrganisations(true);
            try
            {
                if (IsSlugValid(slug))
                    return GetBySlug(slug) == null;
                else
                    return false;
            }
            catch
            {
                // A null slug throws inside IsSlugValid and lands here, so the answer is false
                // rather than an exception.
                _db.ForceAllowAllOrganisations(false);
                return false;
            }
            finally
            {
                // The finally block always leaves the filter switched off, whatever it was before
                // the call, unlike GetOnboardingStatus, which restores the earlier value.
                _db.ForceAllowAllOrganisations(false);
            }
        }

        /// <summary>
        /// Exact, case-as-stored match on Slug through Context.Organisations, so it only finds
        /// organisations the context's current filter allows.
        /// </summary>
        public Organisation GetBySlug(string slug)
        {
            return Context.Organisations.Where(o => o.Slug == slug).FirstOrDefault();
        }

        /// <summary>
        /// Finds the newest earlier copy of an organisation within the same subscription,
        /// recognised by a slug that adds a "|" part before or after the given one.
        /// </summary>
        public Organisation GetPreviousMigrationBySlug(string slug)
        {
            var organisation = GetBySlug(slug);
            if (organisation != null)
            {
                // Sibling organisations are loaded into memory first and the slug test runs in
                // LINQ to Objects. For slug "acme", "old|acme" and "acme|2" match, "acme" itself
                // is excluded and "acmeco" does not; the highest CreatedDate wins.
                return Context.Organisations.Where(o => o.SubscriptionId == organisation.SubscriptionId)
                    .ToList()
                    .Where(o =>
                        o.Slug != slug
                        && (o.Slug.EndsWith("|" + slug) || o.Slug.StartsWith(slug + "|"))
                    )
                    .OrderByDescending(o => o.CreatedDate)
                    .FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Same matching as GetPreviousMigrationBySlug but returns every match, newest first, and
        /// an empty list rather than null when the slug is unknown.
        /// </summary>
        public List<Organisation> GetPreviousMigrationsBySlug(string slug)
        {
            var organisation = GetBySlug(slug);
            if (organisation != null)
            {
                return Context.Organisations.Where(o => o.SubscriptionId == organisation.SubscriptionId)
                    .ToList()
                    .Where(o =>
                        o.Slug != slug
                        && (o.Slug.EndsWith("|" + slug) || o.Slug.StartsWith(slug + "|"))
                    )
                    .OrderByDescending(o => o.CreatedDate)
                    .ToList();
            }

            return new List<Organisation>();
        }

        /// <summary>
        /// Returns "ORG-UNKNOWN" with no count or environment when the slug matches nothing;
        /// otherwise copies the organisation's OnBoardingStatus.
        /// </summary>
        public OnBoardingStatus GetOnboardingStatus(string slug)
        {
            var onBoardingStatus = new OnBoardingStatus
            {
                Status = "ORG-UNKNOWN"
            };

            // The tenant filter is lifted so a user can poll the status of an organisation they
            // are not yet scoped to, and put back as it was once the organisation is read.
            var organisationsAccess = Context.GetAllowAllOrganisation();
            Context.ForceAllowAllOrganisations(true);

            var organisation = GetBySlug(slug);
            Context.ForceAllowAllOrganisations(organisationsAccess);

            // Everything after this runs with the caller's original filter setting, since it was
            // restored right after the lookup.
            if (organisation != null)
            {
                onBoardingStatus.Status = organisation.OnBoardingStatus;

                // The count is for the signed-in user, not for the organisation, and comes from
                // the cached all-organisations list, so it includes inactive organisations where
                // the user still has an active staff contact.
                string userName = _db.CurrentUser.UserName;
                onBoardingStatus.OrganisationCount = GetUserAllOrganisations(userName).Count();

                // Read straight from the SynergyEnvironment app setting on each call; a missing
                // key gives null.
                onBoardingStatus.Environment = ConfigurationManager.AppSettings["SynergyEnvironment"];
            }

            return onBoardingStatus;
        }

        /// <summary>
        /// Exact name match; several organisations can share a name, so a list is returned, empty
        /// when none match.
        /// </summary>
        public List<Organisation> GetByName(string name)
        {
            return Context.Organisations.Where(o => o.Name == name).ToList();
        }

        /// <summary>
        /// Builds the settings view for one organisation and caches it per id; clearCache removes
        /// these entries after any configuration or logo change.
        /// </summary>
        public Configuration GetConfigurationById(long id)
        {
            // Defaults filled in below are written to the tracked Organisation, so they also reach
            // the database if the unit of work saves later in the same request.
            return ApplicationDataCache.InMemoryGetOrAddShort(configurationCacheKey(id), () =>
            {
                var organisation = GetById(id);

                //we need to update the organisation if the Aged Debtor settings were never set 
                if (organisation.AgedDebtorColorGreaterThan == null)
                {
                    // AgedDebtorColorGreaterThan being null is taken to mean none of the aged
                    // debtor and aged WIP settings were ever set, so all of them are reset
                    // together: buckets end at 30, 45, 60 and 90 days, with the last colour for
                    // anything older.
                    organisation.AgedDebtorColor1 = "#0062a2";
                    organisation.AgedDebtorColor2 = "#33CC66";
                    organisation.AgedDebtorColor3 = "#FFEB3B";
                    organisation.AgedDebtorColor4 = "#FF9933";
                    organisation.AgedDebtorColorGreaterThan = "#EA6149";
                    organisation.AgedDebtorTo1 = 30;
                    organisation.AgedDebtorTo2 = 45;
                    organisation.AgedDebtorTo3 = 60;
                    organisation.AgedDebtorTo4 = 90;
                    organisation.AgedDebtorDueDate = true;

                    organisation.AgedWipColorTo1 = "#0062a2";
                    organisation.AgedWipColorTo2 = "#33CC66";
                    organisation.AgedWipColorTo3 = "#FFEB3B";
                    organisation.AgedWipColorTo4 = "#FF9933";
                    organisation.AgedWipColorGreaterThan = "#EA6149";
                    organisation.AgedWipTo1 = 30;
                    organisation.AgedWipTo2 = 45;
                    organisation.AgedWipTo3 = 60;
                    organisation.AgedWipTo4 = 90;
                }

                // A null CardIdPadding resets card numbering to start at 1, padded with "0" to
                // four characters and no prefix; these values feed the preview below.
                if (organisation.CardIdPadding == null)
                {
                    organisation.CardIdPadding = "0";
                    organisation.CardIdPaddingLength = 4;
                    organisation.CardIdPrefix = "";
                    organisation.CardIdStart = 1;
                }

                // Staff ids default to prefix "S-", start 1, six characters of "0" padding; the
                // formatting is done by GetUniqueStaffId, which receives these values.
                if (organisation.StaffIdPadding == null)
                {
                    organisation.StaffIdPadding = "0";
                    organisation.StaffIdPaddingLength = 6;
                    organisation.StaffIdPrefix = "S-";
                    organisation.StaffIdStart = 1;
                }

                // The two previews are worked out before the organisation's properties are copied
                // onto the configuration, using the defaults just applied when the stored values
                // were missing.
                var configuration = new Configuration
                {
                    Id = id,
                    PreviewNextAvailableCardId = _unitOfWork.Contacts.GetUniqueCardId(id, organisation.CardIdPrefix, organisation.CardIdStart, organisation.CardIdPadding, organisation.CardIdPaddingLength),
                    PreviewNextAvailableStaffId = _unitOfWork.Contacts.GetUniqueStaffId(id, organisation.StaffIdPrefix, organisation.StaffIdStart, organisation.StaffIdPadding, organisation.StaffIdPaddingLength)
                };

                if (organisation != null)
                {
                    organisation.CopyPropertiesTo(configuration);
                }

                // UserNow comes from the current user in the unit of work, not from the
                // organisation, so a cached configuration keeps the value from when it was built.
                configuration.UserNow = _unitOfWork.CurrentUser.UserNow;

                return configuration;
            });
        }

        /// <summary>
        /// Sets the date through UpdateById and returns the argument unchanged, even when no
        /// organisation has that id.
        /// </summary>
        public DateTime UpdateEEVTransactionDate(long organisationId, DateTime date)
        {
            UpdateById(organisationId, o => { o.EEVTransactionDate = date; });
            return date;
        }

        /// <summary>
        /// Copies edited settings back onto the organisation, then drops cached configuration and
        /// this organisation's timesheet summary so readers rebuild them.
        /// </summary>
        public Configuration UpdateConfiguration(Configuration configuration)
        {
            UpdateById(configuration.Id, o =>
            {
                //Record the name change in the Terms & Conditions
                if (configuration.Name != o.Name)
                {
                    // A rename adds an approved acceptance record stamped with the current UTC
                    // time and the current user's email; an unchanged name adds nothing.
                    o.OrganisationTermsAcceptances.Add(
                        new OrganisationTermsAcceptance()
                        {
                            IsApproved = true,
                            ApprovedDate = DateTime.UtcNow,
                            OwnerEmail = _unitOfWork.CurrentUser.UserEmail
                        });
                }

                // These fields are never written from the configuration: the id, the logo fields,
                // which have their own methods, and EEVTransactionDate, which is set by
                // UpdateEEVTransactionDate.
                string[] exceptFields = { "Id", "HasLogo", "OrganisationLogo", "ReportLogo", "EEVTransactionDate" };
                // A false EnableEarnedValueLiability is also skipped, so this method can switch
                // the setting on but never off: true copied over false gives true, false over true
                // leaves true.
                if (!configuration.EnableEarnedValueLiability) exceptFields = exceptFields.Append("EnableEarnedValueLiability").ToArray();

                configuration.CopyPropertiesToExcept(o, exceptFields);
            });

            // clearCache drops every organisation's configuration entry, not only this one's, plus
            // the configuration_ranges entries.
            clearCache();
            ApplicationDataCache.Clear(string.Format("timesheet_summary_{0}", configuration.Id));
            return configuration;
        }

        /// <summary>
        /// Same cache clearing as UpdateConfiguration, because the lock date is part of the cached
        /// configuration and of timesheet summaries; the passed date is returned even when the id
        /// is unknown.
        /// </summary>
        public DateTime UpdateLockDate(long id, DateTime date)
        {
            UpdateById(id, o => { o.TransactionLockDate = date; });
            clearCache();
            ApplicationDataCache.Clear(string.Format("timesheet_summary_{0}", id));
            return date;
        }

        /// <summary>
        /// Lists live developer access grants as slug to granting user name, by scanning cache keys
        /// with the developer access prefix.
        /// </summary>
        public Dictionary<string, string> DeveloperAccess()
        {
            var data = new Dictionary<string, string>();

            ApplicationDataCache.StartsWith("org_user_developeraccess_").ForEach(k =>
            {
                // A key can expire between the scan and this read; the empty default then makes
                // the entry drop out instead of failing.
                var value = ApplicationDataCache.GetOrDefault<string>(k, () => "");
                if (!String.IsNullOrEmpty(value))
                {
                    // Stripping the prefix leaves the slug, so "org_user_developeraccess_acme"
                    // becomes key "acme".
                    data.Add(k.Replace("org_user_developeraccess_", ""), value);
                }
            });

            return data;
        }

        /// <summary>
        /// True while a grant stored by SetDeveloperAccess is still cached for the slug; entries
        /// expire after ten minutes.
        /// </summary>
        public bool GetDeveloperAccess(string slug)
        {
            //does the cache exist?
            var value = ApplicationDataCache.GetOrDefault<string>($"org_user_developeraccess_{slug}", () => "");
            return !String.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Stores the current user's name as the value, which GetOrganisationUserBySlugAndUserName
        /// later uses as the identity the "developer" user name takes on for this slug.
        /// </summary>
        public void SetDeveloperAccess(string slug)
        {
            //cache in-memory because affects all servers or can use redis...
            var cacheKey = $"org_user_developeraccess_{slug}";
            var userName = _db.CurrentUser.UserName;

            // The value expires after ten minutes, so access lapses without a revoke; calling
            // again restarts the period and records the latest granting user.
            ApplicationDataCache.SetMinutes<string>(cacheKey, userName, 10);
        }

        /// <summary>
        /// Removes the grant at once instead of waiting for the ten-minute expiry.
        /// </summary>
        public void RevokeDeveloperAccess(string slug)
        {
            //cache in-memory because affects all servers or can use redis...
            var cacheKey = $"org_user_developeraccess_{slug}";
            var userName = _db.CurrentUser.UserName;

            ApplicationDataCache.Clear(cacheKey);
        }

        /// <summary>
        /// Resolves a user name's membership of one organisation: two special user names first,
        /// then the cached active-organisations list, then a per-slug lookup against the context.
        /// </summary>
        public OrganisationUser GetOrganisationUserBySlugAndUserName(string slug, string userName)
        {
            // The "appdeveloper" user name gets a membership assembled in memory with the
            // organisation's admin security level and the owner's email; if the slug or the admin
            // level is missing, the normal lookups below run instead.
            if (userName == "appdeveloper")
            {
                //do not cache this value because too complex and we'll essentially waste memory with this dumb user
                var org = GetBySlug(slug);
                if (org != null)
                {
                    //it will use the administrators details from the orgainsation... 
                    var adminSecurity = _unitOfWork.SecurityLevels.GetAdminSecurityLevel(org.Id);
                    // Storage figures are fixed at 0 used, 0 purchased and 1 free GB and ContactId
                    // is 0, so this membership is not tied to any contact row.
                    if (adminSecurity != null)
                        return new OrganisationUser
                        {
                            Phones = new Phones(),
                            Address = new AddressDTO(),
                            OwnerEmail = org.Subscription.OwnerEmail,
                            OrganisationEmail = org.Subscription.OwnerEmail,
                            OrganisationName = org.Name,
                            Slug = slug,
                            Email = "developer@vendor.example",
                            Username = "appdeveloper",
                            AccessLevel = adminSecurity.Name,
                            BaseAccessLevel = adminSecurity.BaseAccessLevel,
                            CultureId = org.CultureId,
                            Country = org.Address != null ? org.Address.Country : "",
                            ContactId = 0,
                            Expiry = org.Subscription.ExpiryIncludingGracePeriod,
                            ExpiryExcludingGracePeriod = org.Subscription.Expiry,
                            FullName = "App Developer",
                            LanguageId = org.LanguageId,
                            ProductTypeId = org.Subscription.ProductTypeId,
                            SubscriptionId = org.SubscriptionId,
                            SubscriptionName = org.Subscription.Name,
                            Id = org.Id,
                            //quota totals - but do not give the app developer any quota when making changes...
                            PurchasedStorageGB = 0,
                            FreeStorageGB = 1,
                            StorageUsedBytes = 0,
                            OwnerRequiresTAndCAcceptance = false
                        };
                }
            }

            // The "developer" user name is swapped for the user who granted developer access to
            // this slug; with no live grant it keeps its own name and normally finds nothing.
            if (userName == "developer")
            {
                //do not cache this value because too complex and we'll essentially waste memory with this dumb user
                var impersonateUser = ApplicationDataCache.GetOrDefault($"org_user_developeraccess_{slug}", () => "");
                if (!string.IsNullOrEmpty(impersonateUser)) userName = impersonateUser;
            }

            // The cached active list is tried first; it only holds organisations that are active,
            // where the contact is active staff with BaseAccessLevel above 0.
            var organisationUser = GetUserActiveOrganisations(userName).Where(o => o.Slug == slug).FirstOrDefault();

            if (organisationUser != null)
            {
                return organisationUser;
            }

            // Reached when the active list has no such slug, for example an inactive organisation
            // or a contact whose level is 0; the result is cached per slug and user name.
            return ApplicationDataCache.GetOrAddShort($"org_user_service_list_{slug}_{userName}", () =>
            {

                var timeToRun = new MeasureDuration("OrganisationRepository.GetOrganisationUserBySlugAndUserName");
                var model = new OrganisationUser();
                // Queries _db.Organisations directly, so it sees whatever the context filter
                // allows, and returns null when the slug does not exist.
                var organisation = _db.Organisations.Where(o => o.Slug == slug).FirstOrDefault();
                if (organisation == null)
                {
                    return null;
                }
                // Finds the staff contact by user name; for "appdeveloper" this reaches only when
                // the owner contact is wanted, so it is replaced by the contact holding the
                // subscription owner's email.
                var contact = _unitOfWork.Staff.ByUserName(organisation.Id, userName);
                if (userName == "appdeveloper")
                    contact = _unitOfWork.Contacts.GetByEmail(organisation.Id, organisation.Subscription.OwnerEmail);

                // Missing or inactive contacts give null, which the caller must treat as no
                // access.
                if (contact == null || !contact.IsActive)
                {
                    timeToRun.Stop();
                    return null; //user doesn't exist or we remove access because the account is no longer active
                }

                timeToRun.Stop();

                // Built from the contact's own Organisation navigation rather than the
                // organisation loaded above; for a contact found by that organisation's id these
                // should be the same record.
                organisationUser = convertToOrganisationUser(userName, contact.Organisation, contact);

                return organisationUser;
            });
        }

        /// <summary>
        /// Looks up the slug of an active organisation and delegates to the slug-based method; the
        /// outer result is cached per id and user name on top of the caches inside that method.
        /// </summary>
        public OrganisationUser GetOrganisationUserByIdAndUserName(long organisationId, string userName)
        {
            return ApplicationDataCache.GetOrAddShort($"org_user_service_list_id_{organisationId}_{userName}", () =>
            {
                // Only active organisations pass, so an inactive organisation id gives null here
                // even though the slug-based method can resolve inactive ones.
                var organisation = _db.Organisations.Where(o => o.Id == organisationId && o.IsActive == true).FirstOrDefault();
                if (organisation == null) return null;

                return GetOrganisationUserBySlugAndUserName(organisation.Slug, userName);
            });
        }

        private static string GetUserActiveOrganisationsCacheKey(string userName)
        {
            return $"user_service_active_organisations_{userName}";
        }

        private static string GetUserAllOrganisationsCacheKey(string userName)
        {
            return $"user_service_all_organisations_{userName}";
        }

        /// <summary>
        /// Only the active-organisations entry is cleared; the all-organisations entry for the same
        /// user name stays until it expires.
        /// </summary>
        public void ResetUserActiveOrganisationsCache(string userName)
        {
            ApplicationDataCache.Clear(OrganisationRepository.GetUserActiveOrganisationsCacheKey(userName));
        }

        /// <summary>
        /// Returns one membership per organisation where the user name has an active staff contact,
        /// whether or not the organisation is active; the result is cached per user name.
        /// </summary>
        public IList<OrganisationUser> GetUserAllOrganisations(string userName)
        {
            return ApplicationDataCache.GetOrAdd(GetUserAllOrganisationsCacheKey(userName), () =>
            {

                var organisationUsers = new List<OrganisationUser>();

                // Expiry is moved out by the grace-period days only for product types 300, 400 and
                // 500 with a non-empty StripeGatewayId and SaveForFuturePayment set; with 7 grace
                // days, an expiry on day 0 becomes day 7, otherwise it stays day 0. Rows come
                // ordered by subscription name, organisation name and access level, highest first.
                string sql = @"
                select
	                s.Id as [SubscriptionId],
	                s.Name as [SubscriptionName],
                    s.OwnerEmail as [OwnerEmail],
	                o.Id as [Id],
	                o.Name as [OrganisationName],
	                o.Email as [OrganisationEmail],
	                i.Name as [Industry],
	                s.ProductTypeId,
	                l.BaseAccessLevel,
	                l.Name as [AccessLevel],
	                o.Slug,
	                o.CultureId,
	                o.LanguageId,
	                o.Website,
                    case when s.ProductTypeId in (300, 400, 500) and s.StripeGatewayId is not null and s.StripeGatewayId <> '' and s.SaveForFuturePayment = 1
                         then dateadd(day, @p1, s.Expiry)
                         else s.Expiry
                    end as [ExpiryIncludingGracePeriod],      
                    s.Expiry,
	                s.OwnerEmail,
	                c.Id as [ContactId],
	                c.UserName,
	                c.Email as [Email],
	                c.Name as [FullName],
	                o.HasLogo,
	                o.OrganisationLogo as [Logo],
	                a.Id as [Address.AddressId],
	                a.Address1 as [Address1],
	                a.Address2 as [Address2],
	                a.[State] as [State],
	                a.Town as [Town],
	                a.ZipCode as [ZipCode],
	                a.Country as [Country],
	                o.Phone as [Phone],
	                o.Phone2 as [Phone2],
	                o.Phone3 as [Phone3],
	                o.Mobile as [Mobile],
	                o.SkypeName as [SkypeName],
	                o.Twitter as [Twitter],
	                o.LinkedIn as [LinkedIn],
	                s.SaveForFuturePayment as [SaveForFuturePayment],
                    s.StorageUsedBytes as [StorageUsedBytes], 
                    s.FreeStorageGB as [FreeStorageGB], 
                    s.PurchasedStorageGB as [PurchasedStorageGB],
                    s.OwnerRequiresTAndCAcceptance as [OwnerRequiresTAndCAcceptance],
                    CASE WHEN DirectReports.NumReports > 0 THEN 1 ELSE 0 END AS HasDirectReports
                from
	                Subscriptions s
	                INNER JOIN Organisations o ON s.Id = o.SubscriptionId
	                INNER JOIN Contacts c on c.OrganisationId = o.Id
	                INNER JOIN SecurityLevels l on c.SecurityLevelId = l.Id
	                LEFT OUTER JOIN Industries i on o.IndustryId = i.Id
	                LEFT OUTER JOIN Addresses a on o.AddressId = a.Id
                    LEFT OUTER JOIN (
                        SELECT ReportsToId AS ContactId, COUNT(Id) AS NumReports 
                        FROM Contacts 
                        WHERE IsStaff = 1 AND IsActive = 1 
                        GROUP BY ReportsToId) AS DirectReports ON (DirectReports.ContactId = c.Id)
                WHERE
	                c.UserName = @p0 
	                AND c.IsStaff = 1
	                AND c.IsActive = 1
                ORDER BY
                    s.Name,
                    o.Name,
                    l.BaseAccessLevel desc
            ";

                List<OrganisationUser> users = new List<OrganisationUser>();
                using (SqlCommand cmd = new SqlCommand(sql))
                {
                    cmd.CommandType = CommandType.Text;
                    using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                    {
                        cmd.Connection = conn;
                        // Both values go in as SQL parameters: @p0 filters on c.UserName and @p1
                        // is the grace-period day count used in the DATEADD.
                        cmd.Parameters.Add(new SqlParameter("@p0", userName));
                        cmd.Parameters.Add(new SqlParameter("@p1", WellKnownConfig.GetGracePeriodDays));
                        try
                        {
                            DataSet ds = new DataSet();
                            SqlDataAdapter da = new SqlDataAdapter(cmd);
                            da.Fill(ds, "DATA");

                            // With no rows the list stays empty and an empty list is cached for
                            // this user name.
                            if (ds.Tables.Count > 0)
                            {
                                foreach (DataRow row in ds.Tables[0].Rows)
                                {
                                    OrganisationUser item = new OrganisationUser
                                    {
                                        Address = new AddressDTO(),
                                        Phones = new Phones()
                                    };

                                    item.SubscriptionId = row.LongValue("SubscriptionId");
                                    item.SubscriptionName = row.StringValue("SubscriptionName");
                                    item.OwnerEmail = row.StringValue("OwnerEmail");
                                    item.Id = row.LongValue("Id");
                                    item.OrganisationName = row.StringValue("OrganisationName");
                                    item.OrganisationEmail = row.StringValue("OrganisationEmail");
                                    item.Industry = row.StringValue("Industry");
                                    item.ProductTypeId = row.LongValue("ProductTypeId");
                                    item.BaseAccessLevel = row.LongValue("BaseAccessLevel");
                                    item.AccessLevel = row.StringValue("AccessLevel");
                                    item.Slug = row.StringValue("Slug");
                                    item.CultureId = row.StringValue("CultureId");
                                    item.LanguageId = row.StringValue("LanguageId");
                                    // A null expiry is replaced with the current UTC time, so such
                                    // a subscription reads as just expired rather than failing.
                                    item.Expiry = row.DateValue("ExpiryIncludingGracePeriod") ?? DateTime.UtcNow;
                                    item.ExpiryExcludingGracePeriod = row.DateValue("Expiry") ?? DateTime.UtcNow;
                                    item.Country = row.StringValue("Country");

                                    item.ContactId = row.LongValue("ContactId");
                                    item.Username = row.StringValue("Username");
                                    item.FullName = row.StringValue("FullName");
                                    item.HasLogo = row.BooleanValue("HasLogo");
                                    item.Logo = row.StringValue("Logo");
                                    item.Email = row.StringValue("Email");
                                    item.Website = row.StringValue("Website");
                                    item.SaveForFuturePayment = row.BooleanValue("SaveForFuturePayment");
                                    item.StorageUsedBytes = row.LongValue("StorageUsedBytes");
                                    item.PurchasedStorageGB = row.LongValue("PurchasedStorageGB");
                                    item.FreeStorageGB = row.LongValue("FreeStorageGB");
                                    item.OwnerRequiresTAndCAcceptance = row.BooleanValue("OwnerRequiresTAndCAcceptance");

                                    //load a complex object... will be mapped to address in the model, but temporary load as AddressDTO
                                    item.Address = new AddressDTO
                                    {
                                        Id = row.LongValue("AddressId"),
                                        Address1 = row.StringValue("Address1"),
                                        Address2 = row.StringValue("Address2"),
                                        Country = row.StringValue("Country"),
                                        State = row.StringValue("State"),
                                        Town = row.StringValue("Town"),
                                        ZipCode = row.StringValue("ZipCode")
                                    };

                                    //load a complex object... will be mapped to phones in the model, but temporary load as PhonesDTO
                                    item.Phones = new Phones
                                    {
                                        Phone = row.StringValue("Phone"),
                                        LinkedIn = row.StringValue("LinkedIn"),
                                        Mobile = row.StringValue("Mobile"),
                                        Phone2 = row.StringValue("Phone2"),
                                        Phone3 = row.StringValue("Phone3"),
                                        SkypeName = row.StringValue("SkypeName"),
                                        Twitter = row.StringValue("Twitter"),
                                    };

                                    item.HasDirectReports = row.LongValue("HasDirectReports") > 0;

                                    if (!String.IsNullOrEmpty(item.OwnerEmail) && !String.IsNullOrEmpty(item.Email))
                                    {
                                        // Ownership is first decided by a case-insensitive email
                                        // match; when either email is empty IsOwner is left unset.
                                        // Otherwise the user's logins are queried, and a
                                        // ClaimEmail equal, case-sensitively, to the owner email
                                        // also counts as owner; this query runs once for every row
                                        // that is not already an owner.
                                        item.IsOwner = item.OwnerEmail.ToLower() == item.Email.ToLower();
                                        if (!item.IsOwner)
                                        {
                                            /*
                                            if OwnerEmail but is a Connect user
                                            */

                                            if (_loginContext.SynergyLogins.Where(log => log.UserName == userName).ToList().Any(login => !String.IsNullOrEmpty(login.ClaimEmail) && login.ClaimEmail == item.OwnerEmail))
                                            {
                                                item.IsOwner = true;
                                            }
                                        }
                                    }

                                    users.Add(item);
                                }

                            }
                        }
                        catch (Exception e)
                        {
                            // Any failure from connecting, filling or mapping is wrapped with a
                            // message and the original exception, so nothing is cached for this
                            // call.
                            throw new Exception("Failed to load the user's organisations: " + e.Message, e);
                        }
                    }
                }

                // Keeps the first row per organisation id; rows for one organisation arrive with
                // the highest access level first, so that row wins. If the highest level is 0 the
                // organisation is dropped. Example: levels 3 and 1 keep the level-3 row; a lone
                // level-0 row drops the organisation.
                users.ForEach(c =>
                {
                    if (organisationUsers.Where(o => o.Id == c.Id).FirstOrDefault() == null)
                    {
                        if (c.BaseAccessLevel > 0) organisationUsers.Add(c);
                    }
                });

                return organisationUsers;
            });
        }

        /// <summary>
        /// Same as GetUserAllOrganisations but limited to active organisations, with extra fields
        /// for time zone, migration state, reporting lines and allowed security options, and a
        /// grace-period message.
        /// </summary>
        public IList<OrganisationUser> GetUserActiveOrganisations(string userName)
        {
            return ApplicationDataCache.GetOrAdd(GetUserActiveOrganisationsCacheKey(userName), () =>
            {

                var organisationUsers = new List<OrganisationUser>();

                var runTime = new MeasureDuration("OrganisationRepository.GetUserActiveOrganisations");

                // Differs from the all-organisations query by the o.IsActive filter and by reading
                // the contact's own time zone, the legacy and migration flags,
                // AllowedSecurityOptions and whether the contact reports to someone other than
                // themselves.
                string sql = @"
                select
	                s.Id as [SubscriptionId],
	                s.Name as [SubscriptionName],
                    s.OwnerEmail as [OwnerEmail],
	                o.Id as [Id],
	                o.Name as [OrganisationName],
	                o.Email as [OrganisationEmail],
	                i.Name as [Industry],
	                s.ProductTypeId,
	                l.BaseAccessLevel,
	                l.Name as [AccessLevel],
	                o.Slug,
	                o.CultureId,
	                o.LanguageId,
                    c.TimezoneId as [CurrentUserTimeZoneId],
	                o.Website,
                    case when s.ProductTypeId in (300, 400, 500) and s.StripeGatewayId is not null and s.StripeGatewayId <> '' and s.SaveForFuturePayment = 1
                         then dateadd(day, @p1, s.Expiry)
                         else s.Expiry
                    end as [ExpiryIncludingGracePeriod],  
                    s.Expiry,
	                s.OwnerEmail,
	                c.Id as [ContactId],
	                c.UserName,
	                c.Email as [Email],
	                c.Name as [FullName],
	                o.HasLogo,
	                o.OrganisationLogo as [Logo],
	                a.Id as [Address.AddressId],
	                a.Address1 as [Address1],
	                a.Address2 as [Address2],
	                a.[State] as [State],
	                a.Town as [Town],
	                a.ZipCode as [ZipCode],
	                a.Country as [Country],
	                o.Phone as [Phone],
	                o.Phone2 as [Phone2],
	                o.Phone3 as [Phone3],
	                o.Mobile as [Mobile],
	                o.SkypeName as [SkypeName],
	                o.Twitter as [Twitter],
	                o.LinkedIn as [LinkedIn],
	                s.SaveForFuturePayment as [SaveForFuturePayment],
                    s.StorageUsedBytes as [StorageUsedBytes], 
                    s.FreeStorageGB as [FreeStorageGB], 
                    s.PurchasedStorageGB as [PurchasedStorageGB],
					s.LegacyId as [LegacyId],
                    s.OwnerRequiresTAndCAcceptance as [OwnerRequiresTAndCAcceptance],
                    s.IsMigrating,
					s.IsMigrated,
					o.AddressId as [AddressId],
                    o.AllowedSecurityOptions,
                    CASE WHEN DirectReports.NumReports > 0 THEN 1 ELSE 0 END AS HasDirectReports,
                    CASE WHEN c.ReportsToId IS NOT NULL and c.ReportsToId != c.Id THEN 1 ELSE 0 END AS IsReportToOthers
                from
	                Subscriptions s
	                INNER JOIN Organisations o ON s.Id = o.SubscriptionId
	                INNER JOIN Contacts c on c.OrganisationId = o.Id
	                INNER JOIN SecurityLevels l on c.SecurityLevelId = l.Id
	                LEFT OUTER JOIN Industries i on o.IndustryId = i.Id
	                LEFT OUTER JOIN Addresses a on o.AddressId = a.Id
                    LEFT OUTER JOIN (
                        SELECT ReportsToId AS ContactId, COUNT(Id) AS NumReports 
                        FROM Contacts 
                        WHERE IsStaff = 1 AND IsActive = 1 
                        GROUP BY ReportsToId) AS DirectReports ON (DirectReports.ContactId = c.Id)
                WHERE
	                c.UserName = @p0 
	                AND c.IsStaff = 1
	                AND c.IsActive = 1
                    AND o.IsActive = 1
                ORDER BY
                    s.Name,
                    o.Name,
                    l.BaseAccessLevel desc
            ";

                List<OrganisationUser> users = new List<OrganisationUser>();
                using (SqlCommand cmd = new SqlCommand(sql))
                {
                    cmd.CommandType = CommandType.Text;
                    using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                    {
                        cmd.Connection = conn;
                        cmd.Parameters.Add(new SqlParameter("@p0", userName));
                        cmd.Parameters.Add(new SqlParameter("@p1", WellKnownConfig.GetGracePeriodDays));
                        try
                        {
                            DataSet ds = new DataSet();
                            SqlDataAdapter da = new SqlDataAdapter(cmd);
                            da.Fill(ds, "DATA");

                            if (ds.Tables.Count > 0)
                            {
                                runTime.Progress("data loaded");

                                foreach (DataRow row in ds.Tables[0].Rows)
                                {
                                    OrganisationUser item = new OrganisationUser
                                    {
                                        Address = new AddressDTO(),
                                        Phones = new Phones()
                                    };

                                    item.SubscriptionId = row.LongValue("SubscriptionId");
                                    item.SubscriptionName = row.StringValue("SubscriptionName");
                                    item.OwnerEmail = row.StringValue("OwnerEmail");
                                    item.Id = row.LongValue("Id");
                                    item.OrganisationName = row.StringValue("OrganisationName");
                                    item.OrganisationEmail = row.StringValue("OrganisationEmail");
                                    item.Industry = row.StringValue("Industry");
                                    item.ProductTypeId = row.LongValue("ProductTypeId");
                                    item.BaseAccessLevel = row.LongValue("BaseAccessLevel");
                                    item.AccessLevel = row.StringValue("AccessLevel");
                                    item.Slug = row.StringValue("Slug");
                                    item.CultureId = row.StringValue("CultureId");
                                    item.LanguageId = row.StringValue("LanguageId");
                                    // The contact's own time zone, not the organisation's; empty
                                    // values are defaulted after the owner check below.
                                    item.CurrentUserTimeZoneId = row.StringValue("CurrentUserTimeZoneId");
                                    item.Expiry = row.DateValue("ExpiryIncludingGracePeriod") ?? DateTime.UtcNow;
                                    item.ExpiryExcludingGracePeriod = row.DateValue("Expiry") ?? DateTime.UtcNow;
                                    item.Country = row.StringValue("Country");

                                    item.ContactId = row.LongValue("ContactId");
                                    item.Username = row.StringValue("Username");
                                    item.FullName = row.StringValue("FullName");
                                    item.HasLogo = row.BooleanValue("HasLogo");
                                    item.Logo = row.StringValue("Logo");
                                    item.Email = row.StringValue("Email");
                                    item.Website = row.StringValue("Website");
                                    item.SaveForFuturePayment = row.BooleanValue("SaveForFuturePayment");
                                    item.StorageUsedBytes = row.LongValue("StorageUsedBytes");
                                    item.PurchasedStorageGB = row.LongValue("PurchasedStorageGB");
                                    item.FreeStorageGB = row.LongValue("FreeStorageGB");

                                    item.LegacyId = row.LongValue("LegacyId");
                                    item.IsMigrating = row.BooleanValue("IsMigrating");
                                    item.IsMigrated = row.BooleanValue("IsMigrated");

                                    item.OwnerRequiresTAndCAcceptance = row.BooleanValue("OwnerRequiresTAndCAcceptance");

                                    item.HasDirectReports = row.LongValue("HasDirectReports") > 0;
                                    item.IsReportToOthers = row.LongValue("IsReportToOthers") > 0;

                                    // The stored integer is cast straight to the AllowedSecurity
                                    // flags enum, so any value, including combinations, is kept as
                                    // is.
                                    item.allowedSecurityOptions = (WellKnownConstants.AllowedSecurity)row.LongValue("AllowedSecurityOptions");

                                    //load a complex object... will be mapped to address in the model, but temporary load as AddressDTO
                                    item.Address = new AddressDTO
                                    {
                                        Id = row.LongValue("AddressId"),
                                        Address1 = row.StringValue("Address1"),
                                        Address2 = row.StringValue("Address2"),
                                        Country = row.StringValue("Country"),
                                        State = row.StringValue("State"),
                                        Town = row.StringValue("Town"),
                                        ZipCode = row.StringValue("ZipCode")
                                    };

                                    //load a complex object... will be mapped to phones in the model, but temporary load as PhonesDTO
                                    item.Phones = new Phones
                                    {
                                        Phone = row.StringValue("Phone"),
                                        LinkedIn = row.StringValue("LinkedIn"),
                                        Mobile = row.StringValue("Mobile"),
                                        Phone2 = row.StringValue("Phone2"),
                                        Phone3 = row.StringValue("Phone3"),
                                        SkypeName = row.StringValue("SkypeName"),
                                        Twitter = row.StringValue("Twitter"),
                                    };

                                    if (!String.IsNullOrEmpty(item.OwnerEmail) && !String.IsNullOrEmpty(item.Email))
                                    {
                                        item.IsOwner = item.OwnerEmail.ToLower() == item.Email.ToLower();
                                        if (!item.IsOwner)
                                        {
                                            /*
                                            if OwnerEmail but is a Connect user
                                            */

                                            if (_loginContext.SynergyLogins.Where(log => log.UserName == userName).ToList().Any(login => !String.IsNullOrEmpty(login.ClaimEmail) && login.ClaimEmail == item.OwnerEmail))
                                            {
                                                item.IsOwner = true;
                                            }
                                        }
                                    }

                                    // Falls back to the same default zone used when organisations
                                    // are created, so the grace-period message always has a zone
                                    // to format in.
                                    if (string.IsNullOrEmpty(item.CurrentUserTimeZoneId))
                                    {
                                        item.CurrentUserTimeZoneId = "AUS Eastern Standard Time";
                                    }

                                    if (item.InGracePeriod)
                                    {
                                        // TimeSpan.Days truncates, so with 14 grace days and an
                                        // expiry 3 days 20 hours ago, days is 3 and dayRemaining
                                        // is 11. InGracePeriod is a property of the model and
                                        // decides whether this runs at all.
                                        var days = (DateTime.UtcNow - item.ExpiryExcludingGracePeriod).Days;
                                        var dayRemaining = WellKnownConfig.GetGracePeriodDays - days;
                                        item.GracePeriodExpiryMessage = WellKnownConfig.GracePeriodExpiryMessage(item.CurrentUserTimeZoneId, item.ExpiryExcludingGracePeriod, dayRemaining);
                                    }

                                    users.Add(item);
                                }

                            }
                        }
                        catch (Exception e)
                        {
                            // Same wrapping as the all-organisations query; a failure leaves
                            // nothing cached for this user name.
                            throw new Exception("Failed to load the user's active organisations: " + e.Message, e);
                        }
                    }
                }

                // Same first-row-per-organisation rule as GetUserAllOrganisations: the highest
                // access level wins, and organisations whose best level is 0 are left out.
                users.ForEach(c =>
                {
                    if (organisationUsers.Where(o => o.Id == c.Id).FirstOrDefault() == null)
                    {
                        if (c.BaseAccessLevel > 0) organisationUsers.Add(c);
                    }
                });

                runTime.Stop();

                return organisationUsers;
            });
        }

        /// <summary>
        /// Builds the name-ordered query with Subscription eagerly included; it only runs when the
        /// caller enumerates it.
        /// </summary>
        public IQueryable<Organisation> AllQueryable()
        {
            var queryable = _db.Organisations.OrderBy(o => o.Name).Include(o => o.Subscription);

            try
            {
                return queryable;
            }
            catch (Exception e)
            {
                string sql = ((DbQuery<Organisation>)queryable).Sql;
                TraceLogger.LogException(e);
                TraceLogger.LogTrace($"Got exception in Organistions.AllQueryable. SQL:{sql}");
                throw e;
            }
        }

        public IList<Organisation> All()
        {
            var queryable = _db.Organisations.OrderBy(o => o.Name).Include(o => o.Subscription);

            // The SQL text is captured before the query runs so it can be written to the trace log
            // if loading fails.
            string sql = ((DbQuery<Organisation>)queryable).Sql;

            try
            {
                return queryable.ToList();
            }
            catch (Exception e)
            {
                TraceLogger.LogException(e);
                TraceLogger.LogTrace($"Got Exception in  organistion.All. SQL:{sql}");
                throw e;
            }
        }

        /// <summary>
        /// Marks the organisation as having a logo at the given path; the cache is cleared even
        /// when the id is unknown, and the entity change is saved by the caller.
        /// </summary>
        public void UpdateLogo(long organisationId, string logoPath)
        {
            var organisation = Context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault();
            if (organisation != null)
            {
                organisation.HasLogo = true;
                organisation.OrganisationLogo = logoPath;
            }
            // Configuration entries copy logo fields from the organisation, so they are dropped
            // here to avoid serving the old logo.
            clearCache();
        }

        /// <summary>
        /// Sets only the report logo path and leaves HasLogo as it is; cached configuration is
        /// cleared as for the main logo.
        /// </summary>
        public void UpdateReportLogo(long organisationId, string logoPath)
        {
            var organisation = Context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault();
            if (organisation != null)
            {
                organisation.ReportLogo = logoPath;
            }
            clearCache();
        }

        /// <summary>
        /// Expects an existing organisation id: when none matches, reading LogoUrl from the null
        /// result throws NullReferenceException; the same holds for the two readers below.
        /// </summary>
        public string GetLogoUrl(long organisationId)
        {
            return Context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault().LogoUrl;
        }

        public string GetReportLogoUrl(long organisationId)
        {
            return Context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault().ReportLogo;
        }

        public int GetEVMProgressReportingDays(long organisationId)
        {
            return Context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault().EVMProgressReportingDays;
        }

        /// <summary>
        /// IsActive flags of organisation and subscription are filtered in SQL;
        /// Subscription.Expired is checked in memory after ToList, on every active row loaded.
        /// </summary>
        public IList<Organisation> GetNonExpiredOrganisations()
        {
            return
                Context.Organisations.Where(org => org.IsActive).Where(org => org.Subscription.IsActive)
                               .ToList()
                               .Where(org => !org.Subscription.Expired).ToList();
        }

        /// <summary>
        /// Clears both the flag and the path so LogoUrl readers see no logo; cached configuration
        /// is dropped even if the id is unknown.
        /// </summary>
        public void RemoveLogo(long organisationId)
        {
            var organisation = Context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault();
            if (organisation != null)
            {
                organisation.HasLogo = false;
                organisation.OrganisationLogo = null;
            }
            clearCache();
        }

        /// <summary>
        /// Builds a membership from tracked entities when the SQL lists have no row; it requires
        /// the organisation's Subscription, the subscription's OwnerEmail and the contact's Email
        /// to be present, since those are read without null checks.
        /// </summary>
        private OrganisationUser convertToOrganisationUser(string userName, Organisation organisation, Contact contact)
        {
            var model = new OrganisationUser
            {
                SubscriptionId = organisation.Subscription.Id,
                SubscriptionName = organisation.Subscription.Name,
                Id = organisation.Id,
                OrganisationName = organisation.Name,
                OrganisationEmail = organisation.Email,
                Industry = organisation.Industry != null ? organisation.Industry.Name : "",
                ProductTypeId = organisation.Subscription.ProductTypeId,
                BaseAccessLevel = contact.SecurityLevel == null ? 0 : contact.SecurityLevel.BaseAccessLevel,
                AccessLevel = contact.SecurityLevel == null ? Strings.None : contact.SecurityLevel.Name,
                Slug = organisation.Slug,
                CultureId = organisation.CultureId,
                LanguageId = organisation.LanguageId,
                CurrentUserTimeZoneId = String.IsNullOrEmpty(contact.TimezoneId) ? "AUS Eastern Standard Time" : contact.TimezoneId,
                Expiry = organisation.Subscription.ExpiryIncludingGracePeriod,
                ExpiryExcludingGracePeriod = organisation.Subscription.Expiry,
                IsOwner = organisation.Subscription.OwnerEmail.ToLower() == contact.Email.ToLower(),
                Country = organisation.Address != null ? organisation.Address.Country : "",
                ContactId = contact.Id,
                Username = userName,
                FullName = contact.Name,
                HasLogo = organisation.HasLogo,
                Logo = organisation.OrganisationLogo,
                Address = AddressDTO.CopyFrom(organisation.Address),
                Phones = organisation.Phones,
                Email = contact.Email,
                Website = organisation.Website,
                SaveForFuturePayment = organisation.Subscription.SaveForFuturePayment,
                StorageUsedBytes = organisation.Subscription.StorageUsedBytes,
                PurchasedStorageGB = organisation.Subscription.PurchasedStorageGB,
                FreeStorageGB = organisation.Subscription.FreeStorageGB,
                OwnerRequiresTAndCAcceptance = organisation.Subscription.OwnerRequiresTAndCAcceptance,
                HasDirectReports = contact.DirectReports.Count > 0
            };

            return model;
        }

        /// <summary>
        /// Every key starts with "organisation_configuration", which is why clearCache's prefix
        /// removes the entries of all organisations at once.
        /// </summary>
        private string configurationCacheKey(long organisationId)
        {
            return $"organisation_configuration_{organisationId}";
        }

        private void clearCache()
        {
            ApplicationDataCache.ClearStartsWith("organisation_configuration");
            ApplicationDataCache.ClearStartsWith("configuration_ranges");
        }

        /// <summary>
        /// Counts active contacts whose ContactTypeId is 10, 11 or 12, the same type set GetAdmins
        /// filters on.
        /// </summary>
        public long GetTotalStaff(long organisationId)
        {
            return _db.Contacts.Where(x => x.OrganisationId == organisationId && (x.ContactTypeId == 10 || x.ContactTypeId == 11 || x.ContactTypeId == 12) && x.IsActive == true).Count();
        }

        public SubscriptionSummary GetSubscriptionSummaryByID(long organisationId)
        {
            return new SubscriptionSummary();
        }

        /// <summary>
        /// Only IsPublic is taken from the security model; the change is tracked and saved by the
        /// caller.
        /// </summary>
        public void UpdateSecurity(OrganisationSecurity security)
        {
            UpdateById(security.Id, o => { o.IsPublic = security.Public; });
        }

        /// <summary>
        /// Recalculates every project, then every contact, then the organisation, saving as it
        /// goes; projects numbered "&lt;office&gt;" or "internal" are skipped.
        /// </summary>
        public void RecalculateAllFinancialsAndStatistics(long organisationId)
        {
            //recalculate EVM for all projects with budget tasks 
            _unitOfWork.Projects.All(organisationId)
                .Where(p => p.Number != "<office>" && p.Number != "internal")
                .ToList()
                .ForEachWithActionBeforeAfterAndEverySet(100, () =>
                {
                    // Passed with the set size of 100 as the per-set action, so the unit of work
                    // is reset between batches and does not keep growing while hundreds of
                    // projects are processed.
                    _unitOfWork.Reset();
                }, project =>
                {

                    //find all invoices on this project
                    var invoices = _unitOfWork.Invoices.GetByProjectId(organisationId, project.Id).Where(i => i.InvoiceType == "I").ToList();

                    // Invoice status updates are saved with API tasks suppressed, so updating many
                    // invoices does not queue a task per invoice.
                    _unitOfWork.SuppressAPITasks = true;

                    //update invoice
                    invoices.ForEach(i => { _unitOfWork.Invoices.UpdateInvoiceStatus(i); });

                    _unitOfWork.SaveChanges();

                    // Suppression is lifted before the two queue calls and the save that follows,
                    // so the stage resourcing and forecast recalculations they request are posted.
                    _unitOfWork.SuppressAPITasks = false;

                    _unitOfWork.QueueStageResourcingRecalculationByProjectId(project.OrganisationId, project.Id);
                    _unitOfWork.QueueStageForecastRecalculationByProjectId(project.OrganisationId, project.Id);

                    _unitOfWork.SaveChanges();

                    //calculate financials and stats for all projects
                    _unitOfWork.SuppressAPITasks = true;

                    // Financials and then statistics are saved while API tasks stay suppressed;
                    // the statistics save also suppresses timestamp updates, and both switches are
                    // turned off before the next project.
                    _unitOfWork.Projects.CalculateFinancials(project.OrganisationId, project.Id);

                    _unitOfWork.SaveChanges();

                    _unitOfWork.SuppressTimestampUpdate = true;

                    _unitOfWork.Projects.UpdateStatistics(organisationId, project.Id);

                    _unitOfWork.SaveChanges();

                    _unitOfWork.SuppressTimestampUpdate = false;

                    _unitOfWork.SuppressAPITasks = false;
                });

            // Contacts are handled in sets of 100 the same way; timestamp suppression is set again
            // after each Reset so every contact statistics save runs with it.
            _unitOfWork.Contacts.GetAll(organisationId).ToList().ForEachWithActionBeforeAfterAndEverySet(100, () =>
            {
                _unitOfWork.Reset();
                _unitOfWork.SuppressTimestampUpdate = true;
            }, contact =>
            {
                _unitOfWork.Contacts.UpdateStatistics(organisationId, contact.Id);
                _unitOfWork.SaveChanges();
            });

            _unitOfWork.SuppressTimestampUpdate = false;

            // The organisation's own statistics are saved last, after the project and contact
            // figures they summarise, again without timestamp updates.
            _unitOfWork.SuppressTimestampUpdate = true;
            //recalc organisation statistics and users
            _unitOfWork.Organisations.UpdateStatistics(organisationId);
            _unitOfWork.SaveChanges();

            _unitOfWork.SuppressTimestampUpdate = false;
        }

        /// <summary>
        /// Writes the organisation's summary counters through the unit of work's Organisations
        /// repository, so UpdateById's AgedWipTo1 clamp also applies; nothing is saved here.
        /// </summary>
        public void UpdateStatistics(long organisationId)
        {
            _unitOfWork.Organisations.UpdateById(organisationId, organisation =>
            {
                // The totals come back as wider numbers and are cast to int for the organisation's
                // columns.
                organisation.ActiveBillableProjects = (int)_unitOfWork.Projects.GetActiveExternal(organisationId);
                organisation.ActiveNonBillableProjects = (int)_unitOfWork.Projects.GetActiveInternal(organisationId);
                organisation.ActiveContacts = (int)_unitOfWork.Contacts.GetActiveTotal(organisationId);
                organisation.ActiveStaff = (int)_unitOfWork.Staff.GetActiveTotal(organisationId);

                var invoiceCountsByStatus = _unitOfWork.Invoices.GetInvoiceCountsByStatus(organisationId);
                organisation.DraftInvoices = invoiceCountsByStatus.DraftInvoiceCount;
                organisation.UnpaidInvoices = invoiceCountsByStatus.UnpaidInvoiceCount;

                //update oldest due dates for statistics charts
                var dates = _unitOfWork.Invoices.GetOwingInvoiceDates(organisationId);

                // With no owing invoices both dates are cleared, since Min over an empty list
                // would throw.
                if (dates.Count == 0)
                {
                    organisation.MaxUnpaidInvoiceDate = null;
                    organisation.MaxUnpaidInvoiceDueDate = null;
                }
                else
                {
                    // Both values are minimums, taken separately, so the earliest invoice date and
                    // the earliest due date can come from different invoices: dates {day 10, due
                    // 40} and {day 20, due 25} give day 10 and due 25.
                    organisation.MaxUnpaidInvoiceDate = dates.Min(x => x.Date);
                    organisation.MaxUnpaidInvoiceDueDate = dates.Min(x => x.DueDate);
                }

                // Set only when the statistics are rebuilt; ResetStatistics clears it to mark the
                // figures stale.
                organisation.StatisticsUpdatedDate = DateTime.UtcNow;
            });

        }

        /// <summary>
        /// Lists active contacts of ContactTypeId 10, 11 or 12 whose security level is an admin
        /// level, projected in SQL; IsOwner is always false in this list and Id is cast to int.
        /// </summary>
        public IList<ContactStaffView> GetAdmins(long organisationId)
        {
            return Context.Contacts.Where(c => c.OrganisationId == organisationId && (c.ContactTypeId == 10 || c.ContactTypeId == 11 || c.ContactTypeId == 12) && c.IsActive == true && c.SecurityLevel.IsAdmin == true)
                .Select(c => new ContactStaffView
                {
                    Id = (int)c.Id,
                    IsOwner = false,
                    Name = c.Name,
                    UserName = c.UserName,
                    FirstName = c.FirstName,
                    LastName = c.LastName,
                    Email = c.Email,
                    IsAdmin = c.SecurityLevel.IsAdmin
                })
                .ToList();
        }

        public void UpdateExportStatus(long organisationId, string status)
        {
            UpdateById(organisationId, o =>
            {
                o.ExportStatus = status;
            });
        }

        /// <summary>
        /// "NotExported" is returned both for an unknown organisation and for one whose
        /// ExportStatus was never set.
        /// </summary>
        public string GetExportStatus(long organisationId)
        {
            var defaultStatus = "NotExported";
            var organisation = GetById(organisationId);
            if (organisation != null)
            {
                return organisation.ExportStatus ?? defaultStatus;
            }
            return defaultStatus;
        }

        /// <summary>
        /// Returns organisations outside the given subscription updated in the window after
        /// updateFromDate up to and including updateToDate; a row updated exactly at updateFromDate
        /// is left out.
        /// </summary>
        public IList<Organisation> GetOrganisationsByUpdateDate(long subscriptionid, DateTime updateFromDate, DateTime updateToDate)
        {
            return _db.Organisations.Where(org => org.SubscriptionId != subscriptionid && (org.UpdatedDate > updateFromDate && org.UpdatedDate <= updateToDate)).Include(o => o.Subscription).OrderBy(o => o.Name).ToList();
        }

        /// <summary>
        /// Sets the recalculation request flag for the given organisations, or for every active
        /// organisation with an active, unexpired subscription when the list is empty.
        /// </summary>
        public void RequestProjectFinancialsRecalculation(List<long> organisationIds)
        {

            StringBuilder sql = new StringBuilder();
            sql.AppendLine("UPDATE Organisations");
            sql.AppendLine("SET RequestProjectFinancialsRecalculation = 1");
            // Ids are long values written with ToString, so the list holds only numbers. For ids 5
            // and 9 the statement ends "WHERE Organisations.Id IN ( 5 , 9 )", one item per line.
            if (organisationIds.Count > 0)
            {
                sql.AppendLine("WHERE Organisations.Id IN (");
                for (int i = 0; i < organisationIds.Count; i++)
                {
                    sql.AppendLine(organisationIds[i].ToString());
                    if (i != organisationIds.Count - 1)
                    {
                        sql.AppendLine(",");
                    }
                }
                sql.AppendLine(")");
            }
            else
            {
                // The empty-list branch turns the statement into UPDATE ... FROM with a join, so
                // the subscription's active flag and expiry can limit which rows are flagged.
                sql.AppendLine("FROM Organisations");
                sql.AppendLine("INNER JOIN Subscriptions ON(Organisations.SubscriptionId = Subscriptions.Id)");
                sql.AppendLine("WHERE Organisations.IsActive = 1");
                sql.AppendLine("AND Subscriptions.IsActive = 1");
                sql.AppendLine("AND Subscriptions.Expiry > GETUTCDATE()");
            }
            // Runs immediately against the database rather than through tracked entities, so
            // organisations already loaded in the context keep their old flag value.
            Context.Database.ExecuteSqlCommand(sql.ToString());
        }

        /// <summary>
        /// Takes at most 20 flagged organisations per call, in slug order, so repeated calls work
        /// through a large backlog in batches.
        /// </summary>
        public IList<Organisation> GetOrganisationsForProjectFinancialRecalculation()
        {
            return _db.Organisations.Where(org => org.RequestProjectFinancialsRecalculation == true)
                .OrderBy(org => org.Slug).Take(20).ToList();
        }

        /// <summary>
        /// Hands a prepared sample organisation to a new user in one SQL batch and returns the
        /// organisation's id under its new slug, or 0 when no organisation ends up with that slug.
        /// </summary>
        public long UsePreparedSampleOrganisation(string slug, string newSlug, string userName, string firstName, string lastName, string email, DateTime expiry)
        {
            object[] parameters = {
                new SqlParameter("@p1", slug),
                new SqlParameter("@p2", userName),
                new SqlParameter("@p3", $"{firstName} {lastName}".Trim()),
                new SqlParameter("@p4", firstName),
                new SqlParameter("@p5", lastName),
                new SqlParameter("@p6", email),
                new SqlParameter("@p7", expiry),
                new SqlParameter("@p8", newSlug)
            };

            // The batch renames the sample's placeholder staff contact, identified by the fixed
            // email in the script, to the new user, moves subscription ownership and expiry to the
            // new email and date, and renames the slug last, because the first two statements
            // still find the organisation by the old slug @p1.
            var sql = " \r\n\r\n" +
                "                UPDATE \r\n" +
                "                    Contacts\r\n" +
                "                SET \r\n" +
                "                    UserName = @p2, \r\n" +
                "                    Name = @p3,\r\n" +
                "                    FirstName = @p4,\r\n" +
                "                    LastName = @p5,\r\n" +
                "                    Email = @p6\r\n" +
                "                Where \r\n" +
                "                    OrganisationId IN (Select Id from Organisations WHERE slug = @p1)\r\n" +
                "                    AND IsStaff = 1\r\n" +
                "                    AND Email = 'developer@vendor.example'\r\n" +
                "\r\n" +
                "                UPDATE\r\n" +
                "                    Subscriptions\r\n" +
                "                SET \r\n" +
                "                    OwnerEmail = @p6, ManagerEmail = @p6, Subscriptions.Expiry = @p7\r\n" +
                "                WHERE\r\n" +
                "                    id IN (Select SubscriptionId from Organisations WHERE slug = @p1)\r\n" +
                "\r\n" +
                "                UPDATE\r\n\t" +
                "                Organisations\r\n" +
                "                SET\r\n\t" +
                "                Slug = @p8\r\n" +
                "                WHERE\r\n" +
                "                    Slug = @p1\r\n" +
                "\r\n" +
                "                SELECT id FROM Organisations WHERE Slug = @p8\r\n" +
                "                ";

            // A prefix clear, so any cached active list whose user name starts with this one is
            // also dropped; it runs before the SQL executes.
            ApplicationDataCache.ClearStartsWith(GetUserActiveOrganisationsCacheKey(userName));

            // The trailing SELECT produces the value read here; FirstOrDefault on long gives 0
            // when no row matches.
            return Context.Database.SqlQuery<long>(sql, parameters).FirstOrDefault();
        }

        /// <summary>
        /// Returns one fixed combination with an empty slug rather than querying the database.
        /// </summary>
        public List<PreparedSample> FindPopularSampleCombinations()
        {
            var runTime = new MeasureDuration("OrganisationRepository.FindPopularSampleCombinations");

            return new List<PreparedSample>
            {
                new PreparedSample
                {
                    Country = WellKnownData.DefaultCountry.Name,
                    CultureId = "en-AU",
                    ProductTypeId = 500,
                    Slug = "",
                    TimeZoneId = "AUS Eastern Standard Time"
                }
            };
        }

        public List<PreparedSample> FindPreparedSampleOrganisations()
        {
            var runTime = new MeasureDuration("OrganisationRepository.FindPreparedSampleOrganisations");

            // Only finished organisations whose slug starts with "prepared|" and that have a time
            // zone, culture, address country and product type 300, 400 or 500 are returned;
            // DISTINCT covers every selected column, so each organisation gives one row.
            var sql = @"
                select DISTINCT
                    Organisations.Slug
                    , Organisations.TimeZoneId
                    , Organisations.CultureId 
                    , Addresses.Country
                    , Subscriptions.ProductTypeId
                    , Organisations.CreatedDate
                from 
                    Organisations 
                    inner join Addresses on Organisations.AddressId = addresses.Id
                    inner join Subscriptions on Organisations.SubscriptionId = Subscriptions.Id
                WHERE
                    IsNUll(Organisations.TimeZoneId, '') <> ''
                    AND IsNUll(Organisations.CultureId, '') <> ''
                    AND IsNUll(Addresses.Country, '') <> ''
                    AND Subscriptions.ProductTypeId IN (300, 400, 500)
                    and Organisations.Slug like 'prepared|%'
                    AND Organisations.OnBoardingStatus = 'FINISHED' 
            ";

            var parameters = new List<object>();

            //find three main combos for Confirmed, Contractor and Professional
            var preparedSamples = QueryHelpers.QuerySqlIntoList<PreparedSample>(sql, parameters, (item, row) =>
            {
                item.Slug = row.StringValue("Slug");
                item.TimeZoneId = row.StringValue("TimeZoneId");
                item.CultureId = row.StringValue("CultureId");
                item.Country = row.StringValue("Country");
                item.ProductTypeId = row.LongValue("ProductTypeId");
                item.CreatedDate = row.DateValue("CreatedDate") ?? DateTime.UtcNow;
            });


            runTime.Stop();
            return preparedSamples;
        }

        /// <summary>
        /// Moves every date of one organisation's transactions, projects, tasks, invoices and
        /// payments by the same number of days, so sample data keeps its relative spacing after
        /// being shifted.
        /// </summary>
        public void AdjustSampleDates(long organisationId, double adjustment)
        {
            object[] parameters = {
                new SqlParameter("@p1", organisationId),
                new SqlParameter("@p2", adjustment)
            };

            var sql =   " \r\n\r\n" +
                        "                UPDATE \r\n" +
                        "                    Transactions\r\n" +
                        "                SET \r\n" +
                        "                    [Date] = DATEADD(d, @p2, [Date]) ,\r\n" +
                        "                    [RateDate] = DATEADD(d, @p2, [RateDate]) ,\r\n" +
                        "                    [CostDate] = DATEADD(d, @p2, [CostDate]) ,\r\n" +
                        "                    [InvoiceDate] = DATEADD(d, @p2, [InvoiceDate]) \r\n" +
                        "                Where \r\n" +
                        "                    OrganisationId = @p1\r\n" +
                        "\r\n" +
                        "                UPDATE \r\n" +
                        "                    Projects\r\n" +
                        "                SET \r\n" +
                        "                    [StartDate] = DATEADD(d, @p2, [StartDate]), \r\n" +
                        "                    [EndDate] = DATEADD(d, @p2, [EndDate])\r\n" +
                        "                Where \r\n" +
                        "                    OrganisationId = @p1\r\n" +
                        "\r\n" +
                        "                UPDATE \r\n" +
                        "                    Tasks\r\n" +
                        "                SET \r\n" +
                        "                    [startdate] = DATEADD(d, @p2, [startdate]),\r\n" +
                        "                    [enddate] = DATEADD(d, @p2, [enddate]),\r\n" +
                        "                    [duedate] = DATEADD(d, @p2, [duedate])\r\n" +
                        "                Where \r\n" +
                        "                    OrganisationId = @p1\r\n" +
                        "\r\n" +
                        "                UPDATE \r\n" +
                        "                    Invoices\r\n" +
                        "                SET \r\n" +
                        "                    [Date] = DATEADD(d, @p2, [Date]),\r\n" +
                        "                    [From] = DATEADD(d, @p2, [From]),\r\n" +
                        "                    [To] = DATEADD(d, @p2, [To]),\r\n" +
                        "                    [duedate] = DATEADD(d, @p2, [duedate])\r\n" +
                        "                Where \r\n" +
                        "                    OrganisationId = @p1\r\n" +
                        "\r\n" +
                        "                UPDATE \r\n" +
                        "                    InvoicePayments\r\n" +
                        "                SET \r\n" +
                        "                    [Date] = DATEADD(d, @p2, [Date])\r\n" +
                        "                Where \r\n" +
                        "                    OrganisationId = @p1\r\n" +
                        "                ";

                // All five UPDATE statements run as one command, and null dates stay null under
                // DATEADD.
                Context.Database.ExecuteSqlCommand(sql, parameters);
        }

        /// <summary>
        /// Shifts dates stored as integers in a named table and column for one organisation; since
        /// table and column go into the SQL text, both must match the patterns below or the method
        /// silently returns.
        /// </summary>
        public void AdjustIntDates(long organisationId, double adjustment, string table, string column)
        {
            // The table pattern allows dots so schema-qualified names pass; the column pattern
            // does not, and the column is wrapped in brackets when used.
            if (table == null || !Regex.IsMatch(table, @"^[0-9a-zA-Z_\.]+$")) return;
            if (column == null || !Regex.IsMatch(column, "^[0-9a-zA-Z_]+$")) return;

            object[] parameters = { organisationId };

            // Rows holding 19010101 or 99999999 are excluded, so those values are never shifted.
            var dates = QueryHelpers.QuerySqlIntoList<SampleIntDate>($@" 

                SELECT
                    Id, [{column}] as [DateColumn]
                FROM
                    {table}
                Where 
                    OrganisationId = @p0
                    AND [{column}] <> 19010101 AND [{column}]  <> 99999999
                ", parameters.ToList(), (item, row) =>
             {
                 item.Id = row.LongValue("Id");
                 item.DateAsInt = row.IntValue("DateColumn");
             });

            // One UPDATE per row, keyed by organisation and Id, because each row's new value is
            // computed in C#.
            var sqlAdjustment = $@" 
                UPDATE
                    {table}
                SET
                    [{column}] = @p3
                Where 
                    OrganisationId = @p1
                    AND Id = @p2
                ";

            // Each value goes through IntToDate, AddDays(adjustment) and DateToInt before being
            // written back; one command runs per row.
            dates.ForEach(d => {
                object[] parametersAdj = {
                    new SqlParameter("@p1", organisationId),
                    new SqlParameter("@p2", d.Id),
                    new SqlParameter("@p3", d.DateAsInt.IntToDate().AddDays(adjustment).DateToInt())
                };

                Context.Database.ExecuteSqlCommand(sqlAdjustment, parametersAdj);
            });
        }

        /// <summary>
        /// organisationIds.Contains becomes an IN list in SQL; an empty list returns an empty
        /// result.
        /// </summary>
        public IList<Organisation> GetMultipleById(List<long> organisationIds)
        {
            return _db.Organisations.Include(eachOrg => eachOrg.Subscription).Where(eachOrg => organisationIds.Contains(eachOrg.Id)).ToList();
        }

        /// <summary>
        /// Returns active organisations where the user name has a contact and the subscription is
        /// active and within its expiry, with grace days allowed in one case only.
        /// </summary>
        public IList<Organisation> GetActiveOrganisationsForUser(string userName)
        {
            // The grace cut-off is now minus the grace days: with 7 days, a subscription that
            // expired 3 days ago still passes the second test.
            DateTime adjustNowForGracePeriodExpiry = DateTime.UtcNow.AddDays(-1 * WellKnownConfig.GetGracePeriodDays);
            // The join yields one row per matching contact, so an organisation appears once for
            // each contact it has with that user name.
            return _db.Organisations
                .Include(eachOrg => eachOrg.Subscription)
                .Join(_db.Contacts,
                    eachOrg => eachOrg.Id,
                    eachContact => eachContact.OrganisationId,
                    (eachOrg, eachContact) => new { org = eachOrg, contact = eachContact }
                ).Where(eachJoinedResult =>
                    eachJoinedResult.org.IsActive == true &&
                    eachJoinedResult.org.Subscription.IsActive == true &&
                    eachJoinedResult.contact.UserName == userName
                ).Where(eachJoinedResult =>
                    (eachJoinedResult.org.Subscription.ProductTypeId == (long)WellKnownConstants.ProductType.Confirmed ||
                        eachJoinedResult.org.Subscription.ProductTypeId == (long)WellKnownConstants.ProductType.Contractor ||
                        eachJoinedResult.org.Subscription.ProductTypeId == (long)WellKnownConstants.ProductType.Professional ||
                        String.IsNullOrEmpty(eachJoinedResult.org.Subscription.StripeGatewayId) || eachJoinedResult.org.Subscription.SaveForFuturePayment == false) ?
                        eachJoinedResult.org.Subscription.Expiry > DateTime.UtcNow :
                        eachJoinedResult.org.Subscription.Expiry > adjustNowForGracePeriodExpiry
                ).Select(eachJoinedResult =>
                    eachJoinedResult.org
                ).ToList();
        }

        /// <summary>
        /// Selects organisations that need an Intercom statistics push: expired ones still flagged
        /// with a previous push time, and unexpired finished ones that are flagged, never pushed,
        /// or last pushed long enough ago.
        /// </summary>
        public IList<Organisation> GetPendingIntercomSync()
        {
            var now = DateTime.UtcNow;
            // DateDiff counts hour boundaries between the last push and now, so a push 30 hours
            // ago gives 30 and qualifies, while 23 does not; IntercomUpdate being null also
            // qualifies an unexpired organisation.
            return _db.Organisations
                .Where(org => (org.Subscription.Expiry < DateTime.UtcNow &&
                    org.IntercomUpdate == true &&
                    org.IntercomStatUpdatedTime.HasValue) ||
                    ((org.IntercomUpdate == true || org.IntercomUpdate == null ||
                    (org.IntercomStatUpdatedTime.HasValue == false ||
                    (org.IntercomStatUpdatedTime.HasValue && System.Data.Entity.SqlServer.SqlFunctions.DateDiff("hour", org.IntercomStatUpdatedTime, now) >= 24))) &&
                    org.OnBoardingStatus == WellKnownConstants.OnBoardingStatus.FINISHED.ToString() &&
                    org.Subscription.Expiry > DateTime.UtcNow))
                .AsQueryable().ToList();
        }

        /// <summary>
        /// Returns ids only, for every finished organisation whose slug starts with "prepared|",
        /// the same marker FindPreparedSampleOrganisations uses.
        /// </summary>
        public IList<long> GetSampleOrganisationsList()
        {
            /**
             * Find any organisations that that are name prepared|
             **/
            var sql = "select id from organisations where onboardingstatus = 'FINISHED' and slug like 'prepared|%'";

            return _db.Database.SqlQuery<long>(sql).ToList();
        }

        /// <summary>
        /// Returns ids of organisations on product types 300, 400 or 500 with an active, unexpired
        /// subscription whose Staff count is below the number of active staff contacts: Staff 5
        /// with 7 active staff is returned, Staff 7 is not.
        /// </summary>
        public IList<long> GetOrganisationPaidIncorretly()
        {
            /**
             * Any oragnisation that are still paying has less staff then what is currently active.
             */
            var sql = @"select organisations.id from organisations inner join subscriptions on organisations.subscriptionid = subscriptions.id where subscriptions.ProductTypeId in (300,400,500) and Subscriptions.expiry > GETUTCDATE() and subscriptions.IsActive = 1 and  subscriptions.staff < 
                    (select count(*) from contacts where contacts.OrganisationId = organisations.id and contacts.IsStaff = 1 and contacts.IsActive = 1)";

            return _db.Database.SqlQuery<long>(sql).ToList();
        }

        /// <summary>
        /// The filter runs in SQL: active staff contact with this user name, active organisation,
        /// and an addon whose type name matches exactly. After AsEnumerable each row becomes a new
        /// Organisation holding only id, name, slug and logo fields, not an entity tracked by the
        /// context.
        /// </summary>
        public IList<Organisation> GetUserActiveOrganisationsByAddonType(string userName, string addonName)
        {
            return _db.Contacts.Include(c => c.Organisation)
            .Where(c => c.UserName == userName && c.IsActive == true && c.IsStaff == true && c.Organisation.IsActive == true && c.Organisation.Subscription.SubscriptionAddons.Any(s => s.SubscriptionAddonType.Name == addonName))
            .AsEnumerable()
            .Select(c => new Organisation
            {
                Id = c.OrganisationId,
                Name = c.Organisation.Name,
                Slug = c.Organisation.Slug,
                HasLogo = c.Organisation.HasLogo,
                OrganisationLogo = c.Organisation.OrganisationLogo
            })
            .OrderBy(o => o.Name)
            .ToList();
        }
    }
}
