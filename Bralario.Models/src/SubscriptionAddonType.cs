using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// A kind of add-on that can be bought with a subscription.
    /// </summary>
    public class SubscriptionAddonType : NoOrganisationID
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        [MaxLength(100)]
        public string Name { get; set; }
        public virtual ICollection<SubscriptionAddon> SubscriptionAddons { get; set; }
    }
}
