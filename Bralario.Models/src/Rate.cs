using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;
using System.Linq;

namespace Bralario.Models
{
    /// <summary>
    /// A rate (staff time, expense, supplier, lump sum …, by TypeId) with its variations over time
    /// and for contacts, projects, stages and rate groups.
    /// </summary>
    public class Rate : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long TypeId { get; set; }
        public string Name { get; set; }
        public long Sort { get; set; }
        public long ColorAslong { get; set; }
        public bool IsActive { get; set; }
        public bool IsSyncToConnect { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// Rates of the mark-up types (cash expense 6, supplier 20, subcontractor 30) charge the
        /// entered cost plus a percentage.
        /// </summary>
        [NotMapped]
        public bool IsMarkup
        {
            get { return TypeId == 6 || TypeId == 20 || TypeId == 30; }
        }
        [NotMapped]
        public string RateTypeUnitDisplay { get; set; }
        /// <summary>
        /// The value of the rate's standard variation today (0 when none is loaded).
        /// </summary>
        [NotMapped]
        public decimal RateValue
        {
            get { return Variations == null ? 0m : Variations.Where(v => v.IsStandard && !v.IsDeleted && v.Start <= DateTime.Today.DateToInt() && v.End >= DateTime.Today.DateToInt()).Select(v => v.Value).FirstOrDefault(); }
        }
        public virtual ICollection<StaffRate> StaffRates { get; set; }
        [NotMapped]
        public string Tags { get; set; }
        public virtual List<RateVariation> Variations { get; set; }
    }
}
