/*
 * Records and reads audit entries for one document version in table storage. Add stamps each entry
 * with the current UTC time and passes it to the inherited Add. All reads back the entries stored
 * under a partition key combined from the organisation, document and version ids.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Concrete
{
    public class DocumentAuditRepository : TableStorageRepository<DocumentAudit>, IDocumentAuditRepository
    {
        public DocumentAuditRepository(CloudTable table)
            : base(table)
        {
        }

        public void Add(long organisationId, long documentId, long documentVersionId, string userName, string userFullname, string text)
        {
            // Write to change history document
            var versionHistory = new DocumentAudit()
            {
                OrganisationId = organisationId,
                DocumentId = documentId,
                DocuemntVersionId = documentVersionId,
                Username = userName,
                UserFullname = userFullname,
                Text = text,
                AuditDateTime = System.DateTime.UtcNow
            };

            Add(versionHistory);
        }

        public IList<DocumentAudit> All(long organisationId, long documentId, long documentVersionId)
        {
            // The lookup uses all three ids together, so matching on just the document id is not
            // possible here.
            return Query(PartitionKey.Combine(organisationId, documentId, documentVersionId)).ToList();
        }
    }
}
