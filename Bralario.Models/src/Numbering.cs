using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A numbering scheme (for projects, invoices, purchase orders, bills, credits or
    /// communications): prefix (a date pattern when wrapped in dashes), number format and where
    /// numbering starts, with the highest numbers given so far.
    /// </summary>
    public class Numbering : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public string NumberingType { get; set; }
        public string Prefix { get; set; }
        public bool NoPrefix { get; set; }
        public string Suffix { get; set; }
        public string PrefixFormat { get; set; }
        public string Format { get; set; }
        public long StartFrom { get; set; }
        public long MaxNumber { get; set; }
        public long InvoiceMaxNumber { get; set; }
        public long POMaxNumber { get; set; }
        public long BillMaxNumber { get; set; }
        public long CreditMaxNumber { get; set; }
        public long CommunicationMaxNumber { get; set; }
        public bool IsDefault { get; set; }
        public bool IsActive { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public long? DefaultInvoiceNumberId { get; set; }
        public virtual Numbering DefaultInvoiceNumber { get; set; }
        [NotMapped]
        public string DisplayOption { get; set; }
        [NotMapped]
        public string DisplayShort { get; set; }
        [NotMapped]
        public string Preview { get; set; }
    }
}
