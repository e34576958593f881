/*
 * Entity Framework comment on a note, written by a contact and carrying its own likes and
 * documents. IX_NoteComment_1 orders its columns as OrganisationId, NoteId, Id, so the comments of
 * one note within an organisation sit together in the index.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    /// <summary>
    /// The EF model for NoteComment
    /// </summary>
    public class NoteComment : BasePracticeModelWithOrganisationId
    {
        [System.ComponentModel.DataAnnotations.Schema.Index("IX_NoteComment_1", 3)]
        public long Id { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.Index("IX_NoteComment_1", 1)]
        public override long OrganisationId { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.Index("IX_NoteComment_1", 2)]
        public long NoteId { get; set; }

        /// <summary>
        /// Navigation for NoteId; NoteId and Note must name the same note.
        /// </summary>
        public virtual Note Note { get; set; }

        public long ContactId { get; set; }

        public virtual Contact Contact { get; set; }

        public string UserEmail { get; set; }

        public string UserFullName { get; set; }

        public virtual ICollection<NoteDocument> NoteDocuments { get; set; }

		/// <summary>
		/// Comment text is capped at 500 characters in the database, while Note.Text has no cap.
		/// </summary>
		[MaxLength(500)]
		public string Text { get; set; }

		[MaxLength(100)] public string CreatedBy { get; set; }

        public System.DateTime CreatedDate { get; set; }

        [MaxLength(100)] public string UpdatedBy { get; set; }

        public System.DateTime UpdatedDate { get; set; }

        public virtual ICollection<NoteLike> NoteLikes { get; set; }

        /// <summary>
        /// Not stored; it stays false unless set after loading.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool IsLiked { get; set; }
        
        /// <summary>
        /// DefaultValue(true) is metadata only, so a new NoteComment still starts with IsActive
        /// false unless it is set.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool IsActive { get; set; }
    }
}
