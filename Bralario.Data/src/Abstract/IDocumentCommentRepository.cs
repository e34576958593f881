/*
 * Declares document comment storage: add and delete by id, a full list per document, and a paged
 * query.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface IDocumentCommentRepository
    {
        DocumentComment DeleteComment(long organisationId, long id);
        DocumentComment AddComment(DocumentComment documentComment);
        List<DocumentComment> GetCommentsByDocumentId(long organisationId, long documentId);
        /// <summary>
        /// Project, staff and contact ids are nullable filters, while documentId is always
        /// required.
        /// </summary>
        IPagingList<DocumentComment> GetPaged(long organisationId, long? projectId, long? staffId, long? contactId, long documentId, PagingCriteria pagingCriteria);
    }
}
