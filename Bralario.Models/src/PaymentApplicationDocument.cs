/*
 * Links a parent invoice to a document and a PDF document, each with its own id, navigation
 * property and latest revision number, plus download URLs; HasPDF is a flag stored apart from
 * PDFDocumentId.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class PaymentApplicationDocument
    {
        public long ParentInvoiceId { get; set; }
        public virtual Invoice ParentInvoice { get; set; }

        public long DocumentId { get; set; }
        public virtual Document Document { get; set; }

        public int LatestDocumentRevisionNumber { get; set; }

        public bool HasPDF { get; set; }
        public string PDFDownloadUrl { get; set; }

        public string DownloadUrl { get; set; }

        public long PDFDocumentId { get; set; }
        public virtual Document PDFDocument { get; set; }

        public int LatestPDFDocumentRevisionNumber { get; set; }
    }
}
