using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// The number value of a custom attribute on one legacy record.
    /// </summary>
    public class AttributeNumberLink : BaseLegacyModel
    {
        public long AttributeId { get; set; }
        public long ParentId { get; set; }
        public decimal NumberValue { get; set; }
    }
}
