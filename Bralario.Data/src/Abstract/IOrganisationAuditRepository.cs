/*
 * Declares adding organisation audit entries by user name and full name, and listing them per
 * organisation. AddSecure takes an extra security string.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IOrganisationAuditRepository
    {
        void Add(long organisationId, string userName, string userFullname, string text);
        void AddSecure(long organisationId, string userName, string userFullname, string text, string security);
        IList<OrganisationAudit> All(long organisationId);
    }
}
