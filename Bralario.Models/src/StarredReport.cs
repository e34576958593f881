/*
 * Mirrors ReportTemplateStar but points at a Report through ReportId. It derives from
 * BasePracticeModelWithOrganisationId and overrides OrganisationId to place index attributes on
 * it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class StarredReport : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
		[Index("IX_StarredReport_1", 2)]
		public long Id { get; set; }

		[Index("IX_StarredReport_2", 1)]
		[Index("IX_StarredReport_1", 1)]
        public override long OrganisationId { get; set; }

		[Index("IX_StarredReport_2", 2)]
		public long ReportId { get; set; }
		public virtual Report Report { get; set; }

		/// <summary>
		/// Contact is the third column of IX_StarredReport_2, after organisation and report. The
		/// index is not declared unique.
		/// </summary>
		[Index("IX_StarredReport_2", 3)]
		public long ContactId { get; set; }

		[MaxLength(100)]
		public string CreatedBy { get; set; }
		public DateTime CreatedDate { get; set; }

		[MaxLength(100)]
		public string UpdatedBy { get; set; }
		public DateTime UpdatedDate { get; set; }
	}
}
