/*
 * Holds an organisation's total WIP value for one date and status id; OrganisationId overrides the
 * base class member.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class AgedWipSummary : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }
        public override long OrganisationId { get; set; }

        public DateTime Date {get; set;}
        public long StatusId { get; set; }
        public decimal WipValueTotal { get; set; }
    }
}
