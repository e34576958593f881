using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class InvoiceCountsByStatus
    {
        public int DraftInvoiceCount { get; set; }
        public int UnpaidInvoiceCount { get; set; }
    }
}
