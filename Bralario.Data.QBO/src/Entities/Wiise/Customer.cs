/*
 * Holds one customer record as read from or written to an endpoint, with Json.NET mapping the
 * "@odata.etag" member onto OdataEtag and the other properties by name.
 */
using Newtonsoft.Json;
using System;

namespace Bralario.Data.QBO.Entities.Wiise
{
    /// <summary>
    /// Customer record; Type is "Company" or "Person", and the payment method is given by id.
    /// </summary>
    public class Customer : EndpointModelBase
    {
        [JsonProperty(PropertyName = "@odata.etag")]
        public string OdataEtag { get; set; }
        public string Id { get; set; }
        public string Number { get; set; }
        public string DisplayName { get; set; }
        public string Type { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string PostalCode { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
        /// <summary>
        /// Unlike Id, this is a Guid, so a record that leaves it out keeps Guid.Empty.
        /// </summary>
        public Guid PaymentMethodId { get; set; }
        public DateTime LastModifiedDateTime { get; set; }
    }
}
