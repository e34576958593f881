/*
 * Fills the placeholders of a table cell in a credit document with text. Each fill method parses
 * the cell string with GetBookmarkTableCell into format text and a list of bookmark names. It maps
 * each upper-cased name to a display string through a switch, collecting the values in name order.
 * It then hands them to string.Format against the cell text, so the placeholder indexes in that
 * text must follow the order of the names. The phase variant totals the parent invoice's stages
 * that share the first credit stage's phase; the other works on one credit stage and the parent
 * stage matched to it. The private helpers turn credit type codes into labels and compute
 * percentages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Office;
using Bralario.Models;
using Bralario.Infrastructure.Utilities;

namespace Bralario.Data.Concrete
{
    public partial class bookmarksForCredit : bookmarksBase
    {
        /// <summary>
        /// Builds one cell for a whole phase of a credit. Parent-side figures come from the parent
        /// invoice's stages in that phase, and credit-side figures are summed over creditStages.
        /// When the parent has stages, creditStages must hold at least one stage, because the phase
        /// filter reads its first element for every parent stage.
        /// </summary>
        private string GetTableBookmarkValueForPhase(string cellString, Invoice creditInvoice, List<InvoiceStage> creditStages, List<Transaction> transactions, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            Invoice parentInvoice = creditInvoice.ParentInvoice;
            // With no parent invoice this stays null, so every parent-based case below yields
            // null. string.Format renders a null argument as an empty string, so those bookmarks
            // print blank rather than zero.
            List<InvoiceStage> parentInvoiceStages = parentInvoice?.InvoiceStages.Where(stg => stg.Stage.PhaseId == creditStages.FirstOrDefault().Stage.PhaseId).ToList();

            var bookmarkTableCell = new BookmarkTableCell();
            // The parsed cell supplies both the format text and the ordered names; the instance
            // created on the line above is replaced here.
            bookmarkTableCell = GetBookmarkTableCell(cellString);

            List<string> bookmarkValues = new List<string>();

            // With no names the cell text still goes through string.Format with no arguments, so
            // literal braces in it are still read as format syntax.
            if (bookmarkTableCell.BookmarkNames.Count > 0)
            {
                bookmarkTableCell.BookmarkNames.ForEach(b =>
                {
                    string displayText = string.Empty;

                    // Upper-casing the name lets a template write a bookmark in any letter case
                    // and still match these labels.
                    switch (b.ToUpper())
                    {
                        case "PHASE NAME":
                            // Takes the name from the first credit stage when the list exists,
                            // otherwise from the first transaction. A credit stage with no Stage
                            // or Phase gives null, which prints blank.
                            displayText = creditStages != null ? creditStages.FirstOrDefault().Stage?.Phase?.Name : transactions.FirstOrDefault().Stage.Phase.Name;
                            break;

                        case "CURRENCY SYMBOL":
                            displayText = defaultCurrency.Symbol;
                            break;

                        case "CURRENCY SYMBOL FOREIGN CURRENCY":
                            displayText = creditInvoice.Project.Currency.Symbol;
                            break;

                        case "AGREED FEE":
                            // The N2 format gives two decimals with group separators under the
                            // current culture, for example 1234.5 becomes "1,234.50".
                            displayText = parentInvoiceStages?.Sum(s => s.AgreedFee).ToString("N2");
                            break;

                        case "RESIDUAL":
                            displayText = parentInvoiceStages?.Sum(s => s.Residual).ToString("N2");
                            break;

                        case "NEW RESIDUAL":
                            // Credits are added back by absolute value, so their stored sign does
                            // not matter. For example, a residual of 1,000, this claim of 400 and
                            // credits of -150 give 1,000 - 400 + 150 = 750.00. A missing parent
                            // makes the whole lifted expression null.
                            displayText = (parentInvoiceStages?.Sum(s => s.Residual) - parentInvoiceStages?.Sum(s => s.TotalExTax) + creditStages.Sum(c => Math.Abs(c.CreditsExTax)))?.ToString("N2");
                            break;

                        case "OVERALL CLAIM":
                            // Previously invoiced plus this claim, for example 2,000 + 500 gives
                            // 2,500.00.
                            displayText = (parentInvoiceStages?.Sum(s => s.PreviouslyInvoiced) + parentInvoiceStages?.Sum(s => s.TotalExTax))?.ToString("N2");
                            break;

                        case "PREVIOUS CLAIMS":
                            displayText = parentInvoiceStages?.Sum(s => s.PreviouslyInvoiced).ToString("N2");
                            break;

                        case "THIS CLAIM":
                        case "PHASE CHARGE":
                            displayText = parentInvoiceStages?.Sum(s => s.TotalExTax).ToString("N2");
                            break;

                        case "THIS CLAIM FOREIGN CURRENCY":
                        case "PHASE CHARGE FOREIGN CURRENCY":
                            // Converts the same sum as THIS CLAIM with the credit invoice's
                            // exchange rate. ToString is applied to the converter's result here,
                            // not inside the null-conditional chain.
                            displayText = ForeignCurrencyConverter.BaseToForeign(parentInvoiceStages?.Sum(s => s.TotalExTax), creditInvoice.ExchangeRate).ToString("N2");
                            break;

                        case "TAX":
                        case "PHASE TAX":
                            displayText = parentInvoiceStages?.Sum(s => s.TotalTax).ToString("N2");
                            break;

                        case "TAX FOREIGN CURRENCY":
                        case "PHASE TAX FOREIGN CURRENCY":
                            displayText = ForeignCurrencyConverter.BaseToForeign(parentInvoiceStages?.Sum(s => s.TotalTax), creditInvoice.ExchangeRate).ToString("N2");
                            break;

                        case "THIS CLAIM (INC TAX)":
                        case "PHASE CHARGE (INC TAX)":
                            displayText = parentInvoiceStages?.Sum(s => s.TotalIncTax).ToString("N2");
                            break;

                        case "THIS CLAIM (INC TAX) FOREIGN CURRENCY":
                        case "PHASE CHARGE (INC TAX) FOREIGN CURRENCY":
                            displayText = ForeignCurrencyConverter.BaseToForeign(parentInvoiceStages?.Sum(s => s.TotalIncTax), creditInvoice.ExchangeRate).ToString("N2");
                            break;

                        case "INVOICE NUMBER":
                            displayText = parentInvoice?.InvoiceNumber;
                            break;

                        case "PHASE NOTE":
                            displayText = parentInvoiceStages?.FirstOrDefault()?.PhaseDescription;
                            break;

                        case "FEE TYPE":
                            displayText = parentInvoiceStages?.FirstOrDefault()?.FeeType;
                            break;

                        case "OVERALL COMPLETE %":
                            // This case uses the credit stages, not the parent stages. For
                            // example, 300 this claim plus 600 previously invoiced against a fee
                            // of 1,200 gives 75.00.
                            decimal claimValue = (creditStages.Sum(s => s.TotalExTax) + creditStages.Sum(s => s.PreviouslyInvoiced));

                            decimal totalFee = creditStages.Sum(s => s.AgreedFee);

                            // Only an exact zero fee is guarded, so a negative fee still divides.
                            // The result is rounded to two places before it is formatted.
                            decimal percentage = totalFee != 0 ? Math.Round((claimValue / totalFee) * 100, 2) : 0;

                            displayText = percentage.ToString("N2");
                            break;

                        case "PREVIOUS COMPLETE %":
                            decimal percent = 0;

                            decimal tFee = creditStages.Sum(s => s.AgreedFee);

                            if (tFee > 0)
                            {
                                // Like the overall figure this is multiplied by 100: 300
                                // previously invoiced of 1,200 shows 25.00. Only a
                                // positive fee divides; zero or negative fees leave 0.
                                percent = (creditStages.Sum(s => s.PreviouslyInvoiced) / tFee) * 100;
                            }

                            displayText = percent.ToString("N2");
                            break;

                        case "PHASE CAP VALUE":
                            displayText = parentInvoiceStages?.Sum(s => s.Cap).ToString("N2");
                            break;

                        case "PHASE CAP VALUE FOREIGN CURRENCY":
                            displayText = ForeignCurrencyConverter.BaseToForeign(parentInvoiceStages?.Sum(s => s.Cap), creditInvoice.ExchangeRate).ToString("N2");
                            break;

                        case "PHASE CREDIT":
                            // The absolute value is taken after summing, so mixed signs net first:
                            // -300 and +50 show as 250.00.
                            displayText = Math.Abs(creditStages.Sum(s => s.AmountExTax)).ToString("N2");
                            break;

                        case "PHASE CREDIT FOREIGN CURRENCY":
                            displayText = ForeignCurrencyConverter.BaseToForeign(Math.Abs(creditStages.Sum(s => s.AmountExTax)), creditInvoice.ExchangeRate).ToString("N2");
                            break;

                        case "PHASE CREDIT TAX":
                            displayText = Math.Abs(creditStages.Sum(s => s.AmountTax)).ToString("N2");
                            break;

                        case "PHASE CREDIT TAX FOREIGN CURRENCY":
                            displayText = ForeignCurrencyConverter.BaseToForeign(Math.Abs(creditStages.Sum(s => s.AmountTax)), creditInvoice.ExchangeRate).ToString("N2");
                            break;

                        case "PHASE CREDIT INC TAX":
                            displayText = Math.Abs(creditStages.Sum(s => s.AmountIncTax)).ToString("N2");
                            break;

                        case "PHASE CREDIT INC TAX FOREIGN CURRENCY":
                            displayText = ForeignCurrencyConverter.BaseToForeign(Math.Abs(creditStages.Sum(s => s.AmountIncTax)), creditInvoice.ExchangeRate).ToString("N2");
                            break;

                        case "CREDIT NUMBER":
                            // This is the credit's own number, whereas INVOICE NUMBER above shows
                            // the parent's number.
                            displayText = creditInvoice.InvoiceNumber;
                            break;

                        default:
                            // An unrecognised bookmark is written back in its original case, so
                            // the name itself appears in the cell.
                            displayText = b;
                            break;
                    }

                    bookmarkValues.Add(displayText);
                });

            }

            return string.Format(bookmarkTableCell.CellText, bookmarkValues.ToArray());
        }

        /// <summary>
        /// Builds one cell for a single credit stage and its transaction. The transaction is read
        /// only for the order number. Many cases dereference creditStage directly, so a null stage
        /// works only for bookmarks that do not touch it. The case labels are compared by exact
        /// string equality with the upper-cased name, so a label holding lower-case letters can
        /// never match.
        /// </summary>
        private string GetTableBookmarkValue(string cellString, Invoice creditInvoice, InvoiceStage creditStage, Transaction tran, SecurityMatrix securityMatrix, Contact currentUser, Currency defaultCurrency)
        {
            Invoice parentInvoice = creditInvoice.ParentInvoice;

            // The parent stage must match on both fee type and phase, and the first match wins.
            // When there is no match, there is no parent, or the stage is null, the result is null
            // and the previous percentage falls to 0.
            InvoiceStage parentInvoiceStage = creditStage != null ? parentInvoice?.InvoiceStages?.Where(s => s.FeeTypeId == creditStage.FeeTypeId && s.Stage.PhaseId == creditStage.Stage.PhaseId).FirstOrDefault() : null;

            var bookmarkTableCell = new BookmarkTableCell();
            bookmarkTableCell = GetBookmarkTableCell(cellString);

            List<string> bookmarkValues = new List<string>();

            if (bookmarkTableCell.BookmarkNames.Count > 0)
            {
                bookmarkTableCell.BookmarkNames.ForEach(b =>
                {
                    string displayText = string.Empty;

                    switch (b.ToUpper())
                    {
                        case BookmarkCustomType.PhaseName:
                            displayText = creditStage.Stage.Phase.Name;
                            break;

                        case BookmarkCustomType.CurrencySymbol:
                            displayText = defaultCurrency.Symbol;
                            break;

                        case BookmarkCustomType.CurrencySymbolForeignCurrency:
                            displayText = creditInvoice.Project.Currency.Symbol;
                            break;

                        case BookmarkCustomType.WordTable:
                            displayText = string.Empty;
                            break;

                        case BookmarkCustomType.CreditTypeFull:
                            displayText = GetCreditTypeName(creditInvoice.CreditTypeCode);
                            break;

                        case BookmarkCustomType.WOUnderWhich:
                            displayText = creditInvoice.Text;
                            break;

                        case BookmarkCustomType.OrderNumber:
                            displayText = tran.Order?.PurchaseOrderNumber;
                            break;

                        case BookmarkCustomType.CreditType:
                            displayText = GetDocumentName(creditInvoice.CreditTypeCode);
                            break;

                        case BookmarkCustomType.PreviousPercentage:
                            // GetPercent returns 0 when either value is null. For example, a fee
                            // of 1,200 with 300 previously invoiced gives 25.00.
                            displayText = GetPercent(parentInvoiceStage?.AgreedFee, parentInvoiceStage?.PreviouslyInvoiced).ToString("N2");
                            break;

                        case BookmarkCustomType.TotalFee:
                            displayText = creditStage.AgreedFee.ToString("N2");
                            break;

                        case BookmarkCustomType.CreditedFeePercentage:
                            // Here the percentage is multiplied by 100, e.g. 300 of 1,200 gives
                            // 25.00, as for previous percentage in the phase table.
                            displayText = GetPercent(creditStage.AgreedFee, Math.Abs(creditStage.PreviouslyInvoiced)).ToString("N2");
                            break;

                        case BookmarkCustomType.VariationFee:
                            displayText = creditStage.TransactionsVariationInvoiced.ToString("N2");
                            break;

                        case BookmarkCustomType.VariationFeePercentage:
                            // The variation amount is taken by absolute value, so -120 against a
                            // fee of 1,200 gives 10.00. The rounding happens only in the N2
                            // formatting.
                            displayText = GetPercent(creditStage.AgreedFee, Math.Abs(creditStage.TransactionsVariationInvoiced)).ToString("N2");
                            break;

                        case BookmarkCustomType.Timesheets:

                            // This bookmark yields the credit's invoice number.
                            displayText = creditInvoice.InvoiceNumber;
                            break;

                        case BookmarkCustomType.TimesheetSumTotalIncTax:
                            // These totals flatten every transaction of every parent stage across
                            // all phases, unlike the phase method, which stays within one phase.
                            displayText = parentInvoice?.InvoiceStages?.SelectMany(s => s.Transactions).Sum(t => t.InvoiceTotalIncTax).ToString("N2");
                            break;

                        case BookmarkCustomType.OwnerRequisitionSum:
                            // This gives the same ex-tax transaction total as the ThisClaim case
                            // below.
                            displayText = parentInvoice?.InvoiceStages?.SelectMany(s => s.Transactions).Sum(t => t.InvoiceTotalExTax).ToString("N2");
                            break;

                        case BookmarkCustomType.ThisClaim:
                            displayText = parentInvoice?.InvoiceStages?.SelectMany(s => s.Transactions).Sum(t => t.InvoiceTotalExTax).ToString("N2");
                            break;

                        case BookmarkCustomType.ThisClaimForeignCurrency:
                            displayText = ForeignCurrencyConverter.BaseToForeign(parentInvoice?.InvoiceStages?.SelectMany(s => s.Transactions).Sum(t => t.InvoiceTotalExTax), creditInvoice.ExchangeRate).ToString("N2");
                            break;

                        case BookmarkCustomType.Tax:
                            displayText = parentInvoice?.InvoiceStages?.SelectMany(s => s.Transactions).Sum(t => t.InvoiceTotalTax).ToString("N2");
                            break;

                        case BookmarkCustomType.TaxForeignCurrency:
                            displayText = ForeignCurrencyConverter.BaseToForeign(parentInvoice?.InvoiceStages?.SelectMany(s => s.Transactions).Sum(t => t.InvoiceTotalTax), creditInvoice.ExchangeRate).ToString("N2");
                            break;

                        case BookmarkCustomType.ThisClaimIncTax:
                            displayText = parentInvoice?.InvoiceStages?.SelectMany(s => s.Transactions).Sum(t => t.InvoiceTotalIncTax).ToString("N2");
                            break;

                        case BookmarkCustomType.ThisClaimIncTaxForeignCurrency:
                            displayText = ForeignCurrencyConverter.BaseToForeign(parentInvoice?.InvoiceStages?.SelectMany(s => s.Transactions).Sum(t => t.InvoiceTotalIncTax), creditInvoice.ExchangeRate).ToString("N2");
                            break;

                        case BookmarkCustomType.PhaseOrder:
                            // Phases are distinct by reference and ordered by Position, then shown as
                            // "Position.Number" joined by commas, e.g. "1.A, 2.B". Aggregate with no
                            // seed throws when the parent has no stages, and a missing parent
                            // yields null.
                            displayText = parentInvoice?.InvoiceStages?.Select(t => t.Stage.Phase).Distinct().OrderBy(p => p.Position).Select(p => p.Position + "." + p.Number).ToList().Aggregate((result, next) => result + ", " + next);
                            break;
                    }

                    // This switch has no default branch, so an unmatched name adds an empty
                    // string, where the phase method echoes the name instead.
                    bookmarkValues.Add(displayText);
                });

            }

            return string.Format(bookmarkTableCell.CellText, bookmarkValues.ToArray());
        }

        /// <summary>
        /// Groups the stages of the given phase by fee type and reports whether there is more than
        /// one group. For example, fee types 1, 1 and 2 form two groups and give true; a phase with
        /// no stages gives zero groups and false.
        /// </summary>
        private bool DoesPhaseHaveMixedFeeTypes(long phaseId, List<InvoiceStage> stages)
        {
            var stageList = stages.Where(s => s.Stage.PhaseId == phaseId).GroupBy(s => s.FeeTypeId).ToList();

            if (stageList.Count > 1)
                return true;

            return false;
        }

        /// <summary>
        /// Turns a one-letter credit type code into a title-case label. Any other code, including
        /// null, falls through the switch to "None".
        /// </summary>
        private string GetCreditTypeName(string typeCode)
        {
            switch (typeCode)
            {
                case "C":
                return "Credit";

                case "W":
                    return "Write Off";

                case "D":
                    return "Cancelled";

                case "R":
                    return "Reversal";
            }

            return "None";
        }

        /// <summary>
        /// Gives a lower-case phrase for the same codes, suited to running text. Unknown or null
        /// codes become "invoice".
        /// </summary>
        private string GetDocumentName(string typeCode)
        {
            switch (typeCode)
            {
                case "C":
                    return "credit note";

                case "W":
                    return "invoice write off";

                case "D":
                    return "invoice cancellation";

                case "R":
                    return "invoice reversal";
            }

            return "invoice";
        }

        /// <summary>
        /// Returns used as a share of total, scaled by 100 and unrounded, for example 200 of 800
        /// gives 25. A null or zero total, or a null used value, yields 0, and a negative total
        /// still divides.
        /// </summary>
        private decimal GetPercent(decimal? total, decimal? used)
        {
            if (total == null || total == 0 || used == null)
                return 0;

            return (used.Value / total.Value) * 100;
        }
    }
}
