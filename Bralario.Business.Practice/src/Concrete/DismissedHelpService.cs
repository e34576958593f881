/*
 * Records, checks and clears a per-user dismissal of a help item identified by a string id, using
 * the unit of work's DismissedHelp repository and saving after each change.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class DismissedHelpService : IDismissedHelpService
    {
        private readonly IDatabaseUnitOfWork _unitOfWork;

        public DismissedHelpService(IDatabaseUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public void HideHelp(string userName, string helpId)
        {
            _unitOfWork.DismissedHelp.Hide(userName, helpId);
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Read-only lookup; unlike HideHelp and ShowHelp, it does not call SaveChanges.
        /// </summary>
        public bool IsHidden(string userName, string helpId)
        {
            return _unitOfWork.DismissedHelp.IsHidden(userName, helpId);
        }

        public void ShowHelp(string userName, string helpId)
        {
            _unitOfWork.DismissedHelp.Show(userName, helpId);
            _unitOfWork.SaveChanges();
        }
    }
}
