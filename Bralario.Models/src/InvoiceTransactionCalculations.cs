using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// This wraps the results sent back to the UI; Items may be null if it is never set.
    /// </summary>
    public class InvoiceTransactionCalculations
    {
        // Type for transmitting back to the UI
        public IList<InvoiceTransactionCalculation> Items { get; set; }
    }
}
