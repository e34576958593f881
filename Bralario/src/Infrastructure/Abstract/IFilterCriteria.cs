/*
 * Holds the list-view state that a query needs: free-text search, tags, a filter id, an
 * active-state choice with its option lists, paging, ordering and optional summed totals.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Infrastructure.Abstract
{
    public interface IFilterCriteria
    {
        string Search { get; set; }
        int? FilterId { get; set; }
        string Tags { get; set; }
        int? ActiveId { get; set; }
        List<ListItemString> ActiveOptions { get; set; }
        List<ListItemIdDescription> ActiveList { get; set; }
        List<FilterOption> FilterOptions { get; set; }

        /// <summary>
        /// IsDefault and HasFilterOptions are methods, while IsFiltered and HasTotals are read-only
        /// properties that callers cannot set.
        /// </summary>
        bool IsDefault();
        bool IsFiltered { get; }
        bool OverrideIsDefault { get; set; }
        string ViewName { get; set; }
        /// <summary>
        /// Page, PageSize and RecordCount carry the paging state, with PersistPageSize as a
        /// settable flag beside them.
        /// </summary>
        int Page { get; set; }
        int PageSize { get; set; }
        bool PersistPageSize { get; set; }
        int RecordCount { get; set; }
        string OrderByField { get; set; }
        bool OrderByFieldAscending { get; set; }
        bool HasTotals { get; }
        /// <summary>
        /// Maps a name to a decimal sum.
        /// </summary>
        Dictionary<string, decimal> SumTotals { get; set; }
        bool HasFilterOptions();
    }
}
