/*
 * Declares storage for submittal shares, scoped by organisation id, with paging per project and
 * lookup by id.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ISubmittalShareRepository
    {
        void DeleteSubmittalShare(long organisationId, long id);
        SubmittalShare Create(SubmittalShare submittalShare);
        SubmittalShare GetById(long organisationId, long id);
        /// <summary>
        /// Answers whether one submittal in one project has already been shared with one contact.
        /// </summary>
        bool HasDocumentBeenSharedWithContact(long organisationId,long submittalId, long projectId, long contactId);
        IPagingList<SubmittalShare> GetPaged(long organisationId, long projectid, FilterCriteria criteria);
    }
}
