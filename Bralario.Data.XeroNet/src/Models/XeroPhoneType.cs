namespace Bralario.Data.Xero_Net.Models
{
    public enum XeroPhoneType
    {
        /// <summary>
        /// Default
        /// </summary>
        Default = 0,
        /// <summary>
        /// DDI
        /// </summary>
        DirectDial = 1,
        /// <summary>
        /// Mobile
        /// </summary>
        Mobile = 2,
        /// <summary>
        /// Fax
        /// </summary>
        Fax = 3
    }
}
