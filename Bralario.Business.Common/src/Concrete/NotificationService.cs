using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using static Bralario.Infrastructure.WellKnownConstants;
using Bralario.Models;
using Bralario.Models.Notifications;
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Models.Announcements;
using Notification = Bralario.Models.Notifications.Notification;

namespace Bralario.Business.Common.Concrete
{
    /// <summary>
    /// Serves the current user's notification lists, counts and dismissals, keeping a per-user
    /// count in the application cache under the key built by GetCacheKey.
    /// </summary>
    public class NotificationService : INotificationService
    {
        #region Fields

        private ITableUnitOfWork _table;
        private IPracticeDbContext _context;
        private IPracticeTableContext _storage;
        private IUserIdentityService _userIdentityService;
        private IDatabaseUnitOfWork _unitOfWork;
        #endregion

        #region Constructor
        public NotificationService(ITableUnitOfWork table, IPracticeDbContext context, IPracticeTableContext storage, IDatabaseUnitOfWork unitOfWork, IUserIdentityService userIdentityService)
        {
            _table = table;
            _context = context;
            _storage = storage;
            _unitOfWork = unitOfWork;
            _userIdentityService = userIdentityService;
        }
        #endregion
        
        #region methods
        /// <summary>
        /// Retrieves the combined count of notification groups and announcements for the current user, cached for 60 seconds
        /// </summary>
        /// <param name="userName">not used; the current user is taken from the context</param>
        /// <returns>the combined count</returns>
        [Obsolete]
        public long GetUnreadNotificationCount(string userName)
        {
            // The key must match GetCacheKey so that Dismiss clears this entry; if the two drift
            // apart, a dismissed notification stays counted for up to 60 seconds.
            var cachedValue = ApplicationDataCache.GetOrAddSeconds($"profile_notifications_{_context.CurrentUser.UserName}", 60, () =>
            {
                //we need to cache the result value of 0 otherwise we always hit the database
                var announcementsCriteria = new AnnouncementsCriteria { Page = 1, PageSize = 1, State = AnnouncementFilters.All };
                var announcements = _unitOfWork.Announcements.GetAnnouncements(_context.CurrentUser, announcementsCriteria);

                var notificationsCriteria = new NotificationsCriteria { Page = 1, PageSize = 1, State = NotificationFilters.All };
                // Both queries ask for page 1 with page size 1, because only TotalItems is read;
                // the items themselves are thrown away.
                var notifications = _unitOfWork.Notifications.GetGrouped(_unitOfWork.CurrentUser.UserName, notificationsCriteria);

                // The value is wrapped in CacheLong so that a count of zero is still a cached
                // object. For example, 3 notification groups and 2 announcements give 5.
                return new CacheLong { Value = notifications.TotalItems + announcements.TotalItems };

            });
            // A null from the cache is reported as zero rather than passed on to the caller.
            return cachedValue == null ? 0 : cachedValue.Value;
        }

        /// <summary>
        /// No longer counts notifications; always returns zero
        /// </summary>
        /// <param name="userName">not used</param>
        /// <returns>zero</returns>
        [Obsolete]
        public int GetNotificationCount(string userName)
        {
            return 0;
        }

        /// <summary>
        /// Intelligently gets a list of notifications based on the supplied user name.
        /// Will only return up to the specified limit in a "paged" fashion.
        /// </summary>
        /// <remarks>
        /// 'nextId' is the 'Id' of the notification that represents the end of the list of notifications you currently have.
        /// If the next id is a "1" this is indicative of the listing 'limit' being exceeded and there are no more notifications to retrieve, therefore 'HasMore' = false
        /// If the next id is a "0" this is indicative that there are no more notifications and the method is unable to travel backwards, therefore  'HasMore' = false
        /// If the next id is a valid non "0" or "1" notification id then it is the callers responsibility to increment the numeric value of the id and pass this in to retrieve the next list of notifications
        /// </remarks>
        [Obsolete]
        public ISegmentedList<Bralario.Models.Notification> Get(string username, string nextId, int limit)
        {
            // The caller passes nextId through to the table store unchanged, as the remarks above
            // describe.
            ISegmentedList<Bralario.Models.Notification> notifications = _table.Notifications.Get(username, nextId, limit);
            
            /* organisations for notifications (cache if we have already read it) */
            var organisations = new Dictionary<long, Organisation>();
            // Organisations are looked up once per distinct OrganisationId in this call, so ten
            // notifications for one organisation cost a single database read.
            for (var i = 0; i < notifications.Items.Count; i++)
            {
                /* set the organisation */
                Organisation organisation = null;
                if (!organisations.ContainsKey(notifications.Items[i].OrganisationId))
                {
                    // If the lookup fails, the exception is logged and the notification is
                    // returned without an organisation rather than failing the whole list.
                    try
                    {
                        organisation = _unitOfWork.Organisations.GetById(notifications.Items[i].OrganisationId);
                        // The id is stored only after a lookup that did not throw, so an id whose
                        // lookup failed is tried again for the next notification that carries it.
                        organisations.Add(notifications.Items[i].OrganisationId, organisation);
                    }
                    catch (Exception e)
                    {
                        TraceLogger.LogException(e);
                    }
                }
                else
                {
                    organisation = organisations[notifications.Items[i].OrganisationId];
                }
                // A null organisation, from a failed or empty lookup, leaves the notification's
                // organisation unset.
                if (organisation != null)
                {
                    notifications.Items[i].SetOrganisation(organisation);
                }
            }
            
            return notifications;
        }

        public IPagingList<Notification> GetPaged(PagingCriteria criteria)
        {
            return _unitOfWork.Notifications.Get(_unitOfWork.CurrentUser.UserName, criteria);
        }

        /// <summary>
        /// Maps each stored group into one GroupedNotification and keeps the paging totals of the
        /// underlying query.
        /// </summary>
        public IPagingList<GroupedNotification> GetGrouped(NotificationsCriteria criteria)
        {
            IPagingList<List<Notification>> groupedNotificationsList =
                _unitOfWork.Notifications.GetGrouped(_unitOfWork.CurrentUser.UserName, criteria);
            List<GroupedNotification> output = new List<GroupedNotification>();

            groupedNotificationsList.Items.ToList().ForEach(eachGroup => {
                // A group that is empty, or whose first notification has no project, is mapped
                // with an empty Contact rather than null.
                var contact = new Contact();
                var singleNotification = eachGroup.FirstOrDefault();
                if(singleNotification!=null)
                {
                    if(singleNotification.ProjectId.HasValue)
                    {
                        // The contact is resolved from the first notification in the group only,
                        // so every notification in the group is treated as sharing its
                        // organisation and project.
                        contact= _unitOfWork.Contacts.GetContactByUserNameForPortal(singleNotification.OrganisationId,this._unitOfWork.CurrentUser.UserName, singleNotification.ProjectId.Value);
                    }
                }
               

                GroupedNotification groupedNotification = new GroupedNotification();
                groupedNotification.Map(eachGroup, _unitOfWork.CurrentUser.UserName, contact, _unitOfWork.CurrentUser.TimezoneId);
                output.Add(groupedNotification);
            });
            // TotalItems, CurrentPage and PageSize are copied from the grouped query, so paging
            // stays in step with the groups even though the items are rebuilt.
            return new PagingList<GroupedNotification>(groupedNotificationsList.TotalItems,groupedNotificationsList.CurrentPage,groupedNotificationsList.PageSize,output);
        }

        public Notification FindById(long id)
        {
            return _unitOfWork.Notifications.GetById(id);
        }

        public Notification Update(Notification notification)
        {
            var result = _unitOfWork.Notifications.Update(notification);
            // Update saves at once; any other pending changes in the unit of work are saved with
            // it.
            _unitOfWork.SaveChanges();
            return result;
        }
        /// <summary>
        /// Dismisses supplied notification id's
        /// </summary>
        /// <param name="notificationIds">Ids of the notification to dismiss</param>
        public void Dismiss(long[] notificationIds)
        {
            // A null array is a no-op with nothing saved and the cache untouched; an empty array
            // still saves and clears the cache.
            if (notificationIds == null) return;
            for (int i = 0; i < notificationIds.Length; i++)
            {
                _unitOfWork.Notifications.Dismiss(_unitOfWork.CurrentUser.UserName, notificationIds[i]);
            }
            // All dismissals are saved together after the loop, so the cache is cleared only after
            // the save returns.
            _unitOfWork.SaveChanges();
            // Clearing the cached count makes the next GetUnreadNotificationCount read fresh
            // totals instead of waiting for the 60-second expiry.
            ApplicationDataCache.Clear(GetCacheKey());
        }

        private string GetCacheKey()
        {
            return $"profile_notifications_{_context.CurrentUser.UserName}";
        }

        public void Delete(long id)
        {
            // Unlike Update and Dismiss, this does not call SaveChanges here.
            _unitOfWork.Notifications.Delete(id);
        }

        public void CleanUpNotificationLog()
        {
            // Removes the sent-notification log of the current user only, whatever user the log
            // lookups were made for.
            this._unitOfWork.SentNotificationLogs.Remove(this._unitOfWork.CurrentUser.UserName);
            this._unitOfWork.SaveChanges();
        }

        public SentNotificationLog GetLog(string username)
        {
            return this._unitOfWork.SentNotificationLogs.Get(username);
        }
        #endregion
    }
}
