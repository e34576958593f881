/*
 * Stores one coupon applied to a subscription, with a start and optional end date, an active flag,
 * free-form extra details and audit stamps.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class SubscriptionCoupon : NoOrganisationID
    {
        public long Id { get; set; }
        public long SubscriptionId { get; set; }
        public int Type { get; set; }

        public DateTime StartDate { get; set; }
        /// <summary>
        /// May be null, so any date-range check must cope with a coupon that has no end.
        /// </summary>
        public DateTime? EndDate { get; set; }

        public bool IsActive { get; set; }
        public string ExtraDetails { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        public virtual Subscription Subscription { get; set; }
    }
}
