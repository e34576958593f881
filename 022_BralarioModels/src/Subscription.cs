using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one subscription row.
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
        [NotMapped]
        public int ActiveGracePeriodDaysRemaining { get; set; }
        public virtual BillingCurrency BillingCurrency { get; set; }
        [NotMapped]
        public bool Expired { get; set; }
        [NotMapped]
        public bool ExpiredExcludingGracePeriod { get; set; }
        [NotMapped]
        public DateTime ExpiryIncludingGracePeriod { get; set; }
        [NotMapped]
        public bool InGracePeriod { get; set; }
        [NotMapped]
        public bool IsTrial { get; set; }
        public virtual ICollection<Organisation> Organisations { get; set; }
        [NotMapped]
        public long OriginalProductTypeId { get; set; }
        [NotMapped]
        public string Product { get; set; }
        [NotMapped]
        public bool Reactivated { get; set; }
        [NotMapped]
        public long StorageSpaceBytes { get; set; }
        [NotMapped]
        public long StorageSpaceGB { get; set; }
        [NotMapped]
        public decimal StorageUsedGigabytes { get; set; }
        public virtual ICollection<SubscriptionAddon> SubscriptionAddons { get; set; }
        public virtual ICollection<SubscriptionPayment> SubscriptionPayments { get; set; }
    }
}
