/*
 * Links a report template to a contact within an organisation, with creation and update audit
 * fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ReportTemplateStar : NoOrganisationID
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
		[Index("IX_ReportTemplateStar_1", 2)]
		public long Id { get; set; }

		[Index("IX_ReportTemplateStar_2", 1)]
		[Index("IX_ReportTemplateStar_1", 1)]
		public long OrganisationId { get; set; }

		[Index("IX_ReportTemplateStar_2", 2)]
		public long ReportTemplateId { get; set; }
		public virtual ReportTemplate ReportTemplate { get; set; }

		/// <summary>
		/// IX_ReportTemplateStar_2 orders organisation, template, then contact, matching a lookup
		/// of one contact's row for one template. The index is not declared unique, so it does not
		/// block duplicate rows.
		/// </summary>
		[Index("IX_ReportTemplateStar_2", 3)]
		public long ContactId { get; set; }

		[MaxLength(100)]
		public string CreatedBy { get; set; }
		public DateTime CreatedDate { get; set; }

		[MaxLength(100)]
		public string UpdatedBy { get; set; }
		public DateTime UpdatedDate { get; set; }
    }
}
