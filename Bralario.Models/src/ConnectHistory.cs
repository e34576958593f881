/*
 * Persisted record of one connect run for an organisation, holding when it ran and synced, how
 * many records moved and how many seconds it took, and linked by ConnectSettingsId to the settings
 * row it ran under.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ConnectHistory : BasePracticeModelWithOrganisationId
    {
        [Key, Column(Order = 0), DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// Single-column index IX_ConnectHistory_1 over the organisation.
        /// </summary>
        [Index("IX_ConnectHistory_1", 1)]
        public override long OrganisationId { get; set; }

        [DataType(DataType.DateTime)]
        public DateTime ConnectDateTime { get; set; }

        [DataType(DataType.DateTime)]
        public DateTime SyncDateTime { get; set; }

        public string ConnectData { get; set; }

        public long RecordsTransferred { get; set; }

        public long SecondsTaken { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Pairs by name with the ConnectSettings navigation below, so it serves as that link's
        /// foreign key.
        /// </summary>
        public long ConnectSettingsId { get; set; }

        public virtual ConnectSettings ConnectSettings { get; set; }
    }
}
