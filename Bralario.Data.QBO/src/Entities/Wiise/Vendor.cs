/*
 * Models a vendor record for JSON exchange: number, display name, postal address, contact details
 * and last modification time.
 */
using Newtonsoft.Json;
using System;

namespace Bralario.Data.QBO.Entities.Wiise
{
    /// <summary>
    /// Vendor (supplier) record.
    /// </summary>
    public class Vendor : EndpointModelBase
    {
        [JsonProperty(PropertyName = "@odata.etag")]
        public string OdataEtag { get; set; }
        public string Id { get; set; }
        public string Number { get; set; }
        public string DisplayName { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string PostalCode { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Non-nullable, so a missing timestamp deserializes as DateTime.MinValue.
        /// </summary>
        public DateTime LastModifiedDateTime { get; set; }
    }
}
