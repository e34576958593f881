// Stand-in for the MYOB AccountRight SDK (not served here): the general ledger records
// (accounts, jobs, tax codes, categories) with the fields Bralario.Data.MyobArl reads and writes.
namespace MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger
{
    public enum AccountType
    {
        Bank,
        AccountReceivable,
        OtherCurrentAsset,
        FixedAsset,
        OtherAsset,
        CreditCard,
        AccountsPayable,
        OtherCurrentLiability,
        LongTermLiability,
        OtherLiability,
        Equity,
        Income,
        CostOfSales,
        Expense,
        OtherIncome,
        OtherExpense
    }

    /// <summary>
    /// Holds only the fields used here; the SDK's Account also carries others, such as Description,
    /// IsActive and the current balance.
    /// </summary>
    public class Account : BaseEntity
    {
        public string Name { get; set; }
        public string DisplayID { get; set; }
        public int Number { get; set; }
        public AccountType Type { get; set; }
        public bool IsHeader { get; set; }
    }

    public class Job : BaseEntity
    {
        public string Number { get; set; }
        public bool? IsHeader { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class TaxCode : BaseEntity
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public double Rate { get; set; }
    }

    public class Category : BaseEntity
    {
        public string DisplayID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
    }
}
