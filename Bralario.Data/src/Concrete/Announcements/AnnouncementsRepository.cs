/*
 * Stores, lists and edits announcements through the injected practice context, and tracks each
 * user's read state for them. Create, Update and Delete only stage changes on the context, since
 * nothing here saves, so the caller must commit them. Each of them also clears cached entries
 * whose keys start with "profile_notifications_". Get filters all announcements by published flag
 * and text. GetAnnouncements builds one user's feed from active, published, in-window
 * announcements, split by that user's recipient rows, and DismissAnnouncement writes those rows,
 * moving an item from the unread view to the read view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Bralario.Resources;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Announcements;
using System.Linq.Expressions;
using Bralario.Models.Announcements;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure;
using System.Data.Entity;
using Bralario.L10n;
using Bralario.Data.Office;
using Announcement = Bralario.Models.Announcements.Announcement;

namespace Bralario.Data.Concrete.Announcements
{
    public class AnnouncementsRepository : IAnnouncementsRepository
    {

        private readonly IPracticeDbContext _db;
        public AnnouncementsRepository(IPracticeDbContext db)
        {
            _db = db;
        }

        public Announcement Create(Announcement announcement)
        {
            var newAnnouncement = _db.Announcements.Create();

            if (string.IsNullOrWhiteSpace(announcement.Subject))
                throw new Exception("Subject is required");

            if (string.IsNullOrWhiteSpace(announcement.Text))
                throw new Exception("Text is required");

            // With nullable dates the lifted comparison is false when either side is null, so an
            // open start or expiry passes. Only two set dates with the expiry earlier are
            // rejected, e.g. start on day 10 and expiry on day 9.
            if (announcement.ExpiryDate < announcement.StartDate)
            {
                throw new Exception("Expiry can not be before Start");
            }

            // The publish stamp comes from the database server's UTC clock rather than the
            // application's clock.
            DateTime id_utcNow = _db.Database.SqlQuery<DateTime>("SELECT GETUTCDATE()").FirstOrDefault();

            if (announcement.IsPublished)
            {
                // The stamp goes onto the new entity so the created row carries its published date.
                newAnnouncement.PublishedDate = id_utcNow;
            }

            newAnnouncement.Subject = announcement.Subject;
            newAnnouncement.Text = announcement.Text;
            newAnnouncement.Type = announcement.Type;
            newAnnouncement.IsActive = announcement.IsActive;
            newAnnouncement.IsPublished = announcement.IsPublished;
            newAnnouncement.OpenInNewPage = announcement.OpenInNewPage;
            newAnnouncement.Link = announcement.Link;
            newAnnouncement.StartDate = announcement.StartDate;
            newAnnouncement.ExpiryDate = announcement.ExpiryDate;
            // Add only attaches the entity; the row is written when the caller saves the context.
            _db.Announcements.Add(newAnnouncement);

            Infrastructure.ApplicationDataCache.ClearStartsWith("profile_notifications_");

            return newAnnouncement;
        }

        public void Delete(long id)
        {

            // A missing id raises KeyNotFoundException rather than being ignored.
            var announcementToRemove = _db.Announcements.FirstOrDefault(x => x.Id == id);
            if (announcementToRemove == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            _db.Announcements.Remove(announcementToRemove);

            ApplicationDataCache.ClearStartsWith("profile_notifications_");
        }

        public IPagingList<Announcement> Get(AnnouncementFilterCriteria criteria)
        {
            IQueryable<Announcement> query = _db.Announcements.AsQueryable();

            // PublishedOptionId 1 keeps published rows and 2 keeps unpublished ones; any other
            // value, such as 0, applies no published filter.
            if (criteria.PublishedOptionId == 1)
                query = query.Where(x => x.IsPublished == true);

            if (criteria.PublishedOptionId == 2)
                query = query.Where(x => x.IsPublished == false);

            // The search is matched as a substring of either the subject or the text; a null or
            // empty search leaves the query unfiltered.
            if (!String.IsNullOrEmpty(criteria.Search))
                query = query.Where(a => a.Subject.Contains(criteria.Search) || a.Text.Contains(criteria.Search));

            // Id as a tie-breaker gives announcements that share a start date a fixed order, so
            // consecutive pages neither overlap nor drop rows.
            query = query.OrderByDescending(x => x.StartDate).ThenByDescending(x => x.Id);

            return query.ToPagingList(criteria, true);
        }

        public Announcement GetById(long id)
        {
            // Returns null rather than throwing when no announcement has the id.
            return _db.Announcements.FirstOrDefault(x => x.Id == id);
        }


        public Announcement Update(Announcement announcement)
        {

            // SingleOrDefault also throws if more than one row matches the id.
            var existingAnnouncement = _db.Announcements.SingleOrDefault(x => x.Id == announcement.Id);
            if (existingAnnouncement == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            if (String.IsNullOrWhiteSpace(announcement.Subject))
                throw new Exception("Subject is required");

            if (String.IsNullOrWhiteSpace(announcement.Text))
                throw new Exception("Text is required");

            if (announcement.ExpiryDate < announcement.StartDate)
            {
                throw new Exception("Expiry can not be before Start");
            }


            // The stamp is set when the stored entity goes from unpublished to published, compared
            // before the new values are copied.
            if (!existingAnnouncement.IsPublished && announcement.IsPublished)
            {
                DateTime id_utcNow = _db.Database.SqlQuery<DateTime>("SELECT GETUTCDATE()").FirstOrDefault();
                existingAnnouncement.PublishedDate = id_utcNow;
            }


            existingAnnouncement.Subject = announcement.Subject;
            existingAnnouncement.Type = announcement.Type;
            existingAnnouncement.IsActive = announcement.IsActive;
            // Unpublishing keeps the earlier PublishedDate, and publishing again later overwrites
            // it with a new stamp.
            existingAnnouncement.IsPublished = announcement.IsPublished;
            existingAnnouncement.OpenInNewPage = announcement.OpenInNewPage;
            existingAnnouncement.Link = announcement.Link;
            existingAnnouncement.Text = announcement.Text;
            existingAnnouncement.StartDate = announcement.StartDate;
            existingAnnouncement.ExpiryDate = announcement.ExpiryDate;

            ApplicationDataCache.ClearStartsWith("profile_notifications_");
            return existingAnnouncement;
        }

        public IPagingList<Announcement> GetAnnouncements(ICurrentUser user, AnnouncementsCriteria criteria)
        {
            // Recipients are included because both the read and unread filters below test the
            // current user's recipient rows.
            var announcements = _db.Announcements.Include(x => x.AnnouncementRecipients)
                .Where(x => x.IsActive && x.IsPublished);

            if (criteria.State == WellKnownConstants.AnnouncementFilters.Read)
            {
                // Read view: announcements where this user has a recipient row marked read.
                announcements = announcements.Where(x => x.AnnouncementRecipients.Any(r => r.Username == user.UserName && r.IsRead == true));
            }
            else
            {
                // Any other state is the unread view: there is no row for this user yet, or the
                // row is still marked unread. An announcement the user has never dismissed
                // therefore shows as unread.
                announcements = announcements.Where(x => !x.AnnouncementRecipients.Where(a => a.Username == user.UserName).Any() ||
                                                          x.AnnouncementRecipients.Where(a => a.Username == user.UserName && a.IsRead == false).Any());
            }

            // The window is inclusive at both ends, and a null date leaves that side open. This
            // uses the application clock, unlike the database stamps in Create and Update.
            var utcNow = DateTime.UtcNow;
            announcements = announcements.Where(x => x.StartDate == null || x.StartDate <= utcNow);
            announcements = announcements.Where(x => x.ExpiryDate == null || x.ExpiryDate >= utcNow);

            announcements = announcements.AsQueryable();

            announcements = announcements.OrderByDescending(x => x.CreatedDate).ThenByDescending(x => x.Id);

            // The total is counted on the filtered but unpaged query, so the paging list can
            // report every page.
            int count = announcements.Count();
            // A page below 1 is treated as 1. For example, Page 3 with PageSize 10 skips 20 rows,
            // and Page 0 skips none.
            var skip = ((criteria.Page >= 1 ? criteria.Page : 1) - 1) * criteria.PageSize;

            IQueryable<Announcement> query = announcements.Skip(skip);
            // A PageSize of 0 gives a skip of 0 and no Take, so every matching row is returned.
            if (criteria.PageSize > 0)
                query = query.Take(criteria.PageSize);

            var result = query.ToList();

            // The original criteria.Page is passed on, not the clamped value used for the skip.
            return new PagingList<Models.Announcements.Announcement>(count, criteria.Page, criteria.PageSize, result);
        }

        /// <summary>
        /// Marks the announcement read for userName and creates that user's recipient row on the
        /// first dismissal. A missing announcement throws KeyNotFoundException, and the change is
        /// only staged on the context.
        /// </summary>
        public void DismissAnnouncement(long id, string userName)
        {
            var existingAnnouncement = _db.Announcements.Include(x => x.AnnouncementRecipients).SingleOrDefault(x => x.Id == id);

            if (existingAnnouncement == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            var recipient = existingAnnouncement.AnnouncementRecipients.FirstOrDefault(x => x.AnnouncementId == id && x.Username == userName);

            if (recipient != null)
            {
                // Dismissing again refreshes ReadDate to the latest time.
                recipient.ReadDate = DateTime.UtcNow;
                recipient.Username = userName;
                recipient.IsRead = true;
            }
            else
            {
                existingAnnouncement.AnnouncementRecipients.Add(new AnnouncementRecipient
                {
                    AnnouncementId = id,
                    Username = userName,
                    IsRead = true,
                    ReadDate = DateTime.UtcNow
                });
            }
        }

    }
}
