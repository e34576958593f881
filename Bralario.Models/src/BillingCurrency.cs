/*
 * Holds one billing currency's settings as an entity: locale and timezone, currency code and
 * symbol, card surcharge and tax rate, payment gateway flags, and the account codes, keys and
 * tokens used with Xero. It derives from NoOrganisationID, so it is not tied to a single
 * organisation. Subscriptions and price lines reach it through navigation collections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Bralario.Models
{
    public class BillingCurrency : NoOrganisationID
    {
        public long Id { get; set; }
        /// <summary>
        /// Each MaxLength sets the column width and the length limit that validation checks on
        /// save, so raising a limit here also changes the schema.
        /// </summary>
        [MaxLength(100)]
        public string Name { get; set; }
        [MaxLength(100)]
        public string Culture { get; set; }
        [MaxLength(100)]
        public string TimezoneId { get; set; }
        [MaxLength(20)]
        public string Currency { get; set; }
        /// <summary>
        /// Surcharge and tax rate are decimals, so arithmetic on them avoids binary floating-point
        /// rounding.
        /// </summary>
        public decimal CreditCardSurCharge { get; set; }
        public decimal TaxRatePercentage { get; set; }
        public bool SurchargeIncludesTax { get; set; }
        /// <summary>
        /// IsEWay and IsStripe are separate flags; nothing in this class requires exactly one of
        /// them to be set.
        /// </summary>
        public bool IsEWay { get; set; }
        public bool IsStripe { get; set; }

        [MaxLength(100)]
        public string StripeAccount { get; set; }
        [MaxLength(100)]
        public string StripePublishableAccount { get; set; }

        [MaxLength(20)]
        public string Symbol { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// XmlIgnore and JsonIgnore leave the subscriptions collection out of XML and JSON output,
        /// so serialising a currency does not walk every subscription that uses it.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public virtual ICollection<Subscription> Subscriptions { get; set; }

        [MaxLength(100)]
        public string XeroPrivateApplicationKey { get; set; }
        [MaxLength(100)]
        public string XeroPrivateApplicationSecret { get; set; }
        [MaxLength(100)]
        public string XeroProfessionalSalesAccount { get; set; }
        [MaxLength(100)]
        public string XeroBusinessSalesAccount { get; set; }
        [MaxLength(100)]
        public string XeroEnterpriseSalesAccount { get; set; }
        [MaxLength(100)]
        public string XeroTaxCode { get; set; }
        [MaxLength(100)]
        public string XeroTaxFreeCode { get; set; }
        [MaxLength(100)]
        public string XeroBankFeeAccount { get; set; }
        [MaxLength(100)]
        public string XeroBankFeeTaxCode { get; set; }
        [MaxLength(100)]
        public string XeroBankFeeTaxFreeCode { get; set; }
        /// <summary>
        /// The access and refresh tokens have no MaxLength, so they map to unbounded string
        /// columns.
        /// </summary>
        public string XeroAccessToken { get; set; }
        public string XeroRefreshToken { get; set; }
        [MaxLength(100)]
        public string XeroTenantId { get; set; }

        /// <summary>
        /// PriceLines is virtual, so Entity Framework can lazy-load it. Unlike Subscriptions it has
        /// no serialiser-ignore attributes, so it is included when a currency is serialised.
        /// </summary>
        public virtual ICollection<PriceLine> PriceLines { get; set; }

    }
}
