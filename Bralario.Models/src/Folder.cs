/*
 * Describes one folder in a tree of document folders: ParentFolderId and ParentFolder point up,
 * SubFolders lists the children, and a root folder has a null parent. A folder can belong to a
 * project, contact or staff member through nullable ids, and four bool flags mark special folders.
 * DisplayPath, Levels and IsBullclipFolder are not mapped to columns, so they hold their defaults
 * after a load until code fills them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A document folder of a project, contact or staff member, in a tree (ParentFolderId), with
    /// its security and its role (invoice, portal documents, default email or transmittals folder).
    /// </summary>
    public class Folder : NoOrganisationID
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        /// <summary>
        /// Unlike the feed classes, this class declares OrganisationsId and overrides no
        /// organisation member.
        /// </summary>
        public long OrganisationsId { get; set; }
        public long? ParentFolderId { get; set; }
        public string Name { get; set; }
        public long? ProjectId { get; set; }
        public long? ContactId { get; set; }
        public long? StaffId { get; set; }
        public long? SecurityStaffId { get; set; }
        public long? SecurityLevelId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public bool IsInvoiceFolder { get; set; }
        public bool IsPortalDocumentsFolder { get; set; }
        public bool IsDefaultEmailFolder { get; set; }
        public bool IsTransmittalsFolder { get; set; }
        [NotMapped]
        public string DisplayPath { get; set; }
        public virtual ICollection<Document> Documents { get; set; }
        [NotMapped]
        public bool IsBullclipFolder { get; set; }
        [NotMapped]
        public int Levels { get; set; }
        public virtual Folder ParentFolder { get; set; }
        public virtual List<Folder> SubFolders { get; set; }
    }
}
