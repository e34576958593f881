using Bralario.Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// Describes a break down a project. Used to break down a project in the REST API.
    /// </summary>
    public class ForecastWorkBreakdownJson
    {
        /// <summary>
        /// Staff Id 
        /// </summary>
        public long? StaffId { get; set; }

        /// <summary>
        /// Rate Id
        /// </summary>
        public long? RateId { get; set; }

        /// <summary>
        /// Project ID 
        /// </summary>
        public long ProjectId { get; set; }

        /// <summary>
        /// Is Internal Project? 
        /// </summary>
        public bool InternalProject { get; set; }

        /// <summary>
        /// List of phases for the chart view.
        /// </summary>
        public List<ForecastPhaseJson> Phases { get; set; }

        /// <summary>
        /// List of the predecessor stage Ids
        /// </summary>
        public List<long> StagePredecessorIds { get; set; }

        /// <summary>
        /// List of the successor stage Ids
        /// </summary>
        public List<long> StageSuccessorIds { get; set; }

        /// <summary>
        /// Threshold where data on the breakdown of a labourrate is shown in red.
        /// </summary>
        public int OverutilisedThreshold { get; set; }

        /// <summary>
        /// Converts a <see cref="ForecastWorkBreakdown"/> to an instance of the <see cref="ForecastWorkBreakdownJson"/>
        /// </summary>
        /// <param name="model"></param>
        /// <param name="configuration"></param>     
        /// <param name="timezoneId"></param>
        /// <param name="isRevenueForecasting"></param>
        /// <returns>Returns an instance of <see cref="ForecastWorkBreakdownJson"/> with the associated properties of a <see cref="ForecastWorkBreakdownJson"/></returns>
        public static ForecastWorkBreakdownJson ConvertToJson(ForecastWorkBreakdown model, Bralario.Models.Configuration configuration, string timezoneId = null, bool isRevenueForecasting = false)
        {
            // Only phases and the stage dependency id lists are filled. StaffId, RateId,
            // ProjectId, InternalProject and OverutilisedThreshold stay at their defaults.
            return new ForecastWorkBreakdownJson()
            {
                Phases = ForecastPhaseJson.ConvertToJson(model.Phases, configuration, timezoneId, isRevenueForecasting),
                StagePredecessorIds = model.StagePredecessorIds,
                StageSuccessorIds = model.StageSuccessorIds
            };
        }

        /// <summary>
        /// Converts a <see cref="ForecastWorkBreakdown"/> to an instance of the <see cref="ForecastWorkBreakdownJson"/>. Only returns the very basic info, used for Dependency Project Overview
        /// </summary>
        /// <param name="model">A <see cref="ForecastWorkBreakdown"/> instance</param>
        /// <returns>Returns an instance of <see cref="ForecastWorkBreakdownJson"/> with the basic associated properties from a <see cref="ForecastWorkBreakdown"/> instance</returns>
        public static ForecastWorkBreakdownJson ConvertBasicToJson(ForecastWorkBreakdown model)
        {
            // This is the same mapping without configuration or timezone, so the phases carry only
            // basic data. Phases must not be null, because ToList would throw.
            return new ForecastWorkBreakdownJson()
            {
                Phases = ForecastPhaseJson.ConvertBasicToJson(model.Phases.ToList()),
                StagePredecessorIds = model.StagePredecessorIds,
                StageSuccessorIds = model.StageSuccessorIds
            };
        }
    }
}
