/*
 * Derives an invoice stage's invoiced percentages from its amounts and agreed fee, writing the
 * results back onto the stage. Both methods follow one pattern: 0 when the fee type has no invoice
 * percent or either figure is 0, 100 once the amount reaches the fee, otherwise the ratio times
 * 100 rounded to two places, and any negative result is then raised to 0.
 */
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models.Abstract;
using System;
using System.Web;

namespace Bralario.Models
{
    public static class InvoiceStageExtensions
    {
        /// <summary>
        /// Uses TotalExTax plus PreviouslyInvoiced: with AgreedFee 10000, PreviouslyInvoiced 2500
        /// and TotalExTax 1500, the total of 4000 gives 40.00, while a total of 12000 gives 100.
        /// </summary>
        public static void CalculatePercentInvoiced(this InvoiceStage invoiceStage)
        {
            if (!invoiceStage.AutoInvoicedPercent)
                return; //Not calculated when Ad-hoc

            decimal invoicedThisMonth = invoiceStage.TotalExTax;

            // Total including all previous invoices
            decimal totalInvoiced = invoicedThisMonth + invoiceStage.PreviouslyInvoiced;

            if (!invoiceStage.HasInvoicePercent)
            {
                invoiceStage.InvoicedPercent = 0;
            }
            else if (totalInvoiced == 0 || invoiceStage.AgreedFee == 0)
            {
                invoiceStage.InvoicedPercent = 0;
            }
            else if (totalInvoiced >= invoiceStage.AgreedFee)
            {
                invoiceStage.InvoicedPercent = 100;
            }
            else
            {
                invoiceStage.InvoicedPercent = Math.Round((totalInvoiced / invoiceStage.AgreedFee) * 100, 2);
            }

            // A negative total, e.g. -500 against an AgreedFee of 10000, gives -5, which this
            // raises to 0.
            if (invoiceStage.InvoicedPercent < 0)
            {
                invoiceStage.InvoicedPercent = 0;
            }
        }

        /// <summary>
        /// Unlike CalculatePercentInvoiced, it ignores AutoInvoicedPercent and always overwrites
        /// PreviouslyInvoicedPercent; PreviouslyInvoiced 2500 against AgreedFee 10000 gives 25.00.
        /// </summary>
        public static void CalculatePreviousPercentInvoiced(this InvoiceStage invoiceStage)
        {
            if (!invoiceStage.HasInvoicePercent)
            {
                invoiceStage.PreviouslyInvoicedPercent = 0;
            }
            else if (invoiceStage.PreviouslyInvoiced == 0 || invoiceStage.AgreedFee == 0)
            {
                invoiceStage.PreviouslyInvoicedPercent = 0;
            }
            else if (invoiceStage.PreviouslyInvoiced >= invoiceStage.AgreedFee)
            {
                invoiceStage.PreviouslyInvoicedPercent = 100;
            }
            else
            {
                invoiceStage.PreviouslyInvoicedPercent = Math.Round((invoiceStage.PreviouslyInvoiced / invoiceStage.AgreedFee) * 100, 2);
            }

            if (invoiceStage.PreviouslyInvoicedPercent < 0)
            {
                invoiceStage.PreviouslyInvoicedPercent = 0;
            }
        }
    }
}
