using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class ParentIdChildId
    {
        public long ChildId { get; set; }
        public long ParentId { get; set; }
    }
}
