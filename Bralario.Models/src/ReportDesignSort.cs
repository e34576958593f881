/*
 * Holds one sort entry of a report design, a column with a direction, plus the dotted-name helpers
 * also found on columns and groupings.
 */
namespace Bralario.Models
{
    /// <summary>
    /// Represents a single sort for the report design
    /// </summary>
    public class ReportDesignSort
    {
        public string Column { get; set; }
        public string Path { get; set; }
        public bool Descending { get; set; }

        public string Header { get; set; }

        /// <summary>
        /// Header when it has text, otherwise the raw Column name.
        /// </summary>
        public string Display
        {
            get
            {
                return string.IsNullOrEmpty(Header) ? Column : Header;
            }
        }
        /// <summary>
        /// Appends the middle segments of Column to Path: "A.B.C" adds ".B", and shorter names
        /// leave Path as it is. Column must not be null.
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
        /// Removes the first segment only from names with three or more segments, so "A.B.C" gives
        /// "B.C" and "A.B" is returned whole.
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
