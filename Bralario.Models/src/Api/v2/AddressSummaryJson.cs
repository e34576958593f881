/*
 * Carries an address with its contact and type ids as a flat API model. StateZipCountry composes a
 * one-line state, zip and country string from the object's own fields each time it is read.
 */
namespace Bralario.Models.Api.v2
{
    using System;

    public class AddressSummaryJson
    {
        public long Id { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Town { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        public string Country { get; set; }

        public decimal Latitude { get; set; }

        public decimal Longitude { get; set; }

        public long ContactId { get; set; }

        public string ContactName { get; set; }

        public long ContactTypeId { get; set; }

        public long AddressTypeId { get; set; }

        public string ContactAddressName { get; set; }

        // Helpers
        public ContactAddressType AddressType { get; set; }

        /// <summary>
        /// Recomputed on every get from State, ZipCode and Country; it has no setter, so it always
        /// reflects the current field values.
        /// </summary>
        public string StateZipCountry => this.GetComposedStateZipCountry();

        public string Singleline { get; set; }

        /// <summary>
        /// Example: State "QLD", ZipCode "4000" and Country "Australia" give "QLD, 4000 Australia".
        /// With only Country set, the leading space is trimmed away, giving "Australia". With all
        /// three null or empty, the result is an empty string.
        /// </summary>
        private string GetComposedStateZipCountry()
        {
            string ret = "";

            if (!string.IsNullOrEmpty(this.State) && !string.IsNullOrEmpty(this.ZipCode))
            {
                ret += this.State + ", " + this.ZipCode;
            }
            else if (!string.IsNullOrEmpty(this.State))
            {
                ret += this.State;
            }
            else if (!string.IsNullOrEmpty(this.ZipCode))
            {
                ret += this.ZipCode;
            }

            if (!string.IsNullOrEmpty(this.Country))
            {
                ret += (" " + this.Country);
            }

            return ret.Trim();
        }
    }
}
