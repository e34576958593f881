/*
 * An organisation's resourcing cost settings stored as a database entity: staff count, chargeable
 * hours, rate, monthly total and actual and standard costs, with per-day and utilisation variants,
 * bounded by the integer Start and End values.
 */
namespace Bralario.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class ResourcingConfiguration : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Id is generated by the database on insert, so new instances should leave it unset.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        public override long OrganisationId { get; set; }

        public long PrimaryRateId { get; set; }

        public int StaffCount { get; set; }
        public decimal TotalChargableHours { get; set; }
        public decimal AverageHours { get; set; }
        public decimal RateValue { get; set; }
        public decimal TotalPerMonth { get; set; }

        public int Start { get; set; }

        public int End { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        public decimal ActualCosts { get; set; }

        public decimal StandardCosts { get; set; }

        /// <summary>
        /// NotMapped makes IsCurrent a computed property with no column; it is true only when End
        /// equals the exact value compared here, so currency is decided by that value alone and not
        /// by any comparison with today's date.
        /// </summary>
        [NotMapped]
        public bool IsCurrent => End == 99999999;
        public decimal AverageHoursPerDay { get; set; }
        public decimal TotalChargePerDay { get; set; }
        public decimal ActualCostPerDay { get; set; }
        public decimal StandardCostPerDay { get; set; }

        public decimal ActualCostWithUtilisation { get; set; }

        public decimal StandardCostWithUtilisationPerDay { get; set; }
    }
}
