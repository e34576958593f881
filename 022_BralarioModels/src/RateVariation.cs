using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one rate variation row.
    /// </summary>
    public class RateVariation : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long RateId { get; set; }
        public decimal Value { get; set; }
        public decimal Markup { get; set; }
        public decimal Cost { get; set; }
        public decimal OverheadCost { get; set; }
        public int Start { get; set; }
        public int End { get; set; }
        public long ContactId { get; set; }
        public long CostCenterId { get; set; }
        public long DisciplineId { get; set; }
        public long RateGroupId { get; set; }
        public long StageId { get; set; }
        public long ProjectId { get; set; }
        public long StaffId { get; set; }
        public bool IsDeleted { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public bool IsActive { get; set; }
        [NotMapped]
        public string DisplayValue { get; set; }
        [NotMapped]
        public bool IsStandard { get; set; }
        public virtual Organisation Organisation { get; set; }
        public virtual Rate Rate { get; set; }
        [NotMapped]
        public decimal Tax { get; set; }
        [NotMapped]
        public decimal ValueIncTax { get; set; }
    }
}
