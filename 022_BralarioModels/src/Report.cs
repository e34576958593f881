using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one report row.
    /// </summary>
    public class Report : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public long SecurityLevelId { get; set; }
        public bool IsShared { get; set; }
        public bool IsActive { get; set; }
        public string Tables { get; set; }
        public string LayoutId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        [NotMapped]
        public ReportDesign CurrentDesign { get; set; }
        public virtual ReportLayout CurrentLayout { get; set; }
        [NotMapped]
        public string FilterDisplay { get; set; }
        public virtual List<ReportLayout> ReportLayouts { get; set; }
        public virtual List<ReportRun> ReportRuns { get; set; }
        public virtual List<ReportShare> ReportShares { get; set; }
        public virtual ICollection<StarredReport> StarredReports { get; set; }
        [NotMapped]
        public string Tags { get; set; }
    }
}
