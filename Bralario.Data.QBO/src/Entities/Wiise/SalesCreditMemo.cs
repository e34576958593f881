/*
 * Models a sales credit memo for JSON exchange: header, bill-to address, tax flag, total and
 * lines. The lines reuse the sales invoice line type rather than a credit-memo type.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Bralario.Data.QBO.Entities.Wiise
{
    /// <summary>
    /// Sales credit memo; InvoiceNumber names the invoice it credits.
    /// </summary>
    public class SalesCreditMemo : EndpointModelBase
    {
        [JsonProperty(PropertyName = "@odata.etag")]
        public string OdataEtag { get; set; }
        public string Id { get; set; }
        public string Number { get; set; }
        public DateTime CreditMemoDate { get; set; }
        public DateTime PostingDate { get; set; }
        public string CustomerNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public string BillToAddressLine1 { get; set; }
        public string BillToAddressLine2 { get; set; }
        public string BillToCity { get; set; }
        public string BillToCountry { get; set; }
        public string BillToPostCode { get; set; }
        public string Email { get; set; }
        public bool PricesIncludeTax { get; set; }
        public decimal TotalAmountIncludingTax { get; set; }
        /// <summary>
        /// Typed as SalesInvoiceLines, the same line class SalesInvoice uses, so both documents
        /// share one line shape.
        /// </summary>
        public List<SalesInvoiceLines> SalesCreditMemoLines { get; set; }
    }
}
