// Stand-in for the Xero.Api SDK (not served here): the enumerations of the accounting records,
// in the order Bralario.Data.XeroNet's own enumerations mirror, written as the service's codes.
using System.Runtime.Serialization;

namespace Xero.Api.Core.Model
{
    public enum InvoiceType
    {
        [EnumMember(Value = "ACCPAY")] AccountsPayable,
        [EnumMember(Value = "ACCREC")] AccountsReceivable
    }

    public enum CreditNoteType
    {
        [EnumMember(Value = "ACCPAYCREDIT")] AccountsPayable,
        [EnumMember(Value = "ACCRECCREDIT")] AccountsReceivable
    }

    public enum InvoiceStatus
    {
        [EnumMember(Value = "DRAFT")] Draft,
        [EnumMember(Value = "SUBMITTED")] Submitted,
        [EnumMember(Value = "DELETED")] Deleted,
        [EnumMember(Value = "AUTHORISED")] Authorised,
        [EnumMember(Value = "PAID")] Paid,
        [EnumMember(Value = "VOIDED")] Voided
    }

    public enum LineAmountType
    {
        Exclusive,
        Inclusive,
        NoTax
    }

    public enum PaymentStatus
    {
        [EnumMember(Value = "AUTHORISED")] Authorised,
        [EnumMember(Value = "DELETED")] Deleted
    }

    public enum PaymentType
    {
        [EnumMember(Value = "ACCPAYPAYMENT")] AccountsPayable,
        [EnumMember(Value = "ACCRECPAYMENT")] AccountsReceivable,
        [EnumMember(Value = "APCREDITPAYMENT")] AccountsPayableCredit,
        [EnumMember(Value = "ARCREDITPAYMENT")] AccountsReceivableCredit,
        [EnumMember(Value = "ARPREPAYMENTPAYMENT")] AccountsReceivablePrepayment,
        [EnumMember(Value = "APPREPAYMENTPAYMENT")] AccountsPayablePrepayment,
        [EnumMember(Value = "AROVERPAYMENTPAYMENT")] AccountsReceivableOverpayment,
        [EnumMember(Value = "APOVERPAYMENTPAYMENT")] AccountsPayableOverpayment
    }

    public enum AddressType
    {
        [EnumMember(Value = "POBOX")] PostOfficeBox,
        [EnumMember(Value = "STREET")] Street
    }

    public enum PhoneType
    {
        [EnumMember(Value = "DEFAULT")] Default,
        [EnumMember(Value = "DDI")] DirectDial,
        [EnumMember(Value = "MOBILE")] Mobile,
        [EnumMember(Value = "FAX")] Fax
    }
}

namespace Xero.Api.Core.Model.Status
{
    public enum ValidationStatus
    {
        [EnumMember(Value = "OK")] Ok,
        [EnumMember(Value = "WARNING")] Warning,
        [EnumMember(Value = "ERROR")] Error
    }

    public enum ContactStatus
    {
        [EnumMember(Value = "ACTIVE")] Active,
        [EnumMember(Value = "ARCHIVED")] Archived
    }

    public enum AccountStatus
    {
        [EnumMember(Value = "ACTIVE")] Active,
        [EnumMember(Value = "ARCHIVED")] Archived
    }

    public enum TaxRateStatus
    {
        [EnumMember(Value = "ACTIVE")] Active,
        [EnumMember(Value = "DELETED")] Deleted,
        [EnumMember(Value = "ARCHIVED")] Archived
    }

    public enum TrackingCategoryStatus
    {
        [EnumMember(Value = "ACTIVE")] Active,
        [EnumMember(Value = "ARCHIVED")] Archived,
        [EnumMember(Value = "DELETED")] Deleted
    }
}

namespace Xero.Api.Core.Model.Types
{
    public enum AccountType
    {
        [EnumMember(Value = "NONE")] None,
        [EnumMember(Value = "BANK")] Bank,
        [EnumMember(Value = "CURRENT")] Current,
        [EnumMember(Value = "CURRLIAB")] CurrentLiability,
        [EnumMember(Value = "DEPRECIATN")] Depreciation,
        [EnumMember(Value = "DIRECTCOSTS")] DirectCosts,
        [EnumMember(Value = "EQUITY")] Equity,
        [EnumMember(Value = "EXPENSE")] Expense,
        [EnumMember(Value = "FIXED")] Fixed,
        [EnumMember(Value = "INVENTORY")] Inventory,
        [EnumMember(Value = "LIABILITY")] Liability,
        [EnumMember(Value = "NONCURRENT")] NonCurrent,
        [EnumMember(Value = "OTHERINCOME")] OtherIncome,
        [EnumMember(Value = "OVERHEADS")] Overheads,
        [EnumMember(Value = "PREPAYMENT")] Prepayment,
        [EnumMember(Value = "REVENUE")] Revenue,
        [EnumMember(Value = "SALES")] Sales,
        [EnumMember(Value = "TERMLIAB")] TermLiability,
        [EnumMember(Value = "PAYGLIABILITY")] PayGLiability,
        [EnumMember(Value = "SUPERANNUATIONEXPENSE")] SuperannuationExpense,
        [EnumMember(Value = "SUPERANNUATIONLIABILITY")] SuperannuationLiability,
        [EnumMember(Value = "WAGESEXPENSE")] WagesExpense
    }

    public enum AccountClassType
    {
        [EnumMember(Value = "ASSET")] Asset,
        [EnumMember(Value = "EQUITY")] Equity,
        [EnumMember(Value = "EXPENSE")] Expense,
        [EnumMember(Value = "LIABILITY")] Liability,
        [EnumMember(Value = "REVENUE")] Revenue
    }

    public enum SystemAccountType
    {
        [EnumMember(Value = "DEBTORS")] Debtors,
        [EnumMember(Value = "CREDITORS")] Creditors,
        [EnumMember(Value = "BANKCURRENCYGAIN")] BankCurrencyGain,
        [EnumMember(Value = "GST")] GST,
        [EnumMember(Value = "GSTONIMPORTS")] GSTOnImports,
        [EnumMember(Value = "HISTORICAL")] Historical,
        [EnumMember(Value = "REALISEDCURRENCYGAIN")] RealisedCurrencyGain,
        [EnumMember(Value = "RETAINEDEARNINGS")] RetainedEarnings,
        [EnumMember(Value = "ROUNDING")] Rounding,
        [EnumMember(Value = "TRACKINGTRANSFERS")] TrackingTransfers,
        [EnumMember(Value = "UNPAIDEXPCLM")] UnpaidExpenseClaim,
        [EnumMember(Value = "UNREALISEDCURRENCYGAIN")] UnrealisedCurrencyGain,
        [EnumMember(Value = "WAGEPAYABLES")] WagePayables
    }

    public enum BankAccountType
    {
        [EnumMember(Value = "BANK")] Bank,
        [EnumMember(Value = "CREDITCARD")] CreditCard,
        [EnumMember(Value = "PAYPAL")] Paypal
    }
}
