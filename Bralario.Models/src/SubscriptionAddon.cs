/*
 * Links a subscription to one add-on type as a database entity keyed by a generated Id. It derives
 * from NoOrganisationID and has no organisation or audit fields. Both ends are reached through
 * virtual navigation properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// An add-on bought with a subscription (one of the SubscriptionAddonTypes).
    /// </summary>
    public class SubscriptionAddon : NoOrganisationID
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public long SubscriptionId { get; set; }
        public long SubscriptionAddonTypeId { get; set; }
        public virtual Subscription Subscription { get; set; }
        public virtual SubscriptionAddonType SubscriptionAddonType { get; set; }
    }
}
