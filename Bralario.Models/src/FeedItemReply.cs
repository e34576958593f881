/*
 * Stores one reply under a feed post, owned through FeedItemId, with its own attachments, likes
 * and addressees in the same shape as FeedItem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A reply to a project feed post, with its documents, likes and the project contacts it is
    /// addressed to.
    /// </summary>
    public class FeedItemReply : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long FeedItemId { get; set; }
        public string ReplyMessage { get; set; }
        public bool IsActive { get; set; }
        public long ContactId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual Contact Contact { get; set; }
        public virtual List<FeedDocument> FeedDocuments { get; set; }
        public virtual FeedItem FeedItem { get; set; }
        /// <summary>
        /// FeedItemReplyLikes holds FeedItemLike rows, the same table that holds likes of posts,
        /// paired through FeedItemLike.FeedItemReply.
        /// </summary>
        public virtual List<FeedItemLike> FeedItemReplyLikes { get; set; }
        [NotMapped]
        public bool IsLiked { get; set; }
        public virtual Project Project { get; set; }
        /// <summary>
        /// ReplyContactIds is not mapped and has no initializer, so it is null unless code sets it,
        /// whereas ReplyFeedContacts is a mapped navigation.
        /// </summary>
        [NotMapped]
        public List<long> ReplyContactIds { get; set; }
        public virtual List<FeedContact> ReplyFeedContacts { get; set; }
    }
}
