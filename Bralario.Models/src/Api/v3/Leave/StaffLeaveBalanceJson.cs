/*
 * Flat view of one staff member's balance for a single leave task, with the date that balance was
 * last calculated.
 */
using System;

namespace Bralario.Models.Api.v3.Leave
{
    public class StaffLeaveBalanceJson
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public long ContactId { get; set; }
        public long LeaveTaskId { get; set; }
        public string LeaveTaskName { get; set; }
        public decimal LeaveBalance { get; set; }
        public DateTime LastLeaveCalculationDate { get; set; }
    }
}
