namespace Bralario.Models
{
    /// <summary>
    /// The address printed on an invoice, copied from the invoice's address when the invoice
    /// details are built, with its one-line and multi-line forms.
    /// </summary>
    public class InvoiceAddress
    {
        public long Id { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Town { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public string Singleline { get; set; }
        public string Multiline { get; set; }
    }
}
