using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// One audit entry of an action on an invoice (shared, sent, viewed), kept in table storage.
    /// </summary>
    public class InvoiceAudit
    {
        public string Action { get; set; }
        public DateTime AuditDateTime { get; set; }
        public string Id { get; set; }
        public long InvoiceId { get; set; }
        public string Note { get; set; }
        public long ProjectId { get; set; }
        public string UserFullname { get; set; }
        public string Username { get; set; }
    }
}
