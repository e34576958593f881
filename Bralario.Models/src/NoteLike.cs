/*
 * Entity Framework record of a contact liking a note or a note comment. NoteId, NoteCommentId and
 * ContactId are all nullable, and nothing here requires exactly one target to be set.
 */
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    /// <summary>
    /// The EF model for NoteLike
    /// </summary>
    public class NoteLike : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Id ends two indexes: IX_NoteLike_1 on (OrganisationId, NoteId, Id) for likes of a note,
        /// and IX_NoteLike_2 on (OrganisationId, NoteCommentId, Id) for likes of a comment.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Index("IX_NoteLike_1", 3)]
        [System.ComponentModel.DataAnnotations.Schema.Index("IX_NoteLike_2", 3)]
        public long Id { get; set; }

		[System.ComponentModel.DataAnnotations.Schema.Index("IX_NoteLike_1", 1)]
		[System.ComponentModel.DataAnnotations.Schema.Index("IX_NoteLike_2", 1)]
		public override long OrganisationId { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.Index("IX_NoteLike_1", 2)]
        public long? NoteId { get; set; }
        public virtual Note Note { get; set; }

        /// <summary>
        /// Set when the like targets a comment; the comment's own NoteLikes collection points back
        /// here.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Index("IX_NoteLike_2", 2)]
        public long? NoteCommentId { get; set; }
        public virtual NoteComment NoteComment { get; set; }

        public long? ContactId { get; set; }
        public virtual Contact Contact { get; set; }

        [MaxLength(100)] public string CreatedBy { get; set; }

        public System.DateTime CreatedDate { get; set; }

        [MaxLength(100)] public string UpdatedBy { get; set; }

        public System.DateTime UpdatedDate { get; set; }

    }
}
