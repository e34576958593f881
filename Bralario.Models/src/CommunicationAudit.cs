/*
 * Audit record that ties a text entry, a security matrix string, a user and a timestamp to one
 * communication within a project and organisation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class CommunicationAudit: BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// New instances start with SecurityMatrix empty rather than null.
        /// </summary>
        public CommunicationAudit()
        {
            SecurityMatrix = "";
        }
       
        /// <summary>
        /// A string key, unlike the long identity keys used elsewhere in these models.
        /// </summary>
        public string Id { get; set; }

        public override long OrganisationId { get; set; }

        public long ProjectId { get; set; }

        public long CommunicationId { get; set; }

        public string Text { get; set; }

        public string SecurityMatrix { get; set; }

        public DateTime AuditDateTime { get; set; }        

        public string Username { get; set; }

        public string UserFullname { get; set; }

    }
}
