using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one subscription: the account that owns one or more
    /// organisations, its product and expiry, storage quota, payment details and migration state.
    /// </summary>
    public class Subscription : NoOrganisationID
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public string Name { get; set; }
        public string OwnerEmail { get; set; }
        public string ManagerEmail { get; set; }
        public long BillingCurrencyId { get; set; }
        public long ProductTypeId { get; set; }
        public DateTime LastRenewalDate { get; set; }
        public DateTime Expiry { get; set; }
        public DateTime? CreditCardExpires { get; set; }
        public bool CreditCardExpiryEmailSent { get; set; }
        public bool? TrialEmailEndingSent { get; set; }
        public string EWayGatewayId { get; set; }
        public string StripeGatewayId { get; set; }
        public bool SaveForFuturePayment { get; set; }
        public long PaymentRetry { get; set; }
        public string LastPaymentError { get; set; }
        public long? PriceLineId { get; set; }
        public long LegacyId { get; set; }
        public bool IsMigrated { get; set; }
        public bool IsMigrating { get; set; }
        public string MigrationStatus { get; set; }
        public bool CanMigrate { get; set; }
        public bool RequestMigrate { get; set; }
        public string MigrationError { get; set; }
        public long MigratingOrganisationId { get; set; }
        public DateTime? MigrationFromDate { get; set; }
        public bool IsActive { get; set; }
        public long StorageUsedBytes { get; set; }
        public DateTime LastStorageCalculation { get; set; }
        public long Staff { get; set; }
        public long StorageSpace { get; set; }
        public long PurchasedStorageGB { get; set; }
        public long FreeStorageGB { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public DateTime TrialToActiveDate { get; set; }
        public DateTime? PlannedTrialExpiry { get; set; }
        public bool StorageSpaceLimitEmailSent { get; set; }
        [MaxLength(100)]
        public string ChartmogulCustomerUuid { get; set; }
        public decimal CreditRemaining { get; set; }
        public bool OwnerRequiresTAndCAcceptance { get; set; }
        public DateTime? LastPaymentErrorDate { get; set; }
        public DateTime? StartMigrationDateTime { get; set; }
        public DateTime? EndMigrationDateTime { get; set; }
        public long MigrationComputeDurationMS { get; set; }
        public int MigrationStartedCount { get; set; }
        public virtual BillingCurrency BillingCurrency { get; set; }
        public virtual ICollection<Organisation> Organisations { get; set; }
        public virtual ICollection<SubscriptionAddon> SubscriptionAddons { get; set; }
        public virtual ICollection<SubscriptionPayment> SubscriptionPayments { get; set; }

        /// <summary>
        /// The product before the latest change of plan, kept while the change is processed.
        /// </summary>
        [NotMapped]
        public long OriginalProductTypeId { get; set; }

        /// <summary>
        /// Set when a lapsed subscription is paid for again.
        /// </summary>
        [NotMapped]
        public bool Reactivated { get; set; }

        [NotMapped]
        public bool IsTrial
        {
            get { return WellKnownData.IsTrial(ProductTypeId); }
        }

        /// <summary>
        /// The name of the product, from its product type.
        /// </summary>
        [NotMapped]
        public string Product
        {
            get
            {
                switch (ProductTypeId)
                {
                    case WellKnownConstants.ProductType.BASIC: return "Basic";
                    case WellKnownConstants.ProductType.STANDARD: return "Standard";
                    case WellKnownConstants.ProductType.Professional: return "Professional";
                    case WellKnownConstants.ProductType.TRIAL: return "Trial";
                    case WellKnownConstants.ProductType.Solo: return "Solo";
                    case WellKnownConstants.ProductType.Contractor: return "Contractor";
                    case WellKnownConstants.ProductType.Confirmed: return "Confirmed";
                    case WellKnownConstants.ProductType.FlatPrice: return "Flat Price";
                    case WellKnownConstants.ProductType.ProfessionalFlatPrice: return "Professional Flat Price";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Paying subscriptions (products 300, 400 and 500) that pay by a saved card keep working for the
        /// configured grace period after they expire, while the renewal payment is retried.
        /// </summary>
        [NotMapped]
        public DateTime ExpiryIncludingGracePeriod
        {
            get
            {
                var hasGracePeriod = (ProductTypeId == 300 || ProductTypeId == 400 || ProductTypeId == 500)
                    && !string.IsNullOrEmpty(StripeGatewayId) && SaveForFuturePayment;
                return hasGracePeriod ? Expiry.AddDays(WellKnownConfig.GetGracePeriodDays) : Expiry;
            }
        }

        [NotMapped]
        public bool Expired
        {
            get { return ExpiryIncludingGracePeriod < DateTime.UtcNow; }
        }

        [NotMapped]
        public bool ExpiredExcludingGracePeriod
        {
            get { return Expiry < DateTime.UtcNow; }
        }

        [NotMapped]
        public bool InGracePeriod
        {
            get { return ExpiredExcludingGracePeriod && !Expired; }
        }

        /// <summary>
        /// The subscription's standing in lower case, as the master database's contact statuses
        /// and the customer-messaging company record name it: "inactive", "expired", "grace
        /// period", "trial" or "active".
        /// </summary>
        [NotMapped]
        public string CompanyStatus
        {
            get
            {
                if (!IsActive) return "inactive";
                if (Expired) return "expired";
                if (InGracePeriod) return "grace period";
                return IsTrial ? "trial" : "active";
            }
        }

        /// <summary>
        /// Whole days of grace left: the grace period less the whole days since expiry; 0 outside
        /// the grace period.
        /// </summary>
        [NotMapped]
        public int ActiveGracePeriodDaysRemaining
        {
            get { return InGracePeriod ? WellKnownConfig.GetGracePeriodDays - (DateTime.UtcNow - Expiry).Days : 0; }
        }

        /// <summary>
        /// Storage the subscription may use: the gigabytes bought and given free.
        /// </summary>
        [NotMapped]
        public long StorageSpaceGB
        {
            get { return PurchasedStorageGB + FreeStorageGB; }
        }

        [NotMapped]
        public long StorageSpaceBytes
        {
            get { return StorageSpaceGB * 1024L * 1024L * 1024L; }
        }

        [NotMapped]
        public decimal StorageUsedGigabytes
        {
            get { return Math.Round(StorageUsedBytes / (1024m * 1024m * 1024m), 2); }
        }
    }
}
