using Newtonsoft.Json;

namespace Bralario.Data.QBO.Entities.Wiise
{
    /// <summary>
    /// One line of a purchase invoice; LineType is "Item" or "Comment".
    /// </summary>
    public class PurchaseInvoiceLine : EndpointModelBase
    {
        [JsonProperty(PropertyName = "@odata.etag")]
        public string OdataEtag { get; set; }
        public string Id { get; set; }
        public string LineType { get; set; }
        public string ItemId { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnitCost { get; set; }
        public string TaxCode { get; set; }
    }
}
