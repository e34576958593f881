/*
 * Page-number paging summary; IPagingList adds the page's items and the criteria that produced
 * them.
 */
using System.Collections.Generic;

namespace Bralario.Infrastructure.Abstract
{
    public interface IPaging
    {
        int TotalItems { get; } 
        int CurrentPage { get; } 
        int PageSize { get; } 
        int TotalPages { get; }
        bool HasNext { get; }
    }

    public interface IPagingList<T> : IPaging
    {
        IList<T> Items { get; }    
        IFilterCriteria Criteria { get; }
    }
}
