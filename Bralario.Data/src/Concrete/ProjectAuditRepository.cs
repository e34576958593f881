/*
 * Writes and lists project audit entries in an Azure table through the generic table storage base
 * class. The two add methods differ only in where the timestamp comes from and whether the stored
 * key is returned. Listing reads the partition formed from an organisation and project id pair.
 */
using System;
using System.Collections.Generic;

using Microsoft.WindowsAzure.Storage.Table;

using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class ProjectAuditRepository :
        TableStorageRepository<ProjectAudit>,
        IProjectAuditRepository
    {
        public ProjectAuditRepository(
            CloudTable table
        )
            : base(table)
        {
        }


        /// <summary>
        /// Stamps the entry with the current UTC time. The base add result is discarded, so the
        /// entry's Id is not set here.
        /// </summary>
        public void Add(long organisationId, long projectId, string userName, string userFullname, string text)
        {
            var audit = new ProjectAudit() {
                OrganisationId = organisationId,
                ProjectId = projectId,
                Username = userName,
                UserFullname = userFullname,
                Text = text,
                AuditDateTime = DateTime.UtcNow,
            };

            base.Add(audit);
        }

        /// <summary>
        /// Unlike Add, this keeps the caller's date, and copies the row key returned by the base
        /// add into Id so the caller gets the stored key.
        /// </summary>
        public ProjectAudit AddForMigration(long organisationId, long projectId, string userName, string userFullname, string text, DateTime date)
        {
            var audit = new ProjectAudit() {
                OrganisationId = organisationId,
                ProjectId = projectId,
                Username = userName,
                UserFullname = userFullname,
                Text = text,
                AuditDateTime = date,
            };

            EntityAdapter<ProjectAudit> e = base.Add(audit);
            audit.Id = e.RowKey;

            return audit;
        }

        #region Implementation of IProjectAuditRepository

        /// <summary>
        /// Reads only the partition built by combining the two ids. ToList runs the query before
        /// returning.
        /// </summary>
        public IList<ProjectAudit> All(long organisationId, long projectId)
        {
            return base
                .Query(PartitionKey.Combine(organisationId, projectId))
                .ToList();
        }

        #endregion
    }
}
