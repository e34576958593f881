namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// Holds information about a rate, mainly used here when sending data to the rest api
    /// </summary>
    public class RateSummaryJson : BaseForecastJson
    {
        /// <summary>
        /// The project Id for the rate summary
        /// </summary>
        /// <example>222395</example>
        public long ProjectId { get; set; }

        /// <summary>
        /// The stage Id for the rate summary
        /// </summary>
        /// <example>350404</example>
        public long StageId { get; set; }

        /// <summary>
        /// The rate Id for the rate summary
        /// </summary>
        /// <example>346</example>
        public long RateId { get; set; }

        /// <summary>
        /// The name for the rate summary
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The utilisation value as a double in the form of a percentage. Valid values are between 0 and 1.
        /// </summary>
        /// <example>0.35</example>
        public decimal Utilisation { get; set; }
    }
}
