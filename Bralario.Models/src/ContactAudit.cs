using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Keep track of changes made to a Contact
    /// </summary>
    public class ContactAudit : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Defaults SecurityMatrix to an empty string so it is never null on a new entry.
        /// </summary>
        public ContactAudit()
        {
            SecurityMatrix = "";
        }

        /// <summary>
        /// NB Id is a concatenation of OrganisationId & Id of ContactLog
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Organisation id
        /// </summary>
        public override long OrganisationId { get; set; }

        /// <summary>
        /// Id of related Contact
        /// </summary>
        public long ContactId { get; set; }

        /// <summary>
        /// Text giving details of change
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// security matrix of contact at time of action eg { 'B': 3, 'I': 0 }
        /// </summary>
        public string SecurityMatrix { get; set; }

        /// <summary>
        /// datetime of action
        /// </summary>
        public DateTime AuditDateTime { get; set; }

        /// <summary>
        /// user's username
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// user's full name
        /// </summary>
        public string UserFullname { get; set; }
    }
}
