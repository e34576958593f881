using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// A project portal a user can open: the project and organisation it belongs to and the user's
    /// role on it.
    /// </summary>
    public class Portal
    {
        public string Contact { get; set; }
        public string Email { get; set; }
        public DateTime? Expiry { get; set; }
        public bool HasLogo { get; set; }
        public string Logo { get; set; }
        public string Organisation { get; set; }
        public long OrganisationId { get; set; }
        public long PortalID { get; set; }
        public string ProjectNumber { get; set; }
        public string ReferenceName { get; set; }
        public string Role { get; set; }
        public string Scope { get; set; }
        public string Slug { get; set; }
    }
}
