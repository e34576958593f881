/*
 * Holder for one contact address that the contact conversions copy field by field to and from the
 * service address.
 */
namespace Bralario.Data.Xero_Net.Models
{
    /// <summary>
    /// One postal or street address of a contact.
    /// </summary>
    public class XeroAddress
    {
        /// <summary>
        /// Cast by numeric value to and from the service address type.
        /// </summary>
        public XeroAddressType AddressType { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string AddressLine4 { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string AttentionTo { get; set; }
    }
}
