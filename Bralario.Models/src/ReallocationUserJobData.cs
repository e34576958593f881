using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    //Use to pass parameters to the job parameter
    public class ReallocationUserJobData
    {
        /// <summary>
        /// Both ids are needed to locate the queued job within its organisation.
        /// </summary>
        public long OrganisationId { get; set; }
        public long UserJobQueueId { get; set; }
    }
}
