/*
 * Records that one exact version of a document is attached to a feed post or a reply. The row
 * keeps both the document and the version id, so it stays on that version even after newer
 * versions of the document exist.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A document (version) attached to a feed post or reply.
    /// </summary>
    public class FeedDocument : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        /// <summary>
        /// FeedItemId and FeedItemReplyId are both nullable, and nothing in this class requires
        /// exactly one of them, so readers must handle either one, or both, being null.
        /// </summary>
        public long? FeedItemId { get; set; }
        public long? FeedItemReplyId { get; set; }
        public long DocumentId { get; set; }
        public long DocumentVersionId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual Document Document { get; set; }
        public virtual DocumentVersion DocumentVersion { get; set; }
        public virtual FeedItem FeedItem { get; set; }
        public virtual FeedItemReply FeedItemReply { get; set; }
        public virtual Project Project { get; set; }
    }
}
