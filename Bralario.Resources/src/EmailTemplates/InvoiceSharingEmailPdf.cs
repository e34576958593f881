/*
 * Seven settable strings with no defaults or logic; the invoice total is held as ready-made text,
 * not as a number.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class InvoiceSharingEmailPdf
    {
        public string logoURL { get; set; }
        public string SenderName { get; set; }
        public string SenderOrganisationName { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceTotalIncTax { get; set; }
        public string ProjectName { get; set; }
        public string Message { get; set; }
    }
}
