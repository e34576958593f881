/*
 * Declares queries on documents attached to feed items within an organisation. Two checks ask
 * whether a given document version is shared or is part of any transmittal. Two batch lookups
 * return dictionaries keyed by long id, one for feed documents accessible to a contact per version
 * and one for feed items per document. GetDownloadAudit returns a paged download audit for one
 * document.
 */
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract
{
    public interface IFeedDocumentsRepository
    {
        FeedDocument GetById(long organisationId, long feedDocumentId);
        bool IsDocumentShared(long organisationId, long documentId, long documentVersionId);
        Dictionary<long, List<FeedDocument>> GetAccessibleFeedItemsForDocumentVersion(long organisationId, long loggedInUserContactId, long loggedInUserProjectContactId, List<long> documentVersionIds);
        Dictionary<long, List<FeedItem>> GetSharedWithForDocuments(long organisationId, List<long> documentIds);
        IPagingList<DocumentShareAudit> GetDownloadAudit(long organisationId, long documentId, PagingCriteria criteria);
        bool IsDocumentPartOfAnyTransmittal(long organisationId, long documentId, long documentVersionId);
    }
}
