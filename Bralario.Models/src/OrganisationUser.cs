using System;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.Models.Common;

namespace Bralario.Models
{
    /// <summary>
    /// One user's membership of one organisation, read in a single query from the subscription,
    /// organisation, contact and security level rows. Id is the organisation id; ContactId is the
    /// user's staff contact in it.
    /// </summary>
    public class OrganisationUser : BaseOrganisationUser
    {
        public long SubscriptionId { get; set; }
        public string SubscriptionName { get; set; }
        public long ProductTypeId { get; set; }
        public string OwnerEmail { get; set; }
        public bool OwnerRequiresTAndCAcceptance { get; set; }
        public bool SaveForFuturePayment { get; set; }

        /// <summary>
        /// Legacy account id and migration state of the subscription.
        /// </summary>
        public long LegacyId { get; set; }
        public bool IsMigrating { get; set; }
        public bool IsMigrated { get; set; }

        public string OrganisationName { get; set; }
        public string OrganisationEmail { get; set; }
        public string Slug { get; set; }
        public string Industry { get; set; }
        public string CultureId { get; set; }
        public string LanguageId { get; set; }
        public string Website { get; set; }
        public bool HasLogo { get; set; }
        public string Logo { get; set; }
        public string Country { get; set; }
        public AddressDTO Address { get; set; }
        public Phones Phones { get; set; }

        /// <summary>
        /// Expiry includes the payment grace period that paying subscriptions get;
        /// ExpiryExcludingGracePeriod is the subscription's own expiry.
        /// </summary>
        public DateTime Expiry { get; set; }
        public DateTime ExpiryExcludingGracePeriod { get; set; }
        public string GracePeriodExpiryMessage { get; set; }

        public long ContactId { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string CurrentUserTimeZoneId { get; set; }
        public long BaseAccessLevel { get; set; }
        public string AccessLevel { get; set; }
        public bool IsOwner { get; set; }
        public bool HasDirectReports { get; set; }
        public bool IsReportToOthers { get; set; }
        public WellKnownConstants.AllowedSecurity allowedSecurityOptions { get; set; }

        /// <summary>
        /// Storage quota of the subscription: bytes used, and gigabytes bought and given free.
        /// </summary>
        public long StorageUsedBytes { get; set; }
        public long PurchasedStorageGB { get; set; }
        public long FreeStorageGB { get; set; }

        /// <summary>
        /// True once the expiry, grace period included, has passed.
        /// </summary>
        public bool Expired
        {
            get { return Expiry < DateTime.UtcNow; }
        }

        /// <summary>
        /// True between the subscription's own expiry and the end of its grace period.
        /// </summary>
        public bool InGracePeriod
        {
            get { return ExpiryExcludingGracePeriod < DateTime.UtcNow && !Expired; }
        }
    }
}
