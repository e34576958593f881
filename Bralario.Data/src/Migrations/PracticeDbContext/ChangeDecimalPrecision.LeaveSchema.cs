/*
 * Brings a set of day, hour, balance and amount columns in the Leave schema to decimal(18,4)
 * through Entity Framework 6 code-first migrations. Up issues one AlterColumn per column, each
 * with the same non-nullable definition, and EF runs these operations in the order listed when the
 * migration is applied. The other half of this partial class supplies the migration's Id and reads
 * its Target model from the class's embedded resources. EF uses these to place this migration
 * among the others and to compare its model with the current one.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ChangeDecimalPrecision : DbMigration
    {
        /// <summary>
        /// Precision 18 with scale 4 allows 14 digits before the decimal point and 4 after. So
        /// 12345678901234.5678 is the widest value that fits, and half a day is held as 0.5000. The
        /// nullable: false argument makes every altered column NOT NULL.
        /// </summary>
        public override void Up()
        {
            // The total and the accepted total take the same definition, so a value copied from
            // one to the other keeps all four decimal places.
            AlterColumn("Leave.SickLeave", "CurrentTotal", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.SickLeave", "CurrentTotalAccepted", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.SickLeaveAdvances", "CurrentTotal", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.SickLeaveAdvances", "CurrentTotalAccepted", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // The advance day count also takes scale 4, matching the two totals on this table.
            AlterColumn("Leave.SickLeaveAdvances", "NumberOfDays", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.AnnualLeave", "CurrentTotal", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.AnnualLeave", "CurrentTotalAccepted", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.AnnualLeave", "LeaveToTransfer", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.AnnualLeave", "TransferToLastMonth", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // LeaveBalance has the most columns altered here. Its brought-forward, earned, taken,
            // adjusted and current figures, and their accepted variants, all share one definition,
            // so a difference such as Earned minus Taken keeps four places: 10.2500 - 3.1250 =
            // 7.1250.
            AlterColumn("Leave.LeaveBalance", "BalanceBroughtForward", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveBalance", "TransferOutTotal", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveBalance", "TransferIntoTotal", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveBalance", "Earned", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveBalance", "Taken", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveBalance", "Adjustments", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveBalance", "OpenBalance", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveBalance", "CurrentBalance", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveBalance", "AcceptedLeaveBalance", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveBalance", "AcceptedLeaveEarned", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveBalance", "AcceptedLeaveTaken", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveBalance", "AcceptedLeaveAdjustments", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveBalance", "OpenLeaveBalance", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveBalance", "AcceptedOpenLeaveBalance", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // Amount columns take the same scale as the day counts, so an amount with more than
            // four decimal places cannot be held exactly.
            AlterColumn("Leave.LeaveBalance", "HourlyPenaltyAmount", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveBalance", "UnpaidLeaveAmountIncurred", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveBalanceForAdjustment", "TotalDays", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // Every LeaveDayTypes column altered here, limits, carry-over figures and penalty
            // amounts alike, gets the same definition as the balance columns.
            AlterColumn("Leave.LeaveDayTypes", "IncurExtraPenalty", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveDayTypes", "HeadSupervisorApprovalDays", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveDayTypes", "PerAnnumMaximum", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveDayTypes", "EncashmentOfLeaveMaximum", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveDayTypes", "AccommodatedFromPrevYear", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveDayTypes", "AccommodatedForNextYear", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveDayTypes", "HourlyPenaltyAmount", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveDayTypes", "DailyPenaltyAmount", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveDayTypes", "WeeklyPenaltyAmount", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveDayTypes", "UnpaidLeaveAmountIncurred", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // Hour counts use scale 4 as well, so 7.5 hours is held as 7.5000, while a third of an
            // hour can only be held as 0.3333.
            AlterColumn("Leave.LeaveRequestHours", "NumberOfHours", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveRequestHours", "NumberOfInformationalHours", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // Several LeaveRequests columns share names with columns on LeaveBalance and
            // LeaveDayTypes, such as AcceptedLeaveBalance and the three penalty amounts. They take
            // the same definition, so values carried between these tables keep the same scale.
            AlterColumn("Leave.LeaveRequests", "LeaveBalance", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveRequests", "AcceptedLeaveBalance", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveRequests", "RequestedLeaveDays", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveRequests", "AcceptedLeaveDays", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveRequests", "CalculatedTotalHours", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveRequests", "AcceptedTotalHours", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveRequests", "RequestedUnpaidLeaveDays", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveRequests", "HourlyPenaltyAmount", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveRequests", "DailyPenaltyAmount", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveRequests", "WeeklyPenaltyAmount", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveRequests", "UncertifiedHours", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.LeaveRequests", "UnpaidLeaveAmountIncurred", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // This column takes the same four decimal places. A supporting-document day count
            // of 1.125 is stored here as 1.1250, so it can match RequestedLeaveDays
            // or AcceptedLeaveDays exactly.
            AlterColumn("Leave.LeaveRequestSupportingDocuments", "NumberOfDays", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // UnauthorisedAbsence is the last table altered. Its total pair gets the same
            // definition as the SickLeave and AnnualLeave pairs.
            AlterColumn("Leave.UnauthorisedAbsence", "CurrentTotal", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("Leave.UnauthorisedAbsence", "CurrentTotalAccepted", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        /// <summary>
        /// No operations are issued here, so migrating below this point leaves every column above
        /// at decimal(18,4).
        /// </summary>
        public override void Down()
        {
        }
    }
}
