/*
 * Holds one record linking a staff contact to a subscription addon, with audit stamps and
 * navigation properties to both the contact and the addon.
 */
using System;

namespace Bralario.Models
{
    public class SubscriptionAddonLicenses : NoOrganisationID
    {
        public long Id { get; set; }
        public long SubscriptionAddonId { get; set; }
        public long StaffId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// Nullable, so a licence row can be active, inactive or left unset.
        /// </summary>
        public bool? IsActive { get; set; }

        public virtual Contact Staff { get; set; }
        public virtual SubscriptionAddon SubscriptionAddon { get; set; }
    }
}
