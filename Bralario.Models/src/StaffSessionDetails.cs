/*
 * Stores one session record for a contact in an organisation: access and refresh tokens, the
 * access token's expiry, extra details, a session type and created/updated audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.L10n;

namespace Bralario.Models
{
    public class StaffSessionDetails : BasePracticeModelWithOrganisationId
    {
        public Int64 Id { get; set; }

        /// <summary>
        /// OrganisationId is overridden only to put the IX_OrganisationId index on it.
        /// </summary>
        [Index("IX_OrganisationId")]
        public override Int64 OrganisationId { get; set; }

        public Int64 ContactId { get; set; }
        public virtual Contact Contact { get; set; }

        /// <summary>
        /// The access token, refresh token and extra-details columns are each capped at 4000
        /// characters.
        /// </summary>
        [MaxLength(4000)]
        public string AccessToken { get; set; }

        [MaxLength(4000)]
        public string RefreshToken { get; set; }

        public DateTime AccessTokenExpiry { get; set; }

        [MaxLength(4000)]
        public string ExtraDetails { get; set; }

        public Int64 SessionType { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
