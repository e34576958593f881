/*
 * Persisted configuration of one link between an organisation and a remote provider, holding the
 * remote company's identity, a settings string, processing state and a status message, with its
 * connect history rows hanging off it.
 */
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ConnectSettings : BasePracticeModelWithOrganisationId
    {
        [Key, Column(Order = 0),DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_ConnectSettings_1", 1)]
        public override long OrganisationId { get; set; }

        public long RemoteProviderId { get; set; }

        [MaxLength(100)]
        public string RemoteCompanyIdentifier { get; set; }

        [MaxLength(100)]
        public string RemoteCompanyName { get; set; }

        /// <summary>
        /// Carries no length annotation, unlike the named string fields above.
        /// </summary>
        public string Settings { get; set; }

        [DataType(DataType.DateTime)]
        public DateTime LastConnected { get; set; }

        public bool IsProcessing { get; set; }

        [MaxLength(500)]
        public string StatusMessage { get; set; }

        public bool ContactReportRun { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// Gets a value indicating the connection to use on both sides of the link for this connect instance
        /// </summary>
        public Guid ConnectionGuid { get; set; }

        /// <summary>
        /// Virtual so the framework can load, on demand, the ConnectHistory rows whose
        /// ConnectSettingsId points here.
        /// </summary>
        public virtual ICollection<ConnectHistory> ConnectHistories { get; set; }

        /// <summary>
        /// MaxLength with no number asks for the largest length the store allows.
        /// </summary>
        [MaxLength]
        public string ProcessingData { get; set; }
    }
}
