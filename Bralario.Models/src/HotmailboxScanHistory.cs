/*
 * Entity that tracks scanning of one mailbox address: when it was last scanned, the id of the last
 * message read, a scanning state and an active flag. It maps to an explicitly named table and
 * indexes the address for lookups.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    [Table("HotmailboxScanHistory")]
    public class HotmailboxScanHistory : NoOrganisationID
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// The non-clustered index lets lookups by mailbox avoid scanning the whole table. The same
        /// 254 limit applies to the address in the monitor history entity.
        /// </summary>
        [MaxLength(254)]
        [Index("IX_HotmailboxAddress", IsClustered = false)]
        public string HotmailboxAddress { get; set; }

        public DateTime LastScanDateTime { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public WellKnownConstants.HotmailboxScanning.States State { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// It has no length attribute, so unlike the audit fields its column size is not limited by
        /// this class.
        /// </summary>
        public string LastReadOutlookMessageId { get; set; }
    }
}
