/*
 * Models a sales invoice for JSON exchange: invoice, posting and due dates, customer and bill-to
 * address, tax flag, total, a Status string and the line list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Bralario.Data.QBO.Entities.Wiise
{
    /// <summary>
    /// Sales invoice with its lines; the lines are read separately and may be null.
    /// </summary>
    public class SalesInvoice : EndpointModelBase
    {
        [JsonProperty(PropertyName = "@odata.etag")]
        public string OdataEtag { get; set; }
        public string Id { get; set; }
        public string Number { get; set; }
        public DateTime InvoiceDate { get; set; }
        public DateTime PostingDate { get; set; }
        public DateTime DueDate { get; set; }
        public string CustomerNumber { get; set; }
        public string BillToAddressLine1 { get; set; }
        public string BillToAddressLine2 { get; set; }
        public string BillToCity { get; set; }
        public string BillToCountry { get; set; }
        public string BillToPostCode { get; set; }
        public string Email { get; set; }
        public bool PricesIncludeTax { get; set; }
        public decimal TotalAmountIncludingTax { get; set; }
        /// <summary>
        /// Status is a plain string, and no set of allowed values is enforced here.
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// A null list tells "lines not loaded" apart from an empty list, which means the invoice
        /// has no lines.
        /// </summary>
        public List<SalesInvoiceLines> SalesInvoiceLines { get; set; }
    }
}
