/*
 * Declares document-sharing operations keyed mostly by organisation, document and contact.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IDocumentSharesRepository
    {
        void DeleteContact(long organisationId, long documentId, long contactId);
        /// <summary>
        /// AddShare returns a Contact rather than the DocumentShare passed in.
        /// </summary>
        Contact AddShare(DocumentShare documentShare);
        IList<DocumentShare> GetAllSharesForContact(long organisationId, long contactId);
        /// <summary>
        /// MarkAsDownloaded takes no organisation id; it is keyed by the share id and version id,
        /// plus the version number last downloaded.
        /// </summary>
        DocumentShare MarkAsDownloaded(long DocumentShareId, long DocumentVersionId, int LastDownloadedVersion);
        bool IsDocumentShared(long organisationId, long documentId);
        /// <summary>
        /// Takes a list of user emails and returns a single DocumentShare.
        /// </summary>
        DocumentShare GetDocumentShareByUserEmail(long organisationId, long documentId, List<string> userEmails);
        long CountByContactId(long organisationId, long id);
        void GenerateUniqueSetKey();
    }
}
