/*
 * Declares project share sets and lookups of the document shares made through them.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IShareSetRepository
    {
        List<ShareSet> GetByProjectId(long organisationId, long projectId);
        ShareSet GetById(long organisationId, long id);
        /// <summary>
        /// Create needs a projectId as well as the organisation, and the callback receives the new
        /// ShareSet.
        /// </summary>
        ShareSet Create(long organisationId, long projectId, Action<ShareSet> onCreated);
        ShareSet Update(long organisationId, long id, Action<ShareSet> onUpdate);
        /// <summary>
        /// Looks up by documentId and returns ShareSetDocument items rather than ShareSet entities.
        /// </summary>
        List<ShareSetDocument> GetSharesByDocumentId(long organisationId, long documentId);
        void Delete(long organisationId, long id);
    }
}
