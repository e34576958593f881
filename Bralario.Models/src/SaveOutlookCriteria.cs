/*
 * Request shape for an Outlook save for one staff member and email address, tied to a job queue
 * entry and marked by IsFirstTime.
 */
namespace Bralario.Models
{
    public class SaveOutlookCriteria
    {
        public SaveOutlookCriteria()
        {
        }

        public long OrganisationId { get; set; }
        public string Slug { get; set; }
        public long StaffId { get; set; }
        public string StaffEmail { get; set; }
        public long UserJobQueueId { get; set; }
        public bool IsFirstTime { get; set; }
    }
}
