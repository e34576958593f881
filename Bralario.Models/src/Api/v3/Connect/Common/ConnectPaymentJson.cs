/*
 * Represents a payment against an invoice, linked by InvoiceId and InvoiceNumber and to a project
 * by ProjectId. Its date is held as text and as an integer. The constructor creates an empty
 * Errors list, so HasErrors starts false. ConnectSkippedRecordJson uses this same type for both
 * import and export payments.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Connect.Common
{
    public class ConnectPaymentJson
    {
        #region Constructors
        public ConnectPaymentJson()
        {
            Errors = new List<string>();
        }
        #endregion Constructors

        #region Properties
        public long Id { get; set; }

        public string ExternalId { get; set; }

        public string TotalIncTaxDisplay { get; set; }

        public decimal TotalIncTax { get; set; }

        public string Note { get; set; }

        public string PaymentDate { get; set; }

        public int PaymentDateAsInt { get; set; }

        public string InvoiceNumber { get; set; }

        public List<string> Errors { get; set; }

        public bool Selected { get; set; }

        public long InvoiceId { get; set; }

        public long ProjectId { get; set; }

        public string Account { get; set; }

        public string PaymentType { get; set; }

        public bool HasErrors
        {
            get
            {
                return Errors.Count > 0;
            }
        }

        /// <summary>
        /// Foreign currency amount and labels stored alongside TotalIncTax. No conversion is done
        /// here.
        /// </summary>
        public bool IsForeignCurrency { get; set; }
        public decimal ForeignTotalIncTax { get; set; }
        public string ForeignCurrencySymbol { get; set; }
        public string ForeignCurrencyCode { get; set; }
        #endregion Properties
    }
}
