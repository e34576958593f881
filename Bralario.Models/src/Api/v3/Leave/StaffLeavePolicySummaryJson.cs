/*
 * Groups one staff member's leave-policy history with a leave task. The constructor starts
 * LeavePolicyHistory as an empty list, so callers can add entries without a null check.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Leave
{
    public class StaffLeavePolicySummaryJson
    {
        public StaffLeavePolicySummaryJson()
        {
            LeavePolicyHistory = new List<StaffLeavePolicyJson>();
        }

        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public long StaffId { get; set; }
        public IList<StaffLeavePolicyJson> LeavePolicyHistory { get; set; }
        public long LeaveTaskId { get; set; }
        public LeaveTask LeaveTask { get; set; }
    }
}
