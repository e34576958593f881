/*
 * Entity linking one share set to a specific document and a specific version of it within a
 * project, with notify and active flags and audit fields. Versions is a non-persisted list of
 * display rows that the constructor starts empty, so callers can add to it without a null check.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ShareSetDocument : BasePracticeModelWithOrganisationId
    {
        public ShareSetDocument()
        {
            Versions = new List<ShareSetDocumentVersion>();
        }

        /// <summary>
        /// Part of the composite index IX_ShareSetDocument_1, with OrganisationId at position 1 and
        /// Id at position 3.
        /// </summary>
        [Index("IX_ShareSetDocument_1", 3)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_ShareSetDocument_1", 1)]
        public override long OrganisationId { get; set; }

        public long ProjectId { get; set; }

        public virtual Project Project { get; set; }

        public long ShareSetId { get; set; }

        public virtual ShareSet ShareSet { get; set; }

        public long DocumentId { get; set; }

        public virtual Document Document { get; set; }

        /// <summary>
        /// This pins the row to one particular version, separately from DocumentId, so both ids
        /// must refer to the same document for the navigations to agree.
        /// </summary>
        public long DocumentVersionId { get; set; }

        public virtual DocumentVersion DocumentVersion { get; set; }

        public bool Notify { get; set; }
        public bool IsActive { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// NotMapped, so this list is never loaded or saved by the database and holds only what
        /// code puts into it.
        /// </summary>
        [NotMapped]
        public List<ShareSetDocumentVersion> Versions { get; set; }
    }

}
