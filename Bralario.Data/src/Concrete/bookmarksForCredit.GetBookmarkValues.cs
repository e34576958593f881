/*
 * Fills document bookmarks for a credit note: each requested bookmark name becomes a text value
 * taken from the credit, its own invoice stage, the parent invoice stage being credited and that
 * stage's invoice. GetBookmarkValues loads these four records once through a new data connection,
 * then maps each name through a single switch. Amounts are formatted with the "N2" format, and
 * foreign-currency variants go through ForeignCurrencyConverter.BaseToForeign using the credit
 * invoice's exchange rate. CurrentCredit must be set before the call, since every lookup starts
 * from it.
 */
namespace Bralario.Data.Concrete
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Models;
    using Infrastructure.Utilities;

    public partial class bookmarksForCredit : bookmarksBase
    {
        /// <summary>
        /// Returns one string per input name, in the same order, so callers can pair names and
        /// values by index. The records are read once before the loop and shared by every case, so
        /// a repeated name is computed again from the same data.
        /// </summary>
        public override List<string> GetBookmarkValues(List<string> bookmarks)
        {
            // Resolved once up front even when no currency bookmark is asked for; only the
            // "CURRENCY SYMBOL" case reads it.
            var defaultCurrency = GetDefaultCurrency();

            var db = NewDataConnection(null);
            // The credit's own stage, used by "FEE TYPE", "NEW RESIDUAL" and the STAGE CREDIT
            // cases.
            var creditStage = db.InvoiceStages.Find(CurrentCredit.InvoiceStageId);
            // Most summary bookmarks come from this parent stage, not the credit's stage, so they
            // describe the stage being credited.
            var parentInvoiceStage = db.InvoiceStages.Find(CurrentCredit.ParentInvoiceStage.InvoiceStageId);
            var parentInvoice = db.Invoices.Find(CurrentCredit.ParentInvoiceStage.InvoiceId);
            // The credit invoice supplies the exchange rate for every FOREIGN CURRENCY case and
            // the PROJECT CREDIT totals.
            var creditInvoice = db.Invoices.Find(CurrentCredit.InvoiceId);
            // A second instance sharing the current invoice, credit, last transaction and the
            // connection just opened; in this method it is used only for GetPercent in the two CAP
            // % cases.
            var nec = new bookmarksForCredit { CurrentInvoice = CurrentInvoice, CurrentCredit = CurrentCredit, LastTransaction = LastTransaction, Db = db };
            var bookmarkValues = new List<string>();
            
            foreach (var b in bookmarks)
            {
                var bookmark = String.Empty;
                // Names are upper-cased before matching, so "Stage Name" and "STAGE NAME" give the
                // same value; the labels must stay upper case to match.
                switch (b.ToUpper())
                {
                    // STAGE DETAIL
                    case "STAGE NAME":
                        // With "?." a null parent stage short-circuits the whole member chain, so
                        // the bookmark becomes null rather than throwing; the same holds for every
                        // parentInvoiceStage?. and parentInvoice?. case below.
                        bookmark = parentInvoiceStage?.Name;
                        break;
                    case "STAGE NOTE":
                        bookmark = parentInvoiceStage?.Stage.Note;
                        break;
                    case "STAGE MANAGER":
                        bookmark = parentInvoiceStage?.Manager.Name;
                        break;
                    case "STAGE CLIENT REFERENCE":
                        bookmark = parentInvoiceStage?.Stage.ClientNumber;
                        break;
                    case "FEE TYPE":
                        // Read from the credit's stage without a null guard, unlike the
                        // parent-stage cases around it.
                        bookmark = creditStage.FeeType;
                        break;
                    case "CURRENCY SYMBOL":
                        // The default currency symbol, whereas the next case uses the symbol of
                        // the parent invoice's project currency.
                        bookmark = defaultCurrency.Symbol;
                        break;
                    case "CURRENCY SYMBOL FOREIGN CURRENCY":
                        bookmark = parentInvoice?.Project.Currency.Symbol;
                        break;
                    // INVOICE STAGE SUMMARY COSTS
                    case "RESIDUAL":
                        bookmark = parentInvoiceStage?.Residual.ToString("N2");
                        break;
                    case "NEW RESIDUAL":
                        // Takes this claim off the parent stage's residual and then adds back the
                        // size of the credit. Example: Residual 1000, TotalExTax 200, CreditsExTax
                        // -150 gives 800 + 150 = 950, shown as "950.00" in an en-US culture. If
                        // the parent stage is null, both steps stay null and the bookmark is null.
                        var residual = parentInvoiceStage?.Residual - parentInvoiceStage?.TotalExTax;
                        var newResidual = residual + Math.Abs(creditStage.CreditsExTax);
                        bookmark = newResidual?.ToString("N2");
                        break;
                    case "BUDGET":
                        bookmark = parentInvoiceStage?.Budget.ToString("N2");
                        break;
                    case "BUDGET FOREIGN CURRENCY":
                        // The base amount is converted with the credit invoice's exchange rate,
                        // not a rate stored on the parent invoice; the other FOREIGN CURRENCY
                        // cases follow the same pattern.
                        var budgetFC = ForeignCurrencyConverter.BaseToForeign(parentInvoiceStage?.Budget, creditInvoice.ExchangeRate);
                        bookmark = budgetFC.ToString("N2");
                        break;
                    case "AGREED FEE":
                        bookmark = parentInvoiceStage?.AgreedFee.ToString("N2");
                        break;
                    case "OVERALL COMPLETE %":
                        bookmark = parentInvoiceStage?.Percent.ToString("N2");
                        break;
                    case "PREVIOUS COMPLETE %":
                        bookmark = parentInvoiceStage?.InvoicedPercent.ToString("N2");
                        break;
                    case "OVERALL CLAIM":
                        // Earlier claims plus this claim, e.g. 3000 + 500 gives "3,500.00"; "TOTAL
                        // CLAIMS" below adds the same two values.
                        var claim = parentInvoiceStage?.PreviouslyInvoiced + parentInvoiceStage?.TotalExTax;
                        bookmark = claim?.ToString("N2");
                        break;
                    case "PREVIOUS CLAIMS":
                        bookmark = parentInvoiceStage?.PreviouslyInvoiced.ToString("N2");
                        break;
                    case "THIS CLAIM":
                        bookmark = parentInvoiceStage?.TotalExTax.ToString("N2");
                        break;
                    case "THIS CLAIM FOREIGN CURRENCY":
                        var claimFC = ForeignCurrencyConverter.BaseToForeign(parentInvoiceStage?.TotalExTax, creditInvoice.ExchangeRate);
                        bookmark = claimFC.ToString("N2");
                        break;
                    case "TAX":
                        bookmark = parentInvoiceStage?.TotalTax.ToString("N2");
                        break;
                    case "TAX FOREIGN CURRENCY":
                        var taxFC = ForeignCurrencyConverter.BaseToForeign(parentInvoiceStage?.TotalTax, creditInvoice.ExchangeRate);
                        bookmark = taxFC.ToString("N2");
                        break;
                    case "THIS CLAIM (INC TAX)":
                        bookmark = parentInvoiceStage?.TotalIncTax.ToString("N2");
                        break;
                    case "THIS CLAIM (INC TAX) FOREIGN CURRENCY":
                        var claimTotalFC = ForeignCurrencyConverter.BaseToForeign(parentInvoiceStage?.TotalIncTax, creditInvoice.ExchangeRate);
                        bookmark = claimTotalFC.ToString("N2");
                        break;
                    // INVOICE SUMMARY COSTS
                    case "INVOICE NUMBER":
                        bookmark = parentInvoice?.InvoiceNumber;
                        break;
                    case "AGREED FEE TOTAL":
                        // Sums over every stage on the parent invoice, not just the stage being
                        // credited; an invoice with no stages gives 0, shown as "0.00".
                        var agreedFeeTotal = parentInvoice?.InvoiceStages.Sum(s => s.AgreedFee);
                        bookmark = agreedFeeTotal?.ToString("N2");
                        break;
                    case "PREVIOUS INVOICED TOTAL":
                        var previousTotal = parentInvoice?.InvoiceStages.Sum(s => s.PreviouslyInvoiced);
                        bookmark = previousTotal?.ToString("N2");
                        break;
                    case "OVERALL INVOICED TOTAL":
                        // Each stage adds its earlier invoicing and its current ex-tax total
                        // before the stages are summed, so this is the invoice-wide form of
                        // "OVERALL CLAIM".
                        var overallTotal = parentInvoice?.InvoiceStages.Sum(s => s.PreviouslyInvoiced + s.TotalExTax);
                        bookmark = overallTotal?.ToString("N2");
                        break;
                    case "INVOICE TOTAL":
                        bookmark = parentInvoice?.TotalExTax.ToString("N2");
                        break;
                    case "INVOICE TOTAL FOREIGN CURRENCY":
                        var invoiceTotalFC = ForeignCurrencyConverter.BaseToForeign(parentInvoice?.TotalExTax, creditInvoice.ExchangeRate);
                        bookmark = invoiceTotalFC.ToString("N2");
                        break;
                    case "INVOICE TAX TOTAL":
                        bookmark = parentInvoice?.TotalTax.ToString("N2");
                        break;
                    case "INVOICE TAX TOTAL FOREIGN CURRENCY":
                        var invoiceTaxTotalFC = ForeignCurrencyConverter.BaseToForeign(parentInvoice?.TotalTax, creditInvoice.ExchangeRate);
                        bookmark = invoiceTaxTotalFC.ToString("N2");
                        break;
                    case "INVOICE TOTAL (INC TAX)":
                        bookmark = parentInvoice?.TotalIncTax.ToString("N2");
                        break;
                    case "INVOICE TOTAL (INC TAX) FOREIGN CURRENCY":
                        var invoiceTotalIncTaxFC = ForeignCurrencyConverter.BaseToForeign(parentInvoice?.TotalIncTax, creditInvoice.ExchangeRate);
                        bookmark = invoiceTotalIncTaxFC.ToString("N2");
                        break;
                    // PROJECT AND STAGE CLAIM
                    case "CONTRACT VALUE":
                        // Contract figures come from the Stage record linked to the parent invoice
                        // stage, not from the invoice stage itself.
                        bookmark = parentInvoiceStage?.Stage.ContractAmount.ToString("N2");
                        break;
                    case "CONTRACT VALUE FOREIGN CURRENCY":
                        var contractValueFC = ForeignCurrencyConverter.BaseToForeign(parentInvoiceStage?.Stage.ContractAmount, creditInvoice.ExchangeRate);
                        bookmark = contractValueFC.ToString("N2");
                        break;
                    case "CLAIM OF CONTRACT %":
                        bookmark = parentInvoiceStage?.Stage.ContractPercent.ToString("N2");
                        break;
                    // STAGE CLAIM
                    case "STAGE CHARGE":
                        // Reads the same field as "THIS CLAIM"; both names give the same text.
                        bookmark = parentInvoiceStage?.TotalExTax.ToString("N2");
                        break;
                    case "STAGE CHARGE FOREIGN CURRENCY":
                        var chargeFC = ForeignCurrencyConverter.BaseToForeign(parentInvoiceStage?.TotalExTax, creditInvoice.ExchangeRate);
                        bookmark = chargeFC.ToString("N2");
                        break;
                    case "STAGE TAX":
                        bookmark = parentInvoiceStage?.TotalTax.ToString("N2");
                        break;
                    case "STAGE TAX FOREIGN CURRENCY":
                        var taxFC2 = ForeignCurrencyConverter.BaseToForeign(parentInvoiceStage?.TotalTax, creditInvoice.ExchangeRate);
                        bookmark = taxFC2.ToString("N2");
                        break;
                    case "STAGE CHARGE (INC TAX)":
                        bookmark = parentInvoiceStage?.TotalIncTax.ToString("N2");
                        break;
                    case "STAGE CHARGE (INC TAX) FOREIGN CURRENCY":
                        var chargeIncFC = ForeignCurrencyConverter.BaseToForeign(parentInvoiceStage?.TotalIncTax, creditInvoice.ExchangeRate);
                        bookmark = chargeIncFC.ToString("N2");
                        break;
                    case "CAP VALUE":
                        bookmark = parentInvoiceStage?.Stage.CapValue.ToString("N2");
                        break;
                    case "CAP VALUE FOREIGN CURRENCY":
                        var capFC = ForeignCurrencyConverter.BaseToForeign(parentInvoiceStage?.Stage.CapValue, creditInvoice.ExchangeRate);
                        bookmark = capFC.ToString("N2");
                        break;
                    case "CAP USED %":
                        // Passes the cap value first and the used amount second; "CAP AVAILABLE %"
                        // passes the available amount in the same second position.
                        var percentUsed = nec.GetPercent(parentInvoiceStage?.Stage.CapValue, parentInvoiceStage?.Stage.CapUsed);
                        bookmark = percentUsed.ToString("N2");
                        break;
                    case "CAP AVAILABLE %":
                        var percentAvailable = nec.GetPercent(parentInvoiceStage?.Stage.CapValue, parentInvoiceStage?.Stage.CapAvailable);
                        bookmark = percentAvailable.ToString("N2");
                        break;
                    case "TOTAL CLAIMS":
                        var totalClaimed = parentInvoiceStage?.TotalExTax + parentInvoiceStage?.PreviouslyInvoiced;
                        bookmark = totalClaimed?.ToString("N2");
                        break;
                    case "TRANSACTION COUNT":
                        // An integer count written without "N2", so it has no decimals; it counts
                        // only the parent stage's transactions.
                        bookmark = parentInvoiceStage?.Transactions.Count.ToString();
                        break;
                    case "TOTAL NO UNITS":
                        // Flattens the transactions of every stage on the parent invoice before
                        // summing, so this and the next three totals cover the whole invoice,
                        // unlike "TRANSACTION COUNT".
                        var totalUnits = parentInvoice?.InvoiceStages.SelectMany(s => s.Transactions).Sum(t => t.InvoiceUnits);
                        bookmark = totalUnits?.ToString("N2");
                        break;
                    case "TOTAL CHARGE":
                        var totalCharge = parentInvoice?.InvoiceStages.SelectMany(s => s.Transactions).Sum(t => t.InvoiceTotalExTax);
                        bookmark = totalCharge?.ToString("N2");
                        break;
                    case "TOTAL TAX":
                        var totalTax = parentInvoice?.InvoiceStages.SelectMany(s => s.Transactions).Sum(t => t.InvoiceTotalTax);
                        bookmark = totalTax?.ToString("N2");
                        break;
                    case "TOTAL CHARGE (INC TAX)":
                        var totalChargeIncTax = parentInvoice?.InvoiceStages.SelectMany(s => s.Transactions).Sum(t => t.InvoiceTotalIncTax);
                        bookmark = totalChargeIncTax?.ToString("N2");
                        break;
                    // STAGE CREDIT
                    case "STAGE CREDIT TOTAL EX TAX":
                        // Math.Abs shows the credit amount as a positive number, so -150 appears
                        // as "150.00"; each stage and project credit case takes the absolute value
                        // before any currency conversion.
                        bookmark = Math.Abs(creditStage.AmountExTax).ToString("N2");
                        break;
                    case "STAGE CREDIT TOTAL EX TAX FOREIGN CURRENCY":
                        var stageTotalExFc = ForeignCurrencyConverter.BaseToForeign(Math.Abs(creditStage.AmountExTax), creditInvoice.ExchangeRate);
                        bookmark = stageTotalExFc.ToString("N2");
                        break;
                    case "STAGE CREDIT TOTAL INC TAX":
                        bookmark = Math.Abs(creditStage.AmountIncTax).ToString("N2");
                        break;
                    case "STAGE CREDIT TOTAL INC TAX FOREIGN CURRENCY":
                        var stageTotalIncFc = ForeignCurrencyConverter.BaseToForeign(Math.Abs(creditStage.AmountIncTax), creditInvoice.ExchangeRate);
                        bookmark = stageTotalIncFc.ToString("N2");
                        break;
                    case "STAGE CREDIT TAX TOTAL":
                        bookmark = Math.Abs(creditStage.AmountTax).ToString("N2");
                        break;
                    case "STAGE CREDIT TAX TOTAL FOREIGN CURRENCY":
                        var stageTaxTotalFc = ForeignCurrencyConverter.BaseToForeign(Math.Abs(creditStage.AmountTax), creditInvoice.ExchangeRate);
                        bookmark = stageTaxTotalFc.ToString("N2");
                        break;
                    // PROJECT CREDIT
                    case "CREDIT TOTAL EX TAX":
                        // Totals of the whole credit invoice, as opposed to the STAGE CREDIT
                        // cases, which read only the credit's own stage.
                        bookmark = Math.Abs(creditInvoice.TotalExTax).ToString("N2");
                        break;
                    case "CREDIT TOTAL EX TAX FOREIGN CURRENCY":
                        var totalExFc = ForeignCurrencyConverter.BaseToForeign(Math.Abs(creditInvoice.TotalExTax), creditInvoice.ExchangeRate);
                        bookmark = totalExFc.ToString("N2");
                        break;
                    case "CREDIT TOTAL INC TAX":
                        bookmark = Math.Abs(creditInvoice.TotalIncTax).ToString("N2");
                        break;
                    case "CREDIT TOTAL INC TAX FOREIGN CURRENCY":
                        var totalIncFc = ForeignCurrencyConverter.BaseToForeign(Math.Abs(creditInvoice.TotalIncTax), creditInvoice.ExchangeRate);
                        bookmark = totalIncFc.ToString("N2");
                        break;
                    case "CREDIT TAX TOTAL":
                        bookmark = Math.Abs(creditInvoice.TotalTax).ToString("N2");
                        break;
                    case "CREDIT TAX TOTAL FOREIGN CURRENCY":
                        var creditTaxTotalFc = ForeignCurrencyConverter.BaseToForeign(Math.Abs(creditInvoice.TotalTax), creditInvoice.ExchangeRate);
                        bookmark = creditTaxTotalFc.ToString("N2");
                        break;
                    case "CREDIT NUMBER":
                        bookmark = creditInvoice.InvoiceNumber;
                        break;
                    default:
                        // An unrecognised name is returned unchanged in its original casing, so
                        // unknown bookmarks show their own names instead of being dropped.
                        bookmark = b;
                        break;
                }

                // Exactly one entry is added per input name, which may be null, so the output list
                // matches the input in length and order.
                bookmarkValues.Add(bookmark);
            }

            return bookmarkValues;
        }
    }
}
