/*
 * Declares share-set handling within a project: building a set from document ids, adding one with
 * a creator identity, sending its emails, and reading share summaries and shared document
 * versions.
 */
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface IShareSetService
    {
        ShareSet Create(long organisationId, long projectId, List<long> documentIds);
        /// <summary>
        /// Unlike Create, this takes the creator's SynergyIdentity and a prepared ShareSet model.
        /// </summary>
        ShareSet Add(long organisationId, SynergyIdentity creator, ShareSet model);

        void SendEmails(long organisationId, long shareSetId);

        List<ShareDocumentSummary> GetSummaryByDocumentId(long organisationId, long documentId);

        List<DocumentVersion> GetSharedDocuments(long organisationId, long projectId);

        ShareSet GetById(long organisationId, long id);
    }
}
