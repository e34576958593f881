/*
 * Describes the result of a queued bulk invoice job. The top-level class holds a file download or
 * redirect URL, the invoice and project ids involved, the job type, and per-item outcomes.
 * Per-invoice outcomes use UserJobQueueFinaliseAndSendInvoiceResult. Per-project outcomes use
 * UserJobQueueCreateDraftInvoiceResult, which pairs a project id with an invoice id and also
 * carries approval status and message fields.
 */
using Bralario.Infrastructure;
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
    public class UserJobQueueBulkActionInvoicesResult
    {
        public string FileDownloadUrl { get; set; }
        public string RedirectUrl { get; set; }
        public List<long> InvoiceIds { get; set; }
        public List<long> ProjectIds { get; set; }

        public WellKnownConstants.UserQueueJobTypes UserJobQueueType { get; set; }
        public List<UserJobQueueFinaliseAndSendInvoiceResult> Invoices { get; set; }
        public List<UserJobQueueCreateDraftInvoiceResult> Projects { get; set; }
    }

    public class UserJobQueueCreateDraftInvoiceResult {

        public long ProjectId { get; set; }
        public long InvoiceId { get; set; }

        public string Status { get; set; }

        public string Message { get; set; }

        public string ApprovalCreatedStatus { get; set; }

        public string ApprovalMessage { get; set; }
    }

    public class UserJobQueueFinaliseAndSendInvoiceResult
    {
        public long InvoiceId { get; set; }

        public string Status { get; set; }

        public string Message { get; set; }
    }
}
