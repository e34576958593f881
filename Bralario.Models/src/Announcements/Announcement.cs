using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models.Announcements
{
    public class Announcement : NoOrganisationID
    {

        /// <summary>
        /// Set on any real change to IsPublished, including the false set by the constructor when
        /// the field already holds false; it is never cleared here.
        /// </summary>
        private bool _hasIsPublishedChanged;
        private bool _isPublished;
        /// <summary>
        /// Defaults: unpublished, active, opens in a new page, type "NOTICE", empty text and no
        /// recipients.
        /// </summary>
        public Announcement()
        {
            IsPublished = false;
            IsActive = true;
            OpenInNewPage = true;
            Type = "NOTICE";
            Text = "";
            AnnouncementRecipients = new List<AnnouncementRecipient>();
        }

        public long Id { get; set; }

        // Announcement Subject. User will see this in the list of announcements. For example:
        // "Important new policy"
        // "Christmas is Coming"
        [DisplayFormat(ConvertEmptyStringToNull = false)]
        public string Subject { get; set; }

        [DisplayFormat(ConvertEmptyStringToNull = false)]
        public string Text { get; set; }

        [NotMapped]
        public string MarkedUpText
        {
            // Null or whitespace text is returned as is; only Environment.NewLine pairs are turned
            // into line breaks, so a lone "\n" is kept.
            get { return String.IsNullOrWhiteSpace(Text) ? Text : Text.Replace(Environment.NewLine, "<br/>" ); }
        }

        // The type of announcement. This will appear above the Subject. Example types might be:
        // "Advice",
        // "Warning",
        // "Notice",
        // "Alert"
        public string Type { get; set; }

        // Date of the start of the be displayed.
        // Announcement could be written in advance but published at a later date.
        public DateTime? StartDate { get; set; }


        // Date the announcement will no longer be displayed.
        // An announcement could be set to expire after a certain amount of time.
        public DateTime? ExpiryDate { get; set; }

        // Is the announcement active. If an announcement is marked as inactive,
        // it is not shown in the top right hand corner announcement panel.
        public bool IsActive { get; set; }

        // Is the announcement published and viewable by those staff that are granted visibilty.
        // If an announcement is not yet ready to be seen by users, it will not be shown.
        public bool IsPublished
        {
            get { return _isPublished; }
            set
            {
                // Setting the same value does not count as a change.
                if (value != _isPublished)
                {
                    _hasIsPublishedChanged = true;
                }
                _isPublished = value;
            }
        }

        /// <summary>
        /// Checks if the IsPublished property has been changed by the user or not
        /// </summary>
        [NotMapped]
        public bool HasIsPublishedChanged
        {
            get
            {
                return _hasIsPublishedChanged;
            }
        }

        // Should the link ("read more") be opened in a new page, or re-use the existing page.
        public bool OpenInNewPage { get; set; }

        // Link to more details for clients that find out about the announcement via email
        public string Link { get; set; }

        // Date the announcement was first published. Only set this after the
        // announcement is published. All future changes to this announcement
        // in regards to read/unread (eg. recipient list changes) will not alter
        // the published date.
        public DateTime? PublishedDate { get; set; }

        public virtual List<AnnouncementRecipient> AnnouncementRecipients { get; set; }

        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
