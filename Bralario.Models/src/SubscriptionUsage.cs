/*
 * Gathers storage and staff usage figures and the addons of a product; the used, available,
 * percent and left values are set by callers, not derived here.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
    public class SubscriptionUsage
    {
        public string Product { get; set; }

        public decimal StorageInGigabytes { get; set; }
        public decimal UsedStorageInGigabytes { get; set; }
        public decimal AvailableStorageInGigabytes { get; set; }
        public decimal UsedStoragePercent { get; set; }

        public long Staff { get; set; }
        public long UsedStaff { get; set; }
        public decimal UsedStaffPercent { get; set; }
        public long UsersLeft { get; set; }

        /// <summary>
        /// Not initialised, so it stays null until assigned.
        /// </summary>
        public ICollection<SubscriptionAddon> Addons { get; set; }
    }
}
