/*
 * Declares links between documents and external records. Internal project and document ids are
 * longs, while external, external-project and upload ids are strings.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IDocumentExternalLinksRepository
    {
        DocumentExternalLink GetById(long organisationId, long documentExternalLinkId);
        DocumentExternalLink GetByExternalId(long organisationId, string externalId);
        /// <summary>
        /// Takes the external project id as a string, unlike GetByProjectId below, which takes the
        /// internal long id.
        /// </summary>
        IList<DocumentExternalLink> GetByExternalProjectId(long organisationId, string projectId);
        IList<DocumentExternalLink> GetByUploadId(long organisationId, string uploadId);

        IList<DocumentExternalLink> GetByProjectId(long organisationId, long projectId);
        IList<DocumentExternalLink> GetByDocumentId(long organisationId, long documentId);
        DocumentExternalLink Create(long organisationId, DocumentExternalLink documentExternalLink);
        /// <summary>
        /// Update takes the link's id and a callback that receives the link, rather than a
        /// replacement entity.
        /// </summary>
        DocumentExternalLink Update(long organisationId, long documentExternalLinkId, Action<DocumentExternalLink> onUpdating);
        void Delete(long organisationId, long id);
    }
}
