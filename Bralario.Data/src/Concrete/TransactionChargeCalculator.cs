/*
 * Recomputes the derived money fields of a transaction charge from its units, cost, rate
 * variation, status and project. Calculate runs in a fixed order: it prices the charge by
 * transaction type, sets or clears invoice and draft-invoice fields by status, sets WIP and
 * potential values, and finally calls CalculateRevenueMarkup. Each step reads values that earlier
 * steps wrote, so changing the order changes the results. The class keeps no state, and all input
 * and output live on the charge passed in.
 */
using System;
using System.Collections.Generic;
using Bralario.Data.Abstract;
using Bralario.Models.Abstract;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete
{
    public class TransactionChargeCalculator: ITransactionChargeCalculator
    {
        //When a transactioncharge record is created or updated, Units, Value or ValueTotal may be changed manually by the user and all depending calculations must be updated.

        public void Calculate(ITransactionCharge transaction)
        {
            // Time charges multiply the variation value by the overtime factor and round to cents,
            // halves away from zero. For example, a value of 100 and a factor of 1.5 give a Value
            // of 150.00, and 7.5 time units give a ValueTotal of 1125.00. A fee rate keeps
            // ValueTotal at 150.00, and other rate types leave it unchanged.
            if (transaction.TransactionTypeId == TransactionType.Time)
            {
                transaction.RateValue = transaction.RateVariation_Value;
                transaction.Value = Math.Round(transaction.Overtime_RateFactor * transaction.RateValue, 2, MidpointRounding.AwayFromZero);
                if (transaction.Rate_TypeId == (long)RateType.Time)
                {

                    transaction.ValueTotal = Math.Round(transaction.Value * transaction.Units, 2, MidpointRounding.AwayFromZero);
                }
                else if (transaction.Rate_TypeId == (long)RateType.Fee)
                {
                    transaction.ValueTotal = transaction.Value;
                }
            }

            // Cash charges are priced from cost plus a percentage markup, and Value is then
            // derived per unit. For example, a cost of 80 at markup 10 gives a ValueTotal of
            // 88.00, and 3 units give a Value of 29.33. Zero units give a Value of 0 rather than
            // dividing by zero.
            if (transaction.TransactionTypeId == TransactionType.Cash)
            {
                transaction.Markup = transaction.RateVariation_Markup;
                transaction.ValueTotal = Math.Round(transaction.Cost * (1 + (transaction.Markup / 100)), 2, MidpointRounding.AwayFromZero);
                transaction.Value = transaction.Units == 0 ? 0 : Math.Round(transaction.ValueTotal / transaction.Units, 2, MidpointRounding.AwayFromZero);
                transaction.RateValue = transaction.ValueTotal;
            }

            if (transaction.TransactionTypeId == TransactionType.Travel) //List price
            {
                transaction.RateValue = transaction.RateVariation_Value;
                transaction.Value = transaction.RateValue;
                transaction.ValueTotal = Math.Round(transaction.Value * transaction.Units, 2, MidpointRounding.AwayFromZero);
            }

            if (transaction.TransactionTypeId == TransactionType.OfficeExpense) //List price again
            {
                transaction.RateValue = transaction.RateVariation_Value;
                transaction.Value = transaction.RateValue;
                transaction.ValueTotal = Math.Round(transaction.Value * transaction.Units, 2, MidpointRounding.AwayFromZero);
            }

            // Bills are priced the same way as cash charges.
            if (transaction.TransactionTypeId == TransactionType.Bill)
            {
                transaction.Markup = transaction.RateVariation_Markup;
                transaction.ValueTotal = Math.Round(transaction.Cost * (1 + (transaction.Markup / 100)), 2, MidpointRounding.AwayFromZero);
                transaction.Value = transaction.Units == 0 ? 0 : Math.Round(transaction.ValueTotal / transaction.Units, 2, MidpointRounding.AwayFromZero);
                transaction.RateValue = transaction.ValueTotal;
            }


            // Types matching none of the branches above keep their existing Value and ValueTotal.
            // Written-off charges and office-project charges invoice nothing: their invoice and
            // revenue fields become zero, the invoice markup becomes the negative ValueTotal, and
            // the invoice number is W/OFF.
            if (transaction.StatusId == (long)TransactionStatus.WrittenOff || transaction.Project_IsOfficeProject)
            {
                transaction.InvoiceValue = 0;
                transaction.InvoiceMarkup = transaction.InvoiceValue - transaction.ValueTotal;
                transaction.RevenueMarkupExTax = -1 * transaction.ValueTotal;
                transaction.InvoiceValueTotal = 0;
                transaction.InvoiceOriginalValue = 0;
                transaction.InvoiceOriginalValueTotal = 0;
                transaction.InvoiceTotalExTax = 0;
                transaction.InvoiceUnits = 0;
                transaction.InvoiceNumber = "W/OFF";
                transaction.RevenueExTax = 0;
                transaction.RevenueTotalExTax = 0;
                transaction.NetInvoiceExTax = 0;
                transaction.NetInvoiceTotalExTax = 0;
            }
            else if (transaction.StatusId != (long)TransactionStatus.Invoiced &&
                    transaction.StatusId != (long)TransactionStatus.DraftInvoice)
            {
                // Charges that are neither invoiced nor on a draft invoice have their invoice and
                // draft fields reset; Invoiced and DraftInvoice charges of non-office projects
                // reach neither branch, so their invoice figures are kept.
                transaction.InvoiceMarkup = transaction.Markup;
                transaction.InvoiceValue = 0;
                transaction.InvoiceValueTotal = 0;
                transaction.InvoiceOriginalValue = 0;
                transaction.InvoiceOriginalValueTotal = 0;
                // A fee is invoiced as a single unit, while other rates keep their existing
                // InvoiceUnits.
                transaction.InvoiceUnits = transaction.Rate_TypeId == (long)RateType.Fee ? 1 : transaction.InvoiceUnits;
                // InvoiceValueTotal was just set to 0, so this total is 0 as well.
                transaction.InvoiceTotalExTax = transaction.InvoiceValueTotal;
                transaction.InvoiceNumber = "";

                transaction.DraftInvoiceMarkup = transaction.Markup;
                transaction.DraftInvoiceValue = 0;
                transaction.DraftInvoiceValueTotal = 0;
                transaction.DraftInvoiceOriginalValue = 0;
                transaction.DraftInvoiceOriginalValueTotal = 0;
                transaction.DraftInvoiceUnits = transaction.Rate_TypeId == (long)RateType.Fee ? 1 : transaction.InvoiceUnits;
                transaction.DraftInvoiceTotalExTax = transaction.InvoiceValueTotal;
                transaction.DraftInvoiceNumber = "";

                transaction.RevenueExTax = 0;
                transaction.RevenueTotalExTax = 0;
                transaction.NetInvoiceExTax = 0;
                transaction.NetInvoiceTotalExTax = 0;
            }

            // Only non-office charges that are in WIP or on a draft invoice carry WIP values; all
            // others carry zero.
            if (!transaction.Project_IsOfficeProject && (transaction.StatusId == (long)TransactionStatus.WIP ||
                transaction.StatusId == (long)TransactionStatus.DraftInvoice))
            {
                transaction.WipValue = transaction.Value;
                transaction.WipValueTotal = transaction.ValueTotal;
            }
            else
            {
                transaction.WipValue = 0;
                transaction.WipValueTotal = 0;
            }


            if (transaction.StatusId == (long)TransactionStatus.Invoiced)
            {
                transaction.PotentialValue = transaction.InvoiceValue;
                transaction.PotentialValueTotal = transaction.InvoiceValueTotal;
            }
            else if (transaction.StatusId == (long)TransactionStatus.WrittenOff)
            {
                // Written-off charges on disbursement-or-sale stages keep their own value as
                // potential; other written-off charges take InvoiceValue, which was set to 0
                // above.
                if (transaction.Stage_FeeTypeId == (long)FeeType.DisbursementOrSale)
                {
                    transaction.PotentialValue = transaction.Value;
                    transaction.PotentialValueTotal = transaction.ValueTotal;
                }
                else
                {
                    transaction.PotentialValue = transaction.InvoiceValue;
                    transaction.PotentialValueTotal = transaction.InvoiceValueTotal;
                }
            }
            else
            {
                transaction.PotentialValue = transaction.Value;
                transaction.PotentialValueTotal = transaction.ValueTotal;
            }

            CalculateRevenueMarkup(transaction);
        }

        /// <summary>
        /// Revenue markup is revenue minus ValueTotal, and it is only set once a charge is invoiced
        /// or written off. For example, a RevenueTotalExTax of 1200 and a ValueTotal of 1125 give
        /// 75; a charge with zero revenue gives the negative ValueTotal.
        /// </summary>
        public void CalculateRevenueMarkup(ITransactionCharge transaction)
        {
            if (transaction.StatusId == (long)TransactionStatus.Invoiced ||
                transaction.StatusId == (long)TransactionStatus.WrittenOff)
            {
                transaction.RevenueMarkupExTax = transaction.RevenueTotalExTax - transaction.ValueTotal;
            }
            else
            {
                transaction.RevenueMarkupExTax = 0;
            }
        }

        /// <summary>
        /// Applies the same rule as CalculateRevenueMarkup to an invoice-side calculation object.
        /// </summary>
        public void CalculateRevenueMarkupFromInvoice(IInvoiceTransactionCalculation transaction)
        {
            if (transaction.StatusId == (long)TransactionStatus.Invoiced ||
                transaction.StatusId == (long)TransactionStatus.WrittenOff)
            {
                transaction.RevenueMarkupExTax = transaction.RevenueTotalExTax - transaction.ValueTotal;
            }
            else
            {
                transaction.RevenueMarkupExTax = 0;
            }
        }

    }
}
