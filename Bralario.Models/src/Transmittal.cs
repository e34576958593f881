using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A transmittal of a project: a numbered record of documents (drawings) sent to contacts and
    /// staff by given delivery methods, posted to the project's feed, with its zip and PDF.
    /// </summary>
    public class Transmittal : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long ContactId { get; set; }
        public long FeedItemId { get; set; }
        public DateTime Date { get; set; }
        public long StatusId { get; set; }
        public int? Number { get; set; }
        public string DisplayNumber { get; set; }
        public long TransmittalReasonId { get; set; }
        public bool IsActive { get; set; }
        public string Description { get; set; }
        public DateTime? SentDate { get; set; }
        public string ExternalName { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        [MaxLength(100)]
        public string ZipStatus { get; set; }
        public long? ZipDocumentId { get; set; }
        public long DocumentId { get; set; }
        public long? PdfDocumentId { get; set; }
        public bool IsMigrated { get; set; }
        public virtual Contact Contact { get; set; }
        public virtual List<TransmittalDeliveryMethod> DeliveryMethods { get; set; }
        public virtual FeedItem FeedItem { get; set; }
        public virtual Organisation Organisation { get; set; }
        public virtual Project Project { get; set; }
        /// <summary>
        /// The subject of the transmittal's feed post (its description when the post is not loaded).
        /// </summary>
        [NotMapped]
        public string Subject
        {
            get { return FeedItem == null ? Description : FeedItem.Subject; }
        }
        public virtual TransmittalReason TransmittalReason { get; set; }
    }
}
