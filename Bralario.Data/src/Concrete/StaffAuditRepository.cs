/*
 * Writes staff audit entries to an Azure table through the base TableStorageRepository, and reads
 * back the entries for one staff member. Both write methods stamp the entry with the current UTC
 * time and store it through the base Add. AddSecure also sets SecurityMatrix. Entries are read by
 * a partition key combined from the organisation id and the staff id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class StaffAuditRepository : TableStorageRepository<StaffAudit>, IStaffAuditRepository
    {
        public StaffAuditRepository(CloudTable table) : base(table)
        {

        }

        public void Add(long organisationId, long staffId, string userName, string userFullname, string text)
        {
            var audit = new StaffAudit
            {
                OrganisationId = organisationId,
                StaffId = staffId,
                Username = userName,
                UserFullname = userFullname,
                Text = text,
                AuditDateTime = DateTime.UtcNow
            };

            Add(audit);
        }

        public void AddSecure(long organisationId, long staffId, string userName, string userFullname, string text, string security)
        {
            var audit = new StaffAudit
            {
                OrganisationId = organisationId,
                StaffId = staffId,
                Username = userName,
                UserFullname = userFullname,
                Text = text,
                SecurityMatrix = security,
                AuditDateTime = DateTime.UtcNow
            };

            Add(audit);
        }

        /// <summary>
        /// Queries a single partition, built from the organisation and staff ids, and returns all
        /// of its entries as a list. The list is empty when no audit has been written for that
        /// pair.
        /// </summary>
        public IList<StaffAudit> All(long organisationId, long staffId)
        {
            return Query(PartitionKey.Combine(organisationId, staffId))
                .ToList();
        }
    }
}
