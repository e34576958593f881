/*
 * Stores a to-do as a database entity keyed by a generated Id, with a required ContactId, an
 * optional AssignedContactId and virtual navigation to both contacts and to a reviewer. Links,
 * notifications and replies hang off it as virtual collections. Several members are NotMapped and
 * live only on the object in memory, never saved with the row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A to-do: what to do, for whom (AssignedContact) and by when, who reviews it, whether it is
    /// done, and what it is linked to (ToDoLinks).
    /// </summary>
    public class ToDo : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// ContactId is required, while AssignedContactId is nullable, so a to-do may have no
        /// assignee.
        /// </summary>
        public long ContactId { get; set; }
        public DateTime DueDate { get; set; }
        public long? AssignedContactId { get; set; }
        public bool Completed { get; set; }
        /// <summary>
        /// CreatedBy is capped at 100 characters; UpdatedBy carries no such limit.
        /// </summary>
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        /// <summary>
        /// UpdatedDate is nullable, unlike CreatedDate, so a to-do that was never updated can leave
        /// it null.
        /// </summary>
        public DateTime? UpdatedDate { get; set; }
        public virtual Contact AssignedContact { get; set; }
        public virtual Contact Contact { get; set; }
        [NotMapped]
        public bool OpportunityData { get; set; }
        public virtual Contact ReviewerContact { get; set; }
        [NotMapped]
        public long? ReviewerContactId { get; set; }
        [NotMapped]
        public DateTime? StartDate { get; set; }
        [NotMapped]
        public string Tags { get; set; }
        public virtual ICollection<ToDoLink> ToDoLinks { get; set; }
        public virtual ICollection<ToDoNotification> ToDoNotifications { get; set; }
        public virtual ICollection<ToDoReply> ToDoReplies { get; set; }
        [NotMapped]
        public long? ToDoStateId { get; set; }
        [NotMapped]
        public int? ToDoStateTypeId { get; set; }
    }
}
