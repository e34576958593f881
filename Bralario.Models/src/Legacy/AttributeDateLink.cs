using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// The date value of a custom attribute on one legacy record, with its alert state.
    /// </summary>
    public class AttributeDateLink : BaseLegacyModel
    {
        public long AttributeId { get; set; }
        public long ParentId { get; set; }
        public DateTime DateValue { get; set; }
        public bool AlertActive { get; set; }
        public string AlertClearedBy { get; set; }
        public DateTime? AlertClearedDate { get; set; }
    }
}
