/*
 * Declares paged lookup of user job queue entries by criteria, fetching one entry by id, and
 * closing one by id.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;


namespace Bralario.Business.Practice.Abstract
{
    public interface IUserJobQueueService
    {
        IPagingList<UserJobQueue> Get(UserJobQueueCriteria criteria);
        UserJobQueue Get(long id);
        void Close(long id);
        
    }
}
