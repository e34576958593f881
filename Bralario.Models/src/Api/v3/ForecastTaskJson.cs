using System;
using Bralario.Infrastructure;

namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// Describes a forecast task. Used to return tasks in the REST API.
    /// </summary>
    public class ForecastTaskJson
    {
        /// <summary>
        /// Unique task ID 
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Unique stage ID 
        /// </summary>
        public long StageId { get; set; }

        /// <summary>
        /// Name of the task
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Start date of the task 
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// End date of the task 
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Type of task
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Completion percentage
        /// </summary>
        public decimal CompletePercent { get; set; }

        /// <summary>
        /// Completion date
        /// </summary>
        public DateTime? CompletedDate { get; set; }

        /// <summary>
        /// Task todo complete count
        /// </summary>
        public int CompletedTodoCount { get; set; }

        /// <summary>
        /// Task total todo count
        /// </summary>
        public int TotalTodoCount { get; set; }

        /// <summary>
        /// Converts a <see cref="ForecastTask"/> to an instance of the <see cref="ForecastTaskJson"/>
        /// </summary>
        /// <param name="model">A <see cref="ForecastTask"/> instance</param>
        /// <returns>Returns an instance of <see cref="ForecastTaskJson"/> with the associated properties of a <see cref="ForecastTask"/></returns>
        public static ForecastTaskJson ConvertToJson(ForecastTask model)
        {
            // This copies fields one for one, and the nullable dates and completion date pass
            // through unchanged.
            return new ForecastTaskJson
            {
                Id = model.Id,
                StageId = model.StageId,
                Name = model.Name,
                StartDate = model.StartDate,
                EndDate = model.EndDate,
                Type = model.Type,
                CompletePercent = model.CompletePercent,
                CompletedDate = model.CompletedDate,
                CompletedTodoCount = model.CompletedTodoCount,
                TotalTodoCount = model.TotalTodoCount
            };
        }
    }
}
