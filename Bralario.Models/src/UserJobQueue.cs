/*
 * Entity for a background job queued for a user, with type, status, progress, timing, result text
 * and audit fields, plus a lighter transfer copy. Each status helper tests one status value, so no
 * two of them are true at once. The job owns a collection of UserJobState rows that point back to
 * it through UserJobQueueId. RowVersion makes EF check for concurrent edits whenever a job row is
 * saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;
using WellKnownConstants = Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Models
{
    public class UserJobQueue : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        public override long OrganisationId { get; set; }

        [MaxLength(100)]
        public string Username { get; set; }

        public Bralario.Infrastructure.WellKnownConstants.UserQueueJobTypes JobType { get; set; }

        public bool ReportsProgress { get; set; }

        /// <summary>
        /// Nullable; CopyFromUserJobQueue turns a null here into 0.
        /// </summary>
        public int? PercentageComplete { get; set; }

        public int? EstimatedTime { get; set; }

        [MaxLength(500)]
        public string MessageText { get; set; }

        public int ParentObjectType { get; set; }

        public long ParentObjectId { get; set; }

        public Bralario.Infrastructure.WellKnownConstants.UserQueueJobStatus Status { get; set; }

        public DateTime? CompletedAt { get; set; }

        [MaxLength(5000)]
        public string Result { get; set; }

        public bool? Closed { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        public DateTime? StatusUpdatedDate { get; set; }

        public DateTime? ProcessingStartDate { get; set; }

        public int WaitTime { get; set; }

        public int ProcessingTime { get; set; }

        /// <summary>
        /// Virtual, so EF can load the linked states lazily when proxies are enabled. UserJobState
        /// names this job through its UserJobQueue foreign key.
        /// </summary>
        public virtual ICollection<UserJobState> UserJobStates { get; set; }

        public bool IsInProgress()
        {
            return Status == WellKnownConstants.UserQueueJobStatus.InProgress;
        }

        public bool IsQueued()
        {
            return Status == WellKnownConstants.UserQueueJobStatus.Queued;
        }

        public bool IsDone()
        {
            return Status == WellKnownConstants.UserQueueJobStatus.Done;
        }

        public bool IsError()
        {
            return Status == WellKnownConstants.UserQueueJobStatus.Error;
        }

        /// <summary>
        /// Acts as a concurrency token: EF adds the stored value to the update condition. Saving a
        /// job that another writer changed after it was read therefore fails with a concurrency
        /// exception instead of overwriting that change.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion { get; set; }

	}

    /// <summary>
    /// Carries a subset of the job's fields and leaves out timing, parent object, audit fields and
    /// RowVersion.
    /// </summary>
    public class UserJobQueueDto
    {
        public long Id { get; set; }

        public long OrganisationId { get; set; }

        public string Username { get; set; }

        public int PercentComplete { get; set; }

        public Bralario.Infrastructure.WellKnownConstants.UserQueueJobStatus Status { get; set; }

        public string MessageText { get; set; }

        public Bralario.Infrastructure.WellKnownConstants.UserQueueJobTypes JobType { get; set; }

        public string Result { get; set; }

        public bool IsDone()
        {
            return Status == WellKnownConstants.UserQueueJobStatus.Done;
        }

        public bool IsError()
        {
            return Status == WellKnownConstants.UserQueueJobStatus.Error;
        }

        /// <summary>
        /// Copies the entity field by field. The model must not be null, because it is read
        /// directly. A job with PercentageComplete null gets PercentComplete 0, and one with 40
        /// gets 40. The copy is not linked to the entity afterwards.
        /// </summary>
        public static UserJobQueueDto CopyFromUserJobQueue(UserJobQueue model)
        {
            return new UserJobQueueDto
            {
                Id = model.Id,
                OrganisationId = model.OrganisationId,
                Username = model.Username,
                PercentComplete = model.PercentageComplete.GetValueOrDefault(),
                Status = model.Status,
                MessageText = model.MessageText,
                JobType = model.JobType,
                Result = model.Result
            };
        }
    }
}
