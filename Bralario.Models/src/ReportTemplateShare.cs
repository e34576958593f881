/*
 * Links a report template to a BaseSecurityLevelId, with creation and update audit fields.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ReportTemplateShare : NoOrganisationID
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
		[Index("IX_ReportTemplateShare_1", 2)]
		public long Id { get; set; }

		[Index("IX_ReportTemplateShare_1", 1)]
		public long ReportTemplateId { get; set; }
		/// <summary>
		/// Newtonsoft.Json skips this navigation property, so serializing a share writes
		/// ReportTemplateId but not the template object.
		/// </summary>
		[JsonIgnore]
		public virtual ReportTemplate ReportTemplate { get; set; }

		public long BaseSecurityLevelId { get; set; }

		[MaxLength(100)]
		public string CreatedBy { get; set; }
		public DateTime CreatedDate { get; set; }

		[MaxLength(100)]
		public string UpdatedBy { get; set; }
		public DateTime UpdatedDate { get; set; }
	}
}
