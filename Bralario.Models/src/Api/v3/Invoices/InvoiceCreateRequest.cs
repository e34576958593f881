/*
 * Request to create invoices for a project's chosen stages. Dates arrive as strings for the
 * receiver to parse, and IsFromBulkAction defaults to false.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Invoices
{
    public class InvoiceCreateRequest
    {
        public long ProjectId { get; set; }

        public List<long> StageIds { get; set; }

        public string InvoiceDate { get; set; }

        public string TransactionFromDate { get; set; }

        public string TransactionToDate { get; set; }

        public string DraftStatus { get; set; }

        public bool IsFromBulkAction { get; set; } = false;
    }
}
