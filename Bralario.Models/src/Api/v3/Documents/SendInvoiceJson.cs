/*
 * Requests sending an invoice document to a set of contacts with a message, tracked by a job queue
 * entry.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Documents
{
    public class SendInvoiceJson
    {
        public List<long> ContactIds { get; set; }
        public long DocumentId { get; set; }
        public string Message { get; set; }
        public long InvoiceId { get; set; }
        public long UserJobQueueId { get; set; }
    }
}
