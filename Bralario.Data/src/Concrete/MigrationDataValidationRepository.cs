/*
 * Stores migration data validation records in table storage, keyed by organisation. All returns
 * every record stored under an organisation's key, and Upsert replaces the record stored for the
 * item's organisation.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class MigrationDataValidationRepository : TableStorageRepository<MigrationDataValidation>, IMigrationDataValidationRepository
    {
        //entity PartitionKey is OrganisationId
        public MigrationDataValidationRepository(CloudTable table) : base(table) { }

        public void Upsert(MigrationDataValidation item)
        {
            var find = Query(item.OrganisationId.ToString()).ToList().FirstOrDefault();
            // Remove runs before Add, so a found record for this organisation is replaced by the
            // new item rather than merged into it.
            if (find != null)
            {
                Remove(find);
            }
            Add(item);
        }

        public List<MigrationDataValidation> All(long organisationId)
        {
            return Query(organisationId.ToString()).ToList().ToList();
        }
    }
}
