/*
 * Lets the current user list, fetch and close entries in the user job queue, always restricting
 * queries to the signed-in user's name taken from the unit of work. Get builds or reuses criteria
 * and sets the username on them, and Close changes only a job owned by that user before saving.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class UserJobQueueService : IUserJobQueueService
    {
        private IDatabaseUnitOfWork _unitOfWork;

        public UserJobQueueService(IDatabaseUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public IPagingList<UserJobQueue> Get(UserJobQueueCriteria criteria)
        {
            if (criteria == null)
                criteria = new UserJobQueueCriteria();
            // Any username supplied by the caller is overwritten, so results always belong to the
            // current user.
            criteria.Username = _unitOfWork.CurrentUser.UserName;
            return _unitOfWork.UserJobQueue.Get(criteria);
        }

        public void Close(long id)
        {
            // The callback sets Closed only when the job belongs to the current user; for another
            // user's job nothing is changed before SaveChanges.
            _unitOfWork.UserJobQueue.Update(id, (jobToUpdate) =>
            {
                if(jobToUpdate.Username == _unitOfWork.CurrentUser.UserName)
                    jobToUpdate.Closed = true;
            });

            _unitOfWork.SaveChanges();
        }

        public UserJobQueue Get(long id)
        {
            var criteria = new UserJobQueueCriteria();
            criteria.Username = _unitOfWork.CurrentUser.UserName;
            criteria.Id = id;
            var pagedJobs = _unitOfWork.UserJobQueue.Get(criteria);

            // An id that does not exist or belongs to another user yields no items, so null is
            // returned.
            if(pagedJobs != null && pagedJobs.Items != null && pagedJobs.Items.Count > 0)
            {
                return pagedJobs.Items.First();
            } else
            {
                return null;
            }
        }
    }
}
