/*
 * Holds one audit entry already formatted for display as text.
 */
namespace Bralario.Models.Api.v3.Invoices
{
    public class InvoiceAuditJson
    {
        public string DateString { get; set; }
        public string User { get; set; }
        public string Text { get; set; }
    }
}
