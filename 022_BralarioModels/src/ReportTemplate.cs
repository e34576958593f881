using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one report template row.
    /// </summary>
    public class ReportTemplate : BasePracticeModel
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public long? OrganisationId { get; set; }
        public string Title { get; set; }
        public string Tags { get; set; }
        public bool IsPopular { get; set; }
        public bool IsActive { get; set; }
        [MaxLength(1000)]
        public string Description { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        [NotMapped]
        public ReportDesign CurrentDesign { get; set; }
        public virtual ReportTemplateLayout CurrentLayout { get; set; }
        [NotMapped]
        public bool IsStarred { get; set; }
        public virtual ReportTemplateRun LastRan { get; set; }
        public virtual Organisation Organisation { get; set; }
        public virtual List<ReportTemplateLayout> ReportTemplateLayouts { get; set; }
        public virtual List<ReportTemplateShare> ReportTemplateShares { get; set; }

        /// <summary>
        /// Rows with no organisation report -1, as NoOrganisationID does.
        /// </summary>
        public override long GetOrganisationID()
        {
            return OrganisationId ?? -1;
        }
    }
}
