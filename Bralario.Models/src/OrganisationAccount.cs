using Bralario.L10n;
using System.ComponentModel.DataAnnotations;
namespace Bralario.Models
{
    public class AccountInvoiceStatus
    {
        /// <summary>
        /// Calculation will be based on  invoice MinimumDays
        /// </summary>
        public long MinimumDays { get; set; }

        /// <summary>
        /// Calculation will be based on  invoice MaximumDays
        /// </summary>
        public long MaximumDays { get; set; }

        /// <summary>
        /// Color of the status
        /// </summary>
        public string Color { get; set; }
        /// <summary>
        /// Status of the invoice
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Status description
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Check the invoice is paid
        /// </summary>
        public bool IsPaid { get; set; }
    }


    /// <summary>
    /// Subscription account of an organisation, with billing and gateway details.
    /// </summary>
    public class OrganisationAccount
    {
        public long Id { get; set; }

        public long SubscriptionId { get; set; }

        [Required, Display(Name = "Industry")]
        public long IndustryId { get; set; }

        [Required, Display(Name = "Product")]
        public long ProductId { get; set; }

        /// <summary>
        /// Expiry is kept with a local-time copy and the zone id so both views need no conversion.
        /// </summary>
        public System.DateTime Expiry { get; set; }

        /// <summary>
        /// Gets or sets the expiry local time.
        /// </summary>
        /// <value>
        /// The expiry local time. This is the time of the
        /// organisation local time zone.
        /// </value>
        public System.DateTime ExpiryLocalTime { get; set; }

        /// <summary>
        /// Gets or sets the time zone id.
        /// </summary>
        /// <value>
        /// The time zone id.
        /// </value>
        public string TimeZoneId { get; set; }

        /// <summary>
        /// EWAYGATEWAYID
        /// </summary>
        public string EWayGatewayId { get; set; }

        public string StripeGatewayId { get; set; }

        public bool SaveForFuturePayment { get; set; }

        /// <summary>
        /// Gets or sets the adjusted price line ID. This will be used to
        /// identify an adjusted rate for the organisation and before first payment is made.
        /// </summary>
        public long? PriceLineId { get; set; }

        /// <summary>
        /// LegacyId and IsMigrated track moving the account from an older system;
        /// SubscriptionCriteria can filter on readiness for this.
        /// </summary>
        public long LegacyId { get; set; }
        public bool IsMigrated { get; set; }

        public string Slug { get; set; }
    }

    public class SubscriptionCriteria : Infrastructure.Concrete.PagingCriteria
    {
        public bool ReadyForMigration { get; set; }
        /// <summary>
        /// Null means no filter on active state.
        /// </summary>
        public bool? Active { get; set; }
        public string Search { get; set; }
    }
}
