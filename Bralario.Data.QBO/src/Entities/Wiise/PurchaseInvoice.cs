/*
 * Models a purchase invoice for JSON exchange through Newtonsoft.Json: vendor and invoice numbers,
 * three dates, a tax flag, the total and the line list. Only the etag member needs an explicit
 * JSON name.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Bralario.Data.QBO.Entities.Wiise
{
    /// <summary>
    /// Purchase invoice (bill); VendorInvoiceNumber carries the bill number sent to the service.
    /// </summary>
    public class PurchaseInvoice : EndpointModelBase
    {
        [JsonProperty(PropertyName = "@odata.etag")]
        public string OdataEtag { get; set; }
        public string Id { get; set; }
        public string Number { get; set; }
        public string VendorInvoiceNumber { get; set; }
        public string VendorNumber { get; set; }
        /// <summary>
        /// The three dates are non-nullable, so a date absent from the JSON stays
        /// DateTime.MinValue.
        /// </summary>
        public DateTime InvoiceDate { get; set; }
        public DateTime PostingDate { get; set; }
        public DateTime DueDate { get; set; }
        public bool PricesIncludeTax { get; set; }
        public decimal TotalAmountIncludingTax { get; set; }
        public List<PurchaseInvoiceLine> PurchaseInvoiceLines { get; set; }
    }
}
