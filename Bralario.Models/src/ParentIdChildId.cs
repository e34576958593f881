using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// A pair of ids read by a query that links child rows to their parent.
    /// </summary>
    public class ParentIdChildId
    {
        public long ChildId { get; set; }
        public long ParentId { get; set; }
    }
}
