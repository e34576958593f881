/*
 * Stores KeyTranslation entities in a cloud table, with the partition built from the organisation
 * id and a table name. Each organisation's translations for one table therefore share a partition,
 * and the legacy id is the second key for single lookups.
 */
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Models.Legacy;
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure.Concrete;
using Bralario.Models.Models.Legacy;

namespace Bralario.Data.Concrete.Admin.Legacy
{
   public class KeyTranslationsRepository : TableStorageRepository<KeyTranslation>, IKeyTranslationsRepository
    {
        public KeyTranslationsRepository(CloudTable table) : base(table) { }

        public void Create(KeyTranslation keyTransation)
        {
            this.Add(keyTransation);
        }

        public KeyTranslation Get(string legacyId, string tableName, long organisationId)
        {
            // For organisation 42 and table "Projects", the partition comes from
            // PartitionKey.Combine("42", "Projects"), and Find looks up the legacy id within it.
            string tenantPartition = PartitionKey.Combine(organisationId.ToString(), tableName);
            return this.Find(tenantPartition, legacyId.ToString());
        }

        public IList<KeyTranslation> GetAllForTable(string tableName, long organisationId)
        {
            string tenantPartition = PartitionKey.Combine(organisationId.ToString(), tableName);

            // Query reads the whole partition, so this returns every translation stored for that
            // organisation and table.
            return this.Query(tenantPartition).ToList();
        }
    }
}
