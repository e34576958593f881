/*
 * Maps an invoice to its feed card, copying identity, contact names, status text, dates and the
 * amount owing. URLs, comments and display-only fields are left for the caller to fill.
 */
using Bralario.Infrastructure;
using System.Collections.Generic;

namespace Bralario.Models.Api.v2
{
    public class FeedInvoiceJson
    {
        public FeedInvoiceJson()
        {
            Comments = new List<NoteJson>();
        }

        public long InvoiceId { get; set; }
        public string InvoiceNumber { get; set; }
        public string Status { get; set; }
        public string InvoiceContact { get; set; }
        public string InvoiceAttention { get; set; }
        public string InvoiceDate { get; set; }
        public string DueDate { get; set; }
        public string DueDateDisplay { get; set; }
        public decimal Owing { get; set; }
        public long DocumentId { get; set; }
        public long PDFDocumentId { get; set; }
        public string AgedDebtorColor { get; set; }
        public string DocumentImageUrl { get; set; }
        public string DocumentThumbnailImageUrl { get; set; }
        public string PDFDocumentDownloadUrl { get; set; }
        public bool IsInternal { get; set; }
        public NoteJson MostRecentComment { get; set; }
        public List<NoteJson> Comments { get; set; }
        public long ProjectId { get; set; }

        /// <summary>
        /// Dates are rendered with ToShortDateString in the current culture, so the text depends on
        /// the server's locale. Owing is taken from OwingIncTax. DueDateDisplay, the image and
        /// download URLs, IsInternal and MostRecentComment keep their defaults, and Comments stays
        /// the empty list created by the constructor.
        /// </summary>
        public static FeedInvoiceJson CopyFromModel(Invoice invoice)
        {
            return new FeedInvoiceJson
            {
                InvoiceId = invoice.Id,
                InvoiceNumber = invoice.InvoiceNumber,
                Status = invoice.StatusDisplay,
                InvoiceContact = invoice.ContactNameDisplay,
                InvoiceAttention = invoice.AttentionNameDisplay,
                InvoiceDate = invoice.Date.ToShortDateString(),
                DueDate = invoice.DueDate.ToShortDateString(),
                Owing = invoice.OwingIncTax,
                DocumentId = invoice.DocumentId,
                PDFDocumentId = invoice.PDFDocumentId,
                AgedDebtorColor = invoice.AgedDebtorColor,
                ProjectId = invoice.ProjectId
            };
        }
    }
}
