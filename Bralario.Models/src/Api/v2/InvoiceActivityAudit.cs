/*
 * Records one invoice action: invoice and project ids, note, integer action code, time, user name
 * and invoice number.
 */
using System;

namespace Bralario.Models.Api.v2
{
    public class InvoiceActivityAudit
    {
        public long InvoiceId { get; set; }

        public long ProjectId { get; set; }

        public string Note { get; set; }

        public int Action { get; set; }

        public DateTime ActivityDateTime { get; set; }

        public string Username { get; set; }

        public string InvoiceNumber { get; set; }
    }
}
