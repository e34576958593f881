/*
 * Records one document version sent with a transmittal as a database entity, with its description,
 * client number, modified date, active flag and audit fields. It derives from NoOrganisationID and
 * has its own OrganisationsId field instead of the OrganisationId override used elsewhere.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A document (version) sent with a transmittal.
    /// </summary>
    public class TransmittalDrawing : NoOrganisationID
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public long OrganisationsId { get; set; }
        public long TransmittalId { get; set; }
        public long DocumentId { get; set; }
        /// <summary>
        /// Keeping both DocumentId and DocumentVersionId pins the exact version that was sent.
        /// </summary>
        public long DocumentVersionId { get; set; }
        public string Description { get; set; }
        public string ClientNumber { get; set; }
        public DateTime ModifiedDate { get; set; }
        public bool Active { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
