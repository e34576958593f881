/*
 * Tracks which help items each user has dismissed by keeping a DismissedHelp row for a user name
 * and help id pair in the practice database context. Hide adds the row only when no match exists,
 * Show removes a match, and IsHidden reports whether one exists. None of the methods saves, so the
 * changes take effect only when the context is saved elsewhere.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class DismissedHelpRepository : EfRepository<IPracticeDbContext, DismissedHelp>, IDismissedHelpRepository
    {
        private readonly IPracticeDbContext _db;

        public DismissedHelpRepository(IPracticeDbContext db) : base(db)
        {
            _db = db;
        }

        public void Hide(string userName, string helpId)
        {
            var dismissedHelp = _db.DismissedHelp.FirstOrDefault(x => x.UserName == userName && x.HelpId == helpId);
            // The existence check keeps repeated Hide calls from adding duplicate rows for the
            // same pair.
            if (dismissedHelp == null)
            {
                _db.DismissedHelp.Add(new DismissedHelp { UserName = userName, HelpId = helpId });
            }
        }

        public bool IsHidden(string userName, string helpId)
        {
            var dismissedHelp = _db.DismissedHelp.FirstOrDefault(x => x.UserName == userName && x.HelpId == helpId);
            return dismissedHelp != null;
        }

        public void Show(string userName, string helpId)
        {
            DismissedHelp dismissedHelp = _db.DismissedHelp.FirstOrDefault(x => x.UserName == userName && x.HelpId == helpId);
            if (dismissedHelp != null)
            {
                _db.DismissedHelp.Remove(dismissedHelp);
            }            
        }
    }
}
