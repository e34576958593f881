/*
 * Declares download records scoped by organisation, with creation, lookup by id or document, and a
 * search for an existing download.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IDocumentDownloadRepository
    {
        /// <summary>
        /// Create takes a callback that receives the new DocumentDownload, so the caller fills in
        /// its fields.
        /// </summary>
        DocumentDownload Create(long organisationId, Action<DocumentDownload> onCreated);
        DocumentDownload GetbyId(long organisationId, long id);
        IList<DocumentDownload> GetByDocumentId(long organisationId, long documentId);
        /// <summary>
        /// The feed item and reply ids are nullable; the other four ids are required.
        /// </summary>
        DocumentDownload GetExistingDownload(long organisationId, long documentId, long documentVersionId, long contactId, long? feedItemId, long? feedItemReplyId);
    }
}
