using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A staff member's pay from an effective date: cost per hour, overhead rate, actual cost,
    /// target profit and charge, with its history.
    /// </summary>
    public class Remuneration : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long StaffId { get; set; }
        public long RelationId { get; set; }
        public long RemunerationTypeId { get; set; }
        public DateTime EffectiveDate { get; set; }
        public double CostPerHour { get; set; }
        public double OverheadRate { get; set; }
        public double ActualCost { get; set; }
        public double TargetProfit { get; set; }
        public double Charge { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public virtual ICollection<RemunerationHistory> RemunerationHistory { get; set; }
    }
}
