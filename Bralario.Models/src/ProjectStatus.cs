using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    /// <summary>
    /// A project or stage status of the organisation (e.g. Design, Pending invoice, Hold), each of
    /// one status type (StatusTypeId: 10 proposal, 15 informal, 20 in progress, 30 pending
    /// invoice, 40 on hold, 50 complete, 55 invoiced, 60 unsuccessful, 70 archived). The read-only
    /// members classify the status by its type.
    /// </summary>
    public class ProjectStatus : BasePracticeModelWithOrganisationId
    {
        // Status type ids under the names the task queries use.
        public const long Estimate = (long)WellKnownConstants.StatusType.Estimate;
        public const long Bid = (long)WellKnownConstants.StatusType.Bid;
        public const long Cancelled = (long)WellKnownConstants.StatusType.Cancelled;

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long StatusTypeId { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
        public decimal SuccessFactor { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// Work under way: in progress, pending invoice or on hold.
        /// </summary>
        [NotMapped]
        public bool IsActiveType
        {
            get
            {
                return StatusTypeId == (long)WellKnownConstants.StatusType.InProgress
                    || StatusTypeId == (long)WellKnownConstants.StatusType.PendingInvoice
                    || StatusTypeId == (long)WellKnownConstants.StatusType.OnHold;
            }
        }

        /// <summary>
        /// Finished one way or another: complete, invoiced, unsuccessful or archived.
        /// </summary>
        [NotMapped]
        public bool IsClosedType
        {
            get { return StatusTypeId >= (long)WellKnownConstants.StatusType.Complete; }
        }

        [NotMapped]
        public bool IsProposal
        {
            get { return StatusTypeId == (long)WellKnownConstants.StatusType.Proposal; }
        }

        /// <summary>
        /// The name of the status type, or empty for an unknown type.
        /// </summary>
        [NotMapped]
        public string StatusType
        {
            get
            {
                string name;
                return WellKnownConstants.ProjectStatusTypes.TryGetValue(StatusTypeId, out name) ? name : "";
            }
        }
    }
}
