using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// The link of a legacy contact to one of its categories.
    /// </summary>
    public class ContactCategory : BaseLegacyModel
    {
        public long CategoryID { get; set; }
        public long ContactID { get; set; }
    }
}
