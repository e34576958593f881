/*
 * Extends the paging criteria with an announcement filter state and an optional maximum age in
 * hours.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.L10n;
using System;

namespace Bralario.Infrastructure.Concrete
{
    public class AnnouncementsCriteria : PagingCriteria
    {
        public WellKnownConstants.AnnouncementFilters State { get; set; }

        public Int32? NotOlderThanHours { get; set; }
    }
}
