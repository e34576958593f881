using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Records a single download, indexed by organisation then id through IX_DocumentDownload_1.
    /// </summary>
    public class DocumentDownload : BasePracticeModelWithOrganisationId
    {

        /// <summary>
        /// System generated id
        /// </summary>
        [Index("IX_DocumentDownload_1", Order = 2)]
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// Practice generated id
        /// </summary>
        [Index("IX_DocumentDownload_1", Order = 1)]
        public override long OrganisationId { get; set; }

        //Child Objects
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// The document downloaded
        /// </summary>
        public long DocumentId { get; set; }
        /// <summary>
        /// DocumentId and ContactId are non-nullable, so every download row must point at an
        /// existing document, version and contact.
        /// </summary>
        public virtual Document Document { get; set; }

        /// <summary>
        /// The version
        /// </summary>
        public long DocumentVersionId { get; set; }
        public virtual DocumentVersion DocumentVersion { get; set; }

        /// <summary>
        /// The user who downloaded the item
        /// </summary>
        public long ContactId { get; set; }
        public virtual Contact Contact { get; set; }

        /// <summary>
        /// The forum post the 
        /// </summary>
        public long? FeedItemId { get; set; }
        /// <summary>
        /// The feed item and the reply are nullable, because a download need not come through a
        /// forum post.
        /// </summary>
        public virtual FeedItem FeedItem { get; set; }

        /// <summary>
        /// The forum reply which the user downloaded the item
        /// </summary>
        public long? FeedItemReplyId { get; set; }
        public virtual FeedItemReply FeedItemReply { get; set; }

        /// <summary>
        /// Capped at 100 characters, like the other audit columns.
        /// </summary>
        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
