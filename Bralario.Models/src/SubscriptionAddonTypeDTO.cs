/*
 * Carries the descriptive and billing settings of one addon type as plain values; the two nullable
 * members may be unset, and nothing here links the type to other entities.
 */
using System;

namespace Bralario.Models
{
    public class SubscriptionAddonTypeDTO
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool IsInvoiced { get; set; }
        public DateTime? GraceExpiryDate { get; set; }
        public int? BillingModelId { get; set; }
        public string XeroAddonAccount { get; set; }
        public bool IsInvitationOnly { get; set; }
        public bool IsDeprecated { get; set; }
    }
}
