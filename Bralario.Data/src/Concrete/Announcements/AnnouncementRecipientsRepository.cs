/*
 * Holds an injected practice database context and nothing else, with no queries or writes of its
 * own. Recipient read rows are written through the announcement's collection in the announcements
 * repository.
 */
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


namespace Bralario.Data.Concrete.Announcements
{
    public class AnnouncementRecipientsRepository : IAnnouncementRecipientsRepository
    {
        private readonly IPracticeDbContext _db;
        public AnnouncementRecipientsRepository(IPracticeDbContext db)
        {
            _db = db;
        }
    }
}
