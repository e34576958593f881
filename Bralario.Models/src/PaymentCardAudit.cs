/*
 * Records one snapshot of a subscription's payment card: customer reference, last four digits and
 * optional expiry, with creator and creation time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class PaymentCardAudit : NoOrganisationID
    {
        public long Id { get; set; }
        public long SubscriptionId { get; set; }
        public virtual Subscription Subscription { get; set; }
        public string CustomerId { get; set; }
        public string CardLastFourDigits { get; set; }
        /// <summary>
        /// Expiry is nullable, so a row can be stored without a known card expiry.
        /// </summary>
        public DateTime? CreditCardExpires { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
