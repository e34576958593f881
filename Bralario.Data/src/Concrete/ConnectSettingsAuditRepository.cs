/*
 * Writes and reads audit entries for connect settings in an Azure storage table through the base
 * TableStorageRepository. Add fills a new entry, stamps it with the current UTC time and hands it
 * to the base Add. All returns the entries in the partition that PartitionKey.Combine builds from
 * the organisation id and the settings id.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class ConnectSettingsAuditRepository : TableStorageRepository<ConnectSettingsAudit>, IConnectSettingsAuditRepository
    {
        public ConnectSettingsAuditRepository(CloudTable table) : base(table)
        {
        }

        public void Add(long organisationId, long ConnectSettingsId, string userName, string userFullname, string text)
        {
            var item = new ConnectSettingsAudit();
            item.OrganisationId = organisationId;            
            item.ConnectSettingsId = ConnectSettingsId;
            item.Username = userName;
            item.UserFullname = userFullname;
            item.Text = text;
            // UtcNow keeps audit times independent of the server's time zone.
            item.AuditDateTime = DateTime.UtcNow;
            base.Add(item);
        }
        public IList<ConnectSettingsAudit> All(long organisationId, long ConnectSettingsId)
        {
            return Query(PartitionKey.Combine(organisationId, ConnectSettingsId)).ToList();
        }
    }
}
