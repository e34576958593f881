/*
 * Stores an integer Count per organisation, report template and contact, with audit fields. Three
 * composite indexes each put OrganisationId first and pair it with Id, ReportTemplateId or
 * ContactId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ReportTemplateRun : NoOrganisationID
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
		[Index("IX_ReportTemplateRun_1", 2)]
		public long Id { get; set; }

		/// <summary>
		/// Order 1 in every index puts OrganisationId in the leading column, so a filter on
		/// organisation alone can use any of them.
		/// </summary>
		[Index("IX_ReportTemplateRun_3", 1)]
		[Index("IX_ReportTemplateRun_1", 1)]
		[Index("IX_ReportTemplateRun_2", 1)]
		public long OrganisationId { get; set; }

		[Index("IX_ReportTemplateRun_2", 2)]
		public long ReportTemplateId { get; set; }
		public virtual ReportTemplate ReportTemplate { get; set; }

		[Index("IX_ReportTemplateRun_3", 2)]
		public long ContactId { get; set; }
		public virtual Contact Contact { get; set; }

		public int Count { get; set; }

		[MaxLength(100)]
		public string CreatedBy { get; set; }
		public DateTime CreatedDate { get; set; }

		[MaxLength(100)]
		public string UpdatedBy { get; set; }
		public DateTime UpdatedDate { get; set; }
    }
}
