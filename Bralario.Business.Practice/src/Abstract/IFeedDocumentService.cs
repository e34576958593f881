/*
 * Declares feed document queries. A single lookup and the download details also take a logged-in
 * contact id; other members return paged document versions, feed item maps keyed by long ids, and
 * paged share audits. The DocumentVersion alias pins that name to the Bralario.Models type.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using DocumentVersion = Bralario.Models.DocumentVersion;

namespace Bralario.Business.Practice.Abstract
{
    public interface IFeedDocumentService
    {
        FeedDocument GetById(long organisationId, long loggedInUserContactId, long feedDocumentId);

        IPagingList<DocumentVersion> GetPagedDocuments(long organisationId, FeedPagingCriteria criteria);

        Dictionary<long, List<FeedDocument>> GetAccessibleFeedItemsForDocumentVersion(long organisationId,
            long projectId, long loggedInUserContactId, List<long> documentVersionIds);

        Dictionary<long, List<FeedItem>> GetFeedItemsForDocument(long organisationId, List<long> documentIds);

        IPagingList<DocumentShareAudit> GetDocumentShares(long organisationId, long documentId, PagingCriteria criteria);
        /// <summary>
        /// actualFileNameWithExtension is an out parameter, so every implementation must assign it
        /// before returning.
        /// </summary>
        BlobDownloadModel GetFeedDocumentDownloadDetails(long organisationId, long loggedInUserContactId, long feedDocumentId, out string actualFileNameWithExtension);
    }
}
