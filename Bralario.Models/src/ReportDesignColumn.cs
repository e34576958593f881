/*
 * Describes one column of a report design: its table, dotted column name, display settings such as
 * header, format, alignment and totals, and an optional expression. Both constructors apply the
 * same defaults, and one then copies settings from the matching column of a ReportTable. GetPath,
 * GetColumn and GetUniqueColumn split the dotted Column into a path part and a column part, with
 * Count added as a suffix to keep repeated columns apart. ExpressionColumns pulls piped table
 * references out of Expression, and GetPlaceholder picks an SQL literal that matches Format.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Bralario.Models
{
    public class ReportDesignColumn:IReportDesignValue
    {
        /// <summary>
        /// Appended to the unique column name when greater than zero, so the same column added
        /// twice can get distinct names; 0 adds no suffix.
        /// </summary>
        public int Count { get; set; }
        public string Path { get; set; }
        public string FilterOnColumn { get; set; }
        public string Table { get; set; }
        public ReportDesignColumn()
        {
            init();
        }
        /// <summary>
        /// Uses the first column of table whose Name equals columnName. If none matches, only the
        /// defaults are set and Table and Column stay null. On a match Column becomes
        /// "table.column", a two-part name that GetColumn returns unchanged.
        /// </summary>
        public ReportDesignColumn(ReportTable table,string columnName)
        {
            init();
            var col= table.Columns.Where(c=>c.Name==columnName).FirstOrDefault();
            if (col!=null)
            {
                Table = table.Name;
                Column = table.Name+"." +col.Name;
                Header = col.Header;
                Format = col.Format;
                FilterType = col.FilterType;
                Alignment = col.Alignment;
                Totals = col.Totals;
                Expression = col.Expression;
                FilterSubtotalWarning = col.FilterSubtotalWarning;

            }
        }
        /// <summary>
        /// Shared defaults: left alignment, width 1, no totals, TEXT format and no count suffix.
        /// </summary>
        private void init()
        {
            Alignment = "left";
            Width = 1;
            Totals = "NONE";
            Format = "TEXT";
            Count = 0;
        }




        /// <summary>
        /// Adds the middle segments of Column to Path, leaving out the first and last. For Path "P"
        /// and Column "A.B.C" the result is "P.B"; for "A.B" or an undotted name it is Path itself.
        /// Column must not be null, since Contains is called on it.
        /// </summary>
        public string GetPath()
        {
            if (Column.Contains("."))
            {
                string path = Path;
                string[] col = Column.Split('.');
                if (col.Length > 2)
                {
                    for (int i = 1; i < col.Length - 1; i++)
                    {
                        path += "." + col[i];
                    }
                }
                return path;
            }
            else
            {
                return Path;
            }
        }
        /// <summary>
        /// Drops the first segment only when there are three or more: "A.B.C" gives "B.C", while
        /// "A.B" and "A" come back unchanged.
        /// </summary>
        public string GetColumn()
        {
            if (Column.Contains("."))
            {
                string col = "";
                string[] b = Column.Split('.');
                if (b.Length > 2)
                {
                    for (int i = 1; i < b.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(col))
                        {
                            col += ".";
                        }
                        col += b[i];
                    }
                    return col;
                }
                else
                {
                    return Column;
                }
            }
            else
            {
                return Column;
            }

        }
        /// <summary>
        /// Splits as GetColumn does, then appends Count when positive: "A.B.C" with Count 2 gives
        /// "B.C2", and "A.B" with Count 1 gives "A.B1".
        /// </summary>
        public string GetUniqueColumn()
        {
            var res = Column;
            if (Column.Contains("."))
            {
                string col = "";
                string[] b = Column.Split('.');
                if (b.Length > 2)
                {
                    for (int i = 1; i < b.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(col))
                        {
                            col += ".";
                        }
                        col += b[i];
                    }

                    res = col;
                }

            }
            if (Count > 0)
            {
                res += Count.ToString();
            }

            return res;
        }
        

        public string FilterType { get; set; }
        public string Column { get; set; }
        public string Column2 { get; set; }

        public string ColumnId { get; set; }
        public string Description { get; set; }
        public string Format { get; set; }

        public string Alignment { get; set; }

        public string Totals { get; set; }

        public string Expression { get; set; }
        public bool FilterSubtotalWarning { get; set; }
        public bool RunExpressionBeforeMerge { get; set; }


        /// <summary>
        /// Returns one entry per bracketed reference that contains a pipe; bracketed text without a
        /// pipe is skipped, and an empty Expression gives an empty list.
        /// </summary>
        public List<ExpressionColumn> ExpressionColumns()
        {
            List<ExpressionColumn> cols = new List<ExpressionColumn>();
            if (string.IsNullOrEmpty(Expression))
                return cols;

            // The lazy quantifier stops at the first closing bracket, so "[a] + [b]" gives two
            // matches rather than one spanning both.
            string pattern = @"\[(.*?)\]"; //search for columns within []
            MatchCollection columns = Regex.Matches(Expression, pattern);
            foreach (Match col in columns)
            {
                string column = col.Groups[1].Value;
                if (column.Contains("|"))
                {
                    var colElements = column.Split('|');
                    if(colElements.Length>1)
                    {
                        var col2 = colElements[1];
                        var path = colElements[0];
                        // A dotted part after the pipe extends the path with its first segment:
                        // "[A.B|C.D]" gives Path "A.B.C" and Column "C.D". Otherwise the last path
                        // segment is prefixed, so "[A.B|D]" gives Column "B.D". As keeps the whole
                        // bracket text.
                        if (col2.Contains("."))
                        {
                            path=path+"."+col2.Split('.').First();
                        }
                        else
                        {
                            col2=path.Split('.').Last()+"."+col2;
                        }
                        cols.Add(new ExpressionColumn { Path = path, Column = col2, As = column });

                    }

                }
            }
            return cols;
        }
        

        public int Width { get; set; }
        public string Header { get; set; }
        public string HeaderSource { get; set; }
        public bool Computed { get; set; }
        public string MergeTotals { get; set; }
        public bool CanFilter { get; set; }
        public bool CanSelect { get; set; }
        public bool CanSort { get; set; }
        public bool CanGroup { get; set; }


        


        /// <summary>
        /// Numeric and percentage formats give 0.0, date and time formats give GETDATE(), and
        /// anything else, a null Format included, gives an empty quoted string.
        /// </summary>
        public string GetPlaceholder()
        {//"CURRENCY", "TEXT", "TIME", "DATE", "YEAR", "YEAR MONTH", "DAY AND DATE","DATE AND DAY", "DAY OF WEEK", "DATE AND TIME","#0.0000%","#0.000%", "#0.00%","#0.0%", "#0.0000","#0.000","#0.00","#0", "#0.0","#0%"
            switch (Format)
            {
                case "CURRENCY":
                case "#0.0000%":
                case "#0.0":
                case "#0.00":
                case "#0":
                case "#0.0%":
                case "#0.000":
                case "#0.00%":
                case "#0.0000":
                case "#0.000%":
                case "#0%":
                    return "0.0";
                case "TIME":
                case "DATE":
                case "YEAR":
                case "YEAR MONTH":
                case "DAY AND DATE":
                case "DATE AND DAY":
                case "DAY OF WEEK":
                case "DATE AND TIME":
                    return "GETDATE()";
                default:
                    return "''";
            }

        }

        public string Source
        {
            get{
                return string.IsNullOrEmpty(Expression)?"FIELD":"EXPRESSION";
            }
        }

        public bool IsExpressionError { get; set; }
    }
}
