/*
 * Persisted link between a local Contact row and that contact's identifier in an external system,
 * scoped to an organisation and a connect settings row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Models;

namespace Bralario.Models
{
    public class ConnectImportContactMappings : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Id is the third column of IX_ConnectImportContactMappings_1, after OrganisationId and
        /// ContactId, so the index sorts by organisation, then contact, then row id; it is not
        /// declared unique.
        /// </summary>
        [Index("IX_ConnectImportContactMappings_1", 3)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_ConnectImportContactMappings_1", 1)]
        public override long OrganisationId { get; set; }

        [Index("IX_ConnectImportContactMappings_1", 2)]
        public long ContactId { get; set; }

        public virtual Contact Contact { get; set; }

        [MaxLength(200)]
        public string ExternalId { get; set; }

        public int ContactType { get; set; }

        public long ConnectSettingsId { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
