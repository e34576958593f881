/*
 * One feed entry that can point at an invoice, a comment note, a chat note, a project contact or a
 * share set; each key is nullable, so any mix of them may be empty.
 */
using Bralario.Infrastructure.Concrete;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WellKnown = Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Models
{
    public class Feed
    {
        public Feed()
        {
        }

        public long Id { get; set; }

        public long? InvoiceId { get; set; }
        public virtual Invoice Invoice { get; set; }

        public long? CommentId { get; set; }
        public virtual Note Comment { get; set; }

        /// <summary>
        /// Chat, unlike Comment, has no key property in this class, and both navigate to Note.
        /// </summary>
        public virtual Note Chat { get; set; }

        public long? ProjectContactId { get; set; }
        public virtual ProjectContact ProjectContact { get; set; }

        public long? ShareSetId { get; set; }
        public virtual ShareSet ShareSet { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
