/*
 * Entity grouping documents shared from a project under a title and description, with flags for
 * sharing with all contacts and for being active. The two child collections hold the documents in
 * the set and the project contacts it is shared with. The constructor gives both collections empty
 * lists, so a new set can take children before it is saved.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ShareSet : BasePracticeModelWithOrganisationId
    {
        public ShareSet()
        {
            ShareSetDocuments = new List<ShareSetDocument>();
            ShareSetProjectContacts = new List<ShareSetProjectContact>();
        }

        /// <summary>
        /// Part of the composite index IX_ShareSet_1, with OrganisationId at position 1 and Id at
        /// position 3.
        /// </summary>
        [Index("IX_ShareSet_1", 3)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_ShareSet_1", 1)]
        public override long OrganisationId { get; set; }

        public long ProjectId { get; set; }

        public virtual Project Project { get; set; }

        [MaxLength(500)]
        public string Title { get; set; }

        [MaxLength(1000)]
        public string Description { get; set; }
        /// <summary>
        /// When this is true, the set is marked as shared with everyone, separately from the rows
        /// in ShareSetProjectContacts.
        /// </summary>
        public bool IsSharedWithAll { get; set; }
        public bool IsActive { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Both collections start as empty lists from the constructor and are never null on a new
        /// instance unless reassigned.
        /// </summary>
        public virtual ICollection<ShareSetDocument> ShareSetDocuments { get; set; }
        public virtual ICollection<ShareSetProjectContact> ShareSetProjectContacts { get; set; }
    }
}
