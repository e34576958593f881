/*
 * Stores a contact's reply to a to-do, with text capped at 500 characters, plus create and update
 * stamps.
 */
namespace Bralario.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class ToDoReply : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// IX_ToDoReply_1 orders organisation, then to-do, then Id, so the replies to one to-do
        /// within one organisation sit together in the index.
        /// </summary>
        [Index("IX_ToDoReply_1", 3)]
        public long Id { get; set; }

        [Index("IX_ToDoReply_1", 1)]
        public override long OrganisationId { get; set; }

        [Index("IX_ToDoReply_1", 2)]
        public long ToDoId { get; set; }

        public virtual ToDo ToDo { get; set; }

        public long ContactId { get; set; }

        public virtual Contact Contact { get; set; }

        [MaxLength(500)]
        public string Text { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
