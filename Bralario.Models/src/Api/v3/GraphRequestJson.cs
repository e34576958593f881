using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// Parameters used when returning a graphed forecast in the Rest API
    /// </summary>
    public class GraphRequestJson
    {

        /// <summary>
        /// The forecast view across the entire project
        /// </summary>
        /// <remarks>
        /// Valid patterns:
        /// <ul>
        /// <li>Sum = 0</li>
        /// <li>Rate = 1</li>
        /// <li>Months = 2</li>
        /// <li>Stage = 3</li>
        /// <li>AccountManager = 4</li>
        /// <li>Client = 5</li>
        /// <li>ContactCompany = 6</li>
        /// <li>ProjectOffice = 7</li>
        /// <li>ProjectSearch = 8</li> 
        /// </ul>
        /// </remarks>
        /// <example>6</example>
        public int ForecastGraphType { get; set; }

        /// <summary>
        /// The Id of the ForecastLabourRate selected in the chart view.
        /// </summary>
        /// <example>543</example>
        public long RateId { get; set; }

        /// <summary>
        /// The start date  across the entire project
        /// </summary>
        /// <example>20171101</example>
        public int StartDate { get; set; }

        /// <summary>
        /// The number of days to query from the start date across the entire project
        /// </summary>
        /// <example>123</example>
        public int Days { get; set; }

        /// <summary>
        /// A list of project ids filtered
        /// </summary>
        /// <example type="array">[222389,222388,214116,214118,222385,222383,222382,222387,222363,222379,222376,222393,222373]</example>
        public List<long> FilteredProjectIds { get; set; }

        /// <summary>
        /// A list of FilterOption properties sorted by Name, Value and Open to filter a list of projects by Name, Value or if it is Open.
        /// </summary>
        /// <example type="array">[{"Name": "Name","Value": "api"}, {"Name": "Value","Value": "10000"},{"Name": "Open","Value": "true"}] </example>
        public List<FilterOption> FilterOptions { get; set; }

        /// <summary>
        /// Free text search
        /// </summary>
        /// <example>NSW</example>
        public string GlobalSearch { get; set; }

        /// <summary>
        /// Creates an instance of the <see cref="GraphRequestJson"/> model 
        /// </summary>
        public GraphRequestJson()
        {
            // The two lists start out empty so that filter code can enumerate them without null
            // checks when a request omits them. StartDate is an integer date such as 20171101, and
            // Days counts forward from it.
            FilteredProjectIds = new List<long>();
            FilterOptions = new List<FilterOption>();
        }
    }
}
