using System;

namespace Bralario.Models
{
    /// <summary>
    /// The organisation a user last opened, by slug, and the day that was recorded.
    /// </summary>
    public class UserLastAccess
    {
        public string UserName { get; set; }
        public string OrganisationSlug { get; set; }
        public DateTime LastAccessDate { get; set; }
    }
}
