using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A contact category of the legacy account.
    /// </summary>
    public class Category : BaseLegacyModel
    {
        public string Name { get; set; }
        public bool Active { get; set; }
    }
}
