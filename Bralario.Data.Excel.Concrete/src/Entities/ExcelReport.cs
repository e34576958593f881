using System.Collections.Generic;
using System.Data;

namespace Bralario.Data.Excel.Entities
{
    /// <summary>
    /// A landscape report sheet: a title, a filter line, and the columns of ReportData to show,
    /// in order.
    /// </summary>
    public class ExcelReport
    {
        public ExcelReport()
        {
            Columns = new List<ExcelReportColumn>();
        }

        public string Title { get; set; }
        public string Filter { get; set; }
        public List<ExcelReportColumn> Columns { get; set; }
        public DataTable ReportData { get; set; }
    }

    /// <summary>
    /// FieldName names a column of the report's DataTable; Width is the number of sheet columns
    /// the report column spans.
    /// </summary>
    public class ExcelReportColumn
    {
        public ExcelReportColumn()
        {
            Width = 1;
        }

        public string FieldName { get; set; }
        public string Title { get; set; }
        public int Width { get; set; }
        public ExcelReportColumnFormat Format { get; set; }
        public bool ShowTotal { get; set; }
    }

    /// <summary>
    /// How a column's values and total are shown; Text totals count the filled cells.
    /// </summary>
    public enum ExcelReportColumnFormat
    {
        Text,
        Amount,
        Count,
        Percentage,
        AmountFourDecimalPlaces,
        Date
    }
}
