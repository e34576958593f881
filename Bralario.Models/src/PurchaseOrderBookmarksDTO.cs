/*
 * Flat carrier for one purchase order: header details, related project, contacts and numbering,
 * totals, and lists of item and recipient rows, plus ids of a document, a PDF and a Word template.
 */
using Bralario.Models.Api.v3;
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    public class PurchaseOrderBookmarksDTO
    {
        public long Id { get; set; }
        public string PurchaseOrderNumber { get; set; }
        /// <summary>
        /// Each nullable id sits beside its object, such as ProjectId and Project; nothing here
        /// keeps the pair consistent.
        /// </summary>
        public long? ProjectId { get; set; }
        public Project Project { get; set; }
        public long? AddressId { get; set; }
        public SelectItemJson Address { get; set; }
        public long? ContactId { get; set; }
        public Contact Contact { get; set; }
        public long? AttentionId { get; set; }
        public Contact Attention { get; set; }
        public DateTime? Date { get; set; }
        public long? NumberingId { get; set; }
        public Numbering Numbering { get; set; }
        /// <summary>
        /// Prefix uses SelectItemJsonDTO while Address, PaymentTerm and RequestedBy use
        /// SelectItemJson, so the two shapes are not interchangeable.
        /// </summary>
        public SelectItemJsonDTO Prefix { get; set; }
        public long? Number { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public string SpecialInstructions { get; set; }
        public long? AuthorisedById { get; set; }
        public Contact AuthorisedBy { get; set; }
        /// <summary>
        /// The totals are nullable and set from outside; they are not computed from the items.
        /// </summary>
        public decimal? SubTotal { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TotalIncTax { get; set; }
        public SelectItemJson PaymentTerm { get; set; }
        public SelectItemJson RequestedBy { get; set; }
        public string RequestedByType { get; set; }
        public string RequestedByEmail { get; set; }
        public string RequestedByName { get; set; }
        public List<PurchaseOrderItemBookmarksDTO> PurchaseOrderItems { get; set; }
        public List<PurchaseOrderRecipientBookmarksDTO> PurchaseOrderRecipients { get; set; }
        public long? DocumentId { get; set; }
        public long? PDFDocumentId { get; set; }
        public long? WordTemplateId { get; set; }
    }
}
