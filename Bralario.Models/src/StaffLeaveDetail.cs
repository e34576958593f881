/*
 * One day of a contact's leave as stored: which leave it belongs to, the date, and the days and
 * hours it counts for.
 */
using Bralario.Infrastructure;
using System;

namespace Bralario.Models
{
    /// <summary>
    /// Mirrors a LeaveDateDetail day, with keys and navigations to the contact and the leave.
    /// </summary>
    public class StaffLeaveDetail : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ContactId { get; set; }
        public virtual Contact Contact { get; set; }
        public long LeaveId { get; set; }
        public virtual Leave Leave { get; set; }
        public DateTime Date { get; set; }
        public decimal NumOfDays { get; set; }
        public decimal NumOfHours { get; set; }
    }
}
