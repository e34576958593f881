using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// The constructor sets MaxNumber to 1, so a new row passes the Range check without being set
    /// explicitly.
    /// </summary>
    public class DocumentNumbering : BasePracticeModelWithOrganisationId
    {
        public DocumentNumbering()
        {
            MaxNumber = 1;
        }

        /// <summary>
        /// Generated key
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// OrganisationId is not indexed here, unlike the sibling lookup tables.
        /// </summary>
        public override long OrganisationId { get; set; }

        //Child Objects
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// System Generated id
        /// </summary>
        public long ProjectId { get; set; }
        public virtual Project Project { get; set; }

        /// <summary>
        /// System Generated id
        /// </summary>
        public long WordTemplateId { get; set; }
        public virtual WordTemplate WordTemplate { get; set; }

        /// <summary>
        /// Minimum is 1
        /// </summary>
        [Range(1, long.MaxValue, ErrorMessage = "Minimum is 1")]
        public long MaxNumber { get; set; }

        /// <summary>
        /// Flag denoting the current document numbering for a combination of project and report type
        /// </summary>
        public bool IsActive { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
