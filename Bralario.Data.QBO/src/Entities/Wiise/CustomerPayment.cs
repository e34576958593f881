/*
 * Describes one customer payment as read from or sent as JSON, carrying the customer, posting
 * date, document numbers, amount, the invoice it applies to and its last change time.
 */
using Newtonsoft.Json;
using Bralario.Models.CustomJsonConverters;
using System;
using System.Collections.Generic;

namespace Bralario.Data.QBO.Entities.Wiise
{
    public class CustomerPayment : EndpointModelBase
    {
        [JsonProperty(PropertyName = "@odata.etag")] public string OdataEtag { get; set; }
        
        public string Id { get; set; }

        public int LineNumber { get; set; }

        public string CustomerId { get; set; }

        public string CustomerNumber { get; set; }
        public string ContactId { get; set; }
        public DateTime PostingDate { get; set; }
        public string DocumentNumber { get; set; }
        public string ExternalDocumentNumber { get; set; }

        /// <summary>
        /// The payment amount.
        /// </summary>
        [JsonConverter(typeof(QuotedNumericConverter))] 
        public decimal Amount { get; set; }
        /// <summary>
        /// The target invoice can be given by its id, by its number, or by both.
        /// </summary>
        public string AppliesToInvoiceId { get; set; }
        public string AppliesToInvoiceNumber { get; set; }
        public string Description { get; set; }
        public string Comment { get; set; }
        public DateTime LastModifiedDateTime { get; set; }

        private List<CustomerPaymentJournal> CustomerPaymentsJournals { get; set; }
    }
}
