/*
 * Represents a client invoice passed through the accounting connection, with its project, contact,
 * lines and validation messages. The constructor creates empty Errors and Lines lists and empty
 * tracking category names, so HasErrors is false and Lines can be enumerated straight away.
 * Currency data sits in separate fields after HasErrors.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Connect.Common
{
    public class ConnectInvoiceJson
    {
        #region Constructors
        public ConnectInvoiceJson()
        {
            Errors = new List<string>();
            Lines = new List<ConnectInvoiceLineJson>();
            TrackingCategory1Name = string.Empty;
            TrackingCategory2Name = string.Empty;
        }
        #endregion Constructors

        #region Properties
        public long Id { get; set; }
        public string ExternalId { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceDate { get; set; }
        public int InvoiceDateAsInt { get; set; }
        public long ProjectId { get; set; }
        public string ProjectNumber { get; set; }
        public string ProjectName { get; set; }
        public ConnectContactJson Contact { get; set; }
        public string TotalIncTaxDisplay { get; set; }
        public decimal TotalIncTax { get; set; }
        public List<string> Errors { get; set; }
        public bool Selected { get; set; }
        public List<ConnectInvoiceLineJson> Lines { get; set; }
        public string TrackingCategory1Name { get; set; }
        public string TrackingCategory2Name { get; set; }
        /// <summary>
        /// Counts only the messages in Errors. It does not inspect the lines or the contact's own
        /// Errors string.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                return Errors.Count > 0;
            }
        }
        /// <summary>
        /// Foreign total, symbol and code are stored beside BaseTotalIncTax and TotalIncTax. None
        /// of these amounts is derived from another here.
        /// </summary>
        public bool IsForeignCurrency { get; set; }
        public decimal ForeignTotalIncTax { get; set; }
        public decimal BaseTotalIncTax { get; set; }
        public string ForeignCurrencySymbol { get; set; }
        public string ForeignCurrencyCode { get; set; }
        #endregion Properties
    }
}
