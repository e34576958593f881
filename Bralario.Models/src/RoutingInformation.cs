/*
 * Entity that records an email routed to a project folder and contact. It stores the subject, the
 * received time, message and conversation ids, a mailbox address, a numeric Status and an error
 * text. The four NotMapped flags are computed from Status and are not stored as columns.
 */
using Bralario.Infrastructure;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class RoutingInformation : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }

        [MaxLength(255)]
        public string EmailSubject { get; set; }

        public DateTime? EmailReceivedDate { get; set; }

        public long ProjectId { get; set; }

        public virtual Project Project { get; set; }

        public long FolderId { get; set; }

        public virtual Folder Folder { get; set; }

        public long ContactId { get; set; }

        public virtual Contact Contact { get; set; }

        [MaxLength(500)]
        public string InternetMessageId { get; set; }

        [MaxLength(500)]
        public string ConversationMessageId { get; set; }

        [MaxLength(100)]
        public string HotmailboxAddress { get; set; }
        /// <summary>
        /// The flags below read this value: 0 is generated, 1 is queued, 2 is done and 3 is error.
        /// Any other value, for example 4, leaves all four flags false.
        /// </summary>
        public int Status { get; set; }

        [MaxLength(500)]
        public string ErrorMessage { get; set; }

        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        /// <summary>
        /// Computed from Status on each read, so setting Status changes this flag at once;
        /// NotMapped keeps it out of the database.
        /// </summary>
        [NotMapped]
        public bool IsGenerated
        {
            get { return Status == 0; }
        }

        [NotMapped]
        public bool IsQueued
        {
            get { return Status == 1; }
        }

        [NotMapped]
        public bool IsDone
        {
            get { return Status == 2; }
        }

        /// <summary>
        /// Only a Status of exactly 3 makes this true. A non-empty ErrorMessage does not affect it.
        /// </summary>
        [NotMapped]
        public bool IsError
        {
            get { return Status == 3; }
        }
    }
}
