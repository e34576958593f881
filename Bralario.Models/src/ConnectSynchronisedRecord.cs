/*
 * Persisted marker that a record, given by type number, local id and external id, has been
 * synchronised for an organisation and connect settings row; it has the skipped record's shape
 * without its date.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System;

namespace Bralario.Models
{
    public class ConnectSynchronisedRecord : BasePracticeModelWithOrganisationId
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_ConnectSynchronisedRecords_1", 1)]
        public override long OrganisationId { get; set; }

        /// <summary>
        /// Second column of IX_ConnectSynchronisedRecords_1, after OrganisationId.
        /// </summary>
        [Index("IX_ConnectSynchronisedRecords_1", 2)]
        public long ConnectSettingId { get; set; }

        public int RecordDataType { get; set; }

        public long RecordId { get; set; }

        [MaxLength(100)]
        public string RecordExternalId { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
