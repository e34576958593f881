using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A contact an invoice is addressed to (with the attention contact and address used) and its
    /// share of the invoice when the invoice is split between contacts.
    /// </summary>
    public class InvoiceContact : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long InvoiceId { get; set; }
        public long ContactId { get; set; }
        public long AttentionContactId { get; set; }
        public long AddressId { get; set; }
        public decimal InvoicePercentage { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
