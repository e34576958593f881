/*
 * Filter criteria for a Kanban staff query, adding project, phase, stage, task, team and office
 * ids to FilterCriteria. The ids are non-nullable and default to 0.
 */
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    public class KanbanStaffCriteria : FilterCriteria
    {
        public KanbanStaffCriteria()
        {
            // Opportunity data stays off unless a caller sets it to true.
            GetOpportunityData = false;
        }
        public long ProjectId { get; set; }
        public long PhaseId { get; set; }
        public long StageId { get; set; }
        public long TaskId { get; set; }
        public long TeamId { get; set; }
        public long OfficeId { get; set; }
        public bool GetOpportunityData { get; set; }
    }
}
