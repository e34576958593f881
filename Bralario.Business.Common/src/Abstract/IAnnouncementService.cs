/*
 * Declares announcement operations: paged queries under two different criteria types, lookup,
 * upsert and delete by a long id, and a per-user list with dismissal by id.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System.Collections.Generic;
using Bralario.Models.Announcements;
using Announcement = Bralario.Models.Announcements.Announcement;

namespace Bralario.Business.Common.Abstract
{
    public interface IAnnouncementService
    {
        IPagingList<Announcement> GetPaged(AnnouncementFilterCriteria criteria);
        IPagingList<Announcement> GetAnnouncements(AnnouncementsCriteria criteria);
        Announcement FindById(long id);
        Announcement Upsert(Announcement announcement);
        Announcement Delete(long id);
        /// <summary>
        /// No user is passed in, so the implementation has to work out which user it means on its
        /// own.
        /// </summary>
        IList<Announcement> FindAnnouncementsForUser();
        void DismissAnnoucementForUser(long id);
    }
}
