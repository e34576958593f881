/*
 * Plain data holders for a leave balance calculation, with no logic of their own.
 * LeaveCalculatorData gathers an accrual policy, the accrual, leave, carryover and adjustment
 * lines, and the totals and balance for one calculation. The totals and Balance are settable
 * values that nothing here derives from the lines, so whoever fills the object must keep them in
 * step.
 */
using static Bralario.Infrastructure.WellKnownConstants;
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    public class LeaveCalculatorData
    {
        /// <summary>
        /// All four line lists are created empty, so callers can add to them or loop over them
        /// without null checks unless a setter later replaces a list with null.
        /// </summary>
        public LeaveCalculatorData()
        {
            LeaveAccrualLines = new List<LeaveAccrualLine>();
            LeaveLines = new List<LeaveLine>();
            CarryoverLines = new List<CarryoverLine>();
            AdjustmentLines = new List<LeaveLine>();
        }

        public LeaveAccrualPolicy LeaveAccrualData { get; set; }
        public List<LeaveAccrualLine> LeaveAccrualLines { get; set; }
        public decimal TotalAccrualAmount { get; set; }
        public List<LeaveLine> LeaveLines { get; set; }
        public decimal TotalLeaveAmount { get; set; }
        public List<CarryoverLine> CarryoverLines { get; set; }
        public decimal TotalAdjustmentAmount { get; set; }
        /// <summary>
        /// Adjustments reuse LeaveLine rather than a type of their own, so they carry the same
        /// dates and optional day counts as leave taken.
        /// </summary>
        public List<LeaveLine> AdjustmentLines { get; set; }
        public decimal Balance { get; set; }
        /// <summary>
        /// Null when no calculation date has been recorded.
        /// </summary>
        public DateTime? LastCalculationDate { get; set; }
        public bool IsBalanceHidden { get; set; }
    }

    /// <summary>
    /// The accrual rule that produces the accrual lines: an amount, a date range, a frequency, and
    /// the day, month or weekday options that pick when each accrual falls.
    /// </summary>
    public class LeaveAccrualPolicy
    {
        public LeaveAccrualPolicy()
        {
        }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public decimal Amount { get; set; }
        public LeaveAccrualFrequencyOptions Frequency { get; set; }
        public LeaveAccrualDayOptions Day { get; set; }
        public LeaveAccrualMonthOptions Month { get; set; }
        public LeaveAccrualDayOfWeekOptions DayOfWeek { get; set; }
        /// <summary>
        /// Nullable, unlike the enum options, so an absent sequence is null rather than a default
        /// enum value.
        /// </summary>
        public int? FortnightlySequence { get; set; }

        public bool ShouldProrate { get; set; }
        public DateTime ProrateStartDate { get; set; }

        /// <summary>
        /// Nullable, so it is null when no custom day is given.
        /// </summary>
        public int? CustomDay { get; set; }
    }

    public class LeaveAccrualLine
    {
        public DateTime AccrualDate { get; set; }
        public decimal NumberOfDays { get; set; }
        public LeaveAccrualLine()
        {
        }
    }

    public class LeaveLine
    {
        public long Id { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Both day counts are nullable, so a line can hold neither, one or both of them.
        /// </summary>
        public decimal? BusinessDays { get; set; }
        public decimal? RequestedDays { get; set; }
        public LeaveLine()
        {
        }
    }

    public class Holiday
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// A whole number of days, unlike the decimal counts on the leave and accrual lines.
        /// </summary>
        public int TotalDays { get; set; }
        public Holiday()
        {
        }
    }

    public class CarryoverLine
    {
        public DateTime CarryoverDate { get; set; }
        public decimal NumberOfDays { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Ties the carryover to a staff leave policy by id only; there is no navigation property.
        /// </summary>
        public long StaffLeavePolicyId { get; set; }
        public CarryoverLine()
        {
        }
    }
}
