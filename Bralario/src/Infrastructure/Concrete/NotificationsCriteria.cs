/*
 * Holds the options for reading notifications, with paging inherited from PagingCriteria, so a new
 * instance starts at page 1 with 10 items per page.
 */
using System;
using Bralario.Models;

namespace Bralario.Infrastructure.Concrete
{
    public class NotificationsCriteria : PagingCriteria
    {
        public WellKnownConstants.NotificationFilters State { get; set; }

        public long? GreaterThanNotificationId { get; set; }
        public DateTime? GreaterThanTimestamp { get; set; }
        public long OrganisationId { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// When set, only notifications of these families are read.
        /// </summary>
        public System.Collections.Generic.List<string> NotificationFamilies { get; set; }


        /// <summary>
        /// Sets nothing, so the nullable bounds and NotificationFamilies stay null.
        /// </summary>
        public NotificationsCriteria() { }
    }
}
