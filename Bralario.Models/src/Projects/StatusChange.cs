/*
 * Criteria for listing status changes, filtered by project, stage and organisation within a date
 * range.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using System;

namespace Bralario.Models.Projects
{
    public class StatusChangeCriteria : FilterCriteria
    {
        public StatusChangeCriteria()
        {
            // Defaults to everything from DateTime.MinValue up to local time at construction, so
            // an object built earlier keeps that earlier end.
            this.DateRange = new DateRange
            {
                From = System.DateTime.MinValue,
                To = System.DateTime.Now
            };
        }

        public long ProjectId { get; set; }
        public long StageId { get; set; }
        public long OrganisationId { get; set; }
        public DateRange DateRange { get; set; }
    }

    public class DateRange
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
    }
}
