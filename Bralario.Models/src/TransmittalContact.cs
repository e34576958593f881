using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A project contact a transmittal is sent to, with how (To, CC or BCC) and the email address
    /// used.
    /// </summary>
    public class TransmittalContact : NoOrganisationID
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public long OrganisationsId { get; set; }
        public long TransmittalId { get; set; }
        public long ProjectRelationId { get; set; }
        public bool IsActive { get; set; }
        public bool IsPrimary { get; set; }
        public string Email { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
