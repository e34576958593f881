/*
 * A plain carrier of a slug, a time zone id, a culture id, a country, a product type id and a
 * creation time, with no behaviour.
 */
using Bralario.Infrastructure.Concrete;
using System;

namespace Bralario.Models
{
    public class PreparedSample
    {
        public string Slug { get; set; }
        public string TimeZoneId { get; set; }
        public string CultureId { get; set; }
        public string Country { get; set; }

        public long ProductTypeId { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
