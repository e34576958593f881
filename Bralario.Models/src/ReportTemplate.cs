using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A ready-made report design that organisations can start reports from: shared by all when
    /// OrganisationId is null, else the organisation's own. Its layouts keep each saved design
    /// (the latest is current) and its shares the base security levels that may use it.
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
        private ReportDesign _currentDesign;

        /// <summary>
        /// The design in use: the one assigned, else the current layout's design (null with no
        /// layout).
        /// </summary>
        [NotMapped]
        public ReportDesign CurrentDesign
        {
            get { return _currentDesign ?? (_currentDesign = CurrentLayout?.Design); }
            set { _currentDesign = value; }
        }

        /// <summary>
        /// The latest layout: one added but not yet saved, else the one with the highest id.
        /// </summary>
        [NotMapped]
        public ReportTemplateLayout CurrentLayout
        {
            get { return ReportTemplateLayouts?.OrderBy(l => l.Id == 0 ? long.MaxValue : l.Id).LastOrDefault(); }
        }

        /// <summary>
        /// Whether the current user has starred the template, and their last run of it (filled
        /// per request).
        /// </summary>
        [NotMapped]
        public bool IsStarred { get; set; }
        [NotMapped]
        public ReportTemplateRun LastRan { get; set; }
        public virtual Organisation Organisation { get; set; }
        public virtual List<ReportTemplateLayout> ReportTemplateLayouts { get; set; }
        public virtual List<ReportTemplateShare> ReportTemplateShares { get; set; }

        /// <summary>
        /// Whether a user of the given base security level may use the template: a template with
        /// no shares is open to all; otherwise the level must be one it is shared with (the shares
        /// must be loaded).
        /// </summary>
        public bool CanAccess(long baseSecurityLevel)
        {
            return ReportTemplateShares == null || ReportTemplateShares.Count == 0
                || ReportTemplateShares.Any(s => s.BaseSecurityLevelId == baseSecurityLevel);
        }

        /// <summary>
        /// Rows with no organisation report -1, as NoOrganisationID does.
        /// </summary>
        public override long GetOrganisationID()
        {
            return OrganisationId ?? -1;
        }
    }
}
