/*
 * Filter criteria for public holiday calendars, adding a name and optional created and updated
 * dates.
 */
using Bralario.Infrastructure.Concrete;
using System;

namespace Bralario.Models
{
    public class PublicHolidayCalendarCriteria : FilterCriteria
    {
        public PublicHolidayCalendarCriteria()
        {

        }

        public string Name { get; set; }       
        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
}
