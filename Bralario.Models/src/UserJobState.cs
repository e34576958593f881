/*
 * Entity that records a status for a queued user job. It links to its UserJobQueue by foreign key,
 * carries audit fields and has helpers that test for the in-progress and queued statuses.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class UserJobState : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        public override long OrganisationId { get; set; }

        /// <summary>
        /// ForeignKey names the navigation property below. This pairs the id with UserJobQueue, so
        /// EF treats the two as one relationship.
        /// </summary>
        [ForeignKey("UserJobQueue")]
        public long UserJobQueueId { get; set; }
        public virtual UserJobQueue UserJobQueue { get; set; }

        public Bralario.Infrastructure.WellKnownConstants.UserQueueJobStatus Status { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

	    public bool IsInProgress()
	    {
	        return Status == WellKnownConstants.UserQueueJobStatus.InProgress;
	    }

	    public bool IsQueued()
	    {
	        return Status == WellKnownConstants.UserQueueJobStatus.Queued;
	    }
    }
}
