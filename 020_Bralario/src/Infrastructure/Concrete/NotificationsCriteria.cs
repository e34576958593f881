using System;
using Bralario.Models;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Paging plus the filters for reading notifications after a given id or timestamp.
    /// </summary>
    public class NotificationsCriteria : PagingCriteria
    {
        public WellKnownConstants.NotificationFilters State { get; set; }

        public long? GreaterThanNotificationId { get; set; }
        public DateTime? GreaterThanTimestamp { get; set; }
        public long OrganisationId { get; set; }
        public string UserName { get; set; }


        public NotificationsCriteria() { }
    }
}
