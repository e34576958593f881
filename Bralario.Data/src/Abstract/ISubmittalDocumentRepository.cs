/*
 * Declares the links between submittals and documents within an organisation.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ISubmittalDocumentRepository
    {
        /// <summary>
        /// Deletion is by the submittal and document pair, not by the link's own id.
        /// </summary>
        void DeleteSubmittalDocument(long organisationId, long submittalId, long documentId);
        /// <summary>
        /// Removes by projectId, a wider scope than a single submittal.
        /// </summary>
        void DeleteByProjectId(long organisationId, long projectId);
        SubmittalDocument Create(SubmittalDocument submittalDocument);
        SubmittalDocument GetById(long organisationId, long id);
        /// <summary>
        /// Paging is limited to one submittalId in addition to the FilterCriteria.
        /// </summary>
        IPagingList<SubmittalDocument> GetPaged(long organisationId, long submittalId, FilterCriteria criteria);
    }
}
