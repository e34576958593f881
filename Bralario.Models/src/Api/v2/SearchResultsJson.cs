/*
 * Wraps one page of search results with paging totals, converting each SearchResultItem through
 * SearchResultItemJson.CopyToJson.
 */
namespace Bralario.Models.Api.v2
{
    using System;
    using System.Collections.Generic;

    using Bralario.Infrastructure;

    public class SearchResultsJson
    {
        /// <summary>
        /// Defaults to page 1 with 10 items per page for an instance built without CopyToJson.
        /// </summary>
        public SearchResultsJson()
        {
            this.CurrentPage = 1;
            this.PageSize = 10;
            this.Items = new List<SearchResultItemJson>();
        }

        public long TotalItems { get; set; }

        public SearchCriteria Criteria { get; set; }

        public List<SearchResultItemJson> Items { get; set; }

        public int CurrentPage { get; set; }

        public int PageSize { get; set; }

        public int TotalPages { get; set; }

        public bool HasNext { get; set; }

        /// <summary>
        /// TotalPages rounds up: 23 items at a PageSize of 10 give 2.3, so 3 pages, and HasNext is
        /// true on pages 1 and 2 only. With no items there are 0 pages and HasNext is false. A
        /// PageSize of 0 makes the decimal division throw.
        /// </summary>
        public static SearchResultsJson CopyToJson(SearchResults from)
        {
            var to = new SearchResultsJson
            {
                Criteria = from.Criteria,
                TotalItems = from.TotalCount,
                CurrentPage = from.Criteria.Page,
                PageSize = from.Criteria.PageSize,
                TotalPages = (int)Math.Ceiling((decimal)from.TotalCount / from.Criteria.PageSize)
            };

            foreach (SearchResultItem item in from.ResultItems)
            {
                to.Items.Add(SearchResultItemJson.CopyToJson(item));
            }

            to.HasNext = to.CurrentPage < to.TotalPages;
            return to;
        }
    }
}
