using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class ContactView
    {
        public string Name { get; set; }
    }
}
