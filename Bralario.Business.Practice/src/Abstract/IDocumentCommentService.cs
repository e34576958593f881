/*
 * Declares adding, deleting and listing comments on documents, including a paged query.
 */
using System.Collections.Generic;

using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;


namespace Bralario.Business.Practice.Abstract
{
    public interface IDocumentCommentService
    {
        DocumentComment DeleteComment(long organisationId, long id);
        DocumentComment AddComment(DocumentComment documentComment);
        List<DocumentComment> GetCommentsByDocumentId(long organisationId, long documentId);
        /// <summary>
        /// Project, staff and contact ids are nullable and each can be left null, while the
        /// document id is required.
        /// </summary>
        IPagingList<DocumentComment> GetPaged(
            long organisationId, 
            long? projectId, 
            long? staffId, 
            long? contactId,
            long documentId,
            PagingCriteria pagingCriteria
            );
    }
}
