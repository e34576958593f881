/*
 * Search filter holding an optional target id and a free-text search string.
 */
using System;

namespace Bralario.Models
{
    public class BroadcastCriteria
    {
        public Int64? TargetId { get; set; }
        public String Search { get; set; }
    }
}
