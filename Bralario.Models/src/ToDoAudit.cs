/*
 * Holds one audit entry for a to-do: text, security matrix, time as a value and as a string, and
 * the acting user's name.
 */
namespace Bralario.Models
{
    using System;

    public class ToDoAudit : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// A new entry starts with an empty security matrix rather than null.
        /// </summary>
        public ToDoAudit()
        {
            this.SecurityMatrix = "";
        }

        public string Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ToDoId { get; set; }
        public string Text { get; set; }
        public string SecurityMatrix { get; set; }
        public DateTime AuditDateTime { get; set; }
        public string AuditDateTimeString { get; set; }
        public string Username { get; set; }
        public string UserFullname { get; set; }
    }
}
