/*
 * Persisted marker that one record was skipped for a given organisation and connect settings row;
 * the record is identified by type number, local id and external id, and its own date is kept.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ConnectSkippedRecord : BasePracticeModelWithOrganisationId
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_ConnectSkippedRecords_1", 1)]
        public override long OrganisationId { get; set; }

        /// <summary>
        /// Named ConnectSettingId, singular, as it stands; IX_ConnectSkippedRecords_1 orders
        /// organisation first, then this.
        /// </summary>
        [Index("IX_ConnectSkippedRecords_1", 2)]
        public long ConnectSettingId { get; set; }

        public int RecordDataType { get; set; }

        public long RecordId { get; set; }

        [MaxLength(100)]
        public string RecordExternalId { get; set; }

        public DateTime RecordDate { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
