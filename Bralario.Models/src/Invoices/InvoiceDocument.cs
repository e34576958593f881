namespace Bralario.Models.Invoices
{
    /// <summary>
    /// The Word document of an invoice and its PDF, with their download links and the latest
    /// revision numbers of each, and the preview of the document.
    /// </summary>
    public class InvoiceDocument
    {
        public long InvoiceId { get; set; }
        public Invoice Invoice { get; set; }
        public long DocumentId { get; set; }
        public Document Document { get; set; }
        public DocumentPreview Preview { get; set; }
        public string DownloadUrl { get; set; }
        public int LatestDocumentRevisionNumber { get; set; }
        public bool HasPDF { get; set; }
        public Document PDFDocument { get; set; }
        public string PDFDownloadUrl { get; set; }
        public int LatestPDFDocumentRevisionNumber { get; set; }
    }
}
