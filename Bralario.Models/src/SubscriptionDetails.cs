/*
 * Gathers a subscription's billing state: product, staff and storage counts, dates, monthly and
 * due amounts, credit, grace period flags and purchased add-ons. Most values are plain properties
 * filled by the caller; the read-only properties compute their results from them on every read.
 * The WithCurrency strings put Currency and a space before an amount formatted with two decimals,
 * and the IncTax variants first raise the amount by BillingCurrencyTaxRatePercentage. The Changes
 * region holds prices, prorata amounts and optional unit changes for staff, storage and add-ons.
 * Json.NET writes getter-only properties by default, so the formatted strings appear in JSON while
 * TotalStorage is left out by JsonIgnore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bralario.L10n;
using Newtonsoft.Json;

namespace Bralario.Models
{
  public class SubscriptionDetails
  {
    public long SubscriptionId { get; set; }
    public string OwnerEmail { get; set; }
    public long BillingCountryId { get; set; }
    public Decimal BillingCurrencyTaxRatePercentage { get; set; }
    public bool IsMigrated { get; set; }


    [Display(Name = nameof(Strings.Product), ResourceType = typeof(Strings))]
    public long ProductId { get; set; }
    public string ProductName { get; set; }

    public long Staff { get; set; }
    [Display(Name = nameof(Strings.UsedStaff), ResourceType = typeof(Strings))]
    public long UsedStaff { get; set; }

    /// <summary>
    /// Adds the two storage counts on every read, for example 10 free plus 50 purchased gives 60.
    /// </summary>
    [JsonIgnore]
    public long TotalStorage { get { return FreeStorage + PurchasedStorage; } }

    [Display(Name = nameof(Strings.FreeStorage), ResourceType = typeof(Strings))]
    public long FreeStorage { get; set; }

    [Display(Name = nameof(Strings.PurchasedStorage), ResourceType = typeof(Strings))]
    public long PurchasedStorage { get; set; }

    [Display(Name = nameof(Strings.UsedStorageInGigabytes), ResourceType = typeof(Strings))]
    public Decimal UsedStorageInGigabytes { get; set; }

    public DateTime CreatedDate { get; set; }
    public DateTime ExpiryDate { get; set; }
    public DateTime? PlannedTrialExpiry { get; set; }

    public Decimal MonthlyRate { get; set; }
    public Decimal DueThisMonth { get; set; }

    public DateTime EffectiveDate { get; set; }
    public long PriceLineId { get; set; }
    public string CurrencySymbol { get; set; }
    public string Currency { get; set; }

    /// <summary>
    /// The pattern #0.00 keeps at least one integer digit and exactly two rounded decimals, so
    /// Currency "USD" with 12.5 gives "USD 12.50"; no format provider is passed, so the decimal
    /// separator follows the current culture, and a null Currency leaves just a leading space.
    /// </summary>
    public string CreditRemainingWithCurrency { get { return string.Format("{0} {1}", Currency, CreditRemaining.ToString("#0.00")); }}
    public string MonthlyRateWithCurrency { get { return string.Format("{0} {1}", Currency, MonthlyRate.ToString("#0.00")); }}
    public string MonthlyRateIncTaxWithCurrency
    {
      get
      {
        // Raises MonthlyRate by the tax percentage before formatting: a rate of 100 at 10 percent
        // gives 100 * (1 + 10 / 100) = 110, shown as 110.00, with rounding only at the final
        // format.
        return (string.Format("{0} {1}", Currency, (MonthlyRate * (1 + (BillingCurrencyTaxRatePercentage / 100))).ToString("#0.00")));
      }
    }
    public string DueThisMonthWithCurrency { get { return string.Format("{0} {1}", Currency, DueThisMonth.ToString("#0.00")); }}
    public string DueThisMonthIncTaxWithCurrency
    {
      get
      {
        // Same tax increase applied to DueThisMonth, for example 45 at 15 percent gives 51.75.
        return (string.Format("{0} {1}", Currency, (DueThisMonth * (1 + (BillingCurrencyTaxRatePercentage / 100))).ToString("#0.00")));
      }
    }

    public Decimal CreditRemaining { get; set; }
    public bool CreditExistsOrUsed { get; set; }

    public bool OwnerRequiresTAndCAcceptance { get; set; }
    public DateTime? MustReSignAgreementByDate { get; set; }
    public DateTime? LastTimeMessageShown { get; set; }

    public bool Expired { get; set; }

    public string GracePeriodExpiryMessage { get; set; }

    public bool InGracePeriod { get; set; }

    public int ActiveGracePeriodDaysRemaining { get; set; }

    public IList<long> PurchasedAddons { get; set; }

    public Decimal PurchasedAddonsPrice { get; set; }

    #region Changes
    public Decimal StaffPrice { get; set; }
    public Decimal StoragePrice { get; set; }
    public Decimal StaffProrataAmount { get; set; }
    public Decimal StorageProrataAmount { get; set; }
    public decimal PurchasedAddonsProrataAmount { get; set; }
    public long? StaffUnitChange { get; set; }
    public long? StorageUnitChange { get; set; }
    #endregion

    public IList<PurchasedAddonDetails> PurchasedAddonDetails { get; set; }
  }
}
