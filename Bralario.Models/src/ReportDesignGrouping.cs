/*
 * Holds one grouping level of a report design, using the same dotted-name helpers as
 * ReportDesignColumn. GetPath, GetColumn and GetUniqueColumn split Column into path and column
 * parts, and GetUniqueColumn adds Count as a numeric suffix. Display falls back to Column when
 * Header is empty.
 */
namespace Bralario.Models
{
    /// <summary>
    /// Represent a single grouping within the report design
    /// </summary>
    public class ReportDesignGrouping:IReportDesignValue
    {
        /// <summary>
        /// New groupings start expanded and with no count suffix.
        /// </summary>
        public ReportDesignGrouping()
        {
            Count = 0;
            IsExpanded = true;
        }
        public int Count { get; set; }
        public string Column { get; set; }
        public string Path { get; set; }
        public string Header { get; set; }
        public string Table { get; set; }
        public string Format { get; set; }
        public string Totals { get; set; }
        public string FilterType { get; set; }
        public bool Descending { get; set; }
        public bool IsExpanded { get; set; }
        public string Display
        {
            get
            {
                return string.IsNullOrEmpty(Header)?Column:Header;
            }
        }

        /// <summary>
        /// Returns Path plus the middle segments of Column: Path "P" with Column "A.B.C" gives
        /// "P.B", and a name with fewer than three segments gives Path alone.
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
        /// Drops the first of three or more segments, then appends a positive Count: "A.B.C" with
        /// Count 1 gives "B.C1", while "A.B" with Count 0 stays "A.B".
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
        /// <summary>
        /// Works like GetUniqueColumn without the suffix: "A.B.C" gives "B.C", and two-part or
        /// undotted names come back as they are.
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
    }
}
