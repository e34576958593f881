/*
 * Data holder whose one derived value formats the stored Expiry date; the constructor starts five
 * strings empty and leaves SenderOrganisation null.
 */
using System;
namespace Bralario.Resources.EmailTemplates
{
    public class TrialAccountExpiresSoon
    {
        public TrialAccountExpiresSoon()
        {
            Name = string.Empty;
            SenderName = string.Empty;
            OrganisationName = string.Empty;
            Url = string.Empty;
            AdvertURL = string.Empty;
        }

        public string Name { get; set; }
        public string SenderName { get; set; }
        public string OrganisationName { get; set; }
        public string SenderOrganisation { get; set; }
        public string Url { get; set; }
        public string AdvertURL { get; set; }
        public DateTime Expiry { get; set; }
        /// <summary>
        /// Pattern dd-MMM-yyyy: two-digit day, the culture's abbreviated month name and four-digit
        /// year, joined by hyphens; an unset Expiry prints DateTime.MinValue.
        /// </summary>
        public string ExpiryDisplay
        {
            get
            {
                return Expiry.ToString("dd-MMM-yyyy");
            }
        }
    }
}
