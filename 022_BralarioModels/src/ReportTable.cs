using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// One table that reports can read: its columns and the joins to other tables.
    /// </summary>
    public class ReportTable
    {
        public ReportTable()
        {
            Columns = new List<ReportTableColumn>();
            Joins = new List<ReportJoin>();
        }

        public string Name { get; set; }
        public List<ReportTableColumn> Columns { get; set; }
        public List<ReportJoin> Joins { get; set; }
    }
}
