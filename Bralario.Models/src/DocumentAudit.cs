/*
 * Holds one audit entry for a document, with its ids, text, security matrix, time and user. The
 * constructor sets SecurityMatrix to an empty string so it starts non-null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class DocumentAudit : BasePracticeModelWithOrganisationId
    {
        public DocumentAudit()
        {
            SecurityMatrix = "";
        }

        public string Id
        {
            get; set;
        }
        public override long OrganisationId { get; set; }
        public long DocumentId { get; set; }
        public long DocuemntVersionId { get; set; }
        public string Text { get; set; }
        public string SecurityMatrix { get; set; }
        public DateTime AuditDateTime { get; set; }
        public string Username { get; set; }
        public string UserFullname { get; set; }
        /// <summary>
        /// NotMapped keeps this out of the database mapping, so it only holds a value set in
        /// memory.
        /// </summary>
        [NotMapped]
        public string UserAuditDateTime { get; set; }
    }
}
