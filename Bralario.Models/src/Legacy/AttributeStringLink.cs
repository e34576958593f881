using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// The text value of a custom attribute on one legacy record.
    /// </summary>
    public class AttributeStringLink : BaseLegacyModel
    {
        public long AttributeId { get; set; }
        public long ParentId { get; set; }
        public string Text { get; set; }
    }
}
