using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A reminder on a note for a staff member, due at Date; Notified once it has been sent. It may
    /// also name the contact, project or invoice the note is about.
    /// </summary>
    public class Reminder : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public DateTime Date { get; set; }
        public string Text { get; set; }
        public bool Notified { get; set; }
        public long StaffId { get; set; }
        public long NoteId { get; set; }
        public long ContactId { get; set; }
        public long ProjectId { get; set; }
        public long InvoiceId { get; set; }
        public bool IsActive { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual Contact Contact { get; set; }
        public virtual Invoice Invoice { get; set; }
        [NotMapped]
        public DateTime LocalDate { get; set; }
        public virtual Note Note { get; set; }
        public virtual Project Project { get; set; }
        public virtual Contact Staff { get; set; }
    }
}
