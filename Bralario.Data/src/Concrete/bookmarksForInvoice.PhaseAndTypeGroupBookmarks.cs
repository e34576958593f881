/*
 * Fills bookmark placeholders in Word table cells for an invoice document, producing per-phase and
 * per-transaction-type-group figures. Each Update method walks a row's cells and sends only cells
 * whose text contains '<' to a matching Get method, replacing the cell text with the result. The
 * Get methods split the cell with GetBookmarkTableCell into a list of bookmark names and a format
 * string, resolve each name to a value in order, and merge them with string.Format. Phase values
 * come mostly from summing the given InvoiceStage list, while draft-sensitive totals sum the
 * transactions, switching to the Draft* fields when the invoice status is DRAFT.
 */
using DocumentFormat.OpenXml;
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Utilities;
using System.Web.Hosting;
using DocumentFormat.OpenXml.Wordprocessing;
using Bralario.Data.Office;

namespace Bralario.Data.Concrete
{
    public partial class bookmarksForInvoice : bookmarksBase
    {
        /// <summary>
        /// Cells are changed in place through their Text property, and each bookmark cell's text is
        /// overwritten by the value from GetTableBookmarkValue, which receives a single stage and
        /// transaction rather than lists.
        /// </summary>
        private void UpdateTableBookmarks(List<WordTableCell> cells, Invoice invoice, InvoiceStage stage, Transaction tran, SecurityMatrix securityMatrix, Contact currentUser, List<Transaction> transactions, Currency defaultCurrency)
        {
            cells.ForEach(c =>
            {
                // Null text is skipped first so Contains is never called on null; text without '<'
                // is left exactly as it was, so plain labels in the template survive.
                if (c.Text != null && c.Text.Contains("<"))//check if the value if bookmark
                {
                    c.Text = GetTableBookmarkValue(c.Text, invoice, stage, tran, securityMatrix, currentUser, transactions, defaultCurrency);
                }
            });
        }
        /// <summary>
        /// Phase variant: the whole stage list and the phase's transactions are passed so the Get
        /// method can sum across them.
        /// </summary>
        private void UpdateTableBookmarksForPhase(List<WordTableCell> cells, Invoice invoice, List<InvoiceStage> stages, List<Transaction> transactions, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            cells.ForEach(c =>
            {
                if (c.Text != null && c.Text.Contains("<"))//check if the value if bookmark
                {
                    c.Text = GetTableBookmarkValueForPhase(c.Text, invoice, stages, transactions, securityMatrix, defaultCurrency);
                }
            });
        }
        /// <summary>
        /// Transaction-type-group variant: no stages are involved, so every value here comes from
        /// the currency or from summing the transactions.
        /// </summary>
        private void UpdateTableBookmarksForTransactionTypeGroup(List<WordTableCell> cells, Invoice invoice, List<Transaction> transactions, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            cells.ForEach(c =>
            {
                if (c.Text != null && c.Text.Contains("<"))//check if the value if bookmark
                {
                    c.Text = GetTableBookmarkValueForTransactionTypeGroup(c.Text, invoice, transactions, securityMatrix, defaultCurrency);
                }
            });
        }
        private string GetTableBookmarkValueForTransactionTypeGroup(string cellString, Invoice invoice, List<Transaction> transactions, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            //formatted cellsString eg.{<bookmark name>}{0}
            // bookmark name <{bookmark name}>
            BookmarkTableCell cell = new BookmarkTableCell();
            // The instance made on the line above is replaced straight away; what matters is the
            // parsed BookmarkNames list and CellText, whose {0}, {1} slots line up with the names
            // by position.
            cell = GetBookmarkTableCell(cellString);//gets the bookmarkcell which includes bookmark name and  complete cell containing bookmarkname and the text format
                                                    //check this cell weather it has bookmarks
            List<string> bookmarkValues = new List<string>();
            // With no names the value array stays empty, so CellText must then hold no {n} slot,
            // since string.Format throws FormatException when an index passes the array's end.
            if (cell.BookmarkNames.Count > 0)
            {

                cell.BookmarkNames.ForEach(b =>
                {
                    string bookmarkValue = string.Empty;
                    // Names are upper-cased before matching, so template casing does not matter;
                    // an unknown name falls to default and is written back as its own text.
                    switch (b.ToUpper())
                    {
                        case "CURRENCY SYMBOL":
                            bookmarkValue = defaultCurrency.Symbol;
                            break;
                        case "TOTAL NO UNITS":
                            // Status must equal "DRAFT" exactly for the Draft* fields to be
                            // summed; any other status sums the issued-invoice fields. N2 gives
                            // two decimals with group separators, e.g. 1234.5 becomes 1,234.50
                            // under an English culture.
                            bookmarkValue = invoice.Status == "DRAFT" ? transactions.Sum(t => t.DraftInvoiceUnits).ToString("N2") : transactions.Sum(t => t.InvoiceUnits).ToString("N2");
                            break;
                        case "TOTAL CHARGE":
                            // Outside draft this sums InvoiceOriginalValueTotal, whereas the phase
                            // method's PHASE TOTAL CHARGE sums InvoiceTotalExTax.
                            bookmarkValue = invoice.Status == "DRAFT" ? transactions.Sum(t => t.DraftInvoiceTotalExTax).ToString("N2") : transactions.Sum(t => t.InvoiceOriginalValueTotal).ToString("N2");
                            break;
                        case "TOTAL TAX":
                            bookmarkValue = invoice.Status == "DRAFT" ? transactions.Sum(t => t.DraftInvoiceTotalTax).ToString("N2") : transactions.Sum(t => t.InvoiceOriginalValueTotalTax).ToString("N2");
                            break;
                        case "TOTAL CHARGE (INC TAX)":
                            bookmarkValue = invoice.Status == "DRAFT" ? transactions.Sum(t => t.DraftInvoiceTotalIncTax).ToString("N2") : transactions.Sum(t => t.InvoiceOriginalValueTotalIncTax).ToString("N2");
                            break;
                        default:
                            bookmarkValue = b;
                            break;
                    }
                    // Adding every value, including the default echo, keeps the list index equal
                    // to the name's position so each {i} gets the right value.
                    bookmarkValues.Add(bookmarkValue);
                });
            }
            return string.Format(cell.CellText, bookmarkValues.ToArray());
        }
        private string GetTableBookmarkValueForPhase(string cellString, Invoice invoice, List<InvoiceStage> stages, List<Transaction> transactions, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            //formatted cellsString eg.{<bookmark name>}{0}
            // bookmark name <{bookmark name}>
            BookmarkTableCell cell = new BookmarkTableCell();
            cell = GetBookmarkTableCell(cellString);//gets the bookmarkcell which includes bookmark name and  complete cell containing bookmarkname and the text format


            List<string> bookmarkValues = new List<string>();
            if (cell.BookmarkNames.Count > 0)
            {

                cell.BookmarkNames.ForEach(b =>
                {
                    string bookmarkValue = string.Empty;

                    switch (b.ToUpper())
                    {
                        case "PHASE NAME":
                            // A null stage list makes the name come from the first transaction's
                            // stage instead; whichever list is used must hold at least one item,
                            // since FirstOrDefault on an empty list yields null and the chained
                            // property access then throws.
                            bookmarkValue = stages != null ? stages.FirstOrDefault().Stage.Phase.Name : transactions.FirstOrDefault().Stage.Phase.Name;
                            break;
                        case "CURRENCY SYMBOL":
                            bookmarkValue = defaultCurrency.Symbol;
                            break;
                        case "CURRENCY SYMBOL FOREIGN CURRENCY":
                            bookmarkValue = invoice.Project.Currency.Symbol;
                            break;
                        case "AGREED FEE":
                            bookmarkValue = stages.Sum(s => s.AgreedFee).ToString("N2");
                            break;
                        case "AGREED FEE FOREIGN CURRENCY":
                            // Foreign-currency cases hand the base-currency sum and the invoice's
                            // ExchangeRate to ForeignCurrencyConverter.BaseToForeign, then format
                            // the returned decimal.
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(stages.Sum(s => s.AgreedFee), invoice.ExchangeRate).ToString("N2");
                            break;
                        case "AGREED FEED / CAP":
                            bookmarkValue = stages.Sum(s => s.AgreedFeeAndCap).ToString("N2");
                            break;
                        case "RESIDUAL":
                            bookmarkValue = stages.Sum(s => s.Residual).ToString("N2");
                            break;
                        case "NEW RESIDUAL":
                            // Residual left after this claim: e.g. residuals summing to 400 and
                            // TotalExTax summing to 150 give 250.00.
                            bookmarkValue = (stages.Sum(s => s.Residual) - stages.Sum(s => s.TotalExTax)).ToString("N2");
                            break;
                        case "OVERALL CLAIM":
                            // Everything claimed so far including this invoice: e.g. 300
                            // previously invoiced plus 200 this claim gives 500.00.
                            bookmarkValue = (stages.Sum(s => s.PreviouslyInvoiced) + stages.Sum(s => s.TotalExTax)).ToString("N2");
                            break;
                        case "PREVIOUS CLAIMS":
                            bookmarkValue = (stages.Sum(s => s.PreviouslyInvoiced)).ToString("N2");
                            break;
                        case "THIS CLAIM":
                        // Stacked labels share one body, so THIS CLAIM and PHASE CHARGE print the
                        // same figure; the same holds for each paired case below.
                        case "PHASE CHARGE":
                            bookmarkValue = stages.Sum(s => s.TotalExTax).ToString("N2");
                            break;
                        case "THIS CLAIM FOREIGN CURRENCY":
                        case "PHASE CHARGE FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(stages.Sum(s => s.TotalExTax), invoice.ExchangeRate).ToString("N2");
                            break;
                        case "TAX":
                        case "PHASE TAX":
                            bookmarkValue = stages.Sum(s => s.TotalTax).ToString("N2");
                            break;
                        case "TAX FOREIGN CURRENCY":
                        case "PHASE TAX FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(stages.Sum(s => s.TotalTax), invoice.ExchangeRate).ToString("N2");
                            break;
                        case "THIS CLAIM (INC TAX)":
                        case "PHASE CHARGE (INC TAX)":
                            bookmarkValue = stages.Sum(s => s.TotalIncTax).ToString("N2");
                            break;
                        case "THIS CLAIM (INC TAX) FOREIGN CURRENCY":
                        case "PHASE CHARGE (INC TAX) FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(stages.Sum(s => s.TotalIncTax), invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE NUMBER":
                            bookmarkValue = invoice.InvoiceNumber;
                            break;
                        case "PHASE NOTE":
                            // Note and fee type are read from the first stage only; other stages
                            // in the list do not affect these two values.
                            bookmarkValue = stages.FirstOrDefault().PhaseDescription;
                            break;
                        case "FEE TYPE":
                            bookmarkValue = stages.FirstOrDefault().FeeType;
                            break;
                        case "OVERALL COMPLETE %":
                            decimal feeToDatePercent = stages.Sum(s => s.TotalExTax) + stages.Sum(s => s.PreviouslyInvoiced);
                            decimal feeTotalPercent = stages.Sum(s => s.AgreedFee);
                            // Example: TotalExTax 200 plus PreviouslyInvoiced 300 over AgreedFee
                            // 1000 gives 50.00; the value is rounded to two places before
                            // formatting, and a zero fee gives 0 instead of dividing.
                            decimal overallClaim = (feeTotalPercent != 0M) ? Math.Round((decimal)feeToDatePercent / (decimal)feeTotalPercent * 100, 2) : 0M;
                            bookmarkValue = overallClaim.ToString("N2");
                            break;
                        case "PREVIOUS COMPLETE %":
                            decimal previousCompletePercent = 0M;
                            decimal stagesAgreedFee = stages.Sum(s => s.AgreedFee);
                            // Unlike OVERALL COMPLETE %, this divides only when the fee is
                            // positive, so a zero or negative agreed fee prints 0.00; e.g. 300
                            // previously invoiced over 1000 gives 30.00.
                            if (stagesAgreedFee > 0)
                                previousCompletePercent = stages.Sum(s => s.PreviouslyInvoiced) / stagesAgreedFee * 100;
                            bookmarkValue = previousCompletePercent.ToString("N2");
                            break;
                        case "PHASE CAP VALUE":
                            bookmarkValue = stages.Sum(s => s.Cap).ToString("N2");
                            break;
                        case "PHASE CAP VALUE FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(stages.Sum(s => s.Cap), invoice.ExchangeRate).ToString("N2");
                            break;
                        case "PHASE TOTAL NO UNITS":
                            // These PHASE TOTAL cases sum the transactions passed in, not the
                            // stages, using the same DRAFT switch as the type-group totals.
                            bookmarkValue = invoice.Status == "DRAFT" ? transactions.Sum(t => t.DraftInvoiceUnits).ToString("N2") : transactions.Sum(t => t.InvoiceUnits).ToString("N2");
                            break;
                        case "PHASE TOTAL CHARGE":
                            bookmarkValue = invoice.Status == "DRAFT" ? transactions.Sum(t => t.DraftInvoiceTotalExTax).ToString("N2") : transactions.Sum(t => t.InvoiceTotalExTax).ToString("N2");
                            break;
                        case "PHASE TOTAL CHARGE (INC TAX)":
                            bookmarkValue = invoice.Status == "DRAFT" ? transactions.Sum(t => t.DraftInvoiceTotalIncTax).ToString("N2") : transactions.Sum(t => t.InvoiceTotalIncTax).ToString("N2");
                            break;
                        case "PHASE TOTAL TAX":
                            bookmarkValue = invoice.Status == "DRAFT" ? transactions.Sum(t => t.DraftInvoiceTotalTax).ToString("N2") : transactions.Sum(t => t.InvoiceTotalTax).ToString("N2");
                            break;
                        case "CAP USED %":
                            decimal totalStageCaps = 0.0M;
                            decimal preTransactionAmounts = 0.0M;
                            // Caps and amounts are accumulated in one pass; the amount adds each
                            // stage's PreviouslyInvoiced and InvoiceTotalExTax.
                            foreach (InvoiceStage stage in stages)
                            {
                                totalStageCaps = totalStageCaps + stage.Cap;
                                preTransactionAmounts = preTransactionAmounts + stage.PreviouslyInvoiced + stage.InvoiceTotalExTax;
                            }
                            decimal capPercentage = 0.0M;
                            // Example: caps 1000 and 500 with amounts 300+100 and 200+0 give
                            // 600/1500*100 = 40.00; a cap total of zero or less leaves 0.00.
                            if (totalStageCaps > 0.0M)
                            {
                                capPercentage = preTransactionAmounts / totalStageCaps * 100;
                            }
                            bookmarkValue = capPercentage.ToString("N2");
                            break;
                        default:
                            bookmarkValue = b;
                            break;

                    }
                    bookmarkValues.Add(bookmarkValue);
                });
            }
            return string.Format(cell.CellText, bookmarkValues.ToArray());
        }
    }
}
