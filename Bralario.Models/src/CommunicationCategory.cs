/*
 * Per-organisation lookup of communication categories with a name, default and active flags, and
 * audit stamps. Id and OrganisationId form the non-unique composite index
 * IX_CommunicationCategory_1, with the organisation first so lookups by organisation can use it.
 */
using Bralario.L10n;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class CommunicationCategory : BasePracticeModelWithOrganisationId
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity), Index("IX_CommunicationCategory_1", IsUnique = false, Order = 2)]
        public long Id { get; set; }

        [Index("IX_CommunicationCategory_1", IsUnique = false, Order = 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        [MaxLength(200)]
        public string Name { get; set; }

        /// <summary>
        /// Nothing here limits how many categories of one organisation may carry this flag.
        /// </summary>
        public bool IsDefault { get; set; }

        public bool IsActive { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
