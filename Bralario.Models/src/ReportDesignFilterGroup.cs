using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// Contains list of report filters - primarily used for outputting the final filtered results set, but preserving the original filter values.
    /// </summary>
    public class ReportDesignFilterGroup
    {
        /// <summary>
        /// Filters starts empty, never null.
        /// </summary>
        public ReportDesignFilterGroup()
        {
            Filters=new List<ReportDesignFilter>();
        }
        public List<ReportDesignFilter> Filters { get; set; }
    }
}
