/*
 * Declares a staff audit trail: plain and secured text entries, and a read of every entry for one
 * staff member.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IStaffAuditRepository
    {
        void Add(long organisationId, long staffId, string userName, string userFullname, string text);
        /// <summary>
        /// Takes the same arguments as Add, plus an extra security string.
        /// </summary>
        void AddSecure(long organisationId, long staffId, string userName, string userFullname, string text, string security);
        IList<StaffAudit> All(long organisationId,long staffId);
    }
}
