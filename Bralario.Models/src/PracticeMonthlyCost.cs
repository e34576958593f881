/*
 * Holds one decimal cost for an organisation for a Year and Month pair, with audit stamps. Month
 * has no range check here, so any long is accepted.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class PracticeMonthlyCost: BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }
        public override long OrganisationId { get; set; }

        public long Year { get; set; }
        public long Month { get; set; }
        public decimal Cost { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
