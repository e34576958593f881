/*
 * Saves ARPU metric rows to table storage under the period and the date converted by DateToInt,
 * and lists them by period. Upsert chooses Add or Set depending on whether a row already exists
 * under those two keys.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class SaasMetricARPURepository : TableStorageRepository<SaasMetricARPU>, ISaasMetricARPURepository
    {
        public SaasMetricARPURepository(CloudTable table) : base(table) { }

        public void Upsert(SaasMetricARPU item)
        {
            var find = Find(item.Period, item.Date.DateToInt().ToString());
            if (find == null)
            {
                Add(item);
            }
            else
            {
                Set(item);
            }
        }

        public List<SaasMetricARPU> All(string period, int limit)
        {
            var query = Query(period);
            // A limit of zero means no cap, so every row under the period is read.
            if (limit == 0)
            {
                return query.ToList().ToList();
            }
            return query.ToSegmentedList("", limit).Items.ToList();
        }
    }
}
