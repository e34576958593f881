using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one rate group row.
    /// </summary>
    public class RateGroup : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public int AdjustmentMethod { get; set; }
        public string Description { get; set; }
        public decimal InitalPercent { get; set; }
        public bool IsActive { get; set; }
    }
}
