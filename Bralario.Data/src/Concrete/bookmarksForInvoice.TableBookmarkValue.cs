/*
 * Fills invoice document table cells and tells whether a phase mixes fee types.
 * GetTableBookmarkValue gets a format string and an ordered list of bookmark names from
 * GetBookmarkTableCell. It resolves each name to text taken from the invoice, the invoice stage,
 * the current transaction or the supplied transaction list. It then substitutes those texts into
 * the cell's format string by position. Amounts are shown in base currency or, for the FOREIGN
 * CURRENCY variants, converted with the invoice exchange rate. On draft invoices the Draft*
 * transaction fields are read instead of the invoiced ones. DoesPhaseHaveMixedFeeTypes is a
 * separate check that groups stages by fee type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public partial class bookmarksForInvoice : bookmarksBase
    {
        #region Table Bookmarks
        /// <summary>
        /// Returns the cell's CellText with placeholder {i} replaced by the value of the i-th
        /// bookmark name. For example, text "{0} of {1}" with names THIS CLAIM and AGREED FEE,
        /// TotalExTax 1500 and AgreedFee 10000 gives "1,500.00 of 10,000.00" under an en-US
        /// culture. Stage bookmarks read invoiceStage, item bookmarks read tran, and TOTAL
        /// bookmarks read transactions, so a caller must pass whichever of these the cell's
        /// bookmarks touch.
        /// </summary>
        private string GetTableBookmarkValue(string cellString, Invoice invoice, InvoiceStage invoiceStage, Transaction tran, SecurityMatrix securityMatrix, Contact currentUser, List<Transaction> transactions, Currency defaultCurrency)
        {
            BookmarkTableCell bookmarkCell = new BookmarkTableCell();
            // The parsed cell supplies both the format text and the bookmark names in placeholder
            // order.
            bookmarkCell = GetBookmarkTableCell(cellString);
            List<string> bookmarkValues = new List<string>();

            // With no names the value array is empty, so CellText comes back with its placeholders
            // unfilled; string.Format throws a FormatException if the text still holds one such as
            // {0}.
            if (bookmarkCell.BookmarkNames.Count > 0)
            {
                // ForEach keeps list order and every name adds exactly one entry, the default case
                // included, so index i of bookmarkValues always lines up with {i}.
                bookmarkCell.BookmarkNames.ForEach(delegate (string bookmark)
                {
                    string value = string.Empty;

                    // Matching ignores case via ToUpper but otherwise needs the exact spelling,
                    // spacing and parentheses of a case label.
                    switch (bookmark.ToUpper())
                    {
                        case "STAGE NAME":
                            value = invoiceStage.Name;
                            break;
                        case "STAGE DESCRIPTION":
                            // Unlike STAGE NOTE below, this turns a null note into an empty string
                            // and rewrites each "\n" as Environment.NewLine so line breaks survive
                            // in the document.
                            value = invoiceStage.Stage.Note != null ? invoiceStage.Stage.Note.Replace("\n", Environment.NewLine) : "";
                            break;
                        case "STAGE NOTE":
                            value = invoiceStage.Stage.Note;
                            break;
                        case "STAGE MANAGER":
                            value = invoiceStage.Manager.Name;
                            break;
                        case "STAGE CLIENT REFERENCE":
                            value = invoiceStage.Stage.ClientNumber;
                            break;
                        case "FEE TYPE":
                            value = invoiceStage.FeeType;
                            break;
                        case "CURRENCY SYMBOL":
                            // Base-currency symbol comes from defaultCurrency, while the foreign
                            // symbol below comes from the project's currency; the FOREIGN CURRENCY
                            // amounts are meant to sit next to the latter.
                            value = defaultCurrency.Symbol;
                            break;
                        case "CURRENCY SYMBOL FOREIGN CURRENCY":
                            value = invoice.Project.Currency.Symbol;
                            break;
                        case "RESIDUAL":
                            // "N2" gives two decimals with group separators in the current
                            // culture, so 1234.5 prints as 1,234.50 under en-US.
                            value = invoiceStage.Residual.ToString("N2");
                            break;
                        case "NEW RESIDUAL":
                            // The residual after this claim, e.g. Residual 5000 minus TotalExTax
                            // 1200 gives 3,800.00.
                            value = (invoiceStage.Residual - invoiceStage.TotalExTax).ToString("N2");
                            break;
                        case "BUDGET":
                            value = invoiceStage.Budget.ToString("N2");
                            break;
                        case "AGREED FEE":
                            value = invoiceStage.AgreedFee.ToString("N2");
                            break;
                        case "AGREED FEE FOREIGN CURRENCY":
                            // Each FOREIGN CURRENCY case passes the base amount and
                            // invoice.ExchangeRate to BaseToForeign and only then formats, so
                            // rounding to two places happens after conversion.
                            value = Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(invoiceStage.AgreedFee, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "OVERALL COMPLETE %":
                            value = invoiceStage.InvoicedPercent.ToString("N2");
                            break;
                        case "PREVIOUS COMPLETE %":
                            value = invoiceStage.PreviouslyInvoicedPercent.ToString("N2");
                            break;
                        case "OVERALL CLAIM":
                            // Cumulative claim including this invoice, e.g. PreviouslyInvoiced
                            // 2000 plus TotalExTax 500 gives 2,500.00; TOTAL CLAIMS further down
                            // computes the same sum.
                            value = (invoiceStage.PreviouslyInvoiced + invoiceStage.TotalExTax).ToString("N2");
                            break;
                        case "PREVIOUS CLAIMS":
                            value = invoiceStage.PreviouslyInvoiced.ToString("N2");
                            break;
                        case "THIS CLAIM":
                            value = invoiceStage.TotalExTax.ToString("N2");
                            break;
                        case "THIS CLAIM FOREIGN CURRENCY":
                            value = Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(invoiceStage.TotalExTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "TAX":
                            value = invoiceStage.TotalTax.ToString("N2");
                            break;
                        case "TAX FOREIGN CURRENCY":
                            value = Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(invoiceStage.TotalTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "THIS CLAIM (INC TAX)":
                            value = invoiceStage.TotalIncTax.ToString("N2");
                            break;
                        case "THIS CLAIM (INC TAX) FOREIGN CURRENCY":
                            value = Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(invoiceStage.TotalIncTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE NUMBER":
                            value = invoice.InvoiceNumber;
                            break;
                        case "ITEM CLASSIFICATION":
                            // Item cases read tran and assume the caller is rendering a
                            // transaction row.
                            value = tran.InvoiceRate.Name;
                            break;
                        case "ITEM NO UNITS":
                            // Status must equal "DRAFT" exactly (case-sensitive); any other
                            // status, null included, reads the non-draft fields.
                            value = invoice.Status == "DRAFT" ? tran.DraftInvoiceUnits.ToString("N2") : tran.InvoiceUnits.ToString("N2");
                            break;
                        case "ITEM RATE":
                            value = invoice.Status == "DRAFT" ? tran.DraftInvoiceRateValue.ToString("N2") : tran.InvoiceRateValue.ToString("N2");
                            break;
                        case "ITEM RATE FOREIGN CURRENCY":
                            value = invoice.Status == "DRAFT" ? Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(tran.DraftInvoiceRateValue, invoice.ExchangeRate).ToString("N2") : Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(tran.InvoiceRateValue, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "ITEM CHARGE":
                            // For issued invoices the charge is the stored
                            // InvoiceOriginalValueTotal, not units times rate recomputed here.
                            value = invoice.Status == "DRAFT" ? tran.DraftInvoiceTotalExTax.ToString("N2") : tran.InvoiceOriginalValueTotal.ToString("N2");
                            break;
                        case "ITEM CHARGE FOREIGN CURRENCY":
                            value = invoice.Status == "DRAFT" ? Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(tran.DraftInvoiceTotalExTax, invoice.ExchangeRate).ToString("N2") : Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(tran.InvoiceOriginalValueTotal, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "ITEM DESCRIPTION":
                            // Time, Travel, Cash and Bill transactions show their own display
                            // description, office expenses a localized fixed label, and every
                            // other type the name of its expense type.
                            if (tran.TransactionTypeId == (int)WellKnownConstants.TransactionType.Time || tran.TransactionTypeId == (int)WellKnownConstants.TransactionType.Travel || tran.TransactionTypeId == (int)WellKnownConstants.TransactionType.Cash || tran.TransactionTypeId == (int)WellKnownConstants.TransactionType.Bill)
                            {
                                value = tran.DisplayDescription;
                            }
                            else if (tran.TransactionTypeId == (int)WellKnownConstants.TransactionType.OfficeExpense)
                            {
                                value = L10n.Strings.OfficeExpense;
                            }
                            else
                            {
                                // This branch and EXPENSE TYPE both read tran.ExpenseType.Name, so
                                // they depend on ExpenseType being loaded for those transactions.
                                value = tran.ExpenseType.Name;
                            }
                            break;
                        case "ITEM NOTE":
                            value = tran.Note;
                            break;
                        case "TASK NAME":
                            value = tran.TaskDisplay;
                            break;
                        case "ITEM TAX":
                            value = invoice.Status == "DRAFT" ? tran.DraftInvoiceTotalTax.ToString("N2") : tran.InvoiceOriginalValueTotalTax.ToString("N2");
                            break;
                        case "ITEM TAX FOREIGN CURRENCY":
                            value = invoice.Status == "DRAFT" ? Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(tran.DraftInvoiceTotalTax, invoice.ExchangeRate).ToString("N2") : Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(tran.InvoiceOriginalValueTotalTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "ITEM CHARGE (INC TAX)":
                            value = invoice.Status == "DRAFT" ? tran.DraftInvoiceTotalIncTax.ToString("N2") : tran.InvoiceOriginalValueTotalIncTax.ToString("N2");
                            break;
                        case "ITEM CHARGE (INC TAX) FOREIGN CURRENCY":
                            value = invoice.Status == "DRAFT" ? Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(tran.DraftInvoiceTotalIncTax, invoice.ExchangeRate).ToString("N2") : Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(tran.InvoiceOriginalValueTotalIncTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "ITEM DATE":
                            // Any exception from the time-zone conversion, for instance a null
                            // currentUser or an unknown TimezoneId, is swallowed and the stored
                            // date is printed unconverted instead.
                            try
                            {
                                // ToShortDateString follows the current culture, so the same date
                                // prints as 3/4/2024 or 04/03/2024 depending on the thread
                                // culture.
                                value = tran.Date.AsLocalTime(currentUser.TimezoneId).ToShortDateString();
                            }
                            catch (Exception)
                            {
                                value = tran.Date.ToShortDateString();
                            }
                            break;
                        case "EXPENSE TYPE":
                            value = tran.ExpenseType.Name;
                            break;
                        case "AGREED FEE TOTAL":
                            // Invoice-level totals sum over every stage on the invoice, whichever
                            // stage the current row belongs to.
                            value = invoice.InvoiceStages.Sum(s => s.AgreedFee).ToString("N2");
                            break;
                        case "AGREED FEE TOTAL FOREIGN CURRENCY":
                            value = Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(invoice.InvoiceStages.Sum(s => s.AgreedFee), invoice.ExchangeRate).ToString("N2");
                            break;
                        case "PREVIOUS INVOICED TOTAL":
                            value = invoice.InvoiceStages.Sum(s => s.PreviouslyInvoiced).ToString("N2");
                            break;
                        case "OVERALL INVOICED TOTAL":
                            // Each stage adds its previous invoicing plus this invoice's charge,
                            // e.g. stages (1000 + 200) and (500 + 300) give 2,000.00.
                            value = invoice.InvoiceStages.Sum(s => (s.PreviouslyInvoiced + s.TotalExTax)).ToString("N2");
                            break;
                        case "INVOICE TOTAL":
                            value = invoice.TotalExTax.ToString("N2");
                            break;
                        case "INVOICE TOTAL FOREIGN CURRENCY":
                            value = Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(invoice.TotalExTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE TAX TOTAL":
                            value = invoice.TotalTax.ToString("N2");
                            break;
                        case "INVOICE TAX TOTAL FOREIGN CURRENCY":
                            value = Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(invoice.TotalTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE TOTAL (INC TAX)":
                            value = invoice.TotalIncTax.ToString("N2");
                            break;
                        case "INVOICE TOTAL (INC TAX) FOREIGN CURRENCY":
                            value = Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(invoice.TotalIncTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "CONTRACT VALUE":
                            value = invoiceStage.Stage.ContractAmount.ToString("N2");
                            break;
                        case "CONTRACT VALUE FOREIGN CURRENCY":
                            value = Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(invoiceStage.Stage.ContractAmount, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "CLAIM OF CONTRACT %":
                            // Contract and cap figures come from the underlying Stage record
                            // rather than from the invoice stage's own totals.
                            value = invoiceStage.Stage.ContractPercent.ToString("N2");
                            break;
                        case "STAGE CHARGE":
                            value = invoiceStage.TotalExTax.ToString("N2");
                            break;
                        case "STAGE CHARGE FOREIGN CURRENCY":
                            value = Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(invoiceStage.TotalExTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "STAGE TAX":
                            value = invoiceStage.TotalTax.ToString("N2");
                            break;
                        case "STAGE TAX FOREIGN CURRENCY":
                            value = Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(invoiceStage.TotalTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "STAGE CHARGE (INC TAX)":
                            value = invoiceStage.TotalIncTax.ToString("N2");
                            break;
                        case "STAGE CHARGE (INC TAX) FOREIGN CURRENCY":
                            value = Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(invoiceStage.TotalIncTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "CAP VALUE":
                            value = invoiceStage.Stage.CapValue.ToString("N2");
                            break;
                        case "CAP VALUE FOREIGN CURRENCY":
                            value = Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(invoiceStage.Stage.CapValue, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "CAP USED %":
                            value = invoiceStage.Stage.CapUsedPercent.ToString("N2");
                            break;
                        case "CAP AVAILABLE %":
                            value = invoiceStage.Stage.CapAvailable.ToString("N2");
                            break;
                        case "TOTAL CLAIMS":
                            value = (invoiceStage.TotalExTax + invoiceStage.PreviouslyInvoiced).ToString("N2");
                            break;
                        case "TRANSACTION COUNT":
                            // Counts the stage's own Transactions collection, not the transactions
                            // argument used by the TOTAL cases below; it is printed without N2 so
                            // it shows as a plain integer.
                            value = invoiceStage.Transactions.Count.ToString();
                            break;
                        case "TOTAL NO UNITS":
                            // These totals sum the transactions argument, choosing draft or issued
                            // fields with the same status test as the item cases; an empty list
                            // gives 0.00.
                            value = invoice.Status == "DRAFT" ? transactions.Sum(t => t.DraftInvoiceUnits).ToString("N2") : transactions.Sum(t => t.InvoiceUnits).ToString("N2");
                            break;
                        case "TOTAL CHARGE":
                            value = invoice.Status == "DRAFT" ? transactions.Sum(t => t.DraftInvoiceTotalExTax).ToString("N2") : transactions.Sum(t => t.InvoiceOriginalValueTotal).ToString("N2");
                            break;
                        case "TOTAL TAX":
                            value = invoice.Status == "DRAFT" ? transactions.Sum(t => t.DraftInvoiceTotalTax).ToString("N2") : transactions.Sum(t => t.InvoiceOriginalValueTotalTax).ToString("N2");
                            break;
                        case "TOTAL CHARGE (INC TAX)":
                            value = invoice.Status == "DRAFT" ? transactions.Sum(t => t.DraftInvoiceTotalIncTax).ToString("N2") : transactions.Sum(t => t.InvoiceOriginalValueTotalIncTax).ToString("N2");
                            break;
                        default:
                            // An unrecognised name is written out as the name itself, so a
                            // misspelt bookmark shows up in the generated document instead of
                            // leaving a blank.
                            value = bookmark;
                            break;
                    }

                    bookmarkValues.Add(value);
                });
            }
            // Values fill CellText strictly by position; a placeholder index at or beyond the
            // number of bookmark names makes string.Format throw.
            return string.Format(bookmarkCell.CellText, bookmarkValues.ToArray());
        }
        #endregion

        /// <summary>
        /// True when the phase's stages carry more than one distinct FeeTypeId. For example, fee
        /// type ids 1, 1 and 2 form two groups and give true; a phase with no stages in the list
        /// forms zero groups and gives false.
        /// </summary>
        private bool DoesPhaseHaveMixedFeeTypes(long phaseId, List<InvoiceStage> stages)
        {
            List<IGrouping<Int64, InvoiceStage>> groupedByFeeType = stages.Where(s => s.PhaseId == phaseId).GroupBy(s => s.FeeTypeId).ToList();

            if (groupedByFeeType.Count > 1)
            {
                return true;
            }

            return false;
        }
    }
}
