using System.Collections.Generic;
using System.Data;

namespace Bralario.Business.Practice.Concrete.ExportExtensions
{
    /// <summary>
    /// Helpers for the export data builders.
    /// </summary>
    public static class DataTableListExtensions
    {
        /// <summary>
        /// Adds a table named tableName in place of the data that failed: one row with its error
        /// set, so DataTable.HasErrors is true and the export counts it as an error.
        /// </summary>
        public static void AppendErrors(this IList<DataTable> tables, string tableName)
        {
            var table = new DataTable(tableName);
            table.Columns.Add("Error", typeof(string));
            var row = table.NewRow();
            row["Error"] = $"Failed to export data for {tableName}";
            row.RowError = (string)row["Error"];
            table.Rows.Add(row);
            tables.Add(table);
        }
    }
}
