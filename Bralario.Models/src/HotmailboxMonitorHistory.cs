/*
 * Entity that records an inbox item count and an alert type for a mailbox address, with created
 * and updated audit fields. It derives from NoOrganisationID rather than the organisation-scoped
 * base used by other entities here.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class HotmailboxMonitorHistory : NoOrganisationID
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [MaxLength(254)]
        public string HotmailboxAddress { get; set; }

        public int InboxTotalItems { get; set; }

        /// <summary>
        /// Stored as a plain int, with no enum or range check applied in this class.
        /// </summary>
        public int AlertType { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
    }
}
