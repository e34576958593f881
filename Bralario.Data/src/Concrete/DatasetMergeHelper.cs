using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Merges the rows of a report result (the first table of the data set) that agree on every
    /// unique column into one row. Each other column is combined by the merge function set for it
    /// (SUM, AVERAGE, FIRST, LAST, MAX, MIN, CONCAT, CSV, COUNT); a column with none keeps the
    /// value of the first row. Merged rows keep the order in which their first row came.
    /// </summary>
    public class DatasetMergeHelper
    {
        private readonly List<string> _uniqueColumns = new List<string>();
        private readonly Dictionary<string, string> _mergeFunctions = new Dictionary<string, string>();

        public bool HasUniqueColumns
        {
            get { return _uniqueColumns.Count > 0; }
        }

        public void UniqueColumn(string column)
        {
            if (!_uniqueColumns.Contains(column))
            {
                _uniqueColumns.Add(column);
            }
        }

        public void SumColumn(string column) { _mergeFunctions[column] = "SUM"; }
        public void AverageColumn(string column) { _mergeFunctions[column] = "AVERAGE"; }
        public void FirstColumn(string column) { _mergeFunctions[column] = "FIRST"; }
        public void LastColumn(string column) { _mergeFunctions[column] = "LAST"; }
        public void MaxColumn(string column) { _mergeFunctions[column] = "MAX"; }
        public void MinColumn(string column) { _mergeFunctions[column] = "MIN"; }
        public void ConactColumn(string column) { _mergeFunctions[column] = "CONCAT"; }
        public void CsvColumn(string column) { _mergeFunctions[column] = "CSV"; }
        public void CountColumn(string column) { _mergeFunctions[column] = "COUNT"; }

        /// <summary>
        /// Replaces the first table of data, in the same data set, with its merged rows; with
        /// performSort the merged rows are ordered by the unique columns. Other tables are kept.
        /// </summary>
        public void Merge(ref DataSet data, bool performSort = false)
        {
            if (data == null || data.Tables.Count == 0)
            {
                return;
            }

            var table = data.Tables[0];
            var keyColumns = _uniqueColumns.Where(c => table.Columns.Contains(c)).ToList();
            if (keyColumns.Count == 0)
            {
                return;
            }

            // Rows are grouped by the text of their unique columns, in the order first seen.
            var groups = new Dictionary<string, List<DataRow>>();
            var order = new List<string>();
            foreach (DataRow row in table.Rows)
            {
                var key = string.Join("\u001F", keyColumns.Select(c => Convert.ToString(row[c], CultureInfo.InvariantCulture)));
                List<DataRow> rows;
                if (!groups.TryGetValue(key, out rows))
                {
                    rows = new List<DataRow>();
                    groups.Add(key, rows);
                    order.Add(key);
                }
                rows.Add(row);
            }

            var result = table.Clone();
            // Joined text and counts may not fit the column's own type (a number column merged
            // as CSV); such columns take text or a count instead.
            foreach (DataColumn column in result.Columns)
            {
                string function;
                if (!string.IsNullOrEmpty(column.Expression) || !_mergeFunctions.TryGetValue(column.ColumnName, out function))
                {
                    continue;
                }
                if ((function == "CONCAT" || function == "CSV") && column.DataType != typeof(string))
                {
                    column.DataType = typeof(string);
                }
                else if (function == "COUNT" && !isNumeric(column.DataType))
                {
                    column.DataType = typeof(int);
                }
            }

            foreach (var key in order)
            {
                var rows = groups[key];
                var merged = result.NewRow();
                foreach (DataColumn column in result.Columns)
                {
                    if (!string.IsNullOrEmpty(column.Expression))
                    {
                        continue;
                    }
                    string function;
                    _mergeFunctions.TryGetValue(column.ColumnName, out function);
                    merged[column] = mergeValues(function, rows.Select(r => r[column.ColumnName]).ToList(), column.DataType);
                }
                result.Rows.Add(merged);
            }

            if (performSort)
            {
                var view = new DataView(result) { Sort = string.Join(", ", keyColumns.Select(c => "[" + c + "]")) };
                result = view.ToTable();
            }

            // The merged table takes the first place in the same data set, as callers keep
            // reading data.Tables[0] of the set they passed in.
            var tables = data.Tables.Cast<DataTable>().ToList();
            data.Tables.Clear();
            foreach (var each in tables)
            {
                data.Tables.Add(each == table ? result : each);
            }
        }

        private static object mergeValues(string function, List<object> values, Type type)
        {
            var present = values.Where(v => v != null && v != DBNull.Value).ToList();
            switch (function)
            {
                case "SUM":
                    return present.Count == 0 ? DBNull.Value : toType(present.Sum(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture)), type);
                case "AVERAGE":
                    return present.Count == 0 ? DBNull.Value : toType(present.Average(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture)), type);
                case "LAST":
                    return values.Last();
                case "MAX":
                    return present.Count == 0 ? DBNull.Value : present.OrderBy(v => v, Comparer<object>.Default).Last();
                case "MIN":
                    return present.Count == 0 ? DBNull.Value : present.OrderBy(v => v, Comparer<object>.Default).First();
                case "CONCAT":
                    // A comma goes only between non-empty parts, as the CONCAT total joins them.
                    return string.Join(",", present.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)).Where(s => s.Length > 0));
                case "CSV":
                    return string.Join(", ", present.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)).Where(s => s.Length > 0).Distinct());
                case "COUNT":
                    return toType(values.Count, type);
                default:
                    // FIRST, and every column without a function, keeps the first row's value.
                    return values.First();
            }
        }

        private static object toType(object value, Type type)
        {
            return type == typeof(object) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static bool isNumeric(Type type)
        {
            return type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(decimal)
                || type == typeof(double) || type == typeof(float) || type == typeof(byte);
        }
    }

    public static class ReportDataSetExtensions
    {
        /// <summary>
        /// Sorts the rows of every table in place by a DataView sort expression such as
        /// "[Stages.Name], [Projects.Number] DESC". An empty expression leaves the rows as they
        /// are, and sort columns a table does not hold are skipped.
        /// </summary>
        public static void CustomSort(this DataSet data, string expression)
        {
            if (data == null || string.IsNullOrWhiteSpace(expression))
            {
                return;
            }

            foreach (DataTable table in data.Tables)
            {
                var parts = System.Text.RegularExpressions.Regex.Matches(expression, @"\[(.*?)\](\s+(ASC|DESC))?", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
                    .Cast<System.Text.RegularExpressions.Match>()
                    .Where(m => table.Columns.Contains(m.Groups[1].Value))
                    .Select(m => m.Value)
                    .ToList();
                if (parts.Count == 0)
                {
                    continue;
                }

                var sorted = new DataView(table) { Sort = string.Join(", ", parts) }.ToTable();
                table.Rows.Clear();
                foreach (DataRow row in sorted.Rows)
                {
                    table.ImportRow(row);
                }
            }
        }
    }
}
