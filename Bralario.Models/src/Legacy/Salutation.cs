using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A salutation (Mr, Ms …) of the legacy account.
    /// </summary>
    public class Salutation : BaseLegacyModel
    {
        public string Description { get; set; }
        public bool Active { get; set; }
    }
}
