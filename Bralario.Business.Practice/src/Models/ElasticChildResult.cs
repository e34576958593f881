/*
 * Carries new start and end dates for an elastic child, with flags marking partial or invalid
 * dates.
 */
using System;

namespace Bralario.Business.Practice.Models
{
    public class ElasticChildResult
    {
        public ElasticChildResult()
        {
            InvalidDates = false;
        }

        public DateTime NewStartDate { get; set; }

        public DateTime NewEndDate { get; set; }

        public bool PartialDates { get; set; }

        public bool InvalidDates { get; set; }
    }
}
