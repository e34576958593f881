using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// Whether an organisation is public, as set from its security settings.
    /// </summary>
    public class OrganisationSecurity
    {
        public long Id { get; set; }
        public bool Public { get; set; }
    }
}
