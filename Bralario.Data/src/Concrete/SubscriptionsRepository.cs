/*
 * Entity Framework repository for subscriptions and the organisations attached to them. It offers
 * lookups by id, legacy id, organisation id or slug, plus filtered lists for renewal, card expiry,
 * trial and migration jobs and paged admin grids. Write methods change entities loaded through the
 * context and never call a save, so changes persist only when the owner of the context saves it.
 * The one exception is RunSubscriptionChangeScript, which runs raw SQL straight away. Changes that
 * affect access (active flag, product type, expiry, owner, manager) are followed by clearing cache
 * entries under the security_matrix_ and org_user_service_list_ key prefixes.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Linq;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Repository over the Subscriptions and Organisations sets of an IPracticeDbContext, built on
    /// the generic EfRepository base.
    /// </summary>
    public class SubscriptionsRepository : EfRepository<IPracticeDbContext, Subscription>, ISubscriptionsRepository
    {
        /// <summary>
        /// Holds the constructor's context, which is also passed to the base class. The methods
        /// below use either this field or the base class's Context.
        /// </summary>
        private IPracticeDbContext _db;

        public SubscriptionsRepository(IPracticeDbContext context) : base(context)
        {
            _db = context;
        }

        /// <summary>
        /// Loads a subscription with its billing currency and organisations while the context's
        /// allow-all-organisations setting is forced on. The previous setting is restored
        /// afterwards.
        /// </summary>
        public Subscription GetById(long id)
        {
            // The current setting is captured first so the finally block can put it back rather
            // than leaving it switched on.
            var organisationsAccess = Context.GetAllowAllOrganisation();

            try
            {
                // Switched on only for this query. The finally block runs even if the query
                // throws, so the context is never left in the forced state.
                Context.ForceAllowAllOrganisations(true);

                // FirstOrDefault returns null when no subscription has this id.
                return Context.Subscriptions.Where(x => x.Id == id)
                    // for tier levels
                    .Include(s => s.BillingCurrency)
                    .Include(s => s.Organisations)
                    .FirstOrDefault();
            }
            finally
            {
                Context.ForceAllowAllOrganisations(organisationsAccess);
            }
        }

        /// <summary>
        /// Unlike GetById, this leaves the organisation access setting as it is and does not load
        /// Organisations, so the caller gets only the subscription and its billing currency.
        /// </summary>
        public Subscription GetByIDWithoutOrganisation(long id)
        {
            return Context.Subscriptions.Where(x => x.Id == id)
                .Include(s => s.BillingCurrency)
                .FirstOrDefault();
        }

        /// <summary>
        /// Finds a subscription by LegacyId, with its billing currency and organisations.
        /// </summary>
        public Subscription GetByLegacyId(long id)
        {
            // Create gives every new subscription a LegacyId of 0. A lookup with 0 would therefore
            // match unrelated rows, so it returns null instead.
            if (id == 0)
            {
                return null;
            }

            return Context.Subscriptions.Where(x => x.LegacyId == id)
                // for tier levels
                .Include(s => s.BillingCurrency)
                .Include(s => s.Organisations)
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns the organisation only when it has this id and also belongs to the given
        /// subscription, with that subscription loaded. It returns null if either condition fails.
        /// </summary>
        public Organisation GetByOrganisationId(long organisationId, long subscriptionId)
        {
            return _db.Organisations.Where(o => o.Id == organisationId && o.SubscriptionId == subscriptionId)
                .Include(o => o.Subscription)
                .FirstOrDefault();
        }
        
        // returns a given organisation and it's subscription via the organisation slug
        public Organisation GetByOrganisationSlug(string slug)
        {
            // The first organisation whose Slug equals the argument, or null. A null slug simply
            // finds no match here.
            return _db.Organisations.Where(o => o.Slug == slug)
                .Include(o => o.Subscription)
                .FirstOrDefault();
        }

        /// <summary>
        /// Creates a new subscription
        /// </summary>
        /// <param name="onCreated"></param>
        /// <returns></returns>
        public Subscription Create(Action<Subscription> onCreated)
        {
            // Trace markers bracket the creation so onboarding logs show whether the callback and
            // Add were reached.
            TraceLogger.LogTrace(@"OnBoarding - SubscriptionsRepository.Create - step 1");

            // Calculate the expiry date to be due for payment in 30 days
            var today = DateTime.UtcNow;
            // Defaults for a new subscription. LastRenewalDate is now (UTC) and Expiry is 30 days
            // later; for example, a subscription created on the 1st of a 31-day month expires on
            // the 31st. It starts active, unmigrated, with one staff seat, one free GB of storage
            // and none purchased. OwnerEmail is the context's current user's email, or empty when
            // there is no current user.
            var entry = new Subscription
            {
                CanMigrate = false,
                LegacyId = 0,
                EWayGatewayId = "",
                LastRenewalDate = today,
                Expiry = today.AddDays(30),
                ProductTypeId = 450,
                BillingCurrencyId = 1,
                IsActive = true,
                IsMigrated = false,
                OwnerEmail = _db.CurrentUser == null ? "" : _db.CurrentUser.UserEmail,
                PriceLineId = 0,
                Staff = 1,
                PurchasedStorageGB = 0,
                FreeStorageGB = 1,
                StripeGatewayId = "",
                SaveForFuturePayment = false,
                ManagerEmail = ""
            };

            // The caller's callback may overwrite any of the defaults above before the entity is
            // added. It must not be null, because it is invoked unconditionally.
            onCreated(entry);

            // once it has a legacy id, it can be migrated
            if (entry.LegacyId != 0)
            {
                entry.CanMigrate = true;
            }

            // The entity is only added to the set here. Its Id is not known until the context is
            // saved.
            _db.Subscriptions.Add(entry);

            TraceLogger.LogTrace(@"OnBoarding - SubscriptionsRepository.Create - step 2");

            return entry;
        }

        /// <summary>
        /// Updates an existing subscription
        /// </summary>
        /// <param name="id"></param>
        /// <param name="onUpdate"></param>
        /// <returns></returns>
        public Subscription UpdateById(long id, Action<Subscription> onUpdate)
        {
            // Goes through GetById, so the lookup ignores the organisation access setting in the
            // same way and brings back currency and organisations.
            var entry = GetById(id);

            // The callback runs only for an existing subscription. When none is found, null is
            // returned and nothing is changed.
            if (entry != null)
            {
                onUpdate(entry);
            }

            return entry;
        }

        /// <summary>
        /// Filter by search text, trial state and days until expiry
        /// </summary>
        /// <returns></returns>
        public List<Subscription> GetExpiringByCriteria(ExpiringSubscriptionsCriteria expiringCriteria)
        {
            var q = Context.Subscriptions.Select(sub => sub);
            if (!string.IsNullOrEmpty(expiringCriteria.Search))
            {
                // Matches the search text anywhere in the owner email or the subscription name.
                q = q.Where(x => x.OwnerEmail.Contains(expiringCriteria.Search) || x.Name.Contains(expiringCriteria.Search));
            }
            // TRIAL search
            if (expiringCriteria.ShowAllSubs != null && expiringCriteria.ShowAllSubs == Convert.ToInt32(ExpiringSubscriptionsCriteria.SHOW_TRIAL_TRUE))
            {
                q = q.Where(x => x.ProductTypeId == 450 ||
                x.ProductTypeId == 350 ||
                x.ProductTypeId == 550);
            }
            // NON-TRIAL search
            else if (expiringCriteria.ShowAllSubs != null)
            {
                // SHOW_NON_TRIAL keeps every other product type. Any other non-null ShowAllSubs
                // value applies no product filter.
                if(expiringCriteria.ShowAllSubs == Convert.ToInt32(ExpiringSubscriptionsCriteria.SHOW_NON_TRIAL))
                {
                    q = q.Where(x => x.ProductTypeId != 450 &&
                     x.ProductTypeId != 350
                     && x.ProductTypeId != 550);
                }
            }          
            if (expiringCriteria.ExpiryOption != null)
            {
                // ExpiryOption is read as a number of days. For example, 14 keeps subscriptions
                // whose expiry falls before now plus 14 days, which also includes those that have
                // already expired.
                int expiry = Convert.ToInt32(expiringCriteria.ExpiryOption);
                // DbFunctions.AddDays is translated to SQL, so the date arithmetic runs in the
                // database.
                q = q.Where(x => x.Expiry < DbFunctions.AddDays(DateTime.UtcNow, expiry));
            }

            // Results come back in whatever order the database returns them.
            return q.ToList();
        }

        /// <summary>
        /// Select non-trial subscriptions that expire within the next seven days
        /// </summary>
        /// <returns></returns>
        public List<Subscription> FindExpiringInSevenDays()
        {
            // Excludes product types 350, 450 and 550 and keeps expiries before seven days from
            // now. Already expired rows are included as well, whatever their active state.
            return Context.Subscriptions
                .Where(e => e.ProductTypeId != 350 &&
                            e.ProductTypeId != 450
                            && e.ProductTypeId != 550)
                .Where(p => p.Expiry < DbFunctions.AddDays(DateTime.UtcNow, 7))
                .ToList();
        }

        /// <summary>
        /// Like FindExpiringInSevenDays but on the card expiry. For example, days = 30 keeps cards
        /// expiring before 30 days from now, including those already expired. Rows with no card
        /// expiry are left out.
        /// </summary>
        public List<Subscription> FindSubscriptionsWithCardExpireInDays(int days)
        {
            return Context.Subscriptions
                .Where(e => e.ProductTypeId != 350 &&
                            e.ProductTypeId != 450
                            && e.ProductTypeId != 550)
                .Where(p => p.CreditCardExpires != null &&
                            p.CreditCardExpires < DbFunctions.AddDays(DateTime.UtcNow, days))
                .ToList();
        }

        /// <summary>
        /// Select trial subscriptions that expire within the next five days
        /// </summary>
        /// <returns></returns>
        public List<Subscription> FindExpiringTrials()
        {
            // The inverse product filter of FindExpiringInSevenDays: only types 350, 450 and 550,
            // with expiry before five days from now, including past expiries.
            return Context.Subscriptions
                .Where(e => e.ProductTypeId == 350 ||
                            e.ProductTypeId == 450
                            || e.ProductTypeId == 550)
                .Where(p => p.Expiry < DbFunctions.AddDays(DateTime.UtcNow, 5))
                .ToList();
        }

        /// <summary>
        /// Select subscriptions that have expired in the last 30 days (so they don't appear in the report the following day)
        /// But to exclude old expiry dates and other non-payments
        /// </summary>
        /// <returns></returns>
        public List<Subscription> FindExpiredSubscriptions(List<long> ignoreList)
        {
            // The lower bound is midnight one calendar month ago. AddMonths clamps to the last
            // valid day, so an end-of-month date can move back to a shorter month's last day.
            var startDate = DateTime.UtcNow;
            startDate = startDate.AddMonths(-1);
            startDate = startDate.Date;

            // keep older data that can be imported when they resubscribe
            var qry = Context.Subscriptions.Where(s =>
                    s.Expiry < DateTime.UtcNow &&
                    s.Expiry > startDate &&
                    !ignoreList.Contains(s.Id)
                ).ToList();

            // Expired is tested only after ToList, so this last filter runs in memory on the rows
            // already loaded.
            return qry.Where(x => x.Expired).ToList();
        }

        /// <summary>
        /// A subscription is picked for migration only when all five flags agree: migration is
        /// allowed, it has a legacy id, migration was requested, it is not yet migrated, and it is
        /// active.
        /// </summary>
        public List<Subscription> FindToMigrate()
        {
            return Context.Subscriptions.Where(p => p.CanMigrate == true &&
                                                    p.LegacyId != 0 &&
                                                    p.RequestMigrate == true &&
                                                    p.IsMigrated == false &&
                                                    p.IsActive == true
            ).ToList();
        }

        /// <summary>
        /// Returns other subscriptions, excluding subscriptionid itself, that either were updated
        /// in the window (exclusive start, inclusive end) or expire in a widened day range. Results
        /// are ordered by name with organisations loaded.
        /// </summary>
        public IList<Subscription> GetByUpdateDate(long subscriptionid, DateTime updateFromDate, DateTime updateToDate)
        {
            var startWithoutTime = updateFromDate.Date;
            // For start dates past a fixed cutoff, the expiry range is pulled back by the grace
            // period plus two days. For example, a grace period of 7 days moves the start 9 days
            // earlier.
            if (startWithoutTime > new DateTime(2017, 1, 1))
            {
                startWithoutTime = startWithoutTime.AddDays((WellKnownConfig.GetGracePeriodDays + 2) * -1);
            }

            // The end is compared at day granularity, so any time of day on updateToDate is
            // dropped.
            var endWitoutTime = updateToDate.Date;

            // Each expiry is truncated to its date and moved one day forward before the range
            // check. An expiry on day D therefore counts as D+1, and it matches when D+1 lies
            // between the shifted start and the end date.
            return _db.Subscriptions
                .Where(sub => (sub.Id != subscriptionid) && (
                          (sub.UpdatedDate > updateFromDate && sub.UpdatedDate <= updateToDate) ||
                          (DbFunctions.AddDays(DbFunctions.TruncateTime(sub.Expiry), 1) >= startWithoutTime && DbFunctions.AddDays(DbFunctions.TruncateTime(sub.Expiry), 1) <= endWitoutTime)
                          )
                       )
                .OrderBy(o => o.Name)
                .Include(o => o.Organisations).ToList();
        }

        /// <summary>
        /// Clears both migration timestamps and the computed duration. A subscription that does not
        /// exist is silently ignored.
        /// </summary>
        public void ResetMigrationTimers(long subscriptionId)
        {
            var subscription = Context.Subscriptions.Where(s => s.Id == subscriptionId).FirstOrDefault();
            if (subscription != null)
            {

                subscription.StartMigrationDateTime = null;
                subscription.EndMigrationDateTime = null;
                subscription.MigrationComputeDurationMS = 0;
            }
        }

        /// <summary>
        /// Starting a run also clears the end time and duration, so values from an earlier run are
        /// not read as belonging to this one.
        /// </summary>
        public void UpdateMigrationStartDate(long subscriptionId, DateTime migrationStartDate)
        {
            var subscription = Context.Subscriptions.Where(s => s.Id == subscriptionId).FirstOrDefault();
            if (subscription != null)
            {

                subscription.StartMigrationDateTime = migrationStartDate;
                subscription.EndMigrationDateTime = null;
                subscription.MigrationComputeDurationMS = 0;
            }

        }

        /// <summary>
        /// Records only the end time. The start and duration are left as they are.
        /// </summary>
        public void UpdateMigrationEndDate(long subscriptionId, DateTime migrationEndDate)
        {
            var subscription = Context.Subscriptions.Where(s => s.Id == subscriptionId).FirstOrDefault();
            if (subscription != null)
            {
                subscription.EndMigrationDateTime = migrationEndDate;
            }
        }

        /// <summary>
        /// Stores the measured migration duration in milliseconds, when the subscription exists.
        /// </summary>
        public void UpdateMigrationCalculcationTime(long subscriptionId, long durationInMilliseconds)
        {
            var subscription = Context.Subscriptions.Where(s => s.Id == subscriptionId).FirstOrDefault();
            if (subscription != null)
            {
                subscription.MigrationComputeDurationMS = durationInMilliseconds;
            }
        }

        /// <summary>
        /// Returns 0 both for a missing subscription and for one whose timers were reset, so
        /// callers cannot tell these cases apart.
        /// </summary>
        public long GetMigrationCalculationTime(long subscriptionId)
        {
            var subscription = Context.Subscriptions.Where(s => s.Id == subscriptionId).FirstOrDefault();
            if (subscription != null)
            {
                return subscription.MigrationComputeDurationMS;
            }
            return 0;
        }

        /// <summary>
        /// Null when the subscription is missing or its migration has not started.
        /// </summary>
        public DateTime? GetMigrationStartDateTime(long subscriptionId)
        {
            var subscription = Context.Subscriptions.Where(s => s.Id == subscriptionId).FirstOrDefault();
            if (subscription != null)
            {
                return subscription.StartMigrationDateTime;
            }
            return null;
        }

        /// <summary>
        /// Null when the subscription is missing or its migration has not finished.
        /// </summary>
        public DateTime? GetMigrationEndDateTime(long subscriptionId)
        {
            var subscription = Context.Subscriptions.Where(s => s.Id == subscriptionId).FirstOrDefault();
            if (subscription != null)
            {
                return subscription.EndMigrationDateTime;
            }
            return null;
        }

        /// <summary>
        /// Copies the three timer fields and MigrationStartedCount from a detached subscription
        /// onto the tracked entity with the same Id. Nothing else is copied.
        /// </summary>
        public void UpdateMigrationDetails(Subscription subscription)
        {
            var entry = Context.Subscriptions.Where(s => s.Id == subscription.Id).FirstOrDefault();
            if (entry != null)
            {
                entry.StartMigrationDateTime = subscription.StartMigrationDateTime;
                entry.EndMigrationDateTime = subscription.EndMigrationDateTime;
                entry.MigrationComputeDurationMS = subscription.MigrationComputeDurationMS;
                entry.MigrationStartedCount = subscription.MigrationStartedCount;
            }
        }

        /// <summary>
        /// Take(1) lets the existence check stop at the first subscription that uses this price
        /// line.
        /// </summary>
        public bool IsPriceLineInUse(long priceLineId)
        {
            return Context.Subscriptions.Where(a => a.PriceLineId == priceLineId).Take(1).Count() > 0;
        }

        /// <summary>
        /// Fills blank fields of a new-account entry from the signed-in identity before the account
        /// is created. Values the caller already supplied are kept.
        /// </summary>
        public void CreateAccountPrepare(SubscriptionEntry input, SynergyIdentity identity)
        {
            // have we logged in from somewhere
            if (identity == null)
            {
                // With no identity, only the owner user name is cleared. Every other field is left
                // exactly as the caller supplied it.
                input.OwnerUserName = null;
                return;
            }

            // First and last names are taken from the identity together, and only when the first
            // name is blank. A supplied last name is overwritten in that case.
            if (string.IsNullOrWhiteSpace(input.OwnerFirstName))
            {
                input.OwnerFirstName = identity.FirstName;
                input.OwnerLastName = identity.LastName;
            }

            // make current user owner by default
            input.OwnerProfileId = input.OwnerProfileId ?? identity.ProfileId;

            // default country or logged in country
            input.BillingCurrencyId = input.BillingCurrencyId ?? WellKnownData.DefaultCountry.Id;

            // default timezone or logged in timezone
            input.TimezoneId = string.IsNullOrWhiteSpace(input.TimezoneId) ? identity.TimezoneId : input.TimezoneId;

            // Blank or whitespace-only values count as missing, both here and for the timezone
            // above.
            input.OwnerEmail = string.IsNullOrWhiteSpace(input.OwnerEmail) ? identity.Email : input.OwnerEmail;
        }

        /// <summary>
        /// Looks the organisation up by slug and applies the active flag to the organisation. Any
        /// expiry goes onto its subscription. It returns false when no organisation has the slug.
        /// </summary>
        public bool UpdateAccount(string slug, bool isActive, DateTime? expiryDate)
        {
            // only actual(2* tables) existing things would be updated
            var entry = Context.Organisations
                .Where(x => x.Slug == slug)
                .Include(o => o.Subscription)
                .FirstOrDefault();

            if (entry != null)
            {
                // The flag goes on the organisation only; the subscription's own IsActive is not
                // touched.
                entry.IsActive = isActive;

                if (expiryDate.HasValue)
                {
                    // Expiry lives on the subscription, so it applies to every organisation that
                    // shares it. A null expiryDate leaves it unchanged.
                    entry.Subscription.Expiry = expiryDate.Value;
                }

                if (entry != null)
                {
                    // clear the security matrix
                    ApplicationDataCache.ClearStartsWith(string.Format("security_matrix_{0}_", entry.Slug));
                    // Cached security data is keyed both by slug and by organisation id, so both
                    // prefixes are cleared.
                    ApplicationDataCache.ClearStartsWith(string.Format("security_matrix__id_{0}", entry.Id));
                }

                // Clears the per-slug user service list as well, so changed access is picked up on
                // next load.
                ApplicationDataCache.ClearStartsWith(string.Format("org_user_service_list_{0}_", entry.Slug));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Partial update of a subscription: each nullable argument is applied only when it has a
        /// value. Afterwards each organisation under the subscription gets the product change
        /// script and a cache clear. It returns false when the id is not found.
        /// </summary>
        public bool UpdateAccount(long subscriptionId, long? productTypeId, long? priceLineId, long? Staff, long? PurchasedStorageGB, long? FreeStorageGB, long? projectId)
        {
            var entry = Context.Subscriptions.Where(x => x.Id == subscriptionId)
                                             .FirstOrDefault();
            if (entry != null)
            {
                // Captured before ProductTypeId is overwritten, so the change script receives the
                // old and new types.
                var existingPriceLevel = entry.ProductTypeId;

                // manual subscription product change management required because the instance is already created
                if (productTypeId.HasValue)
                {
                    // TrialToActiveDate is stamped only when the type actually changes and the
                    // current type is 350, 450 or 550. Re-sending the same type leaves it
                    // untouched.
                    if (productTypeId != entry.ProductTypeId)
                    {
                        if (entry.ProductTypeId == 350 || entry.ProductTypeId == 450 || entry.ProductTypeId == 550)
                        {
                            entry.TrialToActiveDate = DateTime.UtcNow;
                        }
                    }
                    entry.ProductTypeId = productTypeId.Value;
                }

                if (priceLineId.HasValue)
                {
                    entry.PriceLineId = priceLineId;
                }
                if (Staff.HasValue)
                {
                    entry.Staff = Staff.Value;
                }
                if (PurchasedStorageGB.HasValue)
                {
                    entry.PurchasedStorageGB = PurchasedStorageGB.Value;
                }
                if (FreeStorageGB.HasValue)
                {
                    entry.FreeStorageGB = FreeStorageGB.Value;
                }
                // StorageSpace is recomputed only when both storage values are supplied. For
                // example, 5 purchased and 1 free gives 6. If only one is given, StorageSpace
                // keeps its old value.
                if (PurchasedStorageGB.HasValue && FreeStorageGB.HasValue)
                {
                    entry.StorageSpace = PurchasedStorageGB.Value + FreeStorageGB.Value;
                }

                foreach (var org in Context.Organisations.Where(a => a.SubscriptionId == subscriptionId).ToList())
                {
                    // The script runs for every organisation whenever a product type is passed,
                    // even an unchanged one. It does work only for moves into the 300–399 range
                    // from 400 or above.
                    if (productTypeId.HasValue)
                        RunSubscriptionChangeScript(org.Id, existingPriceLevel, productTypeId.Value);
                    ApplicationDataCache.ClearStartsWith(string.Format("security_matrix_{0}_", org.Slug));
                    ApplicationDataCache.ClearStartsWith(string.Format("security_matrix__id_{0}", org.Id));
                    ApplicationDataCache.ClearStartsWith(string.Format("org_user_service_list_{0}_", org.Slug));
                }
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Records a failed-payment retry count and message. Single throws when no subscription, or
        /// more than one, has this id.
        /// </summary>
        public void UpdatePaymentRetryCount(long subscriptionId, long paymentRetryCount, string lastPaymentError)
        {
            var entry = Context.Subscriptions.Single(x => x.Id == subscriptionId);
            if (entry != null)
            {
                entry.PaymentRetry = paymentRetryCount;
                entry.LastPaymentError = lastPaymentError;
                // A count of 0 or less clears the error date; any positive count stamps now (UTC).
                // GetExpiringSubscriptions uses this date to hold back a retried subscription
                // until the last error is over a day old.
                entry.LastPaymentErrorDate = paymentRetryCount <= 0 ? (DateTime?)null : DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Updates an account from the given subscription
        /// </summary>
        /// <param name="subscription"></param>
        public void UpdateAccount(Subscription subscription)
        {
            // Single throws when the id matches no row or several rows.
            var entry = Context.Subscriptions.Single(x => x.Id == subscription.Id);

            // manual subscription product change management required because the instance is already created
            if (subscription.ProductTypeId != subscription.OriginalProductTypeId)
            {
                if (entry.ProductTypeId == 350 || entry.ProductTypeId == 450 || entry.ProductTypeId == 550)
                {
                    entry.TrialToActiveDate = DateTime.UtcNow;
                }
            }
            
            entry.ProductTypeId = subscription.ProductTypeId;
            entry.BillingCurrencyId = subscription.BillingCurrencyId;

            entry.SaveForFuturePayment = subscription.SaveForFuturePayment;
            entry.EWayGatewayId = subscription.EWayGatewayId;
            entry.StripeGatewayId = subscription.StripeGatewayId;

            entry.LegacyId = subscription.LegacyId;
            entry.IsMigrated = subscription.IsMigrated;
            entry.PriceLineId = subscription.PriceLineId;

            // only actual(2* tables) existing things would be updated
            if (entry != null)
            {

                // Organisations are listed with ToList before the loop because the script call
                // inside executes further commands on the same context.
                foreach (var org in Context.Organisations.Where(o => o.SubscriptionId == subscription.Id).ToList())
                {
                    // only subscription product change
                    if (subscription.ProductTypeId > 0)
                    {
                        RunSubscriptionChangeScript(org.Id, subscription.OriginalProductTypeId, subscription.ProductTypeId);
                    }

                    // clear the security matrix
                    ApplicationDataCache.ClearStartsWith(string.Format("security_matrix_{0}_", org.Slug));
                    // clear security matrix cache from the data infrastructure layer
                    ApplicationDataCache.ClearStartsWith(string.Format("security_matrix__id_{0}", org.Id));
                    ApplicationDataCache.ClearStartsWith(string.Format("org_user_service_list_{0}_", org.Slug));
                }
            }
        }

        /// <summary>
        /// Runs a SQL script against one organisation when a product type change needs data
        /// reshaped. Only a move to a type from 300 to 399 from a type of 400 or above produces a
        /// script; every other pair does nothing.
        /// </summary>
        public void RunSubscriptionChangeScript(long OrganisationId, long ExistingProductTypeId, long NewProductTypeId)
        {
            string qry = "";

            // downgrading to Advantage - we need to move all tasks and status reports to phases
            if (NewProductTypeId >= 300 && NewProductTypeId < 400 &&
                ExistingProductTypeId >= 400)
            {
                // For each project of the organisation, the script turns phases off, inserts one
                // new phase, moves all the project's stages under it and deletes the project's
                // other phases. It also renumbers stages and tasks. Stage positions count 1, 2, …
                // per project, task positions restart at 1 for each stage, and one sort counter
                // rises by 10 across stages and tasks together. For example, stage A with two
                // tasks followed by stage B with one task gives sorts A10, 20, 30, B40, 50.
                qry =
@"---- subscription downgrade script


UPDATE Projects
	SET EnablePhases = 0
	WHERE OrganisationId = @OrganisationId;

DECLARE @ProjectId BIGINT;
DECLARE @OfficeId BIGINT;
DECLARE @NewPhaseId BIGINT;

DECLARE @stageposition INT;
DECLARE @taskposition INT;
DECLARE @newsort INT;
DECLARE @currstageid BIGINT;
DECLARE @currtaskid BIGINT;

DECLARE @fetch_project_cursor INT;
DECLARE @fetch_stage_cursor INT;
DECLARE @fetch_task_cursor INT;
DECLARE @projectcursor AS CURSOR;
DECLARE @stagecursor AS CURSOR;
DECLARE @taskcursor AS CURSOR;

	SET @ProjectCursor = CURSOR FOR
		SELECT Id, OfficeId
		 FROM Projects
		 WHERE OrganisationId = @OrganisationId;

	PRINT N'opening projects curser';

	OPEN @ProjectCursor;
	FETCH NEXT FROM @ProjectCursor INTO @ProjectId, @OfficeId;
	SELECT @fetch_project_cursor = @@FETCH_STATUS;

	PRINT N'executing projects curser';

	WHILE @fetch_project_cursor = 0
	BEGIN

		PRINT 'Processing ProjectId: ' + Cast(@ProjectId as Varchar);

		INSERT INTO [dbo].[Phases]
				   ([OrganisationId]
				   ,[ProjectId]
                   ,[OfficeId]
				   ,[Name]
				   ,[Note]
				   ,[Color]
				   ,[IsActive]
				   ,[CreatedBy]
				   ,[CreatedDate]
				   ,[UpdatedBy]
				   ,[UpdatedDate]
				   ,[Sort]
				   ,[Position])
			 VALUES
				   (@OrganisationId
					   ,@ProjectId
                       ,@OfficeId
					   ,'Phase'
					   ,''
					   ,'#fff'
					   ,1
					   ,'System'
					   ,GETDATE ()
					   ,'System'
					   ,GETDATE ()
					   ,10
					   ,1)

		SET @NewPhaseId = SCOPE_IDENTITY();

		UPDATE Stages
			SET PhaseId = @NewPhaseId
			WHERE ProjectId = @ProjectId;
		

		SET @StagePosition = 0;
		SET @TaskPosition = 0;
		SET @NewSort = 0;
		

			----- stage level

			SET @StageCursor = CURSOR FOR
				SELECT Id
				 FROM Stages
				 WHERE ProjectId = @ProjectId;

			OPEN @StageCursor;
			FETCH NEXT FROM @StageCursor INTO @CurrStageId;
			SET @fetch_stage_cursor = @@FETCH_STATUS;
				WHILE @fetch_stage_cursor = 0
				BEGIN

					PRINT 'Processing StageId: ' + Cast(@CurrStageId as Varchar);

					SET @NewSort += 10;
					SET @StagePosition += 1;
					SET @TaskPosition = 0;

					UPDATE Stages
						SET position = @StagePosition,
						sort = @NewSort
						WHERE id = @CurrStageId;

					--------- Task level

					SET @TaskCursor = CURSOR FOR
						SELECT Id
						 FROM Tasks
						 WHERE StageId = @CurrStageId;

						OPEN @TaskCursor;
						FETCH NEXT FROM @TaskCursor INTO @CurrTaskId;
						SET @fetch_task_cursor = @@FETCH_STATUS;
							WHILE @fetch_task_cursor = 0
							BEGIN
		
								PRINT 'Processing TaskId: ' + Cast(@CurrTaskId as Varchar);
			
								SET @NewSort += 10;
								SET @TaskPosition += 1;
			
								UPDATE Tasks
									SET position = @TaskPosition,
									sort = @NewSort
									WHERE id = @CurrTaskId;
			
								FETCH NEXT FROM @TaskCursor INTO @CurrTaskId;
								SET @fetch_task_cursor = @@FETCH_STATUS;
		 
							END				

					--------- end task level

							CLOSE @TaskCursor
							DEALLOCATE @TaskCursor

					FETCH NEXT FROM @StageCursor INTO @CurrStageId;
					SET @fetch_stage_cursor = @@FETCH_STATUS;

				END

				CLOSE @StageCursor
				DEALLOCATE @StageCursor

				--- end stage level						
				
				DELETE 
					FROM Phases
					WHERE OrganisationId = @OrganisationId
					AND ProjectId = @ProjectId
					AND NOT Id = @NewPhaseId;
				
		FETCH NEXT FROM @ProjectCursor INTO @ProjectId, @OfficeId;
		SET @fetch_project_cursor = @@FETCH_STATUS;
	END

	CLOSE @ProjectCursor
	DEALLOCATE @ProjectCursor";
            }

            // An empty script means no reshaping is needed, so the database is not called.
            if (qry != "")
            {
                var stopwatch = Stopwatch.StartNew();
                // The organisation id is passed as a SQL parameter, not concatenated into the
                // text. The command runs immediately, outside any pending context changes.
                Context.Database.ExecuteSqlCommand(qry, new SqlParameter("@OrganisationId", OrganisationId));
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Every organisation with its subscription and industry, ordered by organisation name and
        /// then subscription name.
        /// </summary>
        public IList<Organisation> GetAll()
        {
            return _db.Organisations
                .Include(o => o.Subscription)
                .Include(o => o.Industry)
                .OrderBy(x => x.Name)
                .ThenBy(x => x.Subscription.Name)
                .ToList();
        }

        public IList<Subscription> GetAllNonExpiredSubscriptions()
        {
            // Loads every subscription into memory first and then filters. Expired and IsActive
            // are therefore evaluated on loaded objects, not in SQL.
            return _db.Subscriptions.ToList().Where(sub => !sub.Expired).Where(sub => sub.IsActive).ToList();
        }

        /// <summary>
        /// Collection of paged subscriptions
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public IPagingList<Subscription> GetPagedSubscriptions(SubscriptionCriteria criteria)
        {
            // Admin grid query over subscriptions with their organisations. Each filter is applied
            // only when its criterion is set.
            var q = _db.Subscriptions
                .Include(o => o.Organisations);

            if (!string.IsNullOrEmpty(criteria.Search))
            {
                // Both sides are upper-cased, so the name search matches regardless of case.
                q = q.Where(s => s.Name.ToUpper().Contains(criteria.Search.ToUpper()));
            }
            if (criteria.Active != null)
            {
                q = q.Where(x => x.IsActive == criteria.Active);
            }
            if (criteria.ReadyForMigration)
            {
                // ReadyForMigration keeps only subscriptions that have a legacy id.
                q = q.Where(x => x.LegacyId != 0);
            }

            // order
            q = q.OrderBy(x => x.Name).ThenBy(x => x.Name);

            // Ordering is applied before paging, so each page is a stable slice of the name order.
            return q.ToPagingList(criteria, true);
        }

        /// <summary>
        /// Collection of paged accounts
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public IPagingList<Organisation> GetPaged(OrganisationAccountCriteria criteria)
        {
            // Admin grid query over organisations with subscription and industry. Optional filters
            // cover search text, industry, product type, active state and expiry.
            var q = _db.Organisations
                .Include(o => o.Subscription)
                .Include(o => o.Industry);

            if (!string.IsNullOrEmpty(criteria.Search))
            {
                // The search text can match the subscription owner's email, the organisation name
                // or its slug.
                q = q.Where(x => x.Subscription.OwnerEmail.Contains(criteria.Search) || x.Name.Contains(criteria.Search) || x.Slug.Contains(criteria.Search));
            }
            if (criteria.IndustryId != null)
            {
                q = q.Where(x => x.IndustryId == criteria.IndustryId);
            }
            if (criteria.ProductId != null)
            {
                q = q.Where(x => x.Subscription.ProductTypeId == criteria.ProductId);
            }
            // A null ActiveId is treated as 1, so by default only organisations with an active
            // subscription are shown. 0 shows inactive ones, and any other value applies no active
            // filter.
            if (criteria.ActiveId.GetValueOrDefault(1) == 1)
            {
                q = q.Where(x => x.Subscription.IsActive == true);
            }
            else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
            {
                q = q.Where(x => x.Subscription.IsActive == false);
            }
            // A null ShowAllSubs is treated as SHOW_SUBSCRIPTIONS_ALL, which matches neither
            // branch and so applies no expiry filter. The expired and non-expired choices split at
            // the current UTC time.
            if (criteria.ShowAllSubs.GetValueOrDefault(Convert.ToInt32(OrganisationAccountCriteria.SHOW_SUBSCRIPTIONS_ALL)) == Convert.ToInt32(OrganisationAccountCriteria.SHOW_SUBSCRIPTOINS_EXPIRED))
            {
                q = q.Where(x => x.Subscription.Expiry < DateTime.UtcNow);
            }
            else if (criteria.ShowAllSubs.GetValueOrDefault(Convert.ToInt32(OrganisationAccountCriteria.SHOW_SUBSCRIPTIONS_ALL)) == Convert.ToInt32(OrganisationAccountCriteria.SHOW_SUBSCRIPTOINS_NON_EXPIRED))
            {
                q = q.Where(x => x.Subscription.Expiry >= DateTime.UtcNow);
            }

            // order
            q = q.OrderBy(x => x.Subscription.Name).ThenBy(x => x.Name);

            return q.ToPagingList(criteria, true);
        }

        /// <summary>
        /// Updates the subscription's active state
        /// </summary>
        /// <param name="id"></param>
        /// <param name="active"></param>
        public void UpdateActive(long id, bool active)
        {
            // Find throws nothing for a missing id, so it returns null, and the next line then
            // fails with a NullReferenceException.
            var entry = Context.Subscriptions.Find(id);
            entry.IsActive = active;
            var organisations = Context.Organisations.Where(o => o.SubscriptionId == entry.Id).ToList();
            if (organisations != null)
            {
                foreach (var organisation in organisations)
                {
                    ApplicationDataCache.ClearStartsWith(string.Format("security_matrix_{0}_", organisation.Slug));
                    // clear security matrix cache from the data infrastructure layer
                    ApplicationDataCache.ClearStartsWith(string.Format("security_matrix__id_{0}", organisation.Id));
                    ApplicationDataCache.ClearStartsWith(string.Format("org_user_service_list_{0}_", organisation.Slug));
                }
            }
        }

        /// <summary>
        /// Sets active state, expiry, credit and billing currency on the subscription and the same
        /// active state on one named organisation. Only that organisation's cache entries are
        /// cleared.
        /// </summary>
        public void UpdateActive(long id, long organisationId, bool active, DateTime expiry, decimal creditRemaining, long billingCurrencyId)
        {
            var entry = Context.Subscriptions.Find(id);
            entry.IsActive = active;
            // When the expiry moves, the renewal date is set to one month before the new expiry,
            // as if a monthly period had just been paid. An unchanged expiry keeps the existing
            // renewal date.
            if (entry.Expiry != expiry)
            {
                entry.LastRenewalDate = expiry.AddMonths(-1);
            }
            entry.Expiry = expiry;
            entry.CreditRemaining = creditRemaining;
            entry.BillingCurrencyId = billingCurrencyId;
            var organisation = Context.Organisations.Where(a => a.Id == organisationId).FirstOrDefault();
            // FirstOrDefault returns null when organisationId does not exist, and this assignment
            // then throws.
            organisation.IsActive = active;

            // clear the security matrix
            if (entry != null)
            {
                ApplicationDataCache.ClearStartsWith(string.Format("security_matrix_{0}_", organisation.Slug));
                // clear security matrix cache from the data infrastructure layer
                ApplicationDataCache.ClearStartsWith(string.Format("security_matrix__id_{0}", organisation.Id));
                ApplicationDataCache.ClearStartsWith(string.Format("org_user_service_list_{0}_", organisation.Slug));
            }
        }

        public bool IsUserOwnerOfAnySubscriptions(string userName)
        {
            return false;
        }

        /// <summary>
        /// Picks active subscriptions due for renewal. Product types 350, 450 and 550 are excluded,
        /// and the expiry must fall before one day from now. The subscription must also have no
        /// failed payment retries, or its last payment error must be more than a day old.
        /// </summary>
        public IList<Subscription> GetExpiringSubscriptions()
        {
            // Computed once in memory and sent as a parameter, so every row is compared against
            // the same instant.
            var oneDayAgo = DateTime.UtcNow.AddDays(-1);
            return Context.Subscriptions.Where(sub => sub.ProductTypeId != 350 &&
                                                sub.ProductTypeId != 450 &&
                                                sub.ProductTypeId != 550)
                                                     .Where(sub => sub.Expiry < DbFunctions.AddDays(DateTime.UtcNow, 1))
                                                     .Where(sub => sub.IsActive)
                                                     .Where(sub => sub.PaymentRetry == 0 || (sub.PaymentRetry > 0 && sub.LastPaymentErrorDate < oneDayAgo)).ToList();

        }

        /// <summary>
        /// Sets a new owner email and marks that the owner must accept terms and conditions. A
        /// missing subscription is ignored by UpdateById.
        /// </summary>
        public void UpdateOwner(long subscriptionId, string ownerEmail)
        {
            this.UpdateById(subscriptionId, s =>
            {
                s.OwnerEmail = ownerEmail;
                s.OwnerRequiresTAndCAcceptance = true;
            });

            // clear the security matrix - does belong here - but needs to be somewhere
            ApplicationDataCache.ClearStartsWith("security_matrix_");
            ApplicationDataCache.ClearStartsWith("security_matrix__id_");
            ApplicationDataCache.ClearStartsWith("org_user_service_list_");

        }

        /// <summary>
        /// Sets the manager email through UpdateById, then clears the same three cache prefixes for
        /// all organisations.
        /// </summary>
        public void UpdateManager(long subscriptionId, string ManagerEmail)
        {
            this.UpdateById(subscriptionId, s =>
            {
                s.ManagerEmail = ManagerEmail;
            });

            // clear the security matrix - does belong here - but needs to be somewhere
            ApplicationDataCache.ClearStartsWith("security_matrix_");
            ApplicationDataCache.ClearStartsWith("security_matrix__id_");
            ApplicationDataCache.ClearStartsWith("org_user_service_list_");

        }

        /// <summary>
        /// Returns the add-on type id of each add-on on the subscription, in load order. Duplicates
        /// are kept.
        /// </summary>
        public IList<long> GetSubscriptionAddonBySubscriptionId(long subscriptionId)
        {
            var addOnList = new List<long>();
            // The add-ons are eager-loaded with the subscription, so the loop reads them without
            // extra queries.
            foreach (var addon in Context.Subscriptions.Where(s => s.Id == subscriptionId).Include(t => t.SubscriptionAddons).FirstOrDefault().SubscriptionAddons)
            {
                addOnList.Add(addon.SubscriptionAddonTypeId);
            }
            return addOnList;
        }

        /// <summary>
        /// Not used: subscription contacts are not created through this repository.
        /// </summary>
        public Contact Create(ContactRelation synergyContactRelation, SubscriptionEntry entry)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not used: no caller builds a company contact through this repository.
        /// </summary>
        public Contact CreateSynergyCompany(long ownerProfileId, string ownerEmail, List<string> adminEmails)
        {
            throw new NotImplementedException();
        }
    }
}
