/*
 * Records that a contact is notified about a to-do, with an active flag and audit stamps.
 */
namespace Bralario.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class ToDoNotification : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Id sits in two composite indexes: IX_ToDoNotification_1 orders organisation, to-do, Id;
        /// IX_ToDoNotification_2 orders Id, to-do, contact.
        /// </summary>
        [Index("IX_ToDoNotification_1", 3)]
        [Index("IX_ToDoNotification_2", 1)]
        public long Id { get; set; }

        [Index("IX_ToDoNotification_1", 1)]
        public override long OrganisationId { get; set; }


        [Index("IX_ToDoNotification_1", 2)]
        [Index("IX_ToDoNotification_2", 2)]
        public long ToDoId { get; set; }

        public virtual ToDo ToDo { get; set; }

        [Index("IX_ToDoNotification_2", 3)]
        public long ContactId { get; set; }

        public virtual Contact Contact { get; set; }

        public bool IsActive { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

    }
}
