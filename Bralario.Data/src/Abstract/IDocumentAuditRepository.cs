/*
 * Declares an append-and-list audit trail for one document version, keyed by organisation,
 * document and version ids.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IDocumentAuditRepository
    {
        /// <summary>
        /// The user's name and full name are passed as separate strings alongside the audit text.
        /// </summary>
        void Add(long organisationId, long documentId, long documentVersionId, string userName, string userFullname, string text);
        IList<DocumentAudit> All(long organisationId, long documentId, long documentVersionId);
    }
}
