using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// The chosen option of a list-type custom attribute on one legacy record.
    /// </summary>
    public class AttributeListLink : BaseLegacyModel
    {
        public long AttributeListId { get; set; }
        public long ParentId { get; set; }
    }
}
