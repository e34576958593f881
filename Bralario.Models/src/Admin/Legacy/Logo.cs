using System;
using System.Collections.Generic;

namespace Bralario.Models.Admin.Legacy
{
    /// <summary>
    /// An image stored in the legacy account (the company or report logo): its file path and bytes.
    /// </summary>
    public class Logo
    {
        public string Source { get; set; }
        public byte[] Data { get; set; }
    }
}
