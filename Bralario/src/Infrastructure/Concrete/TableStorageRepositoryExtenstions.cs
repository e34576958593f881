/*
 * Fluent helpers that build a table storage filter on a DomainQuery and then run it. Where and
 * Equal append conditions to the query's Filter and return the same instance, so calls chain;
 * ToList, FirstOrDefault and ToSegmentedList then execute it through ConvertToList or
 * ConvertToSegmentedList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Infrastructure.Abstract;


namespace Bralario.Infrastructure.Concrete
{
    public static class TableStorageRepositoryExtenstions
    {
        public static DomainQuery<T> Where<T>(this DomainQuery<T> query, string filter) where T : class, new()
        {
            query.Filter = DomainQuery.Where(query.Filter, filter);
            return query;
        }


        public static DomainQuery<T> Equal<T, TProperty>(this DomainQuery<T> query, Expression<Func<T, TProperty>> expression, object value) where T : class, new()
        {
            string filter = null;
            // The body must be a plain member access such as x => x.Name, otherwise the cast
            // throws InvalidCastException; the member name becomes the filtered column.
            var name = ((MemberExpression)expression.Body).Member.Name;
            // Only bool, string, Guid and long build a condition, and value must box exactly that
            // type: passing an int 5 for a long property throws InvalidCastException.
            if (typeof(TProperty).Equals(typeof(bool)))
            {
                filter = TableQuery.GenerateFilterConditionForBool(name, QueryComparisons.Equal, (bool)value);
            }
            else if (typeof(TProperty).Equals(typeof(string)))
            {
                filter = TableQuery.GenerateFilterCondition(name, QueryComparisons.Equal, (string)value);
            }
            else if (typeof(TProperty).Equals(typeof(Guid)))
            {
                filter = TableQuery.GenerateFilterConditionForGuid(name, QueryComparisons.Equal, (Guid)value);
            }
            else if (typeof(TProperty).Equals(typeof(long)))
            {
                filter = TableQuery.GenerateFilterConditionForLong(name, QueryComparisons.Equal, (long)value);
            }

            query.Where(filter);

            return query;
        }


        public static T FirstOrDefault<T>(this DomainQuery<T> query) where T : class, new()
        {
            // ToList runs without a count, so every matching row is read before the first is
            // taken.
            return query.ToList().FirstOrDefault();
        }


        public static IList<T> ToList<T>(this DomainQuery<T> query, int? count = null) where T : class, new()
        {
            return query.ConvertToList(count: count);
        }


        public static ISegmentedList<T> ToSegmentedList<T>(this DomainQuery<T> query, string cursor = null, int count = 10) where T : class, new()
        {
            return query.ConvertToSegmentedList(cursor, count);
        }


        public static ISegmentedList<T> ToSegmentedList<T>(this DomainQuery<T> query, string cursor = null, long count = 10) where T : class, new()
        {
            return query.ConvertToSegmentedList(cursor, (int)count);
        }
    }
}
