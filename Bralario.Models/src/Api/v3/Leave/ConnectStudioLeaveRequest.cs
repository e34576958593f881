/*
 * Carries one leave request as a set of settable properties with no behaviour of its own. Start
 * and end dates and total hours are nullable, so a request can leave any of them unset.
 */
using System.ComponentModel.DataAnnotations;
using Bralario.Infrastructure;
using System;

namespace Bralario.Models.Api.v3.Leave
{
    public class ConnectStudioLeaveRequest
    {
        public long Id { get; set; }
        public string EHId { get; set; }
        public string EmployeeId { get; set; }
        public string EmployeeEmail { get; set; }
        /// <summary>
        /// Null here means no start date was supplied; callers must check HasValue before using it
        /// or the matching EndDate.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public decimal? TotalHour { get; set; }
        public string Comment { get; set; }
        public string Status { get; set; }
        public string EHLeaveCategoryName { get; set; }

        public string LeaveType { get; set; }
        public string Reason { get; set; }
        public string MessageValid { get; set; }

    }
}
