/*
 * Paged, sortable work breakdown filter that a static copy method turns into a StageCriteria.
 */
using Bralario.Infrastructure.Concrete;
using System.Collections.Generic;

namespace Bralario.Models.Projects.Workbreakdown
{
    public class ProjectWorkBreakdownCriteria: PagingCriteria
    {
        public long? ProjectId { get; set; }
        public int?  FeeTypeId { get; set; }
        public int?  StatusTypeId { get; set; }
        public int?  StageManagerId { get; set; }
        public int?  DisciplineId { get; set; }
        public int?  CostCentreId { get; set; }
        public int? RateGroupId { get; set; }
        public string   Search { get; set; }

        /// <summary>
        /// criteria must not be null, or the property reads throw NullReferenceException.
        /// </summary>
        public static StageCriteria ConvertToStageCriteria(ProjectWorkBreakdownCriteria criteria)
        {
            // Copies paging, sorting and filter values across, with StageManagerId landing in
            // ProjectManagerId; StatusTypeId is widened from int? to long? and keeps null as null,
            // so 2 becomes 2L and no value stays null.
            return new StageCriteria
            {
                ProjectId = criteria.ProjectId,
                Page = criteria.Page,
                PageSize = criteria.PageSize,
                OrderByField = criteria.OrderByField,
                OrderByFieldAscending = criteria.OrderByFieldAscending,
                RateGroupId = criteria.RateGroupId,
                Search = criteria.Search,
                ProjectManagerId = criteria.StageManagerId,
                StatusTypeId = criteria.StatusTypeId.HasValue ? (long?)criteria.StatusTypeId.GetValueOrDefault() : null,
                FeeTypeId = criteria.FeeTypeId,
                DisciplineId = criteria.DisciplineId,
                CostCentreId = criteria.CostCentreId
            };
        }
    }
}
