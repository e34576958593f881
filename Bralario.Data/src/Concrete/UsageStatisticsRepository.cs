/*
 * Reads and writes usage statistics in an Azure table, with organisation and period combined into
 * the partition key and the item's date turned into the row key. Upsert looks that key up before
 * choosing Add or Set; All reads one partition.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class UsageStatisticsRepository : TableStorageRepository<UsageStatistics>, IUsageStatisticsRepository
    {
        public UsageStatisticsRepository(CloudTable table) : base(table)
        {
        }


        public void Upsert(UsageStatistics item)
        {
            var searchItem =
                Find(PartitionKey.Combine(item.OrganisationId, item.Period),
                     RowKey.InverseTimeTick(item.Date));

            // When no row exists under the item's keys the item is added; otherwise it goes to
            // Set.
            if (searchItem == null)
            {
                Add(item);
                return;
            }

            Set(item);
        }

        public List<UsageStatistics> All(long organisationId, string period, int limit)
        {
            var query = Query(PartitionKey.Combine(organisationId, period));

            // A limit of zero returns the whole query; any other limit caps a single segment.
            if (limit == 0)
            {
                return query.ToList().ToList();
            }

            return query.ToSegmentedList("", limit).Items.ToList();
        }


    }
}
