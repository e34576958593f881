using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Infrastructure.Abstract;


namespace Bralario.Infrastructure.Concrete
{
    public static class PagingListExtensions
    {
        /// <summary>
        /// Paging for search. When you have a crtiteria, defaut RealiseResultForSum = True will realize the query for sum.
        /// WARING: Query IQueryable have to contain in .Select a criteria.SumTotals for the sum, otherwise the whole expression will be realized.
        /// This'll impact perforamce for query with many records,as all records will be transfered back to client for calculation.
        /// </summary>
        public static IPagingList<T> ToPagingList<T>(this IQueryable<T> query, PagingCriteria criteria, bool realiseResultForSum = true)
        {
            IPagingList<T> returnList = null;

            if (criteria.SumTotals.Count > 0)
            {
                //for sum, need to have the actual .Select to calculate the sum of that field
                criteria.SumTotals.ToList().ForEach(s => { 
                    // A key that cannot be summed keeps its old value and does not stop paging.
                    try
                        {
                            criteria.SumTotals[s.Key] = (decimal)query.AsQueryable().Sum(s.Key);
                        } 
                    catch (Exception e)
                        { string error = e.Message; }
                });
                returnList = query.ToPagingList(criteria.Page, criteria.PageSize);
            }
            else
            {
                returnList = query.ToPagingList(criteria.Page, criteria.PageSize);
            }

            // RecordCount is the size of this page, not the total number of matches.
            criteria.RecordCount = returnList.Items.Count;

            return returnList;
        }

        /// <summary>
        /// Paging for search. When you have a crtiteria, defaut RealiseResultForSum = True will realize the query for sum.
        /// WARING: Query IQueryable have to contain in .Select a criteria.SumTotals for the sum, otherwise the whole expression will be realized.
        /// This'll impact perforamce for query with many records,as all records will be transfered back to client for calculation.
        /// </summary>
        public static IPagingList<T> ToPagingList<T>(this IQueryable<T> query, PagingCriteria criteria, 
            Dictionary<string, Func<IQueryable<T>, decimal>> conditionalSum, bool realiseResultForSum = true)
        {
            IPagingList<T> returnList = null;
            if (criteria.SumTotals.Count > 0)
            {
                //for sum, need to have the actual .Select to calculate the sum of that field
                foreach (var e in criteria.SumTotals.ToList())
                {
                    try
                    {
                        if (conditionalSum != null && conditionalSum.ContainsKey(e.Key))
                        {
                            criteria.SumTotals[e.Key] = conditionalSum[e.Key](query);
                        }
                        else
                        {
                            criteria.SumTotals[e.Key] = (decimal)query.AsQueryable().Sum(e.Key);
                        }
                    }
                    catch (Exception)
                    {
                    }

                }
                returnList = query.ToPagingList(criteria.Page, criteria.PageSize);
            }
            else
            {
                returnList = query.ToPagingList(criteria.Page, criteria.PageSize);
            }

            criteria.RecordCount = returnList.Items.Count;

            return returnList;
        }

        /// <summary>
        /// Page 0 is treated as 1; a page size of zero or less puts every row on one page.
        /// </summary>
        public static IPagingList<T> ToPagingList<T>(this IQueryable<T> query, int page, int pageSize)
        {
            //get current page
            page = page == 0 ? 1 : page;

            // The query is counted several times here, and each count runs a separate database
            // call.
            if (pageSize <= 0) pageSize = query.Count();
            //check so that the current page must less or equals than the last page
            if (pageSize > 0)
            {
                // Ceiling division, e.g. 25 rows at 10 per page gives a last page of 3.
                int LastPage = (query.Count() + pageSize - 1) / pageSize;
                // A page past the end goes back to page 1 rather than returning an empty page; an
                // empty result keeps the requested page.
                if (page > LastPage && LastPage > 0)
                {
                    page = 1;
                }
            }

            //calculate how many records need to skip
            int skipValue = (page - 1) * pageSize;

            if (pageSize > 0)
            {
                // The lambda forms of Skip and Take are used from Entity Framework's
                // System.Data.Entity extensions.
                return new PagingList<T>(query.Count(), page, pageSize, query.Skip(() => skipValue).Take(() => pageSize).ToList());
            }
            else
            {
                // Reached only when the query has no rows and the page size falls back to 0.
                return new PagingList<T>(query.Count(), page, pageSize, query.Skip(skipValue).Take(pageSize).ToList());
            }
        }

        /// <summary>
        /// For in-memory lists RecordCount is the total list size, unlike the query overloads,
        /// which store the page size.
        /// </summary>
        public static IPagingList<T> ToPagingList<T>(this IList<T> list, PagingCriteria criteria)
        {
            criteria.RecordCount = list.Count;
            if (criteria.SumTotals.Count > 0)
            {
                //for sum, need to have the actual .Select to calculate the sum of that field
                criteria.SumTotals.ToList().ForEach(s =>
                {
                    try
                    {
                        criteria.SumTotals[s.Key] = (decimal)list.AsQueryable().Sum(s.Key);
                    }
                    catch (Exception e)
                    { var errror = e.Message; }
                });
                return list.ToPagingList(criteria.Page, criteria.PageSize);
            }
            else
            {
                return list.ToPagingList(criteria.Page, criteria.PageSize);
            }
        }


        /// <summary>
        /// Same as the list overload but keeps the criteria on the result so the page and page size
        /// get written back.
        /// </summary>
        public static IPagingList<T> ToPagingListWithCriteria<T>(this IList<T> list, IFilterCriteria criteria)
        {
            criteria.RecordCount = list.Count;
            if (criteria.SumTotals.Count > 0)
            {
                //for sum, need to have the actual .Select to calculate the sum of that field
                criteria.SumTotals.ToList().ForEach(s =>
                {
                    try
                    {
                        criteria.SumTotals[s.Key] = (decimal)list.AsQueryable().Sum(s.Key);
                    }
                    catch (Exception e)
                    { var errror = e.Message; }
                });
                return list.ToPagingListWithCriteria(criteria.Page, criteria.PageSize, criteria);
            }
            else
            {
                return list.ToPagingListWithCriteria(criteria.Page, criteria.PageSize, criteria);
            }
        }


        /// <summary>
        /// Same page rules as the query version, run in memory.
        /// </summary>
        public static IPagingList<T> ToPagingList<T>(this IList<T> list, int page, int pageSize)
        {
            page = page == 0 ? 1 : page;

            if (pageSize <= 0) pageSize = list.Count();
            //check so that the current page must less or equals than the last page
            if (pageSize > 0)
            {
                int LastPage = (list.Count() + pageSize - 1) / pageSize;
                if (page > LastPage && LastPage > 0)
                {
                    page = 1;
                }
            }
            //calculate how many records need to skip
            return new PagingList<T>(list.Count, page, pageSize, list.Skip((page - 1) * pageSize).Take(pageSize).ToList());
        }

        public static IPagingList<T> ToPagingListWithCriteria<T>(this IList<T> list, int page, int pageSize, IFilterCriteria criteria)
        {
            page = page == 0 ? 1 : page;

            if (pageSize <= 0) pageSize = list.Count();
            //check so that the current page must less or equals than the last page
            if (pageSize > 0)
            {
                int LastPage = (list.Count() + pageSize - 1) / pageSize;
                if (page > LastPage && LastPage > 0)
                {
                    page = 1;
                }
            }
            //calculate how many records need to skip
            return new PagingList<T>(list.Count, page, pageSize, list.Skip((page - 1) * pageSize).Take(pageSize).ToList(), criteria);
        }

        /// <summary>
        /// Needed so a List&lt;T&gt; gets this overload and not the query one.
        /// </summary>
        public static IPagingList<T> ToPagingList<T>(this List<T> list, int page, int pageSize)
        {
            page = page == 0 ? 1 : page;

            if (pageSize <= 0) pageSize = list.Count();
            //check so that the current page must less or equals than the last page
            if (pageSize > 0)
            {
                int LastPage = (list.Count() + pageSize - 1) / pageSize;
                if (page > LastPage && LastPage > 0)
                {
                    page = 1;
                }
            }
            //calculate how many records need to skip
            return new PagingList<T>(list.Count, page, pageSize, list.Skip((page - 1) * pageSize).Take(pageSize).ToList());
        }


        public static IPagingList<T> ToPagingList<T>(this IList<T> list, PagingCriteria criteria, Action<T> onQueryExecuted)
        {
            return list.ToPagingList(criteria.Page, criteria.PageSize, onQueryExecuted);
        }


        /// <summary>
        /// The callback runs only on the items of the returned page, after paging.
        /// </summary>
        public static IPagingList<T> ToPagingList<T>(this IList<T> list, int page, int pageSize, Action<T> onQueryExecuted)
        {
            var result = list.ToPagingList(page, pageSize);
            foreach (var item in result.Items)
            {
                onQueryExecuted(item);
            }

            return result;
        }

        public static IPagingList<T> ToPagingList<T>(this IQueryable<T> list, PagingCriteria criteria, Action<T> onQueryExecuted)
        {
            return list.ToPagingList(criteria.Page, criteria.PageSize, onQueryExecuted);
        }


        public static IPagingList<T> ToPagingList<T>(this IQueryable<T> query, int page, int pageSize, Action<T> onQueryExecuted)
        {
            var result = query.ToPagingList(page, pageSize);
            foreach (var item in result.Items)
            {
                onQueryExecuted(item);
            }

            return result;
        }

        /// <summary>
        /// The totals and page details are copied over, so the converted list shows the same page
        /// as the source.
        /// </summary>
        public static IPagingList<T> ConvertPagingList<T, K>(this IPagingList<K> value, Func<K, T> convert, IFilterCriteria criteria = null)
        {
            IList<T> TList = value.Items.ToList().Select(s => convert(s)).ToList();
            return new PagingList<T>(value.TotalItems, value.CurrentPage, value.PageSize, TList, criteria);
        }
    }
}
