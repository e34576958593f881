using System.Collections.Generic;
using Bralario.Models.Abstract;

namespace Bralario.Models
{
    /// <summary>
    /// Everything the invoice calculator works on for one invoice: the invoice, the credits,
    /// reversals and write-offs raised against it, its payments, its stages (with the stages of
    /// those credits) and its transactions. The calculator updates them in place; when the invoice
    /// is itself a credit it sets ProcessParentInvoiceId instead, for the parent to be
    /// recalculated. The lists start empty.
    /// </summary>
    public class InvoiceCalculatorData
    {
        public InvoiceCalculatorData()
        {
            Credits = new List<Invoice>();
            Payments = new List<IInvoicePaymentCalculation>();
            InvoiceStages = new List<IInvoiceStageCalculation>();
            Transactions = new List<IInvoiceTransactionCalculation>();
        }

        public Invoice Invoice { get; set; }
        public List<Invoice> Credits { get; set; }
        public List<IInvoicePaymentCalculation> Payments { get; set; }
        public List<IInvoiceStageCalculation> InvoiceStages { get; set; }
        public List<IInvoiceTransactionCalculation> Transactions { get; set; }

        /// <summary>
        /// Id of the parent invoice to recalculate in place of this one; 0 when there is none.
        /// </summary>
        public long ProcessParentInvoiceId { get; set; }
    }
}
