using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// One option of a list-type custom attribute in the legacy account.
    /// </summary>
    public class AttributeList : BaseLegacyModel
    {
        public long AttributeId { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public string AccountName { get; set; }
        public int Sort { get; set; }
    }
}
