using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one contact an invoice action was addressed to, such as a
    /// recipient of a shared invoice.
    /// </summary>
    public class InvoiceActivityAuditContact : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long InvoiceActivityAuditId { get; set; }
        public virtual InvoiceActivityAudit InvoiceActivityAudit { get; set; }
        public long ContactId { get; set; }
        public virtual Contact Contact { get; set; }
    }
}
