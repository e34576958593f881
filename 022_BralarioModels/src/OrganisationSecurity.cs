using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class OrganisationSecurity
    {
        public long Id { get; set; }
        public bool Public { get; set; }
    }
}
