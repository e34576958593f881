/*
 * Carries a purchase order's document for display or download: the source Document with its latest
 * revision number and preview, and a PDF counterpart with its own id, revision number and download
 * URL, flagged by HasPDF.
 */
namespace Bralario.Models
{
    public class PurchaseOrderDocument
    {
        public long PurchaseOrderId { get; set; }
        public long DocumentId { get; set; }
        public virtual Document Document { get; set; }
        public int LatestDocumentRevisionNumber { get; set; }
        public DocumentPreview Preview { get; set; }
        public bool HasPDF { get; set; }
        public string PDFDownloadUrl { get; set; }
        public string DownloadUrl { get; set; }
        public long PDFDocumentId { get; set; }
        public virtual Document PDFDocument { get; set; }
        public int LatestPDFDocumentRevisionNumber { get; set; }
    }
}
