/*
 * Administers subscriptions and the organisations under them: reads and updates their records,
 * deactivates them, and runs batch jobs for card-expiry emails, trial-ending emails and expiry
 * bookkeeping. Most members delegate to repositories on the database unit of work and then call
 * its SaveChanges to commit, so each change is written before the method returns. The batch
 * methods RefreshExpiringCreditCard, RefreshExpiringTrialAccounts and ExpireSubscriptions load
 * candidate subscriptions, act on each one and set a flag or add a purchase-history row so that a
 * later run skips that subscription. Emails are not sent directly: a dictionary of template values
 * is handed to the email queue service together with a job type.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Common.Concrete;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using Microsoft.Azure;

namespace Bralario.Business.Admin.Concrete
{
    /// <summary>
    /// Inherits the practice context and current user from BasePracticeService; the Context
    /// property used by GetTotalActiveProjects comes from that base.
    /// </summary>
    public class SubscriptionsService : BasePracticeService, ISubscriptionsService
    {
        /// <summary>
        /// The unit of work that every read and write here goes through; after changing entities, a
        /// method must call its SaveChanges or nothing is stored.
        /// </summary>
        private IDatabaseUnitOfWork _db;
        /// <summary>
        /// Looks up identity profiles by email or user name; a null result means the address has no
        /// matching user.
        /// </summary>
        private IUserIdentityService _identities;
        private IPaymentGatewayService _paymentGatewayService;
        private ITableUnitOfWork _table;
        /// <summary>
        /// Queue that receives the email jobs built by the two private email helpers.
        /// </summary>
        private IEmailQueueService _emailQueuService;
        private IPurchaseHistoryService _purchaseHistoryService;
        /// <summary>
        /// Source of the current UTC time for CalculateDaysLeftBeforeExpire, which lets that
        /// calculation be tested at a fixed instant.
        /// </summary>
        private IDateTimeProvider _dateTimeProvider; 

        public SubscriptionsService(
            IPracticeDbContext context,
            IDatabaseUnitOfWork db,
            ICurrentUser currentUser,
            IUserIdentityService identities,
            IPaymentGatewayService paymentGatewayService,
            ITableUnitOfWork table,
            IEmailQueueService emailQueuService,
            IDateTimeProvider dateTimeProvider,
            IPurchaseHistoryService purchaseHistoryService) : 
            base(context, currentUser)
        {
            _db = db;
            _identities = identities;
            _paymentGatewayService = paymentGatewayService;
            _table = table;
            _emailQueuService = emailQueuService;
            _purchaseHistoryService = purchaseHistoryService;
            _dateTimeProvider = dateTimeProvider;
        }

        public IList<Organisation> GetAllAccounts()
        {
            return _db.Subscriptions.GetAll();
        }

        /// <summary>
        /// The onlyAccount parameter is not read; paging and filtering depend only on the criteria
        /// passed to the repository.
        /// </summary>
        public IPagingList<Organisation> GetPagedSubscriptions(OrganisationAccountCriteria criteria, bool onlyAccount = true)
        {
            return _db.Subscriptions.GetPaged(criteria);
        }

        public IPagingList<Subscription> GetPagedSubscriptionsForMigration(SubscriptionCriteria criteria)
        {
            // force only ready for migration subscriptions to be returned
            criteria.ReadyForMigration = true;
            // The caller's criteria object is changed in place, so ReadyForMigration stays true on
            // it after the call.
            return _db.Subscriptions.GetPagedSubscriptions(criteria);
        }

        public Subscription GetSubscription(long id)
        {
            // Unlike the plain repository lookups in this class, a missing id throws an exception
            // with the localised not-found message instead of returning null.
            var subscription = _db.Subscriptions.GetById(id);

            if (subscription == null) {
                throw new Exception(Strings.RecordNotFound);
            }

            return subscription;
        }

        public Organisation GetSubscriptionByOrganisationId(long organisationId, long subscriptionId)
        {
            return _db.Subscriptions.GetByOrganisationId(organisationId, subscriptionId);
        }

        public void UpdateSubscription(long id, bool active)
        {
            _db.Subscriptions.UpdateActive(id, active);
            _db.SaveChanges();
        }

        public void UpdateSubscription(long id, long organisationId, bool active, DateTime expiry, decimal creditRemaining, long billingCurrencyId)
        {
            _db.Subscriptions.UpdateActive(id, organisationId, active, expiry, creditRemaining, billingCurrencyId);
            _db.SaveChanges();
        }

        public void UpdateOwner(long subscriptionId, string ownerEmail)
        {
            // The entity is loaded only to confirm it exists; the change itself goes through the
            // repository's UpdateOwner.
            Subscription subscription = _db.Subscriptions.GetById(subscriptionId);
            if (subscription == null) {
                throw new Exception(Strings.RecordNotFound);
            }

            _db.Subscriptions.UpdateOwner(subscriptionId, ownerEmail);
            _db.SaveChanges();
        }

        public void UpdateStorageUsed(long subscriptionId, long storageUsed)
        {
            Subscription subscription = _db.Subscriptions.GetById(subscriptionId);
            if (subscription == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }
            // Only writes when the stored byte count differs, so repeated reports of the same size
            // do not cause a save.
            if (subscription.StorageUsedBytes != storageUsed) {
                subscription.StorageUsedBytes = storageUsed;
                _db.SaveChanges();
            }
        }

        public Subscription GetSubscriptionLegacyId(long id)
        {
            return _db.Subscriptions.GetByLegacyId(id);
        }

        public void RequestMigration(long id, string email)
        {
            // Sets both migration flags and the owner email together, and one SaveChanges commits
            // all three.
            _db.Subscriptions.UpdateById(id, subscription =>
            {
                subscription.CanMigrate = true;
                subscription.RequestMigrate = true;
                subscription.OwnerEmail = email;
            });

            _db.SaveChanges();
        }

        public void UpdateManager(long subscriptionId, string managerEmail)
        {
            Subscription subscription = _db.Subscriptions.GetById(subscriptionId);
            if (subscription == null) {
                throw new Exception(Strings.RecordNotFound);
            }

            _db.Subscriptions.UpdateManager(subscriptionId, managerEmail);
            _db.SaveChanges();
        }

        public void UpdatePaymentRetryCountError(long subscriptionId, long paymentRetryCount, string lastPaymentError)
        {
            _db.Subscriptions.UpdatePaymentRetryCount(subscriptionId, paymentRetryCount, lastPaymentError);
            _db.SaveChanges();
        }

        public void UpdateSubscription(Subscription subscription)
        {
            // Only the two gateway ids and SaveForFuturePayment are copied from the passed object;
            // every other property on it is ignored.
            _db.Subscriptions.UpdateById(subscription.Id, 
            s => {
                s.EWayGatewayId = subscription.EWayGatewayId;
                s.StripeGatewayId = subscription.StripeGatewayId;
                s.SaveForFuturePayment = subscription.SaveForFuturePayment;
            });
            _db.SaveChanges();
        }

        /// <summary>
        /// Will deactivate all organisations associated with the subscription
        /// </summary>
        /// <param name="id"></param>
        public void DeActivateSubscription(long id)
        {
            // The subscription is saved as inactive first, and each organisation is then saved
            // separately, so an exception partway through leaves earlier organisations already
            // deactivated.
            _db.Subscriptions.UpdateById(id, subscription =>
            {
                subscription.IsActive = false;
                _db.SaveChanges();
                // ToList takes a snapshot of the organisations before the loop, which saves inside
                // the loop body.
                subscription.Organisations.ToList().ForEach(organisation =>
                {
                    organisation.IsActive = false;
                    _db.SaveChanges();

                    // Runs after the organisation's inactive flag has been saved, so the contact
                    // update reads the new state.
                    _db.Contacts.UpdateUserNameLinksForOrganisation(organisation.Id);

                    // Cache entries keyed by this organisation's slug and id are removed, and the
                    // two cache prefixes that are not tied to one organisation are removed
                    // entirely, so lists of active organisations are rebuilt on their next read.
                    ApplicationDataCache.ClearStartsWith($"security_matrix_{organisation.Slug}_");
                    ApplicationDataCache.ClearStartsWith($"security_matrix__id_{organisation.Id}");
                    ApplicationDataCache.ClearStartsWith("org_user_service_list_");
                    ApplicationDataCache.ClearStartsWith("user_service_active_organisations_");
                });
            });
        }

        /// <summary>
        /// This only deactivete the organisation and does not touch the subscription
        /// </summary>
        /// <param name="id"></param>
        public void DeActivateOrganisation(long id)
        {
            // Runs the same per-organisation steps as DeActivateSubscription (save, update contact
            // user-name links, clear caches) but does not change the subscription or its other
            // organisations.
            _db.Organisations.UpdateById(id, organisation =>
            {
                organisation.IsActive = false;
                _db.SaveChanges();

                _db.Contacts.UpdateUserNameLinksForOrganisation(organisation.Id);

                ApplicationDataCache.ClearStartsWith($"security_matrix_{organisation.Slug}_");
                ApplicationDataCache.ClearStartsWith($"security_matrix__id_{organisation.Id}");
                ApplicationDataCache.ClearStartsWith("org_user_service_list_");
                ApplicationDataCache.ClearStartsWith("user_service_active_organisations_");
            });
        }

        public IList<string> GetAdministratorEmails(long organisationId)
        {
            // Returns only the email addresses of the repository's admins, in the order the
            // repository gives them.
            return _db.Organisations.GetAdmins(organisationId).Select(x => x.Email).ToList();
        }
 

        public IList<Contact> GetAdministrators(long subscriptionId)
        {
            var contacts = new List<Contact>();

            // Only active organisations are scanned; a subscription id that is not found gives a
            // null here and the call throws.
            _db.Subscriptions.GetById(subscriptionId).Organisations.Where(org => org.IsActive == true).ToList().ForEach(o =>
            {
                // A staff member counts as an administrator only when active, with a non-null
                // SecurityLevel whose IsAdmin is true.
                _db.Contacts.GetAllStaff(o.Id).Where(s => s.IsActive && s.SecurityLevel != null && s.SecurityLevel.IsAdmin).ToList().ForEach(a =>
                {
                    // The same contact can be an administrator in more than one organisation, so
                    // contacts are compared by Id and each is added once.
                    if (contacts.Where(c => c.Id == a.Id).FirstOrDefault() == null)
                    {
                        contacts.Add(a);
                    }
                });
            });
            return contacts.OrderBy(c => c.Name).ToList();

        }
        public IList<Contact> GetActiveAdministrators(long subscriptionId)
        {
            var contacts = new List<Contact>();

            _db.Subscriptions.GetById(subscriptionId).Organisations.Where(org => org.IsActive == true).ToList().ForEach(o =>
            {
                _db.Contacts.GetAllStaff(o.Id).Where(s => s.IsActive && s.SecurityLevel != null && s.SecurityLevel.IsAdmin).ToList().ForEach(a =>
                {
                        // Same selection as GetAdministrators, but each admin must also have an
                        // identity profile with a LastAccessDate; an admin with no profile, or one
                        // whose profile has never been accessed, is left out.
                        var user = _identities.GetUserProfile(a.UserName);
                        if (user?.LastAccessDate.HasValue == true)
                        {
                            if (contacts.Where(c => c.Id == a.Id).FirstOrDefault() == null)
                            {
                                contacts.Add(a);
                            }
                        }

                    
                });
            });
            return contacts.OrderBy(c => c.Name).ToList();
        }

        public IList<ListItem> GetProductItems()
        {
            return _db.Products.GetItems();
        }

        public IList<ListItem> GetAllStaffItems(long organisationId)
        {
            return _db.Staff.GetOrganisationStaffItems(organisationId);
        }

        public IList<ListItem> GetStaffEmailItems(long organisationId)
        {
            return _db.Staff.GetStaffEmailItems(organisationId);
        }

        public bool IsPriceLineUsed(long priceLineId)
        {
            return _db.Subscriptions.IsPriceLineInUse(priceLineId);
        }

        public IList<Subscription> GetExpiringSubscriptions()
        {
            return _db.Subscriptions.GetExpiringSubscriptions();
        }

        public IList<Subscription> GetExpiringByCriteria(ExpiringSubscriptionsCriteria expiringCriteria)
        {
            return _db.Subscriptions.GetExpiringByCriteria(expiringCriteria);
        }

        public Subscription GetSubscriptionDetails(long organisationId)
        {
            return _db.Subscriptions.GetById(organisationId);
        }

        public long GetTotalActiveProjects()
        {

            // Builds a query of ids for organisations whose subscription is active; it is used as
            // a filter in the next statement, not loaded on its own.
            var activeOrganisations = Context.Organisations.Where(activeOrganisation => activeOrganisation.Subscription.IsActive)
                .Select(activeOrganisation => new
                {
                    Id = activeOrganisation.Id
                });
            // Counts distinct projects, so a project with several contacts in active organisations
            // counts once. For example, project 5 with three contacts and project 9 with one gives
            // 2.
            return Context.ProjectContacts.Where(e => activeOrganisations.Any(a => a.Id == e.OrganisationId)).Select(a => a.ProjectId).Distinct().Count();

           
        }
        public void RefreshExpiringCreditCard()
        {
            // The first phase fills in a missing card expiry date for subscriptions returned by
            // FindExpiringInSevenDays, reading it from the payment gateway's stored client.
            _db.Subscriptions.FindExpiringInSevenDays()
                .ToList()
                .Where(s => s.CreditCardExpires == null)
                .ToList()
                .ForEach(s =>
                {
                    // The check repeats the Where filter above and is always true here.
                    if (s.CreditCardExpires == null)
                    {
                        if (s.SaveForFuturePayment)
                        {
                            var client = _paymentGatewayService.GetClientBySubscriptionId(s.Id);
                            if (client != null)
                            {
                                var year = 2000;
                                // A year of two characters or fewer is treated as an offset from
                                // 2000 ("27" gives 2027); a longer one is used as is ("2027" gives
                                // 2027).
                                if (client.CCExpiryYear.Length < 3)
                                {
                                    year = year + client.CCExpiryYear.ToInt();
                                }
                                else
                                {
                                    year = client.CCExpiryYear.ToInt();
                                }

                                // With year 2027 and month "3", this builds 1 March 2027, and
                                // LastDayOfMonth is applied to it before storing it as
                                // CreditCardExpires.
                                var expirator = new DateTime(year, client.CCExpiryMonth.ToInt(), 1);

                                s.CreditCardExpires = expirator.LastDayOfMonth();
                                _db.SaveChanges();
                            }
                        }
                        else
                        {
                            // Subscriptions that do not save card details have their expiry
                            // cleared and the email flag reset. No SaveChanges is called in this
                            // branch.
                            s.CreditCardExpires = null;
                            s.CreditCardExpiryEmailSent = false;
                        }
                    };
                });

            // The second phase emails owners whose card expires within seven days. A null
            // CreditCardExpiryEmailSent counts as not sent, and subscriptions already marked
            // Expired are skipped.
            _db.Subscriptions.FindSubscriptionsWithCardExpireInDays(7)
                .Where(sub => !(sub.CreditCardExpiryEmailSent == true))
                .Where(sub => !sub.Expired)
                .ToList()
                .ForEach(s =>
                {
                    try
                    {
                        // The flag is set and saved only after the send succeeds. On an exception,
                        // such as an owner with no identity, the error is logged, the flag stays
                        // unset and a later run tries again.
                        sendExpiredCreditCardEmail(s);
                        s.CreditCardExpiryEmailSent = true;
                        _db.SaveChanges();
                    }
                    catch (Exception e)
                    {
                        TraceLogger.LogError("Caught exception trying to email expiring trial. Subscription name: "
                            + s.Name + " Exception: " + e);
                    }
                });
        }

        public void SendExpiringCreditCardEmail(long subscriptionId)
        {
            // An unknown id does nothing. A subscription whose owner has no identity makes the
            // helper throw, and this method passes that exception to the caller.
            var subscription = _db.Subscriptions.GetById(subscriptionId);
            if (subscription != null)
            {
                sendExpiredCreditCardEmail(subscription);
            }
        }

        private void sendExpiredCreditCardEmail(Subscription subscription)
        {
            var users = _identities.GetUserByEmail(subscription.OwnerEmail);
            if (users != null)
            {
                var websiteURLAddress = GetWebsiteURL();
                // Uses the first active organisation; when none exists, the subscription's Name
                // fills both the organisation name and the slug values.
                var organisation = subscription.Organisations.Where(org => org.IsActive == true).FirstOrDefault();

                var data = new Dictionary<string, object>();
                data.Add("BaseUrl", websiteURLAddress);
                data.Add("SenderName", users.DisplayName);
                data.Add("OrganisationName", organisation != null ? organisation.Name : subscription.Name);
                data.Add("Slug", organisation == null ? subscription.Name : organisation.Slug);
                data.Add("Email", subscription.OwnerEmail);
                data.Add("expiryDate", subscription.CreditCardExpires);
                data.Add("subscriptionExpiryDate", subscription.Expiry);

                // The found user is passed as the recipient, together with the audience string
                // "Staff".
                _emailQueuService.SendQueueEmail(WellKnownConstants.JobQueueType.SubscriptionCreditCardExpiringSoon, data, users, "Staff");
                return;
            }
            // Reached only when no user matches OwnerEmail, so the caller learns that nothing was
            // queued.
            throw new Exception("No Email was sent, please check that the user has been verified.");
        }



        public void RefreshExpiringTrialAccounts()
        {
            var expiringTrials = _db.Subscriptions.FindExpiringTrials();
            foreach (var trial in expiringTrials.ToList())
            {
                if (!trial.Expired)
                {
                    // A null TrialEmailEndingSent counts as not sent, so only trials never flagged
                    // get the email.
                    if (!trial.TrialEmailEndingSent.GetValueOrDefault(false))
                    {
                        try
                        {
                            // The helper returns quietly when the owner has no identity or there
                            // is no active organisation. The flag is still set to true in those
                            // cases, so that trial is not tried again.
                            sendTrialAccountExpiringSoonEmail(trial);
                            trial.TrialEmailEndingSent = true;
                            _db.SaveChanges();
                        }
                        catch (Exception e)
                        {
                            // On an exception the flag is not saved, so a later run retries this
                            // trial.
                            TraceLogger.LogError("Caught exception trying to email expiring trial. Subscription name: "
                                + trial.Name + " Exception: " + e);
                        }
                    }
                }
            }
        }

        public void ExpireSubscriptions()
        {
            TraceLogger.LogTrace("SubscriptionService.ExpireSubscriptions started");

            // Subscriptions on the ignore list are excluded from the expired set before any
            // purchase history is written.
            var ignoreList = GetSubscriptionIdIgnoreList();
            var expiredSubscriptions = _db.Subscriptions.FindExpiredSubscriptions(ignoreList);
            TraceLogger.LogTrace(string.Format("SubscriptionService.ExpireSubscriptions expiredSubscriptions count: {0}", expiredSubscriptions.Count()));
            
            var subscriptionIds = expiredSubscriptions.Select(s => s.Id).Distinct().ToList();
            TraceLogger.LogTrace(string.Format("SubscriptionService.ExpireSubscriptions subscriptionIds count: {0}", subscriptionIds.Count()));
            TraceLogger.LogTrace(string.Format("SubscriptionService.ExpireSubscriptions subscriptionIds {0}", subscriptionIds.ToCVSList()));

            // all the associated purchase history records for the expired subscriptions
            var purchaseHistories = _db.PurchaseHistory.GetBySubscriptionIds(subscriptionIds);

            expiredSubscriptions.ForEach(sub =>
            {
                // get the latest purchase history associated with the subscription
                var latestPurchaseHistory = purchaseHistories.Where(p => p.SubscriptionId == sub.Id).OrderByDescending(a => a.Id).Take(1).SingleOrDefault();
                if (latestPurchaseHistory == null)
                    latestPurchaseHistory = new PurchaseHistory();
                
                // Trials get an Expired status row and paid subscriptions get a Cancel row. Each
                // is skipped when the latest row already has that status, so running the job again
                // adds no duplicate.
                if (sub.IsTrial)
                {
                    if (latestPurchaseHistory.SubscriptionStatusId != (long)WellKnownConstants.SubscriptionStatus.Expired)
                    {
                        _purchaseHistoryService.Create(
                            new PurchaseHistory()
                            {
                                SubscriptionId = sub.Id,
                                ProductId = sub.ProductTypeId,
                                EffectiveDate = sub.Expiry,
                                Staff = sub.Staff < 1  ? 1 : sub.Staff,
                                StorageSpace = sub.StorageSpace,
                                FreeStorageGB = sub.FreeStorageGB,
                                PurchasedStorageGB = sub.PurchasedStorageGB,
                                SubscriptionStatusId = (int) WellKnownConstants.SubscriptionStatus.Expired,
                                SubscriptionStatus = WellKnownConstants.SubscriptionStatus.Expired.ToString(),
                                SubscriptionPaymentId = null
                            }, true);
                    }
                }
                else
                {
                    if (latestPurchaseHistory.SubscriptionStatusId != (long)WellKnownConstants.SubscriptionStatus.Cancel)
                    {
                        _purchaseHistoryService.Create(
                            new PurchaseHistory()
                            {
                                SubscriptionId = sub.Id,
                                ProductId = sub.ProductTypeId,
                                EffectiveDate = sub.Expiry,
                                Staff = sub.Staff < 1 ? 1 : sub.Staff,
                                StorageSpace = sub.StorageSpace,
                                FreeStorageGB = sub.FreeStorageGB,
                                PurchasedStorageGB = sub.PurchasedStorageGB,
                                SubscriptionStatusId = (int)WellKnownConstants.SubscriptionStatus.Cancel,
                                SubscriptionStatus = WellKnownConstants.SubscriptionStatus.Cancel.ToString(),
                                SubscriptionPaymentId = null
                            }, true);
                    }
                }
            });

            // One save at the end commits whatever the Create calls left pending for the whole
            // batch.
            _db.SaveChanges();

            TraceLogger.LogTrace("SubscriptionService.ExpireSubscriptions ended");
        }

        public string GetWebsiteURL()
        {
            // A non-empty BaseUrl on the current user wins; otherwise the CallbackUrl app setting
            // is returned, which is null if that setting is absent.
            if (!string.IsNullOrEmpty(_db.CurrentUser.BaseUrl))
            {
                return _db.CurrentUser.BaseUrl;
            }
            else
            {
                return ConfigurationManager.AppSettings["CallbackUrl"];
            }
        }

        private void sendTrialAccountExpiringSoonEmail(Subscription subscription)
        {
            var users = _identities.GetUserByEmail(subscription.OwnerEmail);
            if (users != null)
            {
                // The subscription is loaded again by id to reach its organisations. Without an
                // active organisation no email is queued and the method returns without error.
                var organisation = _db.Subscriptions.GetById(subscription.Id).Organisations.Where(org => org.IsActive == true).FirstOrDefault();

                if (organisation != null)
                {
                    var data = new Dictionary<string, object>();
                    string callbackUrl = GetWebsiteURL();

                    data.Add("BaseUrl", callbackUrl);
                    data.Add("SenderName", users.DisplayName);
                    data.Add("OrgName", organisation.Name);
                    data.Add("Slug", organisation.Slug);
                    data.Add("OrganisationId", organisation?.Id);
                    data.Add("Email", subscription.OwnerEmail);
                    data.Add("DateTime", subscription.Expiry);

                    // Unlike the card-expiry email, no user object is passed as the recipient
                    // here; the owner's address travels only in the Email value.
                    _emailQueuService.SendQueueEmail(WellKnownConstants.JobQueueType.TrialExpiringSoon, data,null,"Staff");
                }
            }
        }

        public void RequestProjectFinancialsRecalculation(List<long> organisationIds)
        {
            _db.Organisations.RequestProjectFinancialsRecalculation(organisationIds);
        }

        public List<long> GetSubscriptionIdIgnoreList()
        {
            // The setting is a comma-separated list of ids: "12,34" gives [12, 34]. An empty
            // entry, as in "12,,34", makes long.Parse throw.
            string listOfIds = ConfigurationManager.AppSettings["SubscriptionIdIgnoreList"];

            var ignoreList = new List<long>();

            if(!string.IsNullOrEmpty(listOfIds))
                ignoreList = listOfIds.Split(',').Select(long.Parse).ToList();

            // Only when the environment setting equals "live" are subscriptions owned by one fixed
            // email domain added; Union merges them with the configured ids and removes
            // duplicates.
            if(ConfigurationManager.AppSettings["SynergyEnvironment"] == "live") {
                var internalOrganisations = _db.Organisations.All()
                    .Where(o => o.Subscription.OwnerEmail.Contains("@vendor.example"))
                    .Select(p => p.Subscription.Id)
                    .ToList();
                ignoreList = ignoreList.Union(internalOrganisations).ToList();
            }

            return ignoreList;
        }

        public void SetSubscriptionExpiry(long id, DateTime Expiry)
        {
            _db.Subscriptions.UpdateById(id, sub => 
            {
                sub.Expiry = Expiry;
            });

            _db.SaveChanges();
        }

        public void SetSubscriptionUpdatedDate(long id, DateTime UpdatedDate)
        {
            // The previous SuppressTimestampUpdate value is kept so it can be restored after the
            // save, while the explicit UpdatedDate is written with automatic timestamping switched
            // off.
            bool value = _db.SuppressTimestampUpdate;
            _db.SuppressTimestampUpdate = true;
            _db.Subscriptions.UpdateById(id, sub =>
            {
                sub.UpdatedDate = UpdatedDate;
            });

            _db.SaveChanges();
            _db.SuppressTimestampUpdate = value;
        }

        public void SetMigrationFromDate(long id, DateTime date)
        {
            _db.Subscriptions.UpdateById(id, sub =>
            {
                sub.MigrationFromDate = date;
            });

            _db.SaveChanges();
        }

        public void RepairDocumentTemplates()
        {
            GetAllAccounts()
                .Where(s => s.IsActive && !s.Slug.Contains("|"))
                .ToList()
                .ForEach(o =>
                {
                    string templateType = "transmittal";
                    // Document types are compared in lower case, so "Transmittal" also matches. A
                    // template is added only when no default of that type exists, so running this
                    // repeatedly adds nothing more.
                    if (_db.WordTemplates.GetAll(o.Id).Where(t => t.DocumentType.ToLower() == templateType && t.IsDefault).FirstOrDefault() == null)
                    {
                        _db.WordTemplates.OnBoardTemplate(o.Id, templateType);
                    };
                });
        }

        public long CalculateDaysLeftBeforeExpire(long subscriptionId)
        {
            // A subscription id that is not found gives null and the property reads below throw.
            var subscription = _db.Subscriptions.GetById(subscriptionId);
            
            DateTime now = _dateTimeProvider.UtcNow;
            // if trial
            if (subscription.IsTrial)
            {
                // A trial returns the number of days in its expiry month, whatever the date: an
                // expiry in February 2024 gives 29.
                return DateTime.DaysInMonth(subscription.Expiry.Year, subscription.Expiry.Month); // time left depends on days in month, not days left in current subscription period
            }
            // if PlannedTrialExpiry - time left only until trial expires
            if (subscription.PlannedTrialExpiry != null
                && subscription.PlannedTrialExpiry > _dateTimeProvider.UtcNow
                && subscription.PlannedTrialExpiry < subscription.Expiry)
            {
                // When a planned trial expiry lies between now and the subscription expiry,
                // counting starts from that date, so the result is the number of days from the
                // planned trial expiry to Expiry.
                now = (DateTime)subscription.PlannedTrialExpiry;
            }
            // otherwise - time left until subscription expires         
            double totalDays = Math.Round((subscription.Expiry.Subtract(now)).TotalDays, 2);
            return Int32.Parse(totalDays.ToString("0"));
        }

        public IList<Contact> GetActiveStaffs(long subscriptionId)
        {
            // Every organisation is included, inactive ones too.
            var organisations = _db.Subscriptions.GetById(subscriptionId).Organisations.ToList();

            var contacts = new List<Contact>();
            organisations.ForEach(o =>
            {
                // Results are appended without de-duplication, so a contact returned for two
                // organisations appears twice, unlike in GetAdministrators.
                contacts.AddRange(_db.Contacts.GetActiveStaff(o.Id));
            });
            return contacts;

        }

        public void ResetMigrationTimers(long subscirptionId)
        {
            _db.Subscriptions.ResetMigrationTimers(subscirptionId);
            _db.SaveChanges();
        }

        public void UpdateMigrationStartDateTime(long subscirptionId, DateTime startDateTime)
        {
            _db.Subscriptions.UpdateMigrationStartDate(subscirptionId, startDateTime);
            _db.SaveChanges();
        }

        public void UpdateMigrationEndDateTime(long subscirptionId, DateTime endDateTime)
        {
            _db.Subscriptions.UpdateMigrationEndDate(subscirptionId, endDateTime);
            _db.SaveChanges();
        }

        public void UpdateMigrationCalculationTime(long subscirptionId, long migrationCalculationTime)
        {
            _db.Subscriptions.UpdateMigrationCalculcationTime(subscirptionId, migrationCalculationTime);
            _db.SaveChanges();
        }

        public long GetMigrationCalculationTime(long subscriptionId)
        {
            return _db.Subscriptions.GetMigrationCalculationTime(subscriptionId);
        }

        public DateTime? GetMigrationStartDateTime(long subscriptionId)
        {
            return _db.Subscriptions.GetMigrationStartDateTime(subscriptionId);
        }

        public DateTime? GetMigrationEndDateTime(long subscriptionId)
        {
            return _db.Subscriptions.GetMigrationEndDateTime(subscriptionId);
        }

        public void UpdateMigrationDetails(Subscription subscription)
        {
            _db.Subscriptions.UpdateMigrationDetails(subscription);
            _db.SaveChanges();
        }

        public IList<long> GetSubscriptionAddonBySubcriptionId(long subscriptionId)
        {
            return _db.Subscriptions.GetSubscriptionAddonBySubscriptionId(subscriptionId);
        }
    }
}
