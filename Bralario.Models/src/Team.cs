using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// A named group of staff in one organisation; one team may be the default. StaffCount is the
    /// number of members when the team was read.
    /// </summary>
    public class Team
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
        public DateTime CreatedDate { get; set; }
        public int StaffCount { get; set; }
        public List<TeamStaff> TeamStaff { get; set; }
    }
}
