/*
 * Pairs an enabled flag with project ids; ProjectIds starts null.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
    public class ProjectTeamSecurity
    {
        public bool IsEnabled { get; set; }
        public List<long> ProjectIds { get; set; }
    }
}
