namespace Bralario.Models
{
    /// <summary>
    /// Status of the Xero link; the flags are separate because an account can be connected with no
    /// organisation or with an expired connection.
    /// </summary>
    public class XeroConnectionStatus
    {
        /// <summary>
        /// Gets or sets a value indicating whether Xero account is connected to Synergy.
        /// </summary>
        /// <value><c>true</c> indicates that Xero account is connected to
        /// Synergy;<c>false</c>indicates that Xero account is not connected to Synergy.</value>
        public bool IsConnected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether any Xero organisation is connected.
        /// </summary>
        /// <value><c>true</c> indicates that there is a connected Xero organisation;<c>false</c>
        /// indicates that there is no connected Xero organisation.</value>
        public bool IsOrganisationConnected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the connection used to
        /// communicate with Xero's API, is expired.
        /// </summary>
        /// <value><c>true</c> indicates the connection is expired;<c>false</c>
        /// indicates that the connection is not expired.</value>
        public bool IsExpired { get; set; }

        /// <summary>
        /// Gets or sets the connected xero account's organisation name.
        /// </summary>
        /// <value>Name of the Xero organisation.</value>
        public string OrganisationName { get; set; }

        /// <summary>
        /// Gets or sets the error message associated with failed calls.
        /// </summary>
        /// <value>The error message associated with failed api calls.</value>
        public string ErrorMessage { get; set; }
    }
}
