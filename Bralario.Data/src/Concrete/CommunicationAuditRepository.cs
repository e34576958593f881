/*
 * Records and reads audit entries for one communication in table storage. Add fills a new entry
 * with the given ids, user details and text, stamps it with the current UTC time and passes it to
 * the inherited Add. All reads back every entry stored under the partition key built from the
 * organisation, project and communication ids.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage.Table;

namespace Bralario.Data.Concrete
{
    public class CommunicationAuditRepository : TableStorageRepository<CommunicationAudit>, ICommunicationAuditRepository
    {
        public CommunicationAuditRepository(CloudTable table) : base(table)
        {

        }

        public void Add(long organisationId, long projectId, long communicationId, string userName, string userFullname, string text)
        {
            var communicationAudit = new CommunicationAudit();
            communicationAudit.OrganisationId = organisationId;
            communicationAudit.CommunicationId = communicationId;
            communicationAudit.ProjectId = projectId;
            communicationAudit.Username = userName;
            communicationAudit.UserFullname = userFullname;
            communicationAudit.Text = text;
            // UTC keeps the audit timestamps independent of the server's local time zone.
            communicationAudit.AuditDateTime = DateTime.UtcNow;

            Add(communicationAudit);
        }

        public IList<CommunicationAudit> All(long organisationId, long projectId, long communicationId)
        {
            var partitionKey = PartitionKey.Combine(organisationId, projectId, communicationId);
            // ToList runs the partition query and hands the caller a materialised list.
            return Query(partitionKey).ToList();
        }
    }
}
