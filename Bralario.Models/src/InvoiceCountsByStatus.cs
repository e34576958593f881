using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// How many of a contact's or project's invoices are drafts and how many are unpaid.
    /// </summary>
    public class InvoiceCountsByStatus
    {
        public int DraftInvoiceCount { get; set; }
        public int UnpaidInvoiceCount { get; set; }
    }
}
