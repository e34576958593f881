/*
 * Records one purchase event for a subscription: product, price line, staff count, storage,
 * status, billing currency and an optional payment link. Required, Range and Display attributes
 * drive validation and take their labels from Strings. The NotMapped fields carry display text
 * that is never stored.
 */
using Bralario.L10n;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class PurchaseHistory : TBDAddOrganisationID
    {
        public long SubscriptionId { get; set; }
        public virtual Subscription Subscription { get; set; }
        public long Id { get; set; }

        /// <summary>
        /// The payment id is nullable, so a history row can exist with no payment attached.
        /// </summary>
        public long? SubscriptionPaymentId { get; set; }
        public virtual SubscriptionPayment SubscriptionPayment { get; set; }

        public int SubscriptionStatusId { get; set; }
        [MaxLength(50)]
        public string SubscriptionStatus { get; set; }

        [MaxLength(50)]
        public string UserName { get; set; }

        public DateTime? ChartMogulProcessedDateTime { get; set; }

        [Required]
        [Display(Name = "EffectiveDate", ResourceType = typeof(Strings))]
        public DateTime EffectiveDate { get; set; }

        [NotMapped]
        public string EffectiveDateString { get; set; }

        [Display(Name = "Product", ResourceType = typeof(Strings))]
        public long ProductId { get; set; }

        [NotMapped]
        public string ProductName { get; set; }

        /// <summary>
        /// Range allows zero up to long's maximum, so negative staff counts fail validation.
        /// </summary>
        [Range(0, Int64.MaxValue)]
        [Required]
        [Display(Name = "Staff", ResourceType = typeof(Strings))]
        public long Staff { get; set; }

        /// <summary>
        /// StorageSpace is marked obsolete and plays no part in StorageSpaceGB. That total adds
        /// only purchased and free storage, so 50 purchased plus 10 free gives 60.
        /// </summary>
        [Range(0, Int64.MaxValue)]
        [Display(Name = "TotalSpaceGb", ResourceType = typeof(Strings))]
        [Obsolete]
        public long StorageSpace { get; set; }
        public long PurchasedStorageGB { get; set; }
        public long FreeStorageGB { get; set; }
        public long StorageSpaceGB { get { return PurchasedStorageGB + FreeStorageGB; } }

        [Display(Name = "Active", ResourceType = typeof(Strings))]
        public bool IsActive { get; set; }

        public long BillingCurrencyId { get; set; }


        public long PriceLineId { get; set; }

        public DateTime CreatedDate { get; set; }
        public long? AddonTypeId { get; set; }
    }
}
