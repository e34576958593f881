/*
 * Maps the status type ids of WellKnownConstants.StatusType onto constant names, several of which
 * are aliases for the same id.
 */
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class ProjectStatusType
    {
        public long Id { get; set; }
        public string Name { get; set; }

        // Status type ids (WellKnownConstants.StatusType) under the names callers give them.
        public const long Marketing = (long)WellKnownConstants.StatusType.Proposal;
        public const long Active = (long)WellKnownConstants.StatusType.InProgress;
        /// <summary>
        /// OngoingWork, CompleteWorkIssuedForInvoicing and Rejected repeat another constant's
        /// value, so a switch cannot list an alias beside the name it copies.
        /// </summary>
        public const long OngoingWork = Active;
        public const long Billable = (long)WellKnownConstants.StatusType.PendingInvoice;
        public const long CompleteWorkIssuedForInvoicing = Billable;
        public const long Hold = (long)WellKnownConstants.StatusType.OnHold;
        public const long FinishedAndAncient = (long)WellKnownConstants.StatusType.Complete;
        public const long Lost = (long)WellKnownConstants.StatusType.Unsuccessful;
        public const long Rejected = Lost;
    }
}
