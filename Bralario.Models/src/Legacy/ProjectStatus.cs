using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A project status of the legacy account and its status type.
    /// </summary>
    public class ProjectStatus : BaseLegacyModel
    {
        public string Detail { get; set; }
        public bool Active { get; set; }
        public int Sort { get; set; }
        public long StatusTypeID { get; set; }
        public string Description { get; set; }
    }
}
