/*
 * Holds one post of a project feed and reaches its attachments, addressees, likes, reads, replies
 * and transmittals through navigation collections, filled from the rows that point back at it. The
 * kind of post is the free text in Type, so this class enforces no set of values for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A post in a project's feed (chat, announcement, transmittal …, by Type): its subject and
    /// message, documents, invoices, the contacts it is addressed to, likes and reads.
    /// </summary>
    public class FeedItem : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public string Type { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public long ContactId { get; set; }
        public bool IsActive { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual Contact Contact { get; set; }
        public virtual List<FeedDocument> Documents { get; set; }
        public virtual List<FeedContact> FeedContacts { get; set; }
        /// <summary>
        /// FeedItemLikes is typed as ICollection while the other collections are List, so code must
        /// not use List-only members on it.
        /// </summary>
        public virtual ICollection<FeedItemLike> FeedItemLikes { get; set; }
        public virtual List<FeedRead> FeedReads { get; set; }
        public virtual List<FeedInvoice> Invoices { get; set; }
        /// <summary>
        /// IsLiked is not mapped to a column: after a load it is false until code sets it for a
        /// particular viewer.
        /// </summary>
        [NotMapped]
        public bool IsLiked { get; set; }
        public virtual Project Project { get; set; }
        public virtual List<FeedItemReply> Replies { get; set; }
        public virtual List<Transmittal> Transmittal { get; set; }
    }
}
