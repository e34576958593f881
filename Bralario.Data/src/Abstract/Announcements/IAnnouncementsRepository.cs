/*
 * Declares the data-access contract for announcements: create, filtered paging, lookup, update and
 * delete by long id, plus a listing for the current user and a dismissal keyed by user name.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Models.Announcements;
using Announcement = Bralario.Models.Announcements.Announcement;

namespace Bralario.Data.Abstract.Announcements
{
	public interface IAnnouncementsRepository
	{
		Announcement Create(Announcement announcement);
		IPagingList<Announcement> Get(AnnouncementFilterCriteria criteria);
		Announcement GetById(long id);
		Announcement Update(Announcement announcement);
		void Delete(long id);

		IPagingList<Announcement> GetAnnouncements(ICurrentUser user, AnnouncementsCriteria criteria);

		void DismissAnnouncement(long id, string userName);
	}
}
