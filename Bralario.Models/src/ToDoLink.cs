/*
 * Ties a to-do to other records (project, stage, task, note, contact, staff, invoice or
 * transaction) through optional foreign keys, with a flag marking the primary link.
 */
namespace Bralario.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class ToDoLink : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// The three Index attributes build the composite index IX_ToDoLink_1 ordered by
        /// organisation, then to-do, then Id. This serves lookups of all links for one to-do within
        /// one organisation.
        /// </summary>
        [Index("IX_ToDoLink_1", 3)]
        public long Id { get; set; }

        [Index("IX_ToDoLink_1", 1)]
        public override long OrganisationId { get; set; }

        [Index("IX_ToDoLink_1", 2)]
        public long ToDoId { get; set; }
        public virtual ToDo ToDo { get; set; }

        /// <summary>
        /// IsPrimary is a plain flag; nothing in this class limits a to-do to one primary link.
        /// </summary>
        public bool IsPrimary { get; set; }
        /// <summary>
        /// Each target key is nullable and paired with a virtual navigation property, so a link
        /// fills only the targets it uses and leaves the rest null.
        /// </summary>
        public long? ProjectId { get; set; }
        public virtual Project Project { get; set; }
        public long? StageId { get; set; }
        public virtual Stage Stage { get; set; }
        public long? TaskId { get; set; }
        public virtual Task Task { get; set; }
        public long? NoteId { get; set; }
        public virtual Note Note { get; set; }
        public long? ContactId { get; set; }
        public virtual Contact Contact { get; set; }
        public long? StaffId { get; set; }
        public virtual Staff Staff { get; set; }
        public long? InvoiceId { get; set; }
        public virtual Invoice Invoice { get; set; }
        public long? TransactionId { get; set; }
        public virtual Transaction Transaction { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

    }
}
