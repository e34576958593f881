using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;

namespace Bralario.Models
{
    /// <summary>
    /// One column a report can show, filter, sort or group on, as the report configuration
    /// describes it (see ReportTable.Add*): its name in the table (a name with dots reads a joined
    /// table, e.g. "Offices.Name"), header, display format (TEXT, CURRENCY, DATE, DATEASINT,
    /// BOOLEAN or a number mask such as "#0.00" / "#0.00%"), filter kind (STRING, NUMBER, DATE,
    /// DATEASINT, BOOL, INVERSEBOOL, LIST, STRINGLIST, STRINGDROPDOWN, NONE), default totalling
    /// and alignment, and the security permission needed to see it. Columns worked out in code
    /// list the stored columns they read in RequiredColumns ("A|B") and fill the value in
    /// PrepareValue (per row) or PrepareValues (per result table).
    /// </summary>
    public class ReportTableColumn
    {
        public ReportTableColumn()
        {
            Format = "TEXT";
            FilterType = "STRING";
            Alignment = "left";
            Totals = "NONE";
            Width = 1;
            CanFilter = true;
            CanSort = true;
            CanSelect = true;
            CanGroup = true;
        }

        public string Name { get; set; }
        public string Header { get; set; }
        public string Format { get; set; }
        public string FilterType { get; set; }
        public string Alignment { get; set; }
        public int Width { get; set; }

        /// <summary>
        /// The totalling a design column starts with: NONE, SUM, AVERAGE, MIN, MAX, COUNT, FIRST,
        /// LAST, CSV or CONCAT.
        /// </summary>
        public string Totals { get; set; }

        /// <summary>
        /// How duplicate rows are merged for this column; empty (or "SAME AS TOTALS") means as
        /// Totals.
        /// </summary>
        public string MergeTotals { get; set; }

        public string Expression { get; set; }

        /// <summary>
        /// The SecurityMatrix permission needed to see the column ("Everyone" for all).
        /// </summary>
        public string Security { get; set; }

        /// <summary>
        /// The column's subtotals carry a warning when the report is filtered (figures summed per
        /// project, which a filter on joined rows does not narrow).
        /// </summary>
        public bool FilterSubtotalWarning { get; set; }

        /// <summary>
        /// Kept for the reports that already use it, no longer offered for new ones.
        /// </summary>
        public bool IsDeprecated { get; set; }

        public void Depreciate()
        {
            IsDeprecated = true;
            CanSelect = false;
        }

        public bool CanFilter { get; set; }
        public bool CanSort { get; set; }
        public bool CanSelect { get; set; }
        public bool CanGroup { get; set; }

        /// <summary>
        /// Stored columns of the same table that the column's value is worked out from, "|"
        /// separated.
        /// </summary>
        public string RequiredColumns { get; set; }

        /// <summary>
        /// The column of the same table that holds the actual (not standard) cost, used instead
        /// when a report forces actual costs.
        /// </summary>
        public string ActualCostColumn { get; set; }

        /// <summary>
        /// For list columns: the "Table.Column" holding the id that filters compare, the query
        /// giving the choices (columns Id and Description; @1 is the organisation), or the fixed
        /// choices by id or by text.
        /// </summary>
        public string FilterOnColumn { get; set; }
        public string ListSQL { get; set; }
        public Dictionary<long, string> FixedList { get; set; }
        public Dictionary<string, string> FixedStringList { get; set; }

        /// <summary>
        /// An id column shown through the Description of a lookup table (EnumTableName).
        /// </summary>
        public bool IsEnum { get; set; }
        public string EnumTableName { get; set; }

        /// <summary>
        /// The custom field a custom-field column shows (0 for ordinary columns).
        /// </summary>
        public long CustomFieldId { get; set; }

        /// <summary>
        /// Works out the cell value of one result row: (row, organisation configuration, table,
        /// column).
        /// </summary>
        [JsonIgnore]
        public Func<DataRow, Configuration, ReportTable, ReportTableColumn, object> PrepareValue { get; set; }

        /// <summary>
        /// Rewrites the column's values over the whole result table at once.
        /// </summary>
        [JsonIgnore]
        public Action<DataTable, Configuration> PrepareValues { get; set; }

        /// <summary>
        /// Gives the text shown for a value: (value, row, table, column).
        /// </summary>
        [JsonIgnore]
        public Func<object, DataRow, ReportTable, ReportTableColumn, object> PrepareDisplay { get; set; }

        /// <summary>
        /// Rewrites the header for the organisation (configuration, header).
        /// </summary>
        [JsonIgnore]
        public Func<Configuration, string, string> PrepareColumnHeader { get; set; }

        /// <summary>
        /// An SQL constant of the column's type, selected in its place when its value is worked
        /// out in code: 0.0 for numbers, GETDATE() for dates and times, '' otherwise.
        /// </summary>
        public string GetPlaceholder()
        {
            switch (Format)
            {
                case "CURRENCY":
                case "#0":
                case "#0.0":
                case "#0.00":
                case "#0.000":
                case "#0.0000":
                case "#0%":
                case "#0.0%":
                case "#0.00%":
                case "#0.000%":
                case "#0.0000%":
                    return "0.0";
                case "TIME":
                case "DATE":
                case "DATE AND DAY":
                case "DAY AND DATE":
                case "YEAR MONTH":
                case "YEAR":
                case "DAY OF WEEK":
                case "DATE AND TIME":
                    return "GETDATE()";
                default:
                    return "''";
            }
        }
    }
}
