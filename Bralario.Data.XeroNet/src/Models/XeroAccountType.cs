namespace Bralario.Data.Xero_Net.Models
{
    /// <summary>
    /// The detailed account type. None (0) marks an account with no type set.
    /// </summary>
    public enum XeroAccountType
    {
        None = 0,
        /// <summary>
        /// Bank Account
        /// </summary>
        Bank = 1,
        /// <summary>
        /// Current Account (statement balance sheet)
        /// </summary>
        Current = 2,
        /// <summary>
        /// Current Liability Account  (statement balance sheet)
        /// </summary>
        CurrentLiability = 3,
        /// <summary>
        /// Depreciation Account  (profit and loss account)
        /// </summary>
        Depreciation = 4,
        /// <summary>
        /// Direct Costs Account(profit and loss account)
        /// </summary>
        DirectCosts = 5,
        /// <summary>
        /// Equity Account (statement balance sheet)
        /// </summary>
        Equity = 6,
        /// <summary>
        /// Expense Account (profit and loss account)
        /// </summary>
        Expense = 7,
        /// <summary>
        /// Fixed Account (statement balance sheet)
        /// </summary>
        Fixed = 8,
        /// <summary>
        /// Inventory Account (statement balance sheet)
        /// </summary>
        Inventory = 9,
        /// <summary>
        /// Liability Account (profit and loss account)
        /// </summary>
        Liability = 10,
        /// <summary>
        /// Non-Current Account (profit and loss account)
        /// </summary>
        NonCurrent = 11,
        /// <summary>
        /// Other Income Account (profit and loss account)
        /// </summary>
        OtherIncome = 12,
        /// <summary>
        /// Overhead Account (profit and loss account)
        /// </summary>
        Overheads = 13,
        /// <summary>
        /// Prepayment Account (statement balance sheet)
        /// </summary>
        Prepayment = 14,
        /// <summary>
        /// Revenue Account (profit and loss account)
        /// </summary>
        Revenue = 15,
        /// <summary>
        /// Sales Account (profit and loss account)
        /// </summary>
        Sales = 16,
        /// <summary>
        /// Term Liability Account (statement balance sheet)
        /// </summary>
        TermLiability = 17,
        /// <summary>
        /// Account Type for Payroll Only ("PAYGLIABILITY")
        /// </summary>
        PayGLiability = 18,
        /// <summary>
        /// Account Type for Payroll Only ("SUPEREXPENSE")
        /// </summary>
        SuperannuationExpense = 19,
        /// <summary>
        /// Account Type for Payroll Only ("SUPERLIABILITY")
        /// </summary>
        SuperannuationLiability = 20,
        /// <summary>
        /// Account Type for Payroll Only ("WAGESEXPENSE")
        /// </summary>
        WagesExpense = 21
    }
}
