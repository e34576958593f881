/*
 * Records one contact as a recipient of one communication, with audit stamps. It derives from
 * TBDAddOrganisationID and declares no OrganisationId of its own.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class CommunicationRecipient : TBDAddOrganisationID
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        public long CommunicationId { get; set; }

        public long ContactId { get; set; }

        /// <summary>
        /// The ForeignKey attributes name ContactId and CommunicationId by string. Renaming either
        /// id property means changing these strings as well.
        /// </summary>
        [ForeignKey("ContactId")]
        public virtual Contact Contact { get; set; }
        
        [ForeignKey("CommunicationId")]
        public virtual Communication Communication { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
