using System;
using System.Linq;
using Microsoft.WindowsAzure.Storage.Table;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// The partition and row key of a table entity. The unique id of an entity is both keys joined
    /// by "|", so the id alone finds the row again.
    /// </summary>
    public class TableKey
    {
        private const string Separator = "|";

        public TableKey()
        {
        }

        public TableKey(string partitionKey, string rowKey)
        {
            PartitionKey = partitionKey;
            RowKey = rowKey;
        }

        public string PartitionKey { get; set; }

        public string RowKey { get; set; }

        public string Id
        {
            get { return GetId(PartitionKey, RowKey); }
        }

        public static string GetId(string partitionKey, string rowKey)
        {
            return partitionKey + Separator + rowKey;
        }

        /// <summary>
        /// Splits at the first "|"; an id without one is taken as a partition key alone.
        /// </summary>
        public static TableKey Parse(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return new TableKey();
            }
            var index = id.IndexOf(Separator, StringComparison.Ordinal);
            if (index < 0)
            {
                return new TableKey(id, null);
            }
            return new TableKey(id.Substring(0, index), id.Substring(index + Separator.Length));
        }

        /// <summary>
        /// An entity that already has an id keeps the keys in it; a new one gets the given keys.
        /// </summary>
        public static TableKey ParseOrCreate(string id, object partitionKey, object rowKey)
        {
            if (!string.IsNullOrWhiteSpace(id))
            {
                return Parse(id);
            }
            return new TableKey(Convert.ToString(partitionKey), Convert.ToString(rowKey));
        }
    }

    /// <summary>
    /// Builds partition keys from several values, e.g. Combine(12, "budget") gives "12_budget".
    /// </summary>
    public static class PartitionKey
    {
        public static string Combine(params object[] parts)
        {
            return string.Join("_", parts.Select(p => Convert.ToString(p)));
        }
    }

    /// <summary>
    /// Builds row keys. An inverse time tick counts down as time goes on, so newer rows sort first.
    /// </summary>
    public static class RowKey
    {
        public static string Combine(params object[] parts)
        {
            return string.Join("_", parts.Select(p => Convert.ToString(p)));
        }

        public static string InverseTimeTick()
        {
            return InverseTimeTick(DateTime.UtcNow);
        }

        /// <summary>
        /// Nineteen digits, so that the string order is the number order.
        /// </summary>
        public static string InverseTimeTick(DateTime dateTime)
        {
            return (DateTime.MaxValue.Ticks - dateTime.Ticks).ToString("d19");
        }

        /// <summary>
        /// The inverse time tick of now with a new Guid, for rows written in the same tick.
        /// </summary>
        public static string InverseTimeTickUnique()
        {
            return Combine(InverseTimeTick(), Guid.NewGuid().ToString("N"));
        }
    }

    /// <summary>
    /// Table query filters over partition keys.
    /// </summary>
    public static class PartitionKeyFilter
    {
        /// <summary>
        /// The rows of one partition.
        /// </summary>
        public static string Default(string partitionKey)
        {
            return TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, partitionKey);
        }
    }

    /// <summary>
    /// Table query filters over row keys that are inverse time ticks.
    /// </summary>
    public static class TableKeyFilter
    {
        /// <summary>
        /// Rows of the partition whose time is before the given one.
        /// </summary>
        public static string DateLessThan(string partitionKey, DateTime dateTime)
        {
            return TableQuery.CombineFilters(
                TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, partitionKey),
                TableOperators.And,
                TableQuery.GenerateFilterCondition("RowKey", QueryComparisons.GreaterThan, RowKey.InverseTimeTick(dateTime)));
        }

        /// <summary>
        /// Rows of every other partition whose time is before the given one.
        /// </summary>
        public static string DateLessThanAndNotPartitionKey(string partitionKey, DateTime dateTime)
        {
            return TableQuery.CombineFilters(
                TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.NotEqual, partitionKey),
                TableOperators.And,
                TableQuery.GenerateFilterCondition("RowKey", QueryComparisons.GreaterThan, RowKey.InverseTimeTick(dateTime)));
        }

        /// <summary>
        /// Rows of the partition whose time lies from dateFrom to dateTo, both included.
        /// </summary>
        public static string DateInRange(string partitionKey, DateTime dateFrom, DateTime dateTo)
        {
            var range = TableQuery.CombineFilters(
                TableQuery.GenerateFilterCondition("RowKey", QueryComparisons.GreaterThanOrEqual, RowKey.InverseTimeTick(dateTo)),
                TableOperators.And,
                TableQuery.GenerateFilterCondition("RowKey", QueryComparisons.LessThanOrEqual, RowKey.InverseTimeTick(dateFrom)));
            return TableQuery.CombineFilters(
                TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, partitionKey),
                TableOperators.And,
                range);
        }
    }
}
