using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    /// <summary>
    /// A contact's working hours per weekday for one date range. Start and End are yyyymmdd
    /// integers.
    /// </summary>
    public class ContactCalendar : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// The composite index orders organisation, contact, then Id for per-contact lookups.
        /// </summary>
        [Index("IX_ContactCalendar_1", Order = 3)]
        [Key]
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// Organisation id
        /// </summary>
        [Index("IX_ContactCalendar_1", Order = 1)]
        public override long OrganisationId { get; set; }

        /// <summary>
        /// id of related Contact
        /// </summary>
        [Index("IX_ContactCalendar_1", Order = 2)]
        public long ContactId { get; set; }
        public virtual Contact Contact { get; set; }   // related Contact

        /// <summary>
        /// start date in ordinal date format (yyyymmdd)
        /// </summary>
        public int Start { get; set; }

        /// <summary>
        /// end date in ordinal date format (yyyymmdd)
        /// </summary>
        public int End { get; set; }

        public decimal Monday { get; set; }

        public decimal Tuesday { get; set; }

        public decimal Wednesday { get; set; }

        public decimal Thursday { get; set; }

        public decimal Friday { get; set; }

        public decimal Saturday { get; set; }

        public decimal Sunday { get; set; }

        /// <summary>
        /// true if this calendar is the contact's current working week (it has started and the end date is 99999999 or today is not after the end)
        /// </summary>
        [NotMapped]
        public bool IsCurrent
        {
            get
            {
                // An End of 99999999 marks an open-ended calendar. The second clause alone would
                // also need End to convert to a date.
                return (this.End == 99999999 && this.Start.IntToDate().Date <= DateTime.Today.Date)
                    || (this.Start.IntToDate().Date <= DateTime.Today.Date && DateTime.Today.Date <= this.End.IntToDate());
            }
        }

        /// <summary>
        /// return the total number of hours worked in a week
        /// </summary>
        [NotMapped]
        public decimal HoursPerWeek {
            get
            {
                // Sums all seven days, so weekend hours count toward the weekly total that
                // HoursPerDay divides by five.
                return (this.Monday + this.Tuesday + this.Wednesday + this.Thursday
                    + this.Friday + this.Saturday + this.Sunday);
            }
        }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
