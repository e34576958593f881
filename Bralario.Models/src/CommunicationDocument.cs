/*
 * Links one communication to one document version, scoped to an organisation through the
 * overridden OrganisationId. Each row also carries an active flag and audit stamps.
 */
using Bralario.Infrastructure;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class CommunicationDocument : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// The database assigns Id on insert, so a new row holds the default 0 until it is saved.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        public override long OrganisationId { get; set; }

        public long CommunicationId { get; set; }
        public virtual Communication Communication { get; set; }

        public virtual DocumentVersion Document { get; set; }
        public long DocumentVersionId { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// CreatedBy and UpdatedBy are each limited to 100 characters by MaxLength.
        /// </summary>
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
