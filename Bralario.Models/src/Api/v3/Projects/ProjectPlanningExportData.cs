/*
 * Bundles export criteria with the forecast data for a project planning export.
 */
namespace Bralario.Models.Api.v3.Projects
{
    public class ProjectPlanningExportData
    {
        /// <summary>
        /// Both parts start as new empty objects, so neither property is null after construction.
        /// </summary>
        public ProjectPlanningExportData()
        {
            ProjectScheduleExportCriteria = new ProjectPlanningExportCriteria();
            ForecastProjectJson = new ForecastProjectJson();
        }

        public ProjectPlanningExportCriteria ProjectScheduleExportCriteria { get; set; }
        public ForecastProjectJson ForecastProjectJson { get; set; }
    }
}
