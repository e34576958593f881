using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// This describes the parameters used when getting the projects graph from the staff Id
    /// </summary>
    public class ProjectsByStaffResourceRequest
    {
        /// <summary>
        /// The staff Id for the gragh
        /// </summary>
        /// <example>51</example>
        public long StaffId { get; set; }

        /// <summary>
        /// A list of FilterOption properties sorted by Name, Value and Open to filter a list of projects by Name, Value or if it is Open.
        /// </summary>
        /// <example type="array">[{"Name": "Name","Value": "api"},{"Name": "Value","Value": "10000"},{"Name": "Open","Value": "true"}] </example>
        public List<FilterOption> FilterOptions { get; set; }

        /// <summary>
        /// Creates an instance of the <see cref="ProjectsByStaffResourceRequest"/> model 
        /// </summary>
        public ProjectsByStaffResourceRequest()
        {
            // FilterOptions starts out empty so a request that leaves it out can still be
            // enumerated without a null check.
            FilterOptions = new List<FilterOption>();
        }
    }
}
