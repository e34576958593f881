namespace Bralario.Data.Xero_Net.Models
{
    /// <summary>
    /// One phone number of a contact.
    /// </summary>
    public class XeroPhone
    {
        public XeroPhoneType PhoneType { get; set; }
        public string PhoneNumber { get; set; }
        public string PhoneAreaCode { get; set; }
        public string PhoneCountryCode { get; set; }
    }
}
