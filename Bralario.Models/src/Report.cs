using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A report an organisation has designed: its title, the tables it reads, who it is shared
    /// with and its layouts (one row per saved design, the latest being the current one). The
    /// design is kept as JSON in the layout; CurrentDesign gives it as a ReportDesign.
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
        public ReportLayout CurrentLayout
        {
            get { return ReportLayouts?.OrderBy(l => l.Id == 0 ? long.MaxValue : l.Id).LastOrDefault(); }
        }

        /// <summary>
        /// Whether the current user has starred the report (filled per request).
        /// </summary>
        [NotMapped]
        public bool IsStarred { get; set; }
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
