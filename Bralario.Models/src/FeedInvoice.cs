/*
 * Joins a feed post to an invoice, one row per attached invoice, with the project and organisation
 * stored on the row as well.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// An invoice attached to a project feed post.
    /// </summary>
    public class FeedInvoice : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long FeedItemId { get; set; }
        /// <summary>
        /// Both ids are non-nullable, so a row always names one post and one invoice; unlike
        /// FeedDocument, there is no id for a reply.
        /// </summary>
        public long InvoiceId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual FeedItem FeedItem { get; set; }
        public virtual Invoice Invoice { get; set; }
    }
}
