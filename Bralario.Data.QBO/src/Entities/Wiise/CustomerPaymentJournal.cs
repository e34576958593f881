/*
 * Describes a customer payment journal with its code and display name, exposed through
 * ICustomerPaymentJournal, with the etag read from "@odata.etag".
 */
using Newtonsoft.Json;
using Bralario.Models.Abstract;
using System;

namespace Bralario.Data.QBO.Entities.Wiise
{
    public class CustomerPaymentJournal : EndpointModelBase, ICustomerPaymentJournal
    {
        [JsonProperty(PropertyName = "@odata.etag")] public string OdataEtag { get; set; }
        public string Id { get; set; }
        public string Code { get; set; }
        public string DisplayName { get; set; }
        public DateTime LastModifiedDateTime { get; set; }
    }
}
