/*
 * An organisation's transmittal method with a code, a description, an active flag and audit
 * fields, keyed by a database-generated identity.
 */
namespace Bralario.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class TransmittalMethod : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// IX_TransmittalMethod_1 orders OrganisationId first and Id second; code and description
        /// are capped at 50 and 200 characters.
        /// </summary>
        [Index("IX_TransmittalMethod_1", Order = 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_TransmittalMethod_1", Order = 1)]
        public override long OrganisationId { get; set; }

        public virtual Organisation Organisation { get; set; }

        [MaxLength(50)]
        public string Code { get; set; }

        [MaxLength(200)]
        public string Description { get; set; }

        public bool IsActive { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
