using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// The design of a report as stored (as JSON) in each report layout: the table the query starts
    /// from, the columns, groupings, sorts and filter groups, and how rows are shown. Filters
    /// within a group are joined with OR and the groups with AND. The lists start empty.
    /// </summary>
    public class ReportDesign
    {
        public ReportDesign()
        {
            Columns = new List<ReportDesignColumn>();
            Groups = new List<ReportDesignGrouping>();
            Sorts = new List<ReportDesignSort>();
            FilterGroups = new List<ReportDesignFilterGroup>();
            Categories = new List<string>();
        }

        public string StartingTable { get; set; }
        public List<ReportDesignColumn> Columns { get; set; }
        public List<ReportDesignGrouping> Groups { get; set; }
        public List<ReportDesignSort> Sorts { get; set; }
        public List<ReportDesignFilterGroup> FilterGroups { get; set; }
        public List<string> Categories { get; set; }

        /// <summary>
        /// Joins the tables with left joins, so rows without a match in a joined table are kept.
        /// </summary>
        public bool IsDefaultLeftJoin { get; set; }

        /// <summary>
        /// Shows actual rather than budget costs.
        /// </summary>
        public bool ForceActualCosts { get; set; }

        /// <summary>
        /// Rows that repeat every shown value are merged into one.
        /// </summary>
        public bool MergeDuplicateRows { get; set; }

        /// <summary>
        /// Shows only the group headers and totals.
        /// </summary>
        public bool HideRows { get; set; }

        /// <summary>
        /// Starts each top-level group on a new page when printed.
        /// </summary>
        public bool IsPageBreak { get; set; }
    }
}
