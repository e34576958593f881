/*
 * Flat read model for one task, carrying the ids and names of its stage, phase and project.
 * ContactId and both task dates are nullable, so readers must handle rows that have no contact or
 * no dates.
 */
using System;

namespace Bralario.Models
{
    public class OpenTask
    {
        public long TaskId { get; set; }
        public long? ContactId { get; set; }
        public string TaskName { get; set; }
        public DateTime? TaskStartDate { get; set; }
        public DateTime? TaskEndDate { get; set; }
        public long StageId { get; set; }
        public string StageName { get; set; }
        public long PhaseId { get; set; }
        public string PhaseName { get; set; }

        public long ProjectId { get; set; }
        public string ProjectName { get; set; }
        public Address ProjectAddress { get; set; }
        public string ProjectNumber { get; set; }
        public bool EnablePhases { get; set; }
    }
}
