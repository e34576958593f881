using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// The prefix is limited to 20 characters and the description to 200, while the index covers
    /// organisation then id.
    /// </summary>
    public class DocumentPrefix : BasePracticeModelWithOrganisationId
    {

        /// <summary>
        /// System generated id
        /// </summary>
        [Index("IX_DocumentPrefix_1", Order = 2)]
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// Practice generated id
        /// </summary>
        [Index("IX_DocumentPrefix_1", Order = 1)]
        public override long OrganisationId { get; set; }

        //Child Objects
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// A Prefix used for documents to identify a collection of Documents as a separate group e.g. AR for Architecture or IN for Information
        /// </summary>
        [MaxLength(20)]
        public string Prefix { get; set; }

        /// <summary>
        /// A description for the Prefix
        /// </summary>
        [MaxLength(200)]
        public string Description { get; set; }

        /// <summary>
        /// Whether this prefix is currently selectable or not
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
