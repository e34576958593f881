/*
 * Carries one transaction line for an invoice to and from JSON, pairing the task's rate and units
 * with the invoice's rate and units, plus charged value, total and text fields.
 */
using Newtonsoft.Json;
using Bralario.Infrastructure;
using System;
using System.Linq;
using System.Web;

namespace Bralario.Models
{
    public class InvoiceTransaction
    {
        //Used when copying from previous invoices no Transaction data is held as some items can exist in more than one period for a forecast invoice.

        public long Id { get; set; }
        [JsonIgnore]
        public long? InvoiceId { get; set; }
        public bool Selected { get; set; }

        public long TaskId { get; set; }
        public string TaskName { get; set; }
        public long RateTypeId { get; set; }
        public long RateVariationId { get; set; }
        public string RateName { get; set; }

        public decimal Units { get; set; }
        public long InvoiceRateVariationId { get; set; }
        public string InvoiceRateName { get; set; }
        public decimal InvoiceUnits { get; set; }
        public decimal ChargedValue { get; set; }
        public decimal Total { get; set; }
        public string Description { get; set; }

        public string Note { get; set; }
        [JsonIgnore]
        public string StaffOrContactName { get; set; }
        [JsonIgnore]
        public long StatusId { get; set; }
        public bool IsInvoiceline { get; set; }
        /// <summary>
        /// DateRead is left out of JSON; the two string properties below expose it instead,
        /// formatted on each read.
        /// </summary>
        [JsonIgnore]
        public DateTime DateRead { get; set; }

        public string DateShort
        {
            // Formats with the current culture's short date pattern, so the text varies with the
            // server's culture.
            get { return DateRead.ToShortDateString(); }
        }

        public string Date
        {
            get { return DateRead.ToISODate(); }
        }
    }
}
