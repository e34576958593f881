/*
 * Persisted session data for one user under one connect settings row, kept as an unbounded string
 * in SessionDetails.
 */
using Bralario.Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ConnectSessionDetails : BasePracticeModelWithOrganisationId
    {
        [Key, Column(Order = 0), DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// IX_ConnectSessionDetails_1 spans OrganisationId, ConnectSettingsId and UserName in that
        /// order, so one organisation, settings row and user name narrow to their rows; it is not
        /// declared unique.
        /// </summary>
        [Index("IX_ConnectSessionDetails_1", 1)]
        public override long OrganisationId { get; set; }

        [Index("IX_ConnectSessionDetails_1", 2)]
        public long ConnectSettingsId { get; set; }

        public long RemoteProviderId { get; set; }

        [Index("IX_ConnectSessionDetails_1", 3)]
        [MaxLength(200)]
        public string UserName { get; set; }

        public string SessionDetails { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
