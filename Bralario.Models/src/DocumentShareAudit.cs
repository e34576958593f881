/*
 * Plain object with no base class or mapping attributes. It gathers one share's audit details: the
 * sharing and receiving contacts, the feed item subject and type, the download time, the document
 * and version, and a transmittal number.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class DocumentShareAudit
    {
        public long OrganisationId { get; set; }

        public DateTime SharedOn { get; set; }

        public Contact SharedWith { get; set; }

        public Contact SharedBy { get; set; }

        public string FeedItemSubject { get; set; }

        public string FeedItemType { get; set; }

        /// <summary>
        /// Nullable, so an entry with no download can leave it empty.
        /// </summary>
        public DateTime? DownloadedOn { get; set; }

        public Document Document { get; set; }

        public DocumentVersion DocumentVersion { get; set; }

        /// <summary>
        /// Both feed ids are nullable, so an entry may link to neither.
        /// </summary>
        public long? FeedItemId { get; set; }

        public long? FeedItemReplyId { get; set; }
        
        public string TransmittalNumber { get; set; }
    }
}
