/*
 * Lists account types with no explicit values, so each is numbered by position, from Bank = 0 to
 * NonPosting = 15; reordering changes stored numbers.
 */
namespace Bralario.Data.QBO.Entities
{
    public enum QboAccountTypeEnum
    {
        Bank,
        AccountsReceivable,
        OtherCurrentAsset,
        FixedAsset,
        OtherAsset,
        AccountsPayable,
        CreditCard,
        OtherCurrentLiability,
        LongTermLiability,
        Equity,
        Income,
        CostofGoodsSold,
        Expense,
        OtherIncome,
        OtherExpense,
        NonPosting
    }
}
