/*
 * Stores a project's submittal as a database entity keyed by a generated Id and scoped by
 * OrganisationId, with its number, title, note, comments, status id and active flag. ToId holds
 * the key of the To contact. Its documents and shares sit in virtual collections whose rows point
 * back through SubmittalId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A submittal of a project: a numbered set of documents sent to a contact for review, with its
    /// status, notes and shares.
    /// </summary>
    public class Submittal : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public int Number { get; set; }
        public string Title { get; set; }
        public string Note { get; set; }
        public string Comments { get; set; }
        public bool IsActive { get; set; }
        public long StatusId { get; set; }
        public long ToId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual Organisation Organisation { get; set; }
        public virtual Project Project { get; set; }
        /// <summary>
        /// SetKey is NotMapped, so it is never saved or loaded with the row. SubmittalShare keeps
        /// its own SetKey as a stored string.
        /// </summary>
        [NotMapped]
        public Guid SetKey { get; set; }
        public virtual ICollection<SubmittalDocument> SubmittalDocuments { get; set; }
        public virtual ICollection<SubmittalShare> SubmittalShares { get; set; }
        public virtual Contact To { get; set; }
    }
}
