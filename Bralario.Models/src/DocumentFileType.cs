using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Lookup list of file types for each practice, indexed by organisation then id.
    /// </summary>
    public class DocumentFileType : BasePracticeModelWithOrganisationId
    {

        /// <summary>
        /// System generated id
        /// </summary>
        [Index("IX_DocumentFileType_1", Order = 2)]
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// Practice generated id
        /// </summary>
        [Index("IX_DocumentFileType_1", Order = 1)]
        public override long OrganisationId { get; set; }

        //Child Objects
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// A description for this file type
        /// </summary>
        [MaxLength(100)]
        public string Description { get; set; }

        /// <summary>
        /// Whether this file type is currently selectable or not
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Audit columns are capped at 100 characters.
        /// </summary>
        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
