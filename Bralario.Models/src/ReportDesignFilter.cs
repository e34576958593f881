using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// Used for serialising individual report filters
    /// </summary>
    public class ReportDesignFilter
    {
        /// <summary>
        /// The id lists start empty, so they are never null after construction.
        /// </summary>
        public ReportDesignFilter()
        {
            Ids=new List<ReportDesignFilterId>();
            StringIds=new List<ReportDesignFilterStringId>(); 
        }
        /// <summary>
        /// Column Name as specified in data dictionary file
        /// </summary>
        public string Column { get; set; }
        /// <summary>
        /// Unique column name - to avoid any conflicts from multiple table column names
        /// </summary>
        public string ColumnId { get; set; }
        /// <summary>
        /// If this filter is related to an expression column, this will contain the actual column from which the expression column value is based on
        /// </summary>
        public string FilterOnColumn { get; set; }
        public string Header { get; set; }
        public string Path { get; set; }
        public string FilterType { get; set; }
        public string Operation { get; set; }
        public string Display { get; set; }
        public string Value1 { get; set; }
        public string Value2 { get; set; }
        public decimal Number1 { get; set; }
        public decimal Number2 { get; set; }
        public int DateAsInt1 { get; set; }
        public int DateAsInt2 { get; set; }
        /// <summary>
        /// Used for ZJOIN operator and defines the second column on a different table that is to be matched.
        /// Example ZJOIN(TEXT_FIELD_ON_ARI_TABLE1.TEXT_FIELD_ON_ARI_TABLE2).
        /// </summary>
        public string Column2 { get; set; }
        public string Header2 { get; set; }
        public string Path2 { get; set; }
        public List<ReportDesignFilterId> Ids { get; set; }
        public List<ReportDesignFilterStringId> StringIds { get; set; }

    }
}
