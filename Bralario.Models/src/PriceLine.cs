/*
 * Describes a product's price in one billing currency from an effective date: a base staff price
 * with seven tiered price breaks, storage prices, a free storage allowance and audit fields.
 * [NotMapped] members such as the AUD amounts and the currency code are set by callers for display
 * and do not become columns; the Display properties only format them. PriceBreaks rebuilds its
 * list from the flat break fields each time it is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models.Common;

namespace Bralario.Models
{
    public class PriceLine : NoOrganisationID
    {
        /// <summary>
        /// Overwritten on every read of PriceBreaks, so it carries nothing between reads, and edits
        /// to a returned list never reach the Staff fields.
        /// </summary>
        private List<PriceBreak> _priceBreaks;

        public long Id { get; set; }


        [Index("IX_Billing_Currency")]
        [Display(Name = "BillingCurrency")]
        public long BillingCurrencyId { get; set; }

        /// <summary>
        /// Currency code placed in front of StaffDisplay and StorageDisplay; if it is left null,
        /// string.Format writes it as empty, giving " 12.50".
        /// </summary>
        [Display(Name = "BillingCurrency")]
        [NotMapped]
        public string BillingCurrency { get; set; }

        [Display(Name = "Product")]
        public long ProductId { get; set; }


        public long AddonTypeId { get; set; }

        /// <summary>
        /// Range rejects negative prices; the bound is written as long but applies to this decimal.
        /// </summary>
        [Required]
        [Range(0, long.MaxValue)]
        public decimal Staff { get; set; }

        public string StaffDisplay
        {
            get{ return string.Format("{0} {1}",BillingCurrency,Staff); }
        }

        [NotMapped] 
        public decimal StaffInAUD { get; set; }

        /// <summary>
        /// The AUD prefix is fixed text, and StaffInAUD is not computed here, so an unset value
        /// shows as "AUD 0".
        /// </summary>
        public string StaffInAUDDisplay {
            get { return string.Format("AUD {0}", StaffInAUD); }
        }

        /// <summary>
        /// Each break pairs a threshold (the At value) with the price that applies from there; only
        /// breaks 1 and 2 have AUD copies.
        /// </summary>
        public long StaffPriceBreak1At { get; set; }

        public decimal StaffPriceBreak1 { get; set; }

        [NotMapped]
        public decimal StaffPriceBreak1AUD { get; set; }

        // ReSharper disable once InconsistentNaming
        [NotMapped]
        public string StaffPriceBreak1AUDDisplay {
            get { return string.Format("AUD {0}", StaffPriceBreak1AUD); }
        }

        public long StaffPriceBreak2At { get; set; }

        public decimal StaffPriceBreak2 { get; set; }

        [NotMapped]
        public decimal StaffPriceBreak2AUD { get; set; }

        // ReSharper disable once InconsistentNaming
        [NotMapped]
        public string StaffPriceBreak2AUDDisplay {
            get { return string.Format("AUD {0}", StaffPriceBreak2AUD); }
        }

        public long StaffPriceBreak3At { get; set; }

        public decimal StaffPriceBreak3 { get; set; }

        public long StaffPriceBreak4At { get; set; }

        public decimal StaffPriceBreak4 { get; set; }

        public long StaffPriceBreak5At { get; set; }

        public decimal StaffPriceBreak5 { get; set; }

        public long StaffPriceBreak6At { get; set; }

        public decimal StaffPriceBreak6 { get; set; }

        public long StaffPriceBreak7At { get; set; }

        public decimal StaffPriceBreak7 { get; set; }

        /// <summary>
        /// Always eight entries: the base Staff price at threshold 0, then breaks 1 to 7 in
        /// declaration order, unsorted and including unset breaks, which appear as threshold 0 with
        /// price 0.
        /// </summary>
        [NotMapped]
        public List<PriceBreak> PriceBreaks
        {
            get
            {
                _priceBreaks = new List<PriceBreak>();
                _priceBreaks.Add(new PriceBreak(0, this.Staff));
                _priceBreaks.Add(new PriceBreak(StaffPriceBreak1At,StaffPriceBreak1 ));
                _priceBreaks.Add(new PriceBreak(StaffPriceBreak2At, StaffPriceBreak2));
                _priceBreaks.Add(new PriceBreak(StaffPriceBreak3At, StaffPriceBreak3));
                _priceBreaks.Add(new PriceBreak(StaffPriceBreak4At, StaffPriceBreak4));
                _priceBreaks.Add(new PriceBreak(StaffPriceBreak5At, StaffPriceBreak5));
                _priceBreaks.Add(new PriceBreak(StaffPriceBreak6At, StaffPriceBreak6));
                _priceBreaks.Add(new PriceBreak(StaffPriceBreak7At, StaffPriceBreak7));
                return _priceBreaks;
            }
        }

        [NotMapped]
        public decimal StorageInAUD { get; set; }

        public string StorageInAUDDisplay
        {
            get
            {
                return string.Format("AUD {0}", StorageInAUD);
            }
        }
        [Required]
        [Range(0, long.MaxValue)]
        public decimal Storage { get; set; }

        /// <summary>
        /// These two storage prices have no display or AUD counterparts.
        /// </summary>
        public decimal Storage100Gig { get; set; }

        public decimal Storage1TB { get; set; }

        public string StorageDisplay
        {
            get { return string.Format("{0} {1}", BillingCurrency, Storage); }
        }

        /// <summary>
        /// Unlike the other Display attributes in this class, this one takes its name from the
        /// Strings resource type.
        /// </summary>
        [Display(Name = "FreeStoragePerUser", ResourceType = typeof(Strings))]
        [Required]
        [Range(0, long.MaxValue)]
        public long FreeStoragePerUser { get; set; }

        public bool IsActive { get; set; }

        [Required]
        public DateTime EffectiveDate { get; set; }


        /// <summary>
        /// Original version of PriceLine did not allow price breaks.  This property is functionality added in for display
        /// purposes only.  It does not feature in the database at all.
        /// </summary>
        [NotMapped]
        public Decimal StaffWithPriceBreak { get; set; }


        /// <summary>
        /// Audit fields; MaxLength limits the two names to 100 characters.
        /// </summary>
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Reference to the currency entity, separate from the unmapped BillingCurrency string.
        /// </summary>
        public virtual BillingCurrency Billing_Currency { get; set; }
    }

    /// <summary>
    /// A threshold and price pair produced by PriceLine.PriceBreaks; both values stay settable
    /// after construction.
    /// </summary>
    public class PriceBreak
    {
        public PriceBreak(long staffPriceBreakAt, decimal priceBreakValue)
        {
            StaffPriceBreakAt = staffPriceBreakAt;
            PriceBreakValue = priceBreakValue;
        }

        public long StaffPriceBreakAt { get; set; }

        public decimal PriceBreakValue { get; set; }

    }
}
