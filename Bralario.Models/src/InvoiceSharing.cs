using Bralario.L10n;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class InvoiceSharing : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Id is the last key of IX_InvoiceSharing_1, after OrganisationId; the second key position
        /// is not declared here.
        /// </summary>
        [Index("IX_InvoiceSharing_1", 3)]
        public long Id { get; set; }

        [Index("IX_InvoiceSharing_1", 1)]
        public override long OrganisationId { get; set; }




        public long InvoiceId { get; set; }
        public virtual Invoice Invoice { get; set; }
        public long ContactId { get; set; }
        public virtual Contact Contact { get; set; }
        /// <summary>
        /// SharedOn is the field used to track portal sharing, so SharedOnPortal alone may not
        /// reflect the current state.
        /// </summary>
        public bool SharedOnPortal { get; set; }
        /// <summary>
        /// EmailOption is a plain int, so any value can be stored; its meaning is decided outside
        /// this class.
        /// </summary>
        public int EmailOption { get; set; }

        //This is only being used to track downloads for PAs. When implementing other document formats like Excel or PDF this may need to change.
        public DateTime? DownloadedOn { get; set; }

        //This is only being used to track invoices being shared on portal. This is being used instead of SharedOnPortal Boolean.
        public DateTime? SharedOn { get; set; }

        /// <summary>
        /// Null means the invoice has not been sent to this contact.
        /// </summary>
        public DateTime? SentOn { get; set; }


        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
