namespace Bralario.Data.Xero_Net.Models
{
    /// <summary>
    /// The broad class of an account. The numeric values are fixed, so entries must not be
    /// renumbered.
    /// </summary>
    public enum XeroAccountClassType
    {
        /// <summary>
        /// Asset Account
        /// </summary>
        Asset = 0,
        /// <summary>
        /// Equity Account
        /// </summary>
        Equity = 1,
        /// <summary>
        /// Expense Account
        /// </summary>
        Expense = 2,
        /// <summary>
        /// Liability Account
        /// </summary>
        Liability = 3,
        /// <summary>
        /// Revenue Account
        /// </summary>
        Revenue = 4

    }
}
