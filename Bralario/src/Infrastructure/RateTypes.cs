namespace Bralario.Infrastructure
{
    /// <summary>
    /// Rate type ids (Rates.TypeId), the same numbers as WellKnownConstants.RateType and the
    /// WellKnownConstants.RateTypes list: 1 staff charge-out (time), 2 unit rates, 3 staff payout,
    /// 6 cash expenses, 7 flat-rate travel, 20 bill expenses, 30 bill charges (consultants), 40
    /// office expenses, 50 lump sums, 51 contingency.
    /// </summary>
    public static class RateTypes
    {
        public const long Chargeout = 1;
        public const long StandardQuantity = 2;
        public const long Payout = 3;
        public const long CashExpense = 6;
        public const long FlatRateTravelExpense = 7;
        public const long BillExpense = 20;
        public const long BillCharge = 30;
        public const long SupplierItemExpense = 31;
        public const long BillRecovery = 32;
        public const long OfficeExpense = 40;
        public const long StandardCost = 41;

        /// <summary>
        /// The rate types of the accounts import, by the same ids.
        /// </summary>
        public enum KnownRateType
        {
            Cash_Expense = 6,
            Bill_Expense = 20,
            Bill_Disbursement = 30
        }
    }
}
