using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Rows are indexed by organisation first, then id, so lookups within one practice use
    /// IX_DocumentComment_1.
    /// </summary>
    public class DocumentComment : BasePracticeModelWithOrganisationId
    {

        /// <summary>
        /// System generated id
        /// </summary>
        [Index("IX_DocumentComment_1", Order = 2)]
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// Practice generated id
        /// </summary>
        [Index("IX_DocumentComment_1", Order = 1)]
        public override long OrganisationId { get; set; }

        //Child Objects
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// System generated id
        /// </summary>
        public long DocumentId { get; set; }
        //Child Objects
        public virtual Document Document { get; set; }

        /// <summary>
        /// System generated id
        /// </summary>
        public long DocumentVersionId { get; set; }
        //Child Objects
        public virtual ICollection<DocumentVersion> DocumentVersions { get; set; }

        /// <summary>
        /// Description of who made the update
        /// </summary>
        [MaxLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// The number of the version of the document
        /// </summary>
        public long VersionNumber { get; set; }

        /// <summary>
        /// Audit columns are capped at 100 characters, and longer user names fail validation on
        /// save.
        /// </summary>
        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Name, Email and both date fields below are not stored and must be filled in after
        /// loading.
        /// </summary>
        [NotMapped]
        public string Name
        {
            get; set;
        }

        [NotMapped]
        public string Email
        {
            get; set;
        }
        

        [NotMapped]
        public string FormattedDate
        {
            get; set;
        }

        /// <summary>
        /// LocalisedDate defaults to DateTime.MinValue when it is not set, because it is not
        /// nullable.
        /// </summary>
        [NotMapped]
        public DateTime LocalisedDate
        {
            get; set;
        }
    }
}
