using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.Identity.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Models.Announcements;
using Bralario.Models.Projects;
using Bralario.Business.Common.Abstract;
using Announcement = Bralario.Models.Announcements.Announcement;

namespace Bralario.Business.Common.Concrete
{
    public class AnnouncementService : IAnnouncementService
    {
        // In the constructor we require an IDatabaseUnitOfWork to be passed in when the IOC container constructs
        // a new instance of the AnnouncementService class.  
        private IDatabaseUnitOfWork unitOfWork;

        // variable to hold the object used to access user information
        private IUserIdentityService userIdentityService;

        // constructor
        public AnnouncementService(IDatabaseUnitOfWork unitOfWork, IUserIdentityService userIdentityService)
        {
            // At this point the IOC container will have already assigned the IDatabaseUnitOfWork to the requested
            // argument into the constructor.  We set the class variable to this object so we can make use of
            // the object later in our service methods.
            this.unitOfWork = unitOfWork;

            this.userIdentityService = userIdentityService;
        }

        /// <summary>
        /// Throws when no announcement has the id, and returns the entity as it was loaded before
        /// the delete.
        /// </summary>
        public Announcement Delete(long id)
        {
            var existing = unitOfWork.Announcements.GetById(id);

            if (existing == null)
                throw new Exception(L10n.Strings.RecordNotFound);

            unitOfWork.Announcements.Delete(existing.Id);
            unitOfWork.SaveChanges();

            return (existing);
        }

        /// <summary>
        /// Converts the stored UTC start and expiry dates to office local time on the entity that
        /// the repository returned.
        /// </summary>
        public Announcement FindById(long id)
        {
            var announcement = unitOfWork.Announcements.GetById(id);
            // The result of GetById is not null-checked here, so an unknown id fails at this
            // property access.
            if (announcement.StartDate.HasValue)
            {
                announcement.StartDate = announcement.StartDate.Value.AsLocalTime("AUS Eastern Standard Time");
            }
            if (announcement.ExpiryDate.HasValue)
            {
                announcement.ExpiryDate = announcement.ExpiryDate.Value.AsLocalTime("AUS Eastern Standard Time");
            }

            return announcement;
        }

        /// <summary>
        /// Each item on the page is converted from UTC to office local time before it is returned,
        /// so callers always see local dates.
        /// </summary>
        public IPagingList<Announcement> GetPaged(AnnouncementFilterCriteria criteria)
        {
            var pagedData = unitOfWork.Announcements.Get(criteria);
            foreach (var item in pagedData.Items)
            {
                if (item.StartDate.HasValue)
                {
                    item.StartDate = item.StartDate.Value.AsLocalTime("AUS Eastern Standard Time");
                }
                if (item.ExpiryDate.HasValue)
                {
                    item.ExpiryDate = item.ExpiryDate.Value.AsLocalTime("AUS Eastern Standard Time");
                }
            }
            return pagedData;
        }

        /// <summary>
        /// Stores dates in UTC after they are normalised to whole office days: the start is local
        /// midnight and the expiry is 23:59 local on its day.
        /// </summary>
        public Announcement Upsert(Announcement announcement)
        {
            Announcement updated;

            if (announcement.StartDate.HasValue)
                announcement.StartDate = announcement.StartDate.Value.Date.ToUtcTime("AUS Eastern Standard Time");

            if (announcement.ExpiryDate.HasValue)
            {
                // 23 * 60 + 59 = 1439 minutes, so an expiry of 5 March becomes 5 March 23:59
                // office time, then converted to UTC.
                var localExpiryTime = announcement.ExpiryDate.Value.Date.AddMinutes(23 * 60 + 59).ToUtcTime("AUS Eastern Standard Time");
                announcement.ExpiryDate = localExpiryTime;
            }
            // An Id of 0 marks a new record; any other value is treated as an existing record to
            // update.
            if (announcement.Id == 0)
            {
                updated = unitOfWork.Announcements.Create(announcement);
            }
            else
            {
                updated = unitOfWork.Announcements.Update(announcement);
            }

            unitOfWork.SaveChanges();

            return (updated);
        }

        /// <summary>
        /// Returns at most one announcement, because the criteria ask for page 1 with a page size
        /// of 1, filtered to unread.
        /// </summary>
        public IList<Announcement> FindAnnouncementsForUser()
        {
            var announcements = new List<Announcement>();

            AnnouncementsCriteria criteria = new AnnouncementsCriteria
            {
                Page = 1,
                PageSize = 1,
                State = WellKnownConstants.AnnouncementFilters.Unread
            };

            announcements.AddRange(unitOfWork.Announcements.GetAnnouncements(unitOfWork.CurrentUser, criteria).Items);

            return (announcements);
        }

        /// <summary>
        /// Records the dismissal for the current user, then clears that user's cached notification
        /// data.
        /// </summary>
        public void DismissAnnoucementForUser(long id)
        {
            unitOfWork.Announcements.DismissAnnouncement(id, unitOfWork.CurrentUser.UserName);
            unitOfWork.SaveChanges();

            // we need to reset the counter on the screen so clear the data from memory - it will reset next time the user logs in
            ApplicationDataCache.Clear(string.Format("profile_notifications_{0}", unitOfWork.CurrentUser.UserName));
        }

        public IPagingList<Announcement> GetAnnouncements(AnnouncementsCriteria criteria)
        {

            return unitOfWork.Announcements.GetAnnouncements(unitOfWork.CurrentUser, criteria);
        }
    }
}
