/*
 * Every reader goes through the row's string indexer, tests the value against DBNull.Value and
 * converts with the invariant culture. A stored "1.5" therefore reads as 1.5 under any thread
 * culture. The non-Try readers throw ArgumentException when the column is missing.
 */
using System;
using System.Data;
using System.Globalization;

namespace Bralario.Infrastructure
{
    /// <summary>
    /// Typed reads of a data row's columns by name. A database null reads as the type's empty
    /// value: "", 0, false, or no date; the Try forms also accept a column that the row does not
    /// have.
    /// </summary>
    public static class DataRowExtensions
    {
        public static string StringValue(this DataRow row, string columnName)
        {
            // No DBNull test is needed: Convert.ToString turns DBNull into an empty string.
            return Convert.ToString(row[columnName], CultureInfo.InvariantCulture);
        }

        public static int IntValue(this DataRow row, string columnName)
        {
            var value = row[columnName];
            // Convert.ToInt32 rounds a fractional value to even, so 2.5 reads as 2 and 3.5 as 4. A
            // value beyond int, such as 3000000000, throws OverflowException.
            return value == DBNull.Value ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static long LongValue(this DataRow row, string columnName)
        {
            var value = row[columnName];
            return value == DBNull.Value ? 0L : Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        public static decimal DecimalValue(this DataRow row, string columnName)
        {
            var value = row[columnName];
            return value == DBNull.Value ? 0m : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        public static double DoubleValue(this DataRow row, string columnName)
        {
            var value = row[columnName];
            return value == DBNull.Value ? 0d : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public static bool BooleanValue(this DataRow row, string columnName)
        {
            var value = row[columnName];
            // The DBNull test comes first so Convert never sees it. Strings parse as "True" or
            // "false", and numbers are true when not zero.
            return value != DBNull.Value && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        public static DateTime? DateValue(this DataRow row, string columnName)
        {
            var value = row[columnName];
            return value == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        public static DateTime? TryNullableDateValue(this DataRow row, string columnName)
        {
            // The column test runs first, so the indexer never sees a missing column.
            if (!row.Table.Columns.Contains(columnName) || row[columnName] == DBNull.Value)
            {
                return null;
            }
            return Convert.ToDateTime(row[columnName], CultureInfo.InvariantCulture);
        }

        public static bool TryBoolValue(this DataRow row, string columnName)
        {
            // For a missing column && stops before BooleanValue, whose indexer would throw.
            return row.Table.Columns.Contains(columnName) && row.BooleanValue(columnName);
        }
    }
}
