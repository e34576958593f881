/*
 * Entity for one staff member's week of time and expenses, with approval fields, per-day hours and
 * expenses, stored totals and audit fields, plus a criteria class for querying weeks. Total
 * expenses, total hours and utilisation are worked out in unmapped properties from the stored unit
 * and expense sums, not from the per-day fields. GetDataHashForConflictCheck reduces those same
 * sums to one number, so two copies of a week can be compared cheaply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    [Table("TimesheetWeekly")]
    public class TimesheetWeekly : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }

        public long StaffId { get; set; }
        public virtual Contact Staff { get; set; }

        public DateTime WeekStart { get; set; }
        public DateTime WeekEnd { get; set; }

        public long? ApprovedById { get; set; }
        public virtual Contact ApprovedBy { get; set; }

        public bool? IsReadOnly { get; set; }
        public DateTime? ApprovedDate { get; set; }
        public long ApprovalStatusId { get; set; }

        public bool IsApproved { get; set; }
        public bool IsComplete { get; set; }

        public decimal MondayHours { get; set; }
        public decimal TuesdayHours { get; set; }
        public decimal WednesdayHours { get; set; }
        public decimal ThursdayHours { get; set; }
        public decimal FridayHours { get; set; }
        public decimal SaturdayHours { get; set; }
        public decimal SundayHours { get; set; }

        public decimal MondayExpenses { get; set; }
        public decimal TuesdayExpenses { get; set; }
        public decimal WednesdayExpenses { get; set; }
        public decimal ThursdayExpenses { get; set; }
        public decimal FridayExpenses { get; set; }
        public decimal SaturdayExpenses { get; set; }
        public decimal SundayExpenses { get; set; }
        public decimal TotalCashExpenses { get; set; }
        public decimal TotalTravelExpenses { get; set; }

        [NotMapped]
        public decimal TotalExpenses { get { return TotalCashExpenses + TotalTravelExpenses; } }

        public decimal UtilisedUnits { get; set; }
        public decimal NonUtilisedUnits { get; set; }

        [NotMapped]
        public decimal TotalHours { get { return UtilisedUnits + NonUtilisedUnits; } }
        /// <summary>
        /// Gives the utilised share as a percentage, rounded to two decimals with Math.Round's
        /// default banker's rounding. For example, 30 utilised and 10 non-utilised gives 30/40*100
        /// = 75.00, and 1 and 2 gives 33.33. A total of zero or less returns 0, so the division
        /// never runs with a zero divisor.
        /// </summary>
        [NotMapped]
        public decimal UtilisationPercentage { get { var totalHours = UtilisedUnits + NonUtilisedUnits; return totalHours > (decimal)0 ? Math.Round((UtilisedUnits / (UtilisedUnits + NonUtilisedUnits)) * 100, 2) : 0; } }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

	    /// <summary>
	    /// Combines the hash codes of TotalHours and both expense totals with XOR, then widens the
	    /// int result to long. Only these three sums feed it, so a change to per-day hours or
	    /// expenses that leaves the sums the same gives the same value.
	    /// </summary>
	    public long GetDataHashForConflictCheck()
	    {
            return TotalHours.GetHashCode() ^ TotalCashExpenses.GetHashCode() ^ TotalTravelExpenses.GetHashCode();
        }
    }

    public class TimesheetWeeklyCriteria
    {
        /// <summary>
        /// Starts StaffIds empty, so filters can append ids without a null check.
        /// </summary>
        public TimesheetWeeklyCriteria()
        {
            StaffIds = new List<long>();
        }
        public long OrganisationId { get; set; }
        public long StaffId { get; set; }
        public long ApprovedById { get; set; }
        public IList<long> StaffIds { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public bool IsComplete { get; set; }
        public bool ShowMissingOnly { get; set; }
    }
}
