/*
 * Carries one leave time entry as plain values: its ids, a group id string, the date, decimal
 * units and a note. The ids are non-nullable longs, so any id that is absent reads as 0.
 */
using System;

namespace Bralario.Models.Api.v2
{
    public class LeaveTimeEntryJson
    {
        #region Properties

        public long OrganisationId { get; set; }
        public long LeaveId { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }
        public long TaskId { get; set; }
        public long OvertimeId { get; set; }
        public long RateId { get; set; }
        public long StatusId { get; set; }
        public string GroupId { get; set; }
        public DateTime Date { get; set; }
        public decimal Units { get; set; }
        public string Note { get; set; }

        #endregion
    }
}
