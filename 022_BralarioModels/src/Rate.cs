using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one rate row.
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
        [NotMapped]
        public bool IsMarkup { get; set; }
        [NotMapped]
        public string RateTypeUnitDisplay { get; set; }
        [NotMapped]
        public decimal RateValue { get; set; }
        public virtual ICollection<StaffRate> StaffRates { get; set; }
        [NotMapped]
        public string Tags { get; set; }
        public virtual List<RateVariation> Variations { get; set; }
    }
}
