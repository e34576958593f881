/*
 * Supplies the values for Word template bookmarks on credit documents. Available lists the
 * bookmark names a template may use, GetBookmarkValue resolves one bookmark against a credit
 * Invoice, and GetTableLayout describes the table bookmarks. Listing and lookup both work in
 * layers. The base class is asked first, then the credit-specific names are handled here, and any
 * value still unmatched is passed to bookmarksForInvoice with the credit's ParentInvoice. Money is
 * formatted with "N2", and the foreign-currency variants are converted through
 * ForeignCurrencyConverter.BaseToForeign.
 */
using Bralario.Data.Concrete;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Utilities;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public partial class bookmarksForCredit : bookmarksBase
    {
        /// <summary>
        /// Prefix is assigned after the base constructor has run, so "Credit" replaces any prefix
        /// the base set.
        /// </summary>
        public bookmarksForCredit() : base()
        {
            Prefix = "Credit";
        }

        /// <summary>
        /// Builds the list in order: base bookmarks, the credit names, merged project, contact and
        /// invoice lists, then optional tables. includeTables is not forwarded to base.Available or
        /// to the merged providers, so the three table bookmarks below are the only ones it
        /// controls.
        /// </summary>
        public override List<WordTemplateBookmark> Available(long organisationId, bool customFieldsRead, bool includeTables = false)
        {
            var ret = base.Available(organisationId, customFieldsRead);
            AddBookmark(ret, "Credit_Number", Strings.CreditInvoiceNumber);
            AddBookmark(ret, "Credit_Date", Strings.CreditInvoiceDate);
            AddBookmark(ret, "Credit_Date_Long", Strings.CreditInvoiceDateLong);
            AddBookmark(ret, "Credit_Date_DMMMYYYY", Strings.CreditInvoiceDateddmmyyyy);
            AddBookmark(ret, "Credit_Type", Strings.CreditInvoiceType);
            AddBookmark(ret, "Document_Name", Strings.CreditDocumentName);
            AddBookmark(ret, "Credit_Text", Strings.CreditInvoiceText);
            AddBookmark(ret, "Credit_Currency_Symbol", Strings.CreditInvoiceCurrencySymbol);
            AddBookmark(ret, "Credit_Total", Strings.CreditInvoiceTotal);
            AddBookmark(ret, "Credit_Tax_Total", Strings.CreditInvoiceTaxTotal);
            AddBookmark(ret, "Credit_Total_Incl_Tax", Strings.CreditInvoiceTotalIncludingTax);
            AddBookmark(ret, "Adjusted_Invoice_Total", Strings.CreditInvoiceAdjustedInvoiceTotal);
            AddBookmark(ret, "Adjusted_Invoice_Tax_Total", Strings.CreditInvoiceAdjustedInvoiceTaxTotal);
            AddBookmark(ret, "Adjusted_Total_Incl_Tax", Strings.CreditInvoiceAdjustedTotalIncludingTax);
            AddBookmark(ret, "Credit_Contact_Name", Strings.CreditInvoiceContactName);
            AddBookmark(ret, "Credit_Address", Strings.CreditInvoiceAddress);
            AddBookmark(ret, "Original_Invoice_Number", Strings.CreditInvoiceOriginalInvoiceNumber);

            // In GetBookmarkValue this name resolves to the parent invoice's total including tax,
            // not to a credit amount.
            AddBookmark(ret, "Invoice_Total", Strings.CreditInvoiceInvoiceTotal);

            AddBookmark(ret, "Credit_Currency_Symbol_Foreign_Currency", Strings.CreditInvoiceCurrencySymbolForeignCurrency);
            AddBookmark(ret, "Invoice_Total_Foreign_Currency", Strings.CreditInvoiceInvoiceTotalForeignCurrency);
            AddBookmark(ret, "Credit_Tax_Total_Foreign_Currency", Strings.CreditInvoiceTaxTotalForeignCurrency);
            AddBookmark(ret, "Credit_Total_Foreign_Currency", Strings.CreditInvoiceTotalForeignCurrency);
            AddBookmark(ret, "Credit_Total_Incl_Tax_Foreign_Currency", Strings.CreditInvoiceTotalIncludingTaxForeignCurrency);
            AddBookmark(ret, "Adjusted_Invoice_Total_Foreign_Currency", Strings.CreditInvoiceAdjustedInvoiceTotalForeignCurrency);
            AddBookmark(ret, "Adjusted_Invoice_Tax_Total_Foreign_Currency", Strings.CreditInvoiceAdjustedInvoiceTaxTotalForeignCurrency);
            AddBookmark(ret, "Adjusted_Total_Incl_Tax_Foreign_Currency", Strings.CreditInvoiceAdjustedTotalIncludingTaxForeignCurrency);
            AddBookmark(ret, "Currency_Code", Strings.BookmarkCurrencyCode);
            AddBookmark(ret, "Currency_Code_Foreign_Currency", Strings.BookmarkCurrencyCodeForeignCurrency);
            AddBookmark(ret, "Invoice_Exchange_Rate", Strings.BookmarkInvoiceExchangeRate);

            var _bookmarksProject = new bookmarksForProject();
            // Project bookmarks are merged so credit templates can show fields of the related
            // project.
            Merge(ret, _bookmarksProject.Available(organisationId, customFieldsRead));

            // One contact provider is reused for two prefixes. Prefix is reassigned only after
            // Merge has consumed the first result, so the calls must stay in this order.
            var _bookmarksContact = new bookmarksForContact();
            _bookmarksContact.Prefix = "Invoice Contact";
            Merge(ret, _bookmarksContact.Available(organisationId, customFieldsRead));

            _bookmarksContact.Prefix = "Attention";
            Merge(ret, _bookmarksContact.Available(organisationId, customFieldsRead));

            var _bookmarkInvoice = new bookmarksForInvoice();
            // Invoice bookmarks are listed here and resolved later by the fallback at the end of
            // GetBookmarkValue, which passes in the credit's ParentInvoice.
            Merge(ret, _bookmarkInvoice.Available(organisationId, customFieldsRead));

            // Table bookmarks are added with AddBookmarkNoPrefix. Their names are the same source
            // strings that GetTableLayout and the FEE_DETAILS_TABLE case switch on.
            if (includeTables)
            {
                AddBookmarkNoPrefix(ret, "FEE_DETAILS_TABLE", "Fee Details");
                AddBookmarkNoPrefix(ret, "PROJECT_STATEMENT_TABLE", "Project statement");
                AddBookmarkNoPrefix(ret, "PROJECT_CONTACTS_TABLE", "Project Contacts");
            }
            
            return ret;

        }

        /// <summary>
        /// Resolves one bookmark in three stages: the base lookup, the credit switch, and then
        /// bookmarksForInvoice for the parent invoice. The returned result has WasFound set when
        /// some stage produced a value.
        /// </summary>
        public WordTemplateBookmarkResult GetBookmarkValue(Organisation organisation, Invoice credit, WordTemplateBookmark wordTemplateBookmark, Contact currentUser, SecurityMatrix securityMatrix, Dictionary<long, WordTable> tables, Currency defaultCurrency)
        {
            // The base lookup gets null for tables and needs no credit. Base bookmarks therefore
            // resolve even when credit is null.
            var ret = GetBookmarkValue(organisation, wordTemplateBookmark, securityMatrix, null);
            if (ret.WasFound)
            {
                return ret;
            }
            // With no credit, the unfound result is returned before the invoice fallback, which
            // would otherwise dereference credit.ParentInvoice.
            if (credit == null)
            {
                return ret;
            }
            switch (wordTemplateBookmark.Source)
            {
                case "Credit_Number":
                    ret.WasFound = true;
                    ret.Value = credit.InvoiceNumber;
                    break;
                case "Credit_Date":
                    ret.WasFound = true;
                    // If AsLocalTime throws for any reason, the raw stored date is formatted
                    // without conversion. A null currentUser also lands here, because reading
                    // TimezoneId throws inside the try.
                    try
                    {
                        ret.Value = credit.Date.AsLocalTime(currentUser.TimezoneId).ToShortDateString();
                    }
                    catch (Exception)
                    {
                        ret.Value = credit.Date.ToShortDateString();
                    }
                    break;
                case "Credit_Date_Long":
                    ret.WasFound = true;
                    try
                    {
                        ret.Value = credit.Date.AsLocalTime(currentUser.TimezoneId).ToLongDateString();
                    }
                    catch (Exception)
                    {
                        ret.Value = credit.Date.ToLongDateString();
                    }
                    break;
                case "Credit_Date_DMMMYYYY":
                    ret.WasFound = true;
                    try
                    {
                        // This custom format starts with a space. The fifth of March gives " 5
                        // Mar" followed by the four-digit year, and the month abbreviation follows
                        // the current culture.
                        ret.Value = credit.Date.AsLocalTime(currentUser.TimezoneId).ToString(" d MMM yyyy");
                    }
                    catch (Exception)
                    {
                        ret.Value = credit.Date.ToString(" d MMM yyyy");
                    }
                    break;
                case "Credit_Type":
                    ret.WasFound = true;
                    ret.Value = GetCreditTypeName(credit.InvoiceType);
                    break;
                case "Document_Name":
                    ret.WasFound = true;
                    ret.Value = GetDocumentName(credit.InvoiceType);
                    break;
                case "Credit_Text":
                    ret.WasFound = true;
                    // A null Text becomes an empty string, so the bookmark is blanked rather than
                    // left unset.
                    ret.Value = credit.Text ?? string.Empty;
                    break;
                case "Credit_Currency_Symbol":
                    ret.WasFound = true;
                    // The base currency symbol comes from the defaultCurrency argument. The
                    // foreign symbol below comes from the credit's own Currency.
                    ret.Value = defaultCurrency.Symbol;
                    break;
                case "Credit_Currency_Symbol_Foreign_Currency":
                    ret.WasFound = true;
                    ret.Value = credit.Currency.Symbol;
                    break;
                case "Credit_Total":
                    ret.WasFound = true;
                    // Credit amounts pass through Math.Abs, so they always print unsigned. For
                    // example, a TotalExTax of -1234.5 prints as "1,234.50" under an en-US
                    // culture, since N2 gives two decimals with the culture's group separator.
                    ret.Value = Math.Abs(credit.TotalExTax).ToString("N2");
                    break;
                case "Credit_Total_Foreign_Currency":
                    ret.WasFound = true;
                    // The base amount is converted with the credit's ExchangeRate before the sign
                    // is dropped.
                    ret.Value = Math.Abs(ForeignCurrencyConverter.BaseToForeign(credit.TotalExTax, credit.ExchangeRate)).ToString("N2");
                    break;
                case "Credit_Tax_Total":
                    ret.WasFound = true;
                    ret.Value = Math.Abs(credit.TotalTax).ToString("N2");
                    break;
                case "Credit_Tax_Total_Foreign_Currency":
                    ret.WasFound = true;
                    ret.Value = Math.Abs(ForeignCurrencyConverter.BaseToForeign(credit.TotalTax, credit.ExchangeRate)).ToString("N2");
                    break;
                case "Credit_Total_Incl_Tax":
                    ret.WasFound = true;
                    ret.Value = Math.Abs(credit.TotalIncTax).ToString("N2");
                    break;
                case "Credit_Total_Incl_Tax_Foreign_Currency":
                    ret.WasFound = true;
                    ret.Value = Math.Abs(ForeignCurrencyConverter.BaseToForeign(credit.TotalIncTax, credit.ExchangeRate)).ToString("N2");
                    break;
                case "Invoice_Currency_Symbol":
                    ret.WasFound = true;
                    ret.Value = defaultCurrency.Symbol;
                    break;
                case "Invoice_Currency_Symbol_Foreign_Currency":
                    ret.WasFound = true;
                    // Every ParentInvoice case dereferences it directly, so a credit without a
                    // parent invoice throws a NullReferenceException for these bookmarks.
                    ret.Value = credit.ParentInvoice.Currency.Symbol;
                    break;
                case "Adjusted_Invoice_Total":
                    ret.WasFound = true;
                    // Parent invoice amounts are not passed through Math.Abs, so a negative
                    // adjusted amount keeps its minus sign.
                    ret.Value = credit.ParentInvoice.AdjustedAmountExTax.ToString("N2");
                    break;
                case "Adjusted_Invoice_Total_Foreign_Currency":
                    ret.WasFound = true;
                    // The parent invoice amount is converted with the credit's ExchangeRate, not
                    // the parent's. Invoice_Exchange_Rate, by contrast, prints the parent's rate.
                    ret.Value = ForeignCurrencyConverter.BaseToForeign(credit.ParentInvoice.AdjustedAmountExTax, credit.ExchangeRate).ToString("N2");
                    break;
                case "Adjusted_Invoice_Tax_Total":
                    ret.WasFound = true;
                    ret.Value = credit.ParentInvoice.AdjustedTax.ToString("N2");
                    break;
                case "Adjusted_Invoice_Tax_Total_Foreign_Currency":
                    ret.WasFound = true;
                    ret.Value = ForeignCurrencyConverter.BaseToForeign(credit.ParentInvoice.AdjustedTax, credit.ExchangeRate).ToString("N2");
                    break;
                case "Adjusted_Total_Incl_Tax":
                    ret.WasFound = true;
                    ret.Value = credit.ParentInvoice.AdjustedAmountIncTax.ToString("N2");
                    break;
                case "Adjusted_Total_Incl_Tax_Foreign_Currency":
                    ret.WasFound = true;
                    ret.Value = ForeignCurrencyConverter.BaseToForeign(credit.ParentInvoice.AdjustedAmountIncTax, credit.ExchangeRate).ToString("N2");
                    break;
                case "Invoice_Total":
                    ret.WasFound = true;
                    ret.Value = credit.ParentInvoice.TotalIncTax.ToString("N2");
                    break;
                case "Invoice_Total_Foreign_Currency":
                    ret.WasFound = true;
                    ret.Value = ForeignCurrencyConverter.BaseToForeign(credit.ParentInvoice.TotalIncTax, credit.ExchangeRate).ToString("N2");
                    break;
                case "Credit_Contact_Name":
                    ret.WasFound = true;
                    ret.Value = credit.ParentInvoice.Contact.Name;
                    break;
                case "Credit_Address":
                    ret.WasFound = true;
                    // A null Address gives a null Value through the null-conditional operator,
                    // unlike Credit_Text, which falls back to empty.
                    ret.Value = credit.Address?.Formatted;
                    break;
                case "Original_Invoice_Number":
                    ret.WasFound = true;
                    ret.Value = credit.ParentInvoice.InvoiceNumber;
                    break;
                case "FEE_DETAILS_TABLE":
                    ret.WasFound = true;
                    ret.IsTable = true;
                    // Picks the template table whose key equals this bookmark's Id. If none
                    // matches, FirstOrDefault yields null, and that null is what
                    // BuildFeeDetailsTable receives.
                    var templateTable = tables.Where(t => t.Key == wordTemplateBookmark.Id).Select(t => t.Value).FirstOrDefault();
                    ret.Table = BuildFeeDetailsTable(templateTable, credit, securityMatrix, currentUser, defaultCurrency);
                    break;
                case "Credit_Currency_Code":
                    ret.WasFound = true;
                    ret.Value = defaultCurrency.Code;
                    break;
                case "Currency_Code_Foreign_Currency":
                    ret.WasFound = true;
                    ret.Value =credit.Currency.Code;
                    break;
                case "Invoice_Exchange_Rate":
                    ret.WasFound = true;
                    // N2 rounds the rate to two decimals, so a rate of 1.23456 prints as "1.23".
                    ret.Value = credit.ParentInvoice.ExchangeRate.ToString("N2");
                    break;
            }
            // Only names matched by this switch return here. Every other name continues to the
            // invoice provider.
            if (ret.WasFound)
            {
                return ret;
            }

            var _bookmarkInvoice = new bookmarksForInvoice();
            // The fallback resolves the bookmark as if the parent invoice were the document, using
            // the same user, security matrix, tables and default currency.
            return _bookmarkInvoice.GetBookmarkValue(organisation, credit.ParentInvoice, wordTemplateBookmark, currentUser, securityMatrix, tables, defaultCurrency);
        }

        /// <summary>
        /// Asks the base for the table layout first and consults its own sources only when the base
        /// returns null.
        /// </summary>
        public override WordTable GetTableLayout(string tableName, string source, SecurityMatrix securityMatrix)
        {
            WordTable ret = null;
            ret = base.GetTableLayout(tableName, source, securityMatrix);
            if (ret == null)
            {
                switch (source)
                {
                    case "FEE_DETAILS_TABLE":
                        // Only the fee details layout is built by this class. The two project
                        // tables are delegated to a fresh bookmarksForProject.
                        ret = feeDetailsTable(tableName, securityMatrix);
                        break;

                    case "PROJECT_STATEMENT_TABLE":
                        ret = new bookmarksForProject().GetTableLayout(tableName, source, securityMatrix);
                        break;

                    case "PROJECT_CONTACTS_TABLE":
                        ret = new bookmarksForProject().GetTableLayout(tableName, source, securityMatrix);
                        break;

                    default:
                        // An unrecognised source yields an empty WordTable, so this branch never
                        // returns null itself.
                        ret = new WordTable();
                        break;
                }
            }
            return ret;
        }
    }
}
