using System;
using System.Collections.Generic;

namespace Bralario.Models.Admin.Legacy
{
    /// <summary>
    /// A project numbering scheme of the legacy account: prefix, number format and where numbering
    /// starts.
    /// </summary>
    public class NumberConfig : BaseLegacyModel
    {
        public string Prefix { get; set; }
        public bool IsDefault { get; set; }
        public bool IsActive { get; set; }
        public string Format { get; set; }
        public int StartFrom { get; set; }
    }
}
