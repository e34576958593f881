/*
 * Writes audit text for one communication within an organisation and project, with the user's name
 * and full name, and lists those entries.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ICommunicationAuditRepository
    {
        void Add(long organisationId, long projectId, long communicationId, string userName, string userFullname, string text);

        IList<CommunicationAudit> All(long organisationId, long projectId, long communicationId);
    }
}
