/*
 * Shapes one JSON object whose price effective date is held as a string and never parsed here.
 */
using Newtonsoft.Json;

namespace Bralario.Models
{
    public class SubscriptionCouponExtraDetails
    {
        [JsonProperty("PriceEffectiveDate")]
        public string PriceEffectiveDate { get; set; }
    }
}
