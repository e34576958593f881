/*
 * Gathers the inputs for setting up a new organisation: contact details, industry, product type,
 * currency, locale, legacy links, template choice and a Xero referral.
 */
namespace Bralario.Models
{
    public class OnBoard
    {
        /// <summary>
        /// Defaults let a caller who sets only name and slug still get industry 1, product type
        /// 450, en-AU culture and language, default templates and background processing.
        /// </summary>
        public OnBoard()
        {
            IndustryId = 1;
            ProductTypeId = 450;
            CultureId = "en-AU";
            LanguageId = "en-AU";
            DefaultTemplates = true;
            UseBackgroundProcessing = true;
        }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Slug { get; set; }
        public long IndustryId { get; set; }
        public long ProductTypeId { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// CurrencyId, TemplateId and LegacyId are not set here and stay 0 unless assigned.
        /// </summary>
        public long CurrencyId { get; set; }

        public long LegacyId { get; set; }
        public string LegacyMultiOfficeIds { get; set; }

        public string TimezoneId { get; set; }
        public string CultureId { get; set; }
        public string LanguageId { get; set; }

        public bool IsSample { get; set; }
        public bool UseBackgroundProcessing { get; set; }
        public bool DefaultTemplates { get; set; }
        public string Size { get; set; }
        public long TemplateId { get; set; }
        public string InvitationCode { get; set; }

        public bool XeroReferral { get; set; }
        public string XeroReferral_XeroUserId { get; set; }
    }
}
