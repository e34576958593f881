/*
 * Represents a credit note for the accounting connection, using the same line type as invoices. It
 * points back to the invoice it credits through ParentInvoiceId, ParentInvoiceNumber and
 * ParentExternalId. The constructor creates the Errors and Lines lists. Unlike the invoice, bill
 * and expense classes, it leaves the two tracking category names null.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Connect.Common
{
    public class ConnectCreditJson
    {
        #region Constructors
        public ConnectCreditJson()
        {
            Errors = new List<string>();
            Lines = new List<ConnectInvoiceLineJson>();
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

        public string ParentInvoiceNumber { get; set; }

        public string ParentExternalId { get; set; }

        /// <summary>
        /// Id of the credited invoice. It is zero when never assigned, because long defaults to
        /// zero.
        /// </summary>
        public long ParentInvoiceId { get; set; }

        public List<ConnectInvoiceLineJson> Lines { get; set; }
        public string TrackingCategory1Name { get; set; }
        public string TrackingCategory2Name { get; set; }

        public bool HasErrors
        {
            get
            {
                return Errors.Count > 0;
            }
        }

        /// <summary>
        /// Foreign currency figures sit beside TotalIncTax and BaseTotalIncTax. No conversion
        /// between these amounts happens in this class.
        /// </summary>
        public string ForeignCurrencySymbol { get; set; }
        public string ForeignCurrencyCode { get; set; }
        public bool IsForeignCurrency { get; set; }
        public decimal ForeignTotalIncTax { get; set; }
        public decimal BaseTotalIncTax { get; set; }
        #endregion Properties
    }
}
