/*
 * Models one staff member's week of timesheet entries: navigation dates as ints, default overtime
 * and tax choices, per-day locks, and lists of time, cash and travel rows. Each Time row holds a
 * value, a note, a change flag and a message for every day from Monday to Sunday, and CanChange
 * combines the seven flags.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Models
{
    public class WeeklyTimesheetJson
    {
        /// <summary>
        /// The three lists start empty, so rows can be added without null checks.
        /// </summary>
        public WeeklyTimesheetJson()
        {
            Time = new List<Time>();
            Cash = new List<Cash>();
            Travel = new List<Travel>();
        }

        public bool HasPrimaryRate { get; set; }
        public long StaffId { get; set; }
        public string Staff { get; set; }
        /// <summary>
        /// DateAsInt, NextDateAsInt, PreviousDateAsInt, FirstDayAsInt and LastDayAsInt hold dates
        /// in integer form, beside the DateTime in Date and the text in DateDisplay.
        /// </summary>
        public int DateAsInt { get; set; }
        public int NextDateAsInt { get; set; }
        public int PreviousDateAsInt { get; set; }
        public string DateDisplay { get; set; }
        public DateTime Date { get; set; }
        public bool HasOvertimeRates { get; set; }
        public long DefaultOvertimeId { get; set; }
        public string DefaultOvertime { get; set; }
        /// <summary>
        /// The taxed rule and the tax-free rule each come as three fields: an id, a name and a
        /// code.
        /// </summary>
        public long DefaultTaxRuleId { get; set; }
        public string DefaultTaxRule { get; set; }
        public string DefaultTaxRuleCode { get; set; }
        public long DefaultTaxFreeRuleId { get; set; }
        public string DefaultTaxFreeRule { get; set; }
        public string DefaultTaxFreeRuleCode { get; set; }
        public List<Time> Time { get; set; }
        public List<Cash> Cash { get; set; }
        public List<Travel> Travel { get; set; }
        public string CurrencySymbol { get; set; }
        /// <summary>
        /// One lock flag per weekday at week level, separate from each Time row's own Locked flag
        /// and its per-day change flags.
        /// </summary>
        public bool LockedMonday { get; set; }
        public bool LockedTuesday { get; set; }
        public bool LockedWednesday { get; set; }
        public bool LockedThursday { get; set; }
        public bool LockedFriday { get; set; }
        public bool LockedSaturday { get; set; }
        public bool LockedSunday { get; set; }
        public int FirstDayAsInt { get; set; }
        public int LastDayAsInt { get; set; }
        /// <summary>
        /// A whole-number source value; TeamTimerTimesheetJson and TimerTimesheetJson also carry
        /// one of their own.
        /// </summary>
        public int SourceApplication { get; set; }
    }

    public class Time
    {
        /// <summary>
        /// Every day starts changeable, so a row blocks a day only when a caller sets that day's
        /// flag to false.
        /// </summary>
        public Time()
        {
            this.MonCanChange = true;
            this.TueCanChange = true;
            this.WedCanChange = true;
            this.ThuCanChange = true;
            this.FriCanChange = true;
            this.SatCanChange = true;
            this.SunCanChange = true;
        }
        public string GroupId { get; set; }
        public long ProjectId { get; set; }
        public string Project { get; set; }
        public string ProjectNumber { get; set; }
        public long StageId { get; set; }
        public string Stage { get; set; }
        public string Phase { get; set; }
        public long TaskId { get; set; }
        public string Task { get; set; }
        public long RateId { get; set; }
        public string Rate { get; set; }
        public long RateTypeId { get; set; }
        public string RateType { get; set; }
        public string RateDisplayValue { get; set; }
        public long TaxRuleId { get; set; }

        public String TaxRule { get; set; }

        public long OvertimeId { get; set; }

        public String Overtime { get; set; }

        /// <summary>
        /// Seven decimal amounts and seven notes, one of each per weekday.
        /// </summary>
        public Decimal Mon { get; set; }
        public Decimal Tue { get; set; }
        public Decimal Wed { get; set; }
        public Decimal Thu { get; set; }
        public Decimal Fri { get; set; }
        public Decimal Sat { get; set; }
        public Decimal Sun { get; set; }
        public string MonNote { get; set; }
        public string TueNote { get; set; }
        public string WedNote { get; set; }
        public string ThuNote { get; set; }
        public string FriNote { get; set; }
        public string SatNote { get; set; }
        public string SunNote { get; set; }
        public bool Locked { get; set; }
        public long StatusId { get; set; }
        public string Status { get; set; }
        public string ApprovalNote { get; set; }

        public string Error { get; set; }

        /// <summary>
        /// True only when all seven day flags are true; for example, setting just SatCanChange to
        /// false makes CanChange false.
        /// </summary>
        public Boolean CanChange
        {
            get
            {
                return MonCanChange && TueCanChange && WedCanChange && ThuCanChange && FriCanChange && SatCanChange && SunCanChange;
            }
        }

        public Boolean MonCanChange { get; set; }
        public Boolean TueCanChange { get; set; }
        public Boolean WedCanChange { get; set; }
        public Boolean ThuCanChange { get; set; }
        public Boolean FriCanChange { get; set; }
        public Boolean SatCanChange { get; set; }
        public Boolean SunCanChange { get; set; }

        /// <summary>
        /// Each day has a message string beside its flag, set separately from it.
        /// </summary>
        public string MonCanChangeMessage { get; set; }
        public string TueCanChangeMessage { get; set; }
        public string WedCanChangeMessage { get; set; }
        public string ThuCanChangeMessage { get; set; }
        public string FriCanChangeMessage { get; set; }
        public string SatCanChangeMessage { get; set; }
        public string SunCanChangeMessage { get; set; }

        /// <summary>
        /// Held as one string rather than a list.
        /// </summary>
        public string TimerIds { get; set; }
    }
}
