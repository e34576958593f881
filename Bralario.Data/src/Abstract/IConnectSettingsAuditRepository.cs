/*
 * Appends text audit entries for a connect settings record, with the user name and full name of
 * the user, and lists the entries by organisation id and settings id.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IConnectSettingsAuditRepository
    {
        void Add(long organisationId, long ConnectSettingsId, string userName, string userFullname, string text);
        IList<ConnectSettingsAudit> All(long organisationId, long ConnectSettingsId);
    }
}
