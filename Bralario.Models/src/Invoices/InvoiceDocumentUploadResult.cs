using System.Collections.Generic;

namespace Bralario.Models.Invoices
{
    /// <summary>
    /// The outcome of uploading a new version of an invoice document: whether it was taken, the
    /// invoice's revision number after it, a message, and the bookmarks the document lacks.
    /// </summary>
    public class InvoiceDocumentUploadResult
    {
        public bool Success { get; set; }
        public int InvoiceRevisionNumber { get; set; }
        public string Message { get; set; }
        public List<string> MissingBookmarks { get; set; }
    }
}
