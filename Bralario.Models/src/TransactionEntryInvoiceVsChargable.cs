/*
 * Carries a transaction's invoice date, status and the two totals that
 * TransactionDTO.InvoiceMarkupTotalConditionalSum subtracts, for comparing invoiced against
 * chargeable value.
 */
using Bralario.Infrastructure;
using System;

namespace Bralario.Models
{
    public class TransactionEntryInvoiceVsChargable
    {
        public long Id { get; set; }
        public DateTime InvoiceDate { get; set; }
        public long StatusId { get; set; }
        public decimal InvoiceValueTotal { get; set; }
        public decimal ValueTotal { get; set; }
    }
}
