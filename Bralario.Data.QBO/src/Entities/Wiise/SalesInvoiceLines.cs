using Newtonsoft.Json;
using System;

namespace Bralario.Data.QBO.Entities.Wiise
{
    /// <summary>
    /// One line of a sales invoice or sales credit memo. LineType is "Account", "Item" or
    /// "Comment"; LineObjectNumber is the account or item number the line posts to.
    /// </summary>
    public class SalesInvoiceLines : EndpointModelBase
    {
        [JsonProperty(PropertyName = "@odata.etag")]
        public string OdataEtag { get; set; }
        public string Id { get; set; }
        public string DocumentId { get; set; }
        public int Sequence { get; set; }
        public string LineType { get; set; }
        public string LineObjectNumber { get; set; }
        public string AccountId { get; set; }
        public string ItemId { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public string TaxCode { get; set; }
        public decimal AmountExcludingTax { get; set; }
        public decimal TotalTaxAmount { get; set; }
        public decimal AmountIncludingTax { get; set; }
        public DateTime ShipmentDate { get; set; }
    }
}
