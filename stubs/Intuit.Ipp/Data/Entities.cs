// Stand-in for the QuickBooks Online SDK's data model (Intuit.Ipp.Data, not served here): the
// entities Bralario.Data.QBO reads and writes, with the fields it uses, named as the service's
// JSON names them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Intuit.Ipp.Data
{
    public enum AccountTypeEnum
    {
        [EnumMember(Value = "Bank")] Bank,
        [EnumMember(Value = "Accounts Receivable")] AccountsReceivable,
        [EnumMember(Value = "Other Current Asset")] OtherCurrentAsset,
        [EnumMember(Value = "Fixed Asset")] FixedAsset,
        [EnumMember(Value = "Other Asset")] OtherAsset,
        [EnumMember(Value = "Accounts Payable")] AccountsPayable,
        [EnumMember(Value = "Credit Card")] CreditCard,
        [EnumMember(Value = "Other Current Liability")] OtherCurrentLiability,
        [EnumMember(Value = "Long Term Liability")] LongTermLiability,
        [EnumMember(Value = "Equity")] Equity,
        [EnumMember(Value = "Income")] Revenue,
        [EnumMember(Value = "Cost of Goods Sold")] CostofGoodsSold,
        [EnumMember(Value = "Expense")] Expense,
        [EnumMember(Value = "Other Income")] OtherIncome,
        [EnumMember(Value = "Other Expense")] OtherExpense,
        [EnumMember(Value = "Non-Posting")] NonPosting
    }

    public enum ItemTypeEnum
    {
        Inventory,
        NonInventory,
        Service,
        Category,
        Group
    }

    public enum PaymentTypeEnum
    {
        Cash,
        Check,
        CreditCard,
        Expense,
        Other
    }

    public enum GlobalTaxCalculationEnum
    {
        TaxExcluded,
        TaxInclusive,
        NotApplicable
    }

    /// <summary>
    /// Which value a term's AnyIntuitObjects entry holds.
    /// </summary>
    public enum ItemsChoiceType
    {
        DayOfMonthDue,
        DiscountDayOfMonth,
        DiscountDays,
        DiscountPercent,
        DueDays,
        DueNextMonthDays
    }

    public class Account : IntuitEntity
    {
        public string Name { get; set; }
        public string FullyQualifiedName { get; set; }
        public string AcctNum { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }
        public AccountTypeEnum AccountType { get; set; }
        public string AccountSubType { get; set; }
        public ReferenceType CurrencyRef { get; set; }
    }

    public class Class : IntuitEntity
    {
        public string Name { get; set; }
        public string FullyQualifiedName { get; set; }
        public bool Active { get; set; }
    }

    public class CompanyInfo : IntuitEntity
    {
        public string CompanyName { get; set; }
        public string LegalName { get; set; }
        public string Country { get; set; }
        public PhysicalAddress CompanyAddr { get; set; }
    }

    public class PaymentMethod : IntuitEntity
    {
        public string Name { get; set; }
        public bool Active { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// A payment term; each value the term holds (DueDays, DiscountPercent, …) stands in
    /// AnyIntuitObjects at the index where ItemsElementName names it.
    /// </summary>
    public class Term : IntuitEntity
    {
        public string Name { get; set; }
        public bool Active { get; set; }
        public string Type { get; set; }
        [JsonIgnore]
        public ItemsChoiceType[] ItemsElementName { get; set; }
        [JsonIgnore]
        public object[] AnyIntuitObjects { get; set; }

        [JsonExtensionData]
        private IDictionary<string, JToken> extra = new Dictionary<string, JToken>();

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            extra.Clear();
            if (ItemsElementName != null && AnyIntuitObjects != null)
            {
                for (int i = 0; i < ItemsElementName.Length && i < AnyIntuitObjects.Length; i++)
                {
                    extra[ItemsElementName[i].ToString()] = JToken.FromObject(AnyIntuitObjects[i]);
                }
            }
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            var names = new List<ItemsChoiceType>();
            var values = new List<object>();
            foreach (ItemsChoiceType choice in Enum.GetValues(typeof(ItemsChoiceType)))
            {
                JToken value;
                if (extra.TryGetValue(choice.ToString(), out value))
                {
                    names.Add(choice);
                    values.Add(choice == ItemsChoiceType.DiscountPercent ? (object)value.ToObject<decimal>() : value.ToObject<int>());
                }
            }
            ItemsElementName = names.ToArray();
            AnyIntuitObjects = values.ToArray();
        }
    }

    public class TaxRate : IntuitEntity
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }
        public decimal RateValue { get; set; }
        [JsonIgnore]
        public bool RateValueSpecified { get; set; }
    }

    public class TaxRateDetail
    {
        public ReferenceType TaxRateRef { get; set; }
        public string TaxTypeApplicable { get; set; }
        public int TaxOrder { get; set; }
    }

    public class TaxRateList
    {
        public TaxRateDetail[] TaxRateDetail { get; set; }
    }

    public class TaxCode : IntuitEntity
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }
        public bool Taxable { get; set; }
        public TaxRateList SalesTaxRateList { get; set; }
        public TaxRateList PurchaseTaxRateList { get; set; }
    }

    public class Item : IntuitEntity
    {
        public string Name { get; set; }
        public string FullyQualifiedName { get; set; }
        public string Description { get; set; }
        public string PurchaseDesc { get; set; }
        public bool Active { get; set; }
        [JsonIgnore]
        public bool ActiveSpecified { get; set; }
        public ItemTypeEnum Type { get; set; }
        [JsonIgnore]
        public bool TypeSpecified { get; set; }
        public decimal UnitPrice { get; set; }
        [JsonIgnore]
        public bool UnitPriceSpecified { get; set; }
        public decimal RatePercent { get; set; }
        [JsonIgnore]
        public bool RatePercentSpecified { get; set; }
        public decimal PurchaseCost { get; set; }
        [JsonIgnore]
        public bool PurchaseCostSpecified { get; set; }
        public ReferenceType IncomeAccountRef { get; set; }
        public ReferenceType ExpenseAccountRef { get; set; }
        public ReferenceType SalesTaxCodeRef { get; set; }
        public ReferenceType PurchaseTaxCodeRef { get; set; }
    }

    /// <summary>
    /// The fields customers and vendors share.
    /// </summary>
    public abstract class NameBase : IntuitEntity
    {
        public string Title { get; set; }
        public string GivenName { get; set; }
        public string MiddleName { get; set; }
        public string FamilyName { get; set; }
        public string Suffix { get; set; }
        public string CompanyName { get; set; }
        public string DisplayName { get; set; }
        public string PrintOnCheckName { get; set; }
        public bool Active { get; set; }
        [JsonIgnore]
        public bool ActiveSpecified { get; set; }
        public TelephoneNumber PrimaryPhone { get; set; }
        public TelephoneNumber AlternatePhone { get; set; }
        public TelephoneNumber Mobile { get; set; }
        public TelephoneNumber Fax { get; set; }
        public EmailAddress PrimaryEmailAddr { get; set; }
        public WebSiteAddress WebAddr { get; set; }
        public ReferenceType CurrencyRef { get; set; }
        public string Notes { get; set; }
    }

    public class Customer : NameBase
    {
        public PhysicalAddress BillAddr { get; set; }
        public PhysicalAddress ShipAddr { get; set; }
        public bool Job { get; set; }
        [JsonIgnore]
        public bool JobSpecified { get; set; }
        public ReferenceType ParentRef { get; set; }
        public int Level { get; set; }
        [JsonIgnore]
        public bool LevelSpecified { get; set; }
        public ReferenceType SalesTermRef { get; set; }
        public ReferenceType DefaultTaxCodeRef { get; set; }
        public decimal Balance { get; set; }
        [JsonIgnore]
        public bool BalanceSpecified { get; set; }
    }

    public class Vendor : NameBase
    {
        public PhysicalAddress BillAddr { get; set; }
        public PhysicalAddress ShipAddr { get; set; }
        public string AcctNum { get; set; }
        public string TaxIdentifier { get; set; }
        public bool Vendor1099 { get; set; }
        [JsonIgnore]
        public bool Vendor1099Specified { get; set; }
        public ReferenceType TermRef { get; set; }
        public decimal Balance { get; set; }
        [JsonIgnore]
        public bool BalanceSpecified { get; set; }
    }

    /// <summary>
    /// The fields the transactions share.
    /// </summary>
    public abstract class Transaction : IntuitEntity
    {
        public string DocNumber { get; set; }
        public DateTime TxnDate { get; set; }
        [JsonIgnore]
        public bool TxnDateSpecified { get; set; }
        public string PrivateNote { get; set; }
        public LinkedTxn[] LinkedTxn { get; set; }
        public TxnTaxDetail TxnTaxDetail { get; set; }
        public ReferenceType CurrencyRef { get; set; }
        public decimal ExchangeRate { get; set; }
        [JsonIgnore]
        public bool ExchangeRateSpecified { get; set; }
        public GlobalTaxCalculationEnum GlobalTaxCalculation { get; set; }
        [JsonIgnore]
        public bool GlobalTaxCalculationSpecified { get; set; }
    }

    public abstract class SalesTransaction : Transaction
    {
        public Line[] Line { get; set; }
        public ReferenceType CustomerRef { get; set; }
        public MemoRef CustomerMemo { get; set; }
        public PhysicalAddress BillAddr { get; set; }
        public PhysicalAddress ShipAddr { get; set; }
        public ReferenceType SalesTermRef { get; set; }
        public DateTime DueDate { get; set; }
        [JsonIgnore]
        public bool DueDateSpecified { get; set; }
        public decimal TotalAmt { get; set; }
        [JsonIgnore]
        public bool TotalAmtSpecified { get; set; }
        public bool ApplyTaxAfterDiscount { get; set; }
        [JsonIgnore]
        public bool ApplyTaxAfterDiscountSpecified { get; set; }
        public EmailAddress BillEmail { get; set; }
        public decimal Balance { get; set; }
        [JsonIgnore]
        public bool BalanceSpecified { get; set; }
        public ReferenceType DepositToAccountRef { get; set; }
        public ReferenceType ClassRef { get; set; }
    }

    public class Invoice : SalesTransaction
    {
    }

    public class CreditMemo : SalesTransaction
    {
        public decimal RemainingCredit { get; set; }
        [JsonIgnore]
        public bool RemainingCreditSpecified { get; set; }
    }

    public class Bill : Transaction
    {
        public Line[] Line { get; set; }
        public ReferenceType VendorRef { get; set; }
        public ReferenceType APAccountRef { get; set; }
        public ReferenceType SalesTermRef { get; set; }
        public DateTime DueDate { get; set; }
        [JsonIgnore]
        public bool DueDateSpecified { get; set; }
        public decimal TotalAmt { get; set; }
        [JsonIgnore]
        public bool TotalAmtSpecified { get; set; }
        public decimal Balance { get; set; }
        [JsonIgnore]
        public bool BalanceSpecified { get; set; }
        public PhysicalAddress RemitToAddr { get; set; }
        public PhysicalAddress ShipAddr { get; set; }
        public EmailAddress BillEmail { get; set; }
    }

    public class Payment : Transaction
    {
        public Line[] Line { get; set; }
        public ReferenceType CustomerRef { get; set; }
        public ReferenceType DepositToAccountRef { get; set; }
        public ReferenceType PaymentMethodRef { get; set; }
        public string PaymentRefNum { get; set; }
        public PaymentTypeEnum PaymentType { get; set; }
        [JsonIgnore]
        public bool PaymentTypeSpecified { get; set; }
        public decimal TotalAmt { get; set; }
        [JsonIgnore]
        public bool TotalAmtSpecified { get; set; }
        public decimal UnappliedAmt { get; set; }
        [JsonIgnore]
        public bool UnappliedAmtSpecified { get; set; }
        public bool ProcessPayment { get; set; }
        [JsonIgnore]
        public bool ProcessPaymentSpecified { get; set; }
    }
}
