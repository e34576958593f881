/*
 * Stores and queries notifications and their per-user recipient rows on the shared practice
 * context. Create, Update, Delete and Dismiss only stage changes on tracked entities, and nothing
 * here saves, so those changes persist only when the context is saved. Reads select notifications
 * by recipient username, parent entity or id. GetGrouped adds filters for organisation access,
 * active organisation and subscription, subscription expiry and notification family, then groups
 * by parent entity and pages whole groups rather than single notifications.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Models.Notifications;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Bralario.Infrastructure.Abstract;
using Bralario.L10n;
using Notification = Bralario.Models.Notifications.Notification;
namespace Bralario.Data.Concrete
{
    public class NotificationsRepository : INotificationsRepository
    {
        /// <summary>
        /// Context injected by the caller; every query and change in this class goes through it.
        /// </summary>
        private IPracticeDbContext _db;

        public NotificationsRepository(IPracticeDbContext db)
        {
            _db = db;
        }

        public Notification Create(Notification notification)
        {
            // The context's set creates the instance and fields are copied across one by one, so
            // the argument itself is never added and the returned entity is the one the context
            // holds.
            var entity = _db.Notifications.Create();
            entity.EntityId = notification.EntityId;
            entity.EntityType = notification.EntityType;
            entity.ParentEntityId = notification.ParentEntityId;
            entity.ParentEntityType = notification.ParentEntityType;

            entity.NotificationFamily = notification.NotificationFamily;
            entity.StartDate = notification.StartDate;
            entity.ExpiryDate = notification.ExpiryDate;
            entity.OrganisationId = notification.OrganisationId;
            entity.NotificationType = notification.NotificationType;
            entity.DetailInfoUrl = notification.DetailInfoUrl;
            entity.Text = notification.Text;

            entity.ProjectId = notification.ProjectId;
            entity.ContactId = notification.ContactId;
            // Parameters move through the model's own get/set pair rather than a plain property
            // assignment.
            entity.SetParameters(notification.GetParameters());

            // Only marks the entity as added; nothing is written until the context is saved.
            _db.Notifications.Add(entity);
            return entity;
        }

        public void Delete(long id)
        {
            // The row is loaded first because Remove needs the entity; an unknown id throws
            // KeyNotFoundException instead of being ignored.
            var dbNotification = _db.Notifications.FirstOrDefault(x => x.Id == id);

            if (dbNotification == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }
            _db.Notifications.Remove(dbNotification);
        }

        public void Dismiss(string username, long notificationId)
        {
            // If the user has no recipient row for this notification, the call does nothing and
            // raises no error.
            var recepient = _db.NotificationRecipients
                               .Where(eachRecipient => eachRecipient.NotificationId == notificationId &&
                                                       eachRecipient.Username == username)
                               .FirstOrDefault();
            if (recepient != null)
            {
                // Dismissing an already read notification overwrites ReadDate with the new UTC
                // time.
                recepient.IsRead = true;
                recepient.ReadDate = DateTime.UtcNow;
            }
        }

        public IPagingList<Notification> Get(string username, PagingCriteria criteria)
        {
            // Keeps notifications that have at least one recipient row for the username, with
            // recipients loaded. Newest StartDate comes first, and Id breaks ties so page
            // boundaries stay stable between requests.
            return _db.Notifications.Include(eachNotification => eachNotification.NotificationRecipients)
                                    .Where(eachNotification => eachNotification.NotificationRecipients
                                                                               .Where(eachRecipient => eachRecipient.Username == username)
                                                                               .Any() == true)
                                    .OrderByDescending(eachNotification => eachNotification.StartDate)
                                    .ThenByDescending(eachNotification => eachNotification.Id)
                                    .ToPagingList(criteria);
        }

        public Notification Get(string parentEntityType, string parentEntityId, string notificationType)
        {
            // Returns the first match on parent type, parent id and notification type, or null. No
            // ordering is applied, so with duplicates this query does not fix which one comes
            // back.
            return _db.Notifications.Where(eachNotification => eachNotification.ParentEntityType == parentEntityType &&
                                                               eachNotification.ParentEntityId == parentEntityId &&
                                                               eachNotification.NotificationType == notificationType)
                                    .FirstOrDefault();
        }

        /// <summary>
        /// All notifications of one parent entity in no set order; an empty list when none match.
        /// </summary>
        public List<Notification> GetByParentEntity(string parentEntityType, string parentEntityId)
        {
            return _db.Notifications.Where(eachNotification => eachNotification.ParentEntityType == parentEntityType &&
                                                                eachNotification.ParentEntityId == parentEntityId).ToList();
        }

        public Notification GetById(long id)
        {
            return _db.Notifications.Where(x => x.Id == id)
                                    .FirstOrDefault();
        }

        public IPagingList<List<Notification>> GetGrouped(string username, NotificationsCriteria criteria)
        {
            // Ids of the organisations the user may see; notifications from any other organisation
            // are dropped below.
            var accessibleOrgs = _db.GetAccessableOrganisations(username);

            var query = _db.Notifications.Include(eachNotification => eachNotification.Contact);
            // Only the Read filter value selects read notifications; any other State, null
            // included, selects unread ones.
            var hasRead = criteria.State == WellKnownConstants.NotificationFilters.Read;

            // A notification is kept only if this user has a recipient row whose read flag
            // matches.
            query = query.Where(eachNotification => eachNotification.NotificationRecipients.Where(eachRecipient => eachRecipient.Username == username && eachRecipient.IsRead == hasRead)
                                                                                           .Any() == true);

            query = query.Where(eachNotification => accessibleOrgs.Contains(eachNotification.OrganisationId) == true &&
                                                    eachNotification.Organisation.IsActive == true &&
                                                    eachNotification.Organisation.Subscription.IsActive == true);

            // selective notifications display logic
            var adjustNowForGracePeriodExpiry = DateTime.UtcNow.AddDays(-1 * WellKnownConfig.GetGracePeriodDays);
            // The whole OR chain is the condition of the ?: operator. Basic, standard and trial
            // products, subscriptions with an empty gateway id, and those not saving a payment
            // must be unexpired right now. Any other subscription stays visible for the grace
            // period after expiry. With 3 grace days, a subscription that expired 2 days ago
            // passes in the second case and fails in the first.
            query = query.Where(eachNotification => (eachNotification.Organisation.Subscription.ProductTypeId == WellKnownConstants.ProductType.BASIC ||
                                                             eachNotification.Organisation.Subscription.ProductTypeId == WellKnownConstants.ProductType.STANDARD ||
                                                             eachNotification.Organisation.Subscription.ProductTypeId == WellKnownConstants.ProductType.TRIAL ||
                                                string.IsNullOrEmpty(eachNotification.Organisation.Subscription.StripeGatewayId)  ||
                                                eachNotification.Organisation.Subscription.SaveForFuturePayment == false  ?
                                                eachNotification.Organisation.Subscription.Expiry > DateTime.UtcNow :
                                                eachNotification.Organisation.Subscription.Expiry > adjustNowForGracePeriodExpiry));

            // Families not listed in the criteria are excluded, so an empty family list yields no
            // notifications.
            query = query.Where(eachNotification => criteria.NotificationFamilies.Contains(eachNotification.NotificationFamily));

            query.ToString();

            // Optional incremental filters keep only notifications with a higher Id, or updated
            // after the timestamp; both can apply together.
            if (criteria.GreaterThanNotificationId != null)
            {
                query = query.Where(eachNotification => eachNotification.Id > criteria.GreaterThanNotificationId.Value);
            }

            if (criteria.GreaterThanTimestamp != null)
            {
                query = query.Where(eachNotification => eachNotification.UpdatedDate > criteria.GreaterThanTimestamp.Value);
            }

            // Groups by parent entity id and type. Each group keeps its notifications and the
            // latest CreatedDate among them, and that date orders the groups.
            var grouped = query.GroupBy(eachNotification => new {
                                 eachNotification.ParentEntityId,
                                 eachNotification.ParentEntityType
                                }).Select(eachGrouped => new {
                                    key = eachGrouped.Key,
                                    GroupedNotifications = eachGrouped.Select(eachGroupedItem => eachGroupedItem).ToList(),
                                    MostRecentNotification = eachGrouped.Select(eachGroupedItem => eachGroupedItem.CreatedDate).OrderByDescending(eachGroupedItem => eachGroupedItem).FirstOrDefault()
                                 }).AsQueryable();

            // Counts groups, not notifications, before paging, so the total covers all pages.
            var count = grouped.Count();

            // Skips (Page - 1) * PageSize groups: page 3 of size 10 skips 20 and takes the next
            // 10.
            var groupsQuery = grouped
                                     .OrderByDescending(eachRecord => eachRecord.MostRecentNotification)
                                     .Skip((criteria.Page - 1) * criteria.PageSize);
            // A PageSize below 1 leaves out Take, so every remaining group is returned.
            if (criteria.PageSize >= 1)
            {
                groupsQuery = groupsQuery.Take(criteria.PageSize);
            }
            var pagedGroups = groupsQuery.ToList();
            var groupedList = new List<List<Notification>>();

            // Drops the keys and dates and keeps only each group's notification list, in the
            // sorted group order.
            pagedGroups.ToList().ForEach(eachQueryResult => groupedList.Add(eachQueryResult.GroupedNotifications));


            return new PagingList<List<Notification>>(count, criteria.Page, criteria.PageSize, groupedList);
        }

        public Notification Update(Notification notification)
        {
            // SingleOrDefault throws if more than one row shares the Id; a missing row throws
            // KeyNotFoundException.
            var dbNotification = _db.Notifications
                                    .SingleOrDefault(x => x.Id == notification.Id);
            if (dbNotification == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }
            // Only these fields are copied; family, project, contact and parameters keep their
            // stored values.
            dbNotification.EntityId = notification.EntityId;
            dbNotification.EntityType = notification.EntityType;
            dbNotification.ParentEntityId = notification.ParentEntityId;
            dbNotification.ParentEntityType = notification.ParentEntityType;
            dbNotification.StartDate = notification.StartDate;
            dbNotification.ExpiryDate = notification.ExpiryDate;
            dbNotification.OrganisationId = notification.OrganisationId;
            dbNotification.NotificationType = notification.NotificationType;
            dbNotification.DetailInfoUrl = notification.DetailInfoUrl;
            dbNotification.Text = notification.Text;
            // The tracked entity is returned, and its edits are written when the context is saved.
            return dbNotification;
        }
    }
}
