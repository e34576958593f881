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
        public long ContactId { get; set; }
        public decimal Cost { get; set; }
        public long CostCenterId { get; set; }
        public long DisciplineId { get; set; }
        public string DisplayValue { get; set; }
        public int End { get; set; }
        public bool IsActive { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsStandard { get; set; }
        public decimal Markup { get; set; }
        public virtual Organisation Organisation { get; set; }
        public decimal OverheadCost { get; set; }
        public long ProjectId { get; set; }
        public virtual Rate Rate { get; set; }
        public long RateGroupId { get; set; }
        public long RateId { get; set; }
        public long StaffId { get; set; }
        public long StageId { get; set; }
        public int Start { get; set; }
        public decimal Tax { get; set; }
        public decimal Value { get; set; }
        public decimal ValueIncTax { get; set; }
    }
}
