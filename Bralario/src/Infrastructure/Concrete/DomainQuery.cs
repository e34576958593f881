using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.WindowsAzure.Storage.Table;
using Nito.AsyncEx;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Table-storage query over entities of T; the filter string builds up through the Where and
    /// Equal extensions and runs only on a list call.
    /// </summary>
    public class DomainQuery<T> : DomainQuery where T : class, new()
    {
        private readonly CloudTable _table;

        public DomainQuery(CloudTable table)
        {
            _table = table;
        }


        /// <summary>
        /// A null token means the last segment was read, so the cursor is null and the caller sees
        /// no next page.
        /// </summary>
        private static string SerializeCursor(TableContinuationToken nextCursor)
        {
            if (nextCursor == null)
            {
                return null;
            }

            // Joins the three token parts with "||", e.g. "p1||r9||" when there is no table name.
            return nextCursor.NextPartitionKey + "||" + nextCursor.NextRowKey + "||" + nextCursor.NextTableName;
        }

        /// <summary>
        /// Any string that does not split into exactly three parts gives a null token, so the read
        /// starts from the first segment.
        /// </summary>
        private static TableContinuationToken DeserialzeCursor(string nextCursor)
        {
            var split = nextCursor.Split(new[] { "||" }, StringSplitOptions.None);
            if (split.Length != 3)
            {
                return null;
            }

            var token = new TableContinuationToken
            {
                NextPartitionKey = split[0],
                NextRowKey = split[1],
                NextTableName = split[2]
            };

            return token;
        }


        public string Filter { get; set; }

        /// <summary>
        /// A page of the rows, as a list call reads them: the first Skip rows are passed over and
        /// at most Take are kept.
        /// </summary>
        public int Skip { get; set; }
        public int? Take { get; set; }

        /// <summary>
        /// Follows continuation tokens until storage returns none or count items are held, so without
        /// count the whole filtered result is loaded into memory.
        /// </summary>
        public IList<T> ConvertToList(int? count = null)
        {
            count = Take.HasValue ? Math.Min(count ?? Take.Value, Take.Value) : count;
            var skip = Skip;
            var query = new TableQuery().Where(Filter);
            if (count.HasValue)
            {
                // Take limits each segment request, not the total; the loop below stops once count
                // items are held.
                query = query.Take(count);
            }

            TableContinuationToken token = null;
            var list = new List<T>();
            do
            {
                // AsyncContext.Run blocks the caller until the segment arrives.
                var result = AsyncContext.Run(() => _table.ExecuteQuerySegmentedAsync(query, DomainAdapter<T>.AdapterResolver, token));
                foreach (var entity in result.Results)
                {
                    if (count.HasValue && list.Count >= count.Value)
                    {
                        break;
                    }
                    if (skip > 0)
                    {
                        skip--;
                        continue;
                    }
                    list.Add(entity);
                }
                token = result.ContinuationToken;
            } while (token != null && !(count.HasValue && list.Count >= count.Value));

            return list;
        }


        /// <summary>
        /// Reads one segment only; the returned cursor is passed back to get the next one.
        /// </summary>
        public ISegmentedList<T> ConvertToSegmentedList(string cursor, int count)
        {
            var query = new TableQuery().Where(Filter).Take(count);

            TableContinuationToken token = null;
            if (!string.IsNullOrWhiteSpace(cursor))
            {
                token = DeserialzeCursor(cursor);
            }

            // Storage may return fewer than count items even when more remain, so callers must
            // check the cursor, not the item count.
            var result = AsyncContext.Run(() => _table.ExecuteQuerySegmentedAsync(query, DomainAdapter<T>.AdapterResolver, token));
            var nextCursor = SerializeCursor(result.ContinuationToken);

            return new SegmentedList<T>(result.Results, nextCursor);
        }
    }
}
