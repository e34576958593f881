using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A file attached to a note or to a comment on a note.
    /// </summary>
    public class NoteDocument : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long? NoteId { get; set; }
        public long? NoteCommentId { get; set; }
        public DateTime? LatestVersion { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
        public long FileSize { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// The file name as stored: Name and its Extension (with its dot).
        /// </summary>
        [NotMapped]
        public string FileNameWithExtension
        {
            get { return Name + Extension; }
        }
    }
}
