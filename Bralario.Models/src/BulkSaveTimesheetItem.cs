/*
 * Carries the input for a bulk timesheet save: an organisation, a job queue entry id and a list of
 * leave ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class BulkSaveTimesheetItem
    {
        public BulkSaveTimesheetItem()
        {
            // Starts with an empty list, so callers can add ids without a null check.
            LeaveIds = new List<long>();
        }

        public long OrganisationId { get; set; }
        public List<Int64> LeaveIds { get; set; }
        public long UserJobQueueId { get; set; }
    }
}
