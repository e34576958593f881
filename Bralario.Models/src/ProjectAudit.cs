/*
 * Holds one audit entry for a project, scoped to an organisation, pairing the entry text and
 * security matrix with when it happened and which user made it.
 */
using Bralario.Models.Abstract;
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class ProjectAudit : BasePracticeModelWithOrganisationId
	{
        public ProjectAudit()
        {
            SecurityMatrix = "";
        }

        public string Id { get; set; }

        public override long OrganisationId { get; set; }

        public long ProjectId { get; set; }
                
        public string Text { get; set; }

        public string SecurityMatrix { get; set; }

        public DateTime AuditDateTime { get; set; }

		/// <summary>
		/// Nothing here derives this from AuditDateTime or the reverse, so whoever fills the entry
		/// must keep both consistent.
		/// </summary>
		public string AuditDateTimeString { get; set; }

        public string Username { get; set; }

        public string UserFullname { get; set; }
    }
}
