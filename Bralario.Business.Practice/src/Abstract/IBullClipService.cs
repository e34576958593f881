/*
 * Declares operations against a service reached by login: connection state, project summaries, and
 * moving documents between it and local projects and folders. IsConnected and Logout take no
 * arguments, so any session from Connect is held by the implementation between calls.
 */
using Bralario.Business.Practice.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IBullClipService
    {
        #region Public Methods

        bool IsConnected();

        bool Connect(string username, string password);

        void Logout();

        BullClipProjectSummary GetProjectSummary(long organisationId, long projectId);

        bool UploadSynergyDocument(long organisationId, long projectId, long documentId, long documentVersionId, string tempFolder);

        BullClipDocumentSummary ReplaceDocumentWithLatestVersionByDocumentId(long organisationId, long documentId);

        BullClipDocumentSummary ReplaceDocumentWithLatestVersion(long organisationId, long documentExternalLinkId);

        BullClipDocumentSummary Remove(long organisationId, long documentExternalLinkId);

        /// <summary>
        /// External project and document ids are strings while local project and folder ids are
        /// longs, so both sides' identifiers must be passed.
        /// </summary>
        BullClipDocumentSummary ImportAsNewDocument(long organisationId, long projectId, string externalProjectId, string externalId, string name, long folderId);

        BullClipDocumentSummary ImportAnnotationsAsNewDocument(long organisationId, long projectId, string externalProjectId, string externalId, string name, bool includeMetadata, long folderId);

        #endregion Public Methods
    }
}
