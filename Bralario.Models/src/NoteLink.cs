/*
 * Ties one note to one subject, such as a project, stage, task, contact, invoice, staff member,
 * portal or chat, through nullable ids. A note linked to several subjects therefore has several
 * rows, each with its own IsPrimary, Follow and IsRead values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A link of a note to what it is about (project, stage, task, contact, invoice, staff member,
    /// portal or chat), with whether the linked person follows it and has read it.
    /// </summary>
    public class NoteLink : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long NoteId { get; set; }
        public bool IsPrimary { get; set; }
        public long? ProjectId { get; set; }
        public long? StageId { get; set; }
        public long? TaskId { get; set; }
        public long? ContactId { get; set; }
        public long? InvoiceId { get; set; }
        public long? StaffId { get; set; }
        public long? PortalId { get; set; }
        public bool Follow { get; set; }
        public long? ChatId { get; set; }
        public long? ChatContactId { get; set; }
        public bool IsRead { get; set; }
        public long? ShareSetId { get; set; }
        /// <summary>
        /// TransactionId is the only non-nullable link, so a row with no transaction holds 0 here.
        /// </summary>
        public long TransactionId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// ChatContact and Contact both point at Contact; the matching ChatContactId and ContactId
        /// properties tell the two links apart.
        /// </summary>
        public virtual Contact ChatContact { get; set; }
        public virtual Contact Contact { get; set; }
        public virtual Invoice Invoice { get; set; }
        public virtual Note Note { get; set; }
        public virtual Project Project { get; set; }
        /// <summary>
        /// These four members are not mapped to columns: they are null on load and carry only what
        /// code sets on the object.
        /// </summary>
        [NotMapped]
        public long? PurchaseOrderId { get; set; }
        [NotMapped]
        public long? ResourcedRateId { get; set; }
        [NotMapped]
        public long? ResourcedStaffId { get; set; }
        [NotMapped]
        public string StaffName { get; set; }
        public virtual Stage Stage { get; set; }
        public virtual Task Task { get; set; }
    }
}
