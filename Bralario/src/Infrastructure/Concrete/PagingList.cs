/*
 * One page of items with the total count, from which the page count and whether another page
 * follows are derived.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{
    public class PagingList<T> : IPagingList<T>
    {
        public PagingList()
        {
        }


        public PagingList(int totalCount, int page, int pageSize, IList<T> items)
        {
            TotalItems = totalCount;
            Items = items;

            CurrentPage = page;
            PageSize = pageSize;
        }


        /// <summary>
        /// Writes the page and size back into the criteria, so it matches the page actually served,
        /// such as page 1 after an out-of-range page was reset.
        /// </summary>
        public PagingList(int totalCount, int page, int pageSize, IList<T> items, IFilterCriteria criteria)
        {
            TotalItems = totalCount;
            Items = items;

            CurrentPage = page;
            PageSize = pageSize;

            Criteria = criteria;
            if (criteria != null)
            {
                Criteria.Page = CurrentPage;
                Criteria.PageSize = PageSize;
            }
        }


        public int TotalItems { get; private set; }


        public IFilterCriteria Criteria { get; private set; }


        public IList<T> Items { get; private set; }


        public int CurrentPage { get; private set; }


        public int PageSize { get; private set; }


        public int TotalPages
        {
            // Decimal division rounds up a partial last page: 25 items at size 10 give 3 pages; a
            // size of 0 or less reports 1.
            get { return PageSize > 0 ? (int)Math.Ceiling(TotalItems / (decimal)PageSize) : 1; }
        }
        
        public bool HasNext
        {
            get { return TotalPages > CurrentPage; }
        }
    }
}
