/*
 * Records and reads audit entries for a contact in table storage. Add stamps each entry with the
 * current UTC time. AddForMigration instead takes the timestamp from the caller and returns the
 * entry with its Id set from the RowKey that the inherited Add reports. All returns every entry in
 * the partition built from the organisation and contact ids.
 */
using Bralario.Data.Abstract;

using Bralario.Models;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Infrastructure.Abstract;
using System;
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage.Table;

namespace Bralario.Data.Concrete
{
    public class ContactAuditRepository : TableStorageRepository<ContactAudit>, IContactAuditRepository
    {
        public ContactAuditRepository(CloudTable table) : base(table)
        {

        }

        public void Add(long organisationId, long ContactId, string userName, string userFullname, string text)
        {
            var audit = new ContactAudit();
            audit.OrganisationId = organisationId;
            audit.ContactId = ContactId;
            audit.Username = userName;
            audit.UserFullname = userFullname;
            audit.Text = text;
            audit.AuditDateTime = DateTime.UtcNow;

            Add(audit);
        }

        /// <summary>
        /// Keeping the caller's date lets an imported entry carry its own timestamp rather than the
        /// time of import.
        /// </summary>
        public ContactAudit AddForMigration(long organisationId, long contactId, string userName, string userFullname, string text, DateTime date)
        {
            var audit = new ContactAudit();
            audit.OrganisationId = organisationId;
            audit.ContactId = contactId;
            audit.Username = userName;
            audit.UserFullname = userFullname;
            audit.Text = text;
            audit.AuditDateTime = date;

            var response = Add(audit);
            // Copying the RowKey lets the caller identify the stored row through the returned
            // audit's Id.
            audit.Id = response.RowKey;
            return audit;
        }

        public IList<ContactAudit> All(long organisationId, long ContactId)
        {
            // Only organisation and contact ids form the key, so all audit entries of one contact
            // share a partition.
            var partitionKey = PartitionKey.Combine(organisationId, ContactId);
            return Query(partitionKey).ToList();
        }
    }
}
