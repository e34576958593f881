/*
 * Records that one contact has read a feed post or a reply, keyed by ReadByContactId rather than
 * ContactId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// That a contact has read a post or reply of a project's feed.
    /// </summary>
    public class FeedRead : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long? FeedItemId { get; set; }
        /// <summary>
        /// Only the post has a navigation property; a read of a reply is reached through
        /// FeedItemReplyId alone, and both ids may be null.
        /// </summary>
        public long? FeedItemReplyId { get; set; }
        public long ReadByContactId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual FeedItem FeedItem { get; set; }
    }
}
