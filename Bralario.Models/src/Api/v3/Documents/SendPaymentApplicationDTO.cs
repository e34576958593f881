/*
 * Pairs email send details with an extended invoice, exposed as public fields rather than
 * properties.
 */
using Bralario.Models.Api.v3.Invoices;

namespace Bralario.Models.Api.v3.Documents
{
    public class SendPaymentApplicationDTO
    {
        public SendInvoiceJson Email;
        public InvoiceJsonExtended Invoice;
    }
}
