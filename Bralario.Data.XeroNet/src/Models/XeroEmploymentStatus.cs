namespace Bralario.Data.Xero_Net.Models
{
    /// <summary>
    /// Current status of an employee – “ ACTIVE” or “TERMINATED”
    /// </summary>
    public enum XeroEmploymentStatus
    {
        /// <summary>
        /// An employee is either current or terminated; there is no other state.
        /// </summary>
        Active = 0,
        Terminated = 1
    }
}
