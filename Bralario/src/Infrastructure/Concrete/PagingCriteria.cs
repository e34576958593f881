/*
 * Base paging state for list requests: page number, page size, sort field and the totals to sum,
 * which the paging extensions read and write back.
 */
using System.Collections.Generic;

namespace Bralario.Infrastructure.Concrete
{
    public class PagingCriteria
    {
        public PagingCriteria()
        {
            //set initial page
            Page = 1;
            //set default pagesize
            PageSize = 10;
            OrderByField = "";
            OrderByFieldAscending = true;
            SumTotals = new Dictionary<string, decimal>();
        }

        public int Page { get; set; }
        public int PageSize { get; set; }
        public bool PersistPageSize { get; set; }
        public int RecordCount { get; set; }

        public string OrderByField { get; set; }
        public bool OrderByFieldAscending { get; set; }
        /// <summary>
        /// True once any key is in SumTotals; each key names a field the paging extensions sum over
        /// the whole query.
        /// </summary>
        public bool HasTotals { get { return SumTotals.Count > 0; } }
        [TSSwaggerExclude]
        public Dictionary<string, decimal> SumTotals { get; set; }
    }
}
