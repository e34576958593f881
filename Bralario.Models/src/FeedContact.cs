/*
 * Links one feed post to one project contact it is addressed to, one row per pair. The
 * organisation and project are repeated on the row, and the audit fields are plain properties that
 * the saving code fills.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A project contact a feed post is addressed to.
    /// </summary>
    public class FeedContact : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Key with Identity means the database assigns Id on insert, so a new row keeps 0 here
        /// until it is saved.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long ProjectContactId { get; set; }
        public long FeedItemId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual FeedItem FeedItem { get; set; }
        public virtual Project Project { get; set; }
        public virtual ProjectContact ProjectContact { get; set; }
    }
}
