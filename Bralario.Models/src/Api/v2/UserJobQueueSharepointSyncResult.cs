namespace Bralario.Models.Api.v2
{
    public class UserJobQueueSharepointSyncResult
    {
        //These are specificc to the SharepointSync JSON result data
        public decimal SyncedSoFar { get; set; }
        /// <summary>
        /// Totals are decimals, so a progress ratio such as SyncedSoFar / TotalProjectsToSync keeps
        /// its fraction; a zero total must be checked before dividing.
        /// </summary>
        public decimal TotalProjectsToSync { get; set; }
        public bool HasFinishedPreparingProjects { get; set; }
    }
}
