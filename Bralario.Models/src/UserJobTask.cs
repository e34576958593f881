/*
 * Entity for one unit of work under a queued user job. It holds a status, a message, an optional
 * stack trace and a parent object type and id, links to its UserJobQueue and carries audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class UserJobTask : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        public override long OrganisationId { get; set; }

        [ForeignKey("UserJobQueue")]
        public long UserJobQueueId { get; set; }
        public virtual UserJobQueue UserJobQueue { get; set; }

        public Bralario.Infrastructure.WellKnownConstants.UserQueueJobStatus Status { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// It has no length attribute, so this class does not cut long stack traces.
        /// </summary>
        public string ErrorStackTrace { get; set; }

        /// <summary>
        /// Stored as long here, while UserJobQueue stores its parent object type as int.
        /// </summary>
        public long ParentObjectType { get; set; }

        public long ParentObjectId { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
