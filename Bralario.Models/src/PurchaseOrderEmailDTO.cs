/*
 * Carries what is needed to email a purchase order: its id, number, project and total, the contact
 * ids to send to, extra comments, and optional PDF and job-queue ids.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
    public class PurchaseOrderEmailDTO
    {
        public long Id { get; set; }
        public IList<long> ContactIds { get; set; }
        public long ProjectId { get; set; }
        public string PurchaseOrderNumber { get; set; }
        public decimal TotalIncTax { get; set; }
        public string AdditionalComments { get; set; }
        public long? PDFDocumentId { get; set; }
        public long? UserJobQueueId { get; set; }
    }
}
