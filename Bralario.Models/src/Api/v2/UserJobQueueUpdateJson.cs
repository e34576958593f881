/*
 * Carries one progress update for a queued user job; IsDone and IsError each test a single status,
 * so for any other status both return false.
 */
using Bralario.Infrastructure;
namespace Bralario.Models.Api.v2
{
    public class UserJobQueueUpdateJson
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public int PercentComplete { get; set; }
        public WellKnownConstants.UserQueueJobStatus Status { get; set; }
        public string MessageText { get; set; }
        public UserJobQueueResultData Result { get; set; }
        public string JsonResult { get; set; }
        public bool IsDone()
        {
            return Status == WellKnownConstants.UserQueueJobStatus.Complete;
        }
        public bool IsError()
        {
            return Status == WellKnownConstants.UserQueueJobStatus.Error;
        }
    }
}
