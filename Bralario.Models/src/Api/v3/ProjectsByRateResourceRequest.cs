using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// This describes the parameters used when getting the projects graph from the rate Id
    /// </summary>
    public class ProjectsByRateResourceRequest
    {
        /// <summary>
        /// The rate Id for the gragh
        /// </summary>
        /// <example>331</example>
        public long RateId { get; set; }

        /// <summary>
        /// The search criteria in the text form
        /// </summary>
        /// <example>Park</example>
        public string SearchText { get; set; }

        /// <summary>
        /// A list of FilterOption properties sorted by Name, Value and Open to filter a list of projects by Name, Value or if it is Open.
        /// </summary>
        /// <example type="array">[{"Name": "Name","Value": "api"},{"Name": "Value","Value": "10000"},{"Name": "Open","Value": "true"}] </example>
        public List<FilterOption> FilterOptions { get; set; }
    }
}
