/*
 * Inputs for a sync run: the job-queue entry and its start time, the staff member, the sync-from
 * date, a time zone id and an active-projects-only flag.
 */
using System;

namespace Bralario.Models
{
    public class SyncToSharepointCriteria
    {       
        public Int64 UserJobQueueId { get; set; }
        public DateTime DateTimeInitiated { get; set; }
        public Int64 StaffId { get; set; }
        public DateTime SyncFromDate { get; set; }
        public String TimeZoneId { get; set; }
        public bool SyncActiveProjectsOnly { get; set; }
    }
}
