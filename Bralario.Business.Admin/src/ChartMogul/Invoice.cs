/*
 * Invoice payload for the import and read calls: an Invoice holds line items and transactions, and
 * InvoiceCollection wraps the invoices array that AddInvoice posts. Dates are plain strings that
 * are passed through unparsed.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bralario.Data.ChartMogul
{
    public class Invoice
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("external_id")]
        public string ExternalId { get; set; }

        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("due_date")]
        public string DueDate { get; set; }

        /// <summary>
        /// The lists start empty so that an invoice built in code can have items added directly,
        /// and an answer without the key leaves an empty list.
        /// </summary>
        [JsonProperty("line_items")]
        public List<LineItem> Items { get; set; } = new List<LineItem>();

        [JsonProperty("transactions")]
        public List<Transaction> Transactions { get; set; } = new List<Transaction>();
    }

    public class InvoiceCollection
    {
        [JsonProperty("invoices")]
        public List<Invoice> Invoices { get; set; } = new List<Invoice>();
    }

    public class LineItem
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// This holds the subscription's external id, not its uuid. Here and below, the property
        /// names differ from the JSON keys, and the key in the attribute is what goes over the
        /// wire.
        /// </summary>
        [JsonProperty("subscription_external_id")]
        public string SubscriptionId { get; set; }

        [JsonProperty("plan_uuid")]
        public string PlanUuid { get; set; }

        [JsonProperty("service_period_start")]
        public string SubscriptionStart { get; set; }

        [JsonProperty("service_period_end")]
        public string SubscriptionEnd { get; set; }

        /// <summary>
        /// In cents, tax included.
        /// </summary>
        [JsonProperty("amount_in_cents")]
        public int Amount { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Quantity, the amounts and ProRated are value types, so they are always serialized, 0 or
        /// false included, whatever the client's null-skipping setting.
        /// </summary>
        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        [JsonProperty("tax_amount_in_cents")]
        public int TaxAmount { get; set; }

        [JsonProperty("external_id")]
        public string ExternalId { get; set; }

        [JsonProperty("prorated")]
        public bool ProRated { get; set; }
    }

    public class Transaction
    {
        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("result")]
        public string Result { get; set; }

        [JsonProperty("external_id")]
        public string ExternalId { get; set; }
    }
}
