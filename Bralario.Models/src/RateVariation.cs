using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// The value, cost and mark-up of a rate from Start to End (yyyymmdd numbers), for everyone
    /// (the standard variation) or for a contact, project, stage, staff member, cost centre,
    /// discipline or rate group.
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
        /// <summary>
        /// The value as shown: the mark-up percentage for mark-up rates, else the value.
        /// </summary>
        [NotMapped]
        public string DisplayValue
        {
            get { return Rate != null && Rate.IsMarkup ? Markup.ToString("N2") + "%" : Value.ToString("N2"); }
        }
        /// <summary>
        /// The variation that applies to everyone: not limited to a contact, project, stage, staff
        /// member, cost centre, discipline or rate group.
        /// </summary>
        [NotMapped]
        public bool IsStandard
        {
            get { return ContactId == 0 && ProjectId == 0 && StageId == 0 && StaffId == 0 && CostCenterId == 0 && DisciplineId == 0 && RateGroupId == 0; }
        }
        public virtual Organisation Organisation { get; set; }
        public virtual Rate Rate { get; set; }
        [NotMapped]
        public decimal Tax { get; set; }
        [NotMapped]
        public decimal ValueIncTax { get; set; }
    }
}
