/*
 * Aggregated view of one product in one billing currency: current staff and storage prices in that
 * currency and in AUD, their minimum and maximum, the first two staff price breaks, and the
 * underlying PriceLine variations. Callers assign all the values; the only computed members are
 * the Display getters, which put a currency code in front of an amount.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bralario.L10n;

namespace Bralario.Models
{
    public class PriceLineSummary
    {
        public PriceLineSummary()
        {
            // Starts with an empty variation list, so the list is never null unless reassigned.
            PriceLineVariations = new List<PriceLine>();
        }

        public long Id { get; set; }

        [Display(Name = "Product", ResourceType = typeof(Strings))]
        public long ProductId { get; set; }
        
        [Display(Name = "Product", ResourceType = typeof(Strings))]
        public string ProductName { get; set; }
        
        public bool IsTrial { get; set; }

        [Display(Name = "BillingCurrency", ResourceType = typeof(Strings))]
        public long BillingCurrencyId { get; set; }

        [Display(Name = "BillingCurrency", ResourceType = typeof(Strings))]
        public string BillingCurrency { get; set; }

        public string BillingCurrencyName { get; set; }
        [Display(Name = "EffectiveDate", ResourceType = typeof(Strings))]
        public DateTime EffectiveDate { get; set; }

        /// <summary>
        /// Held separately from PriceLineVariations.Count, and nothing here keeps the two equal.
        /// </summary>
        public long PriceLineCount { get; set; }

        public List<PriceLine> PriceLineVariations { get; set; }
        public bool Active { get; set; }
        
        /// <summary>
        /// Stored for callers; no member here applies it, and the InAUD values are set directly.
        /// </summary>
        public Decimal ExchangeRate { get; set; }

        #region Staff


        public decimal CurrentStaffValue { get; set; }

        public string CurrentStaffValueDisplay
        {
            // Example: BillingCurrency "NZD" and 12.50 give "NZD 12.50"; a null code leaves a
            // leading space.
            get { return string.Format("{0} {1}", BillingCurrency, CurrentStaffValue);}
        }

        public decimal CurrentStaffValueInAUD { get; set; }

        public string CurrentStaffValueInAUDDisplay
        {
            get { return string.Format("AUD {0}", CurrentStaffValueInAUD); }
        }

        /// <summary>
        /// Only the first two breaks are summarised here, each with an AUD copy.
        /// </summary>
        public long CurrentStaffPriceBreak1At { get; set; }

        public decimal CurrentStaffPriceBreak1 { get; set; }

        public decimal CurrentStaffPriceBreak1AUD { get; set; }

        public long CurrentStaffPriceBreak2At { get; set; }

        public decimal CurrentStaffPriceBreak2 { get; set; }

        public decimal CurrentStaffPriceBreak2AUD { get; set; }

        public decimal MinStaff { get; set; }

        public decimal MaxStaff { get; set; }


        #endregion Staff

        #region Storage
        /// <summary>
        /// A whole number, matching the long FreeStoragePerUser of PriceLine.
        /// </summary>
        public long FreeStoragePerUser { get; set; }

        public decimal CurrentStorageValue { get; set; }

        public decimal CurrentStorage100GbValue { get; set; }

        public decimal CurrentStorage1TbValue { get; set; }

        public string CurrentStorageValueDisplay
        {
            get
            {
                return string.Format("{0} {1}", BillingCurrency, CurrentStorageValue);
            }
        }

        public decimal CurrentStorageValueInAUD { get; set; }

        public string CurrentStorageValueInAUDDisplay
        {
            get
            {
                return string.Format("AUD {0}", CurrentStorageValueInAUD);
            }
        }

        public decimal MinStorage { get; set; }

        public decimal MaxStorage { get; set; }
        #endregion Storage
    }
}
