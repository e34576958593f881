/*
 * Queue payload for onboarding an organisation. It carries the name, slug, industry and product
 * type, country, currency, legacy ids, timezone, culture and language. It also carries flags for
 * sample data, background processing and default templates.
 */
using Bralario.Infrastructure;
using Newtonsoft.Json;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete.Jobs
{
    public class OnBoardingQueueMessage
    {
        public JobQueueType Type { get; set; }

        public string Name { get; set; }
        public string Slug { get; set; }

        public long IndustryId { get; set; }
        public long ProductTypeId { get; set; }

        public string Country { get; set; }
        public long CurrencyId { get; set; }

        public long LegacyId { get; set; }
        public long LegacyOfficeId { get; set; }

        public string TimezoneId { get; set; }
        public string CultureId { get; set; }
        public string LanguageId { get; set; }

        public bool IsSample { get; set; }
        public long OrganisationId { get; set; }

        public bool UseBackgroundProcessing { get; set; }

        public bool DefaultTemplates { get; set; }

        /// <summary>
        /// Defaults IndustryId to 1, ProductTypeId to 450, and CultureId and LanguageId to en-AU,
        /// so a sender overrides only what differs; Country, CurrencyId and TimezoneId stay unset.
        /// </summary>
        public OnBoardingQueueMessage()
        {
            Type = JobQueueType.OnBoarding;
            IndustryId = 1;
            ProductTypeId = 450;
            CultureId = "en-AU";
            LanguageId = "en-AU";
        }

        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Returns an untyped JSON object rather than an OnBoardingQueueMessage.
        /// </summary>
        public object FromJsonString(string jsonString)
        {
            return JsonConvert.DeserializeObject(jsonString);
        }
    }
}
