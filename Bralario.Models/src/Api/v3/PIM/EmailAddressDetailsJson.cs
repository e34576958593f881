/*
 * Holds one email address with its display name and turns it into an OutlookAddressDetails.
 */
namespace Bralario.Models.Api.v3.PIM
{
    public class EmailAddressDetailsJson
    {
        public string EmailAddress { get; set; }
        public string DisplayName { get; set; }


        /// <summary>
        /// Copies both fields one-to-one. The argument itself must not be null.
        /// </summary>
        public static OutlookAddressDetails ConvertFromJson(EmailAddressDetailsJson json)
        {
            return new OutlookAddressDetails {EmailAddress = json.EmailAddress, DisplayName = json.DisplayName};
        }
    }
}
