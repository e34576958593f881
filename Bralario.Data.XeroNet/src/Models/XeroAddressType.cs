namespace Bralario.Data.Xero_Net.Models
{
    /// <summary>
    /// Distinguishes a postal box from a street address on a contact.
    /// </summary>
    public enum XeroAddressType
    {
        /// <summary>
        /// Post office box
        /// </summary>
        PostOfficeBox = 0,
        /// <summary>
        /// Street address
        /// </summary>
        Street = 1
    }
}
