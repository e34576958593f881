// Stand-in for the Xero.Api SDK (not served here): the accounting records with the fields
// Bralario.Data.XeroNet reads and writes, named as the service's JSON names them.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xero.Api.Core.Model.Status;
using Xero.Api.Core.Model.Types;
using Xero.Api.Infrastructure.Model;

namespace Xero.Api.Core.Model
{
    /// <summary>
    /// What the service says of each record sent with summarizeErrors=false.
    /// </summary>
    public abstract class CoreData
    {
        [JsonProperty("StatusAttributeString")]
        public ValidationStatus ValidationStatus { get; set; }

        [JsonProperty("ValidationErrors")]
        public List<ValidationError> Errors { get; set; }

        public List<Warning> Warnings { get; set; }
    }

    public class Address
    {
        public AddressType AddressType { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string AddressLine4 { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string AttentionTo { get; set; }
    }

    public class Phone
    {
        public PhoneType PhoneType { get; set; }
        public string PhoneNumber { get; set; }
        public string PhoneAreaCode { get; set; }
        public string PhoneCountryCode { get; set; }
    }

    public class ContactPerson
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public bool? IncludeInEmails { get; set; }
    }

    public class Contact : CoreData
    {
        [JsonProperty("ContactID")]
        public Guid Id { get; set; }
        public string ContactNumber { get; set; }
        public string AccountNumber { get; set; }
        public ContactStatus? ContactStatus { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string SkypeUserName { get; set; }
        public string BankAccountDetails { get; set; }
        public string TaxNumber { get; set; }
        public string AccountsReceivableTaxType { get; set; }
        public string AccountsPayableTaxType { get; set; }
        public List<Address> Addresses { get; set; }
        public List<Phone> Phones { get; set; }
        public List<ContactPerson> ContactPersons { get; set; }
        public bool? IsSupplier { get; set; }
        public bool? IsCustomer { get; set; }
        public string DefaultCurrency { get; set; }
        public string Website { get; set; }
        [JsonProperty("UpdatedDateUTC")]
        public DateTime? UpdatedDateUtc { get; set; }
    }

    public class ItemTrackingCategory
    {
        [JsonProperty("TrackingCategoryID")]
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Option { get; set; }
    }

    public class ItemTracking : List<ItemTrackingCategory>
    {
    }

    public class LineItem : CoreData
    {
        [JsonProperty("LineItemID")]
        public Guid LineItemId { get; set; }
        public string Description { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? UnitAmount { get; set; }
        public string ItemCode { get; set; }
        public string AccountCode { get; set; }
        public string TaxType { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? LineAmount { get; set; }
        public decimal? DiscountRate { get; set; }
        public ItemTracking Tracking { get; set; }
    }

    public class Invoice : CoreData
    {
        [JsonProperty("InvoiceID")]
        public Guid Id { get; set; }
        [JsonProperty("InvoiceNumber")]
        public string Number { get; set; }
        public InvoiceType Type { get; set; }
        public Contact Contact { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? DueDate { get; set; }
        public InvoiceStatus Status { get; set; }
        public LineAmountType LineAmountTypes { get; set; }
        public List<LineItem> LineItems { get; set; }
        public decimal? SubTotal { get; set; }
        public decimal? TotalTax { get; set; }
        public decimal? Total { get; set; }
        public decimal? TotalDiscount { get; set; }
        public string CurrencyCode { get; set; }
        public decimal? CurrencyRate { get; set; }
        public string Reference { get; set; }
        [JsonProperty("BrandingThemeID")]
        public Guid? BrandingThemeId { get; set; }
        public string Url { get; set; }
        public bool? SentToContact { get; set; }
        public DateTime? ExpectedPaymentDate { get; set; }
        public DateTime? PlannedPaymentDate { get; set; }
        public bool? HasAttachments { get; set; }
        public List<Payment> Payments { get; set; }
        public List<CreditNote> CreditNotes { get; set; }
        public decimal? AmountDue { get; set; }
        public decimal? AmountPaid { get; set; }
        public decimal? AmountCredited { get; set; }
        public DateTime? FullyPaidOnDate { get; set; }
    }

    public class CreditNote : CoreData
    {
        [JsonProperty("CreditNoteID")]
        public Guid Id { get; set; }
        [JsonProperty("CreditNoteNumber")]
        public string Number { get; set; }
        public CreditNoteType Type { get; set; }
        public Contact Contact { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? DueDate { get; set; }
        public InvoiceStatus Status { get; set; }
        public LineAmountType LineAmountTypes { get; set; }
        public List<LineItem> LineItems { get; set; }
        public decimal? SubTotal { get; set; }
        public decimal? TotalTax { get; set; }
        public decimal? Total { get; set; }
        public string CurrencyCode { get; set; }
        public decimal? CurrencyRate { get; set; }
        public string Reference { get; set; }
        public DateTime? FullyPaidOnDate { get; set; }
        public decimal? RemainingCredit { get; set; }
        public bool? SentToContact { get; set; }
        [JsonProperty("BrandingThemeID")]
        public Guid? BrandingThemeId { get; set; }
        public bool? HasAttachments { get; set; }
        public List<Payment> Payments { get; set; }
    }

    public class Payment : CoreData
    {
        [JsonProperty("PaymentID")]
        public Guid Id { get; set; }
        public Invoice Invoice { get; set; }
        public CreditNote CreditNote { get; set; }
        public Account Account { get; set; }
        public DateTime Date { get; set; }
        public decimal CurrencyRate { get; set; }
        public decimal? Amount { get; set; }
        public decimal? BankAmount { get; set; }
        public string Reference { get; set; }
        public bool? IsReconciled { get; set; }
        public PaymentStatus Status { get; set; }
        [JsonProperty("PaymentType")]
        public PaymentType Type { get; set; }
    }

    /// <summary>
    /// Unlike the SDK's Item, this one has no sales or purchase details, so an item's prices and
    /// its sales and purchase account codes cannot be read or written through this stub.
    /// </summary>
    public class Item : CoreData
    {
        [JsonProperty("ItemID")]
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string PurchaseDescription { get; set; }
        public bool? IsSold { get; set; }
        public bool? IsPurchased { get; set; }
        public bool IsTrackedAsInventory { get; set; }
        public string InventoryAssetAccountCode { get; set; }
        public decimal? QuantityOnHand { get; set; }
        public decimal? TotalCostPool { get; set; }
    }

    public class TaxComponent
    {
        public string Name { get; set; }
        public decimal Rate { get; set; }
        public bool? IsCompound { get; set; }
    }

    public class TaxRate : CoreData
    {
        public string Name { get; set; }
        public string TaxType { get; set; }
        public TaxRateStatus Status { get; set; }
        public bool? CanApplyToAssets { get; set; }
        public bool? CanApplyToEquity { get; set; }
        public bool? CanApplyToExpenses { get; set; }
        public bool? CanApplyToLiabilities { get; set; }
        public bool? CanApplyToRevenue { get; set; }
        public decimal DisplayTaxRate { get; set; }
        public decimal EffectiveRate { get; set; }
        public List<TaxComponent> TaxComponents { get; set; }
    }

    public class Currency
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }

    public class Account : CoreData
    {
        [JsonProperty("AccountID")]
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public AccountType Type { get; set; }
        public AccountStatus? Status { get; set; }
        public string Description { get; set; }
        public string TaxType { get; set; }
        public bool? EnablePaymentsToAccount { get; set; }
        public bool? ShowInExpenseClaims { get; set; }
        public AccountClassType? Class { get; set; }
        public SystemAccountType? SystemAccount { get; set; }
        public string BankAccountNumber { get; set; }
        public BankAccountType? BankAccountType { get; set; }
        public string CurrencyCode { get; set; }
        public string ReportingCode { get; set; }
        public string ReportingCodeName { get; set; }
        public bool? HasAttachments { get; set; }
    }

    public class Option
    {
        [JsonProperty("TrackingOptionID")]
        public Guid Id { get; set; }
        public string Name { get; set; }
        public TrackingCategoryStatus Status { get; set; }
    }

    public class TrackingCategory
    {
        [JsonProperty("TrackingCategoryID")]
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Option { get; set; }
        public TrackingCategoryStatus Status { get; set; }
        public List<Option> Options { get; set; }
    }

    /// <summary>
    /// Unlike the SDK's Organisation, this one has only a few fields, with no organisation type or
    /// financial year end, so anything the service returns beyond these is dropped.
    /// </summary>
    public class Organisation
    {
        public string Name { get; set; }
        public string LegalName { get; set; }
        public string ShortCode { get; set; }
        public string CountryCode { get; set; }
        public string BaseCurrency { get; set; }
        public DateTime? PeriodLockDate { get; set; }
        public DateTime? EndOfYearLockDate { get; set; }
    }
}
