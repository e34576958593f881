/*
 * Pairs latitude and longitude ranges with a time-zone offset range and a ClosestBillingCountryId;
 * no member checks that From is below To.
 */
namespace Bralario.Infrastructure.Models
{
    public class TimeZoneOffset
    {
        public decimal LatitudeFrom { get; set; }
        public decimal LatitudeTo { get; set; }
        public decimal LongitudeFrom { get; set; }
        public decimal LongitudeTo { get; set; }
        public long ClosestBillingCountryId { get; set; }
        public int TimeZoneOffsetFrom { get; set; }
        public int TimeZoneOffsetTo { get; set; }
    }
}
