/*
 * Entity Framework note on a contact within an organisation. It holds a subject and text, optional
 * meeting and email details, and collections for comments, reminders, links, followers, likes and
 * documents. The constructor makes a note private and gives it an empty NoteLinks list. The other
 * collections stay null until Entity Framework loads them or a caller sets them. NotMapped
 * properties are not stored: Display and FullDisplay are computed from Subject and Text, and the
 * rest stay at their defaults unless set after loading.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using Bralario.Models.Common;

namespace Bralario.Models
{
    public class Note: BasePracticeModelWithOrganisationId
    {
        public Note()
        {
            IsPublic = false;
            NoteLinks = new List<NoteLink>();
        }

		/// <summary>
		/// Id is the second column of IX_Note_1, after OrganisationId, so index lookups are grouped
		/// by organisation first.
		/// </summary>
		[Index("IX_Note_1", 2)]
        public long Id { get; set; }

		[Index("IX_Note_1", 1)]
        public override long OrganisationId { get; set; }

        [MaxLength(200)]
        public string Subject { get; set; }

        [MaxLength(500)]
        public string Url { get; set; }

        public string Text { get; set; }
        [NotMapped]
        public string Display
        {
            get
            {
                // Returns Subject when it has text, otherwise Text. For example, Subject "" with
                // Text "Called back" gives "Called back".
                return string.IsNullOrEmpty(Subject) ? Text : Subject;
            }
        }

        [NotMapped]
        public string FullDisplay
        {
            get
            {
                // With no Subject, returns Text (possibly null). With no Text, returns Subject.
                // With both, they are joined by a newline, so "Call" and "Left message" become two
                // lines.
                return string.IsNullOrEmpty(Subject) ? Text : string.IsNullOrEmpty(Text)?Subject: $"{Subject}\n{Text}";
            }
        }

        public long ContactId { get; set; }
        /// <summary>
        /// Being virtual lets Entity Framework load the contact on access when lazy loading is
        /// enabled.
        /// </summary>
        public virtual Contact Contact { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// DefaultValue is metadata only; the constructor is what actually sets IsPublic to false.
        /// </summary>
        [DefaultValue(false)]
        public bool IsPublic { get; set; }

        [MaxLength(500)]
        public string MeetingPurpose { get; set; }

        [MaxLength(500)]
        public string MeetingAgenda { get; set; }

        [MaxLength(50)]
        public string PhoneNumber { get; set; }

        public int NoteTypeId { get; set; }

        public DateTime? ActivityDate { get; set; }

        public bool OpportunityData { get; set; }


        [DefaultValue(false)]
        public virtual ICollection<NoteComment> NoteComments { get; set; }
        public virtual ICollection<Reminder> Reminders { get; set; }
        public virtual ICollection<NoteLink> NoteLinks { get; set; }
        public virtual ICollection<NoteNotification> NoteNotifications { get; set; }
        public virtual ICollection<NoteLike> NoteLikes { get; set; }
        public virtual ICollection<NoteDocument> NoteDocuments { get; set; }

        /// <summary>
        /// The note's followers (NoteNotifications, which must be loaded), each pointing back to
        /// this note; an empty list when there are none.
        /// </summary>
        public List<NoteNotification> GetNoteNotifications()
        {
            // ToList copies the entries into a new list, so adding to or removing from the result
            // leaves NoteNotifications unchanged. The notification objects themselves are shared,
            // not copied.
            var notifications = NoteNotifications == null ? new List<NoteNotification>() : NoteNotifications.ToList();
            // Only fills a missing Note reference; a notification whose Note is already set keeps
            // it.
            notifications.ForEach(n => { if (n.Note == null) n.Note = this; });
            return notifications;
        }
        /// <summary>
        /// This and the following NotMapped properties have no column and hold nothing after a load
        /// until assigned.
        /// </summary>
        [NotMapped]
        public string UserFullName { get; set; }

        [NotMapped]
        public string UserEmail { get; set; }

        [NotMapped]
        public bool IsNotifyingCurrentUserOfChanges { get; set; }

        [NotMapped]
        public bool IsLiked { get; set; }

        [NotMapped]
        public string Tags { get; set; }

        [NotMapped]
        public bool HasReminders { get; set; }

        [MaxLength(100)] public string CreatedBy { get; set; }

        public System.DateTime CreatedDate { get; set; }

        [MaxLength(100)] public string UpdatedBy { get; set; }

        public System.DateTime UpdatedDate { get; set; }

        //Email data if note is Email

		[MaxLength(1000)]        
		public string EmailFromAddress { get; set; }

		[MaxLength(1000)]        
		public string EmailToAddresses { get; set; }

		[MaxLength(1000)]        
		public string EmailCCAddresses { get; set; }

		[MaxLength(1000)]        
		public string EmailBCCAddresses { get; set; }

        /// <summary>
        /// Not nullable, so a new note holds 0 here until it is set.
        /// </summary>
        public long EmailDocumentVersionId { get; set; }
    }
}
