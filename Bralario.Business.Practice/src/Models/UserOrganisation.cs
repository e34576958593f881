using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// An organisation a user belongs to, with the projects a timer can be linked to.
    /// </summary>
    public class UserOrganisation
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Slug { get; set; }
        public IEnumerable<UserProject> Projects { get; set; }
    }
}
