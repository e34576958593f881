using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one audit entry of an action on an invoice (Action is the raw
    /// action code), made by the contact ContactId. Api.v2.InvoiceActivityAudit is its API shape.
    /// </summary>
    public class InvoiceActivityAudit : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long InvoiceId { get; set; }
        public long ProjectId { get; set; }
        public long? ContactId { get; set; }
        public virtual Contact Contact { get; set; }
        public string Note { get; set; }
        public int Action { get; set; }
        public DateTime ActivityDateTime { get; set; }
        [MaxLength(256)]
        public string Username { get; set; }
        [MaxLength(100)]
        public string InvoiceNumber { get; set; }
        public virtual ICollection<InvoiceActivityAuditContact> InvoiceActivityAuditContacts { get; set; }
    }
}
