/*
 * Describes an invoice document for the client (names, preview and download links, PDF
 * availability, versions, draft flag), along with the results of document operations and uploads.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Invoices
{
    public class InvoiceDocumentJson
    {

        /// <summary>
        /// Versions starts as an empty list, so callers can add versions or serialize without a
        /// null check.
        /// </summary>
        public InvoiceDocumentJson()
        {
            Versions = new List<Documents.DocumentVersionJson>();
        }

        public string DocumentName { get; set; }
        public long ProjectId { get; set; }
        public long DocumentId { get; set; }
        public long InvoiceId { get; set; }
        public int InvoiceRevisionNumber { get; set; }

        public bool HasPreview { get; set; }

        public string PreviewUrl { get; set; }
        public string PreviewUrlThumbnail { get; set; }

        public bool HasPDF { get; set; }

        public string PDFDownloadUrl { get; set; }

        public string DocxDownloadUrl { get; set; }

        public List<Documents.DocumentVersionJson> Versions { get; set; }

        public bool IsDraft { get; set; }

    }

    public class InvoiceDocumentOperationJson
    {
        public int InvoiceRevisionNumber { get; set; }

        public bool Success { get; set; }

        public bool ShowPreview { get; set; }
    }

    public class InvoiceDocumentUploadResponseJson
    {
        /// <summary>
        /// MissingBookmarks starts empty, so an upload response with no missing bookmarks
        /// serializes an empty list rather than null.
        /// </summary>
        public InvoiceDocumentUploadResponseJson()
        {
            MissingBookmarks = new List<string>();
        }

        public bool Success { get; set; }

        public string Message { get; set; }

        public int InvoiceRevisionNumber { get; set; }

        public List<string> MissingBookmarks { get; set; }

    }
}
