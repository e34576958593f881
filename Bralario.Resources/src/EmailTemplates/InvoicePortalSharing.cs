/*
 * Settable strings only, with the invoice number and tax-inclusive total already held as text;
 * nothing is initialised, so every value starts null.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class InvoicePortalSharing
    {
        public string logoURL { get; set; }
        public string RecipientName { get; set; }
        public string SenderName { get; set; }
        public string SenderOrganisationName { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceTotalIncTax { get; set; }

        public string ProjectName { get; set; }
        public string PortalUrl { get; set; }
    }
}
