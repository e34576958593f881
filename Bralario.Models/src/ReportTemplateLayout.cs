/*
 * Stores a report template's design as JSON text in Layout, and Design presents it as a
 * ReportDesign object. Only Layout is mapped to the database, so Design is rebuilt from it on each
 * read and fully re-serialized into it on each write.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class ReportTemplateLayout : NoOrganisationID
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
		[Index("IX_ReportTemplateLayout_1", 1)]
		public long Id { get; set; }

		[Index("IX_ReportTemplateLayout_1", 2)]
		public long ReportTemplateId { get; set; }
		public virtual ReportTemplate ReportTemplate { get; set; }

		[NotMapped]
		public ReportDesign Design {
			// Empty, null or unparseable Layout yields a new default ReportDesign. Each read
			// returns a fresh object, so changes to it are kept only once it is assigned back to
			// Design.
			get {
				if (!String.IsNullOrEmpty(this.Layout)) { try { return this.Layout.FromJson<ReportDesign>(); } catch { } }
				return new ReportDesign();
			}
			set { this.Layout = value.ToJson(); }
		}

		public string Layout { get; set; }

		[MaxLength(100)]
		public string CreatedBy { get; set; }
		public DateTime CreatedDate { get; set; }

		[MaxLength(100)]
		public string UpdatedBy { get; set; }
		public DateTime UpdatedDate { get; set; }
	}
}
