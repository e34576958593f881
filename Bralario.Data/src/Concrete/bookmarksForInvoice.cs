/*
 * Lists the bookmarks an invoice Word template may use, and turns each one into text or a table
 * for a given invoice. Available starts from the base list and adds the invoice's own bookmarks.
 * It then merges project bookmarks and contact bookmarks under two prefixes, and adds table
 * bookmarks only on request. GetBookmarkValue tries lookups in a fixed order and stops at the
 * first result marked WasFound: the base organisation lookup, the invoice's own fields, the
 * invoice contact, the attention contact and finally the project. GetTableLayout likewise tries
 * the base layout first, then the invoice's own tables, and hands the project tables to a project
 * bookmark instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Utilities;
using Bralario.Models;

namespace Bralario.Data.Concrete {
    public partial class bookmarksForInvoice : bookmarksBase {
        public bookmarksForInvoice() {
            // Set once per instance; unlike the contact helper used further down, this instance's
            // prefix is not changed again anywhere in the shown code.
            Prefix = "Invoice";
        }

        /// <summary>
        /// Builds the bookmark list offered for invoice templates. Invoice, project and contact
        /// entries are always present, and table entries appear only when includeTables is true.
        /// </summary>
        public override List<WordTemplateBookmark> Available(long organisationId, bool customFieldsRead, bool includeTables = false) {
            // includeTables is not passed on here, nor to the project and contact Available calls
            // below, so table bookmarks in this list come only from the block at the end.
            var available = base.Available(organisationId, customFieldsRead);

            // Each source string added here needs a matching case in GetBookmarkValue to resolve
            // from the invoice; a name with no case there falls through to the contact and project
            // lookups.
            AddBookmark(available, "Invoice_Number", L10n.Strings.BookmarkInvoiceNumber);
            AddBookmark(available, "Invoice_Date", L10n.Strings.BookmarkInvoiceDate);
            AddBookmark(available, "Invoice_Date_Long", L10n.Strings.BookmarkInvoiceDateLong);
            AddBookmark(available, "Invoice_Date_DMMMYYYY", L10n.Strings.BookmarkInvoiceDateDMMMYYYY);
            AddBookmark(available, "Invoice_Text", L10n.Strings.BookmarkInvoiceText);
            AddBookmark(available, "Invoice_Total", L10n.Strings.BookmarkInvoiceTotal);
            AddBookmark(available, "Invoice_Total_Foreign_Currency", L10n.Strings.BookmarkInvoiceTotalForeignCurrency);
            AddBookmark(available, "Invoice_Due_Date", L10n.Strings.BookmarkInvoiceDueDate);
            AddBookmark(available, "Invoice_Tax_Total", L10n.Strings.BookmarkInvoiceTaxTotal);
            AddBookmark(available, "Invoice_Tax_Total_Foreign_Currency", L10n.Strings.BookmarkInvoiceTaxTotalForeignCurrency);
            AddBookmark(available, "Invoice_Total_incl_Tax", L10n.Strings.BookmarkInvoiceTotalInclTax);
            AddBookmark(available, "Invoice_Total_incl_Tax_Foreign_Currency", L10n.Strings.BookmarkInvoiceTotalInclTaxForeignCurrency);
            AddBookmark(available, "Invoice_Address", L10n.Strings.BookmarkInvoiceAddress);
            AddBookmark(available, "Invoice_Period_Start", L10n.Strings.BookmarkInvoicePeriodStart);
            AddBookmark(available, "Invoice_Period_Start_Long", L10n.Strings.BookmarkInvoicePeriodStartLong);
            AddBookmark(available, "Invoice_Period_Start_DMMMYYYY", L10n.Strings.BookmarkInvoicePeriodStartDMMMYYYY);
            AddBookmark(available, "Invoice_Period_End", L10n.Strings.BookmarkInvoicePeriodEnd);
            AddBookmark(available, "Invoice_Period_End_Long", L10n.Strings.BookmarkInvoicePeriodEndLong);
            AddBookmark(available, "Invoice_Period_End_DMMMYYYY", L10n.Strings.BookmarkInvoicePeriodEndDMMMYYYY);
            AddBookmark(available, "Invoice_Currency_Symbol", L10n.Strings.BookmarkInvoiceCurrencySymbol);
            AddBookmark(available, "Invoice_Currency_Symbol_Foreign_Currency", L10n.Strings.BookmarkInvoiceCurrencySymbolForeignCurrency);

            // Agreed fee, previous and overall totals are computed from the invoice's project and
            // stages rather than from the invoice's own totals.
            AddBookmark(available, "Invoice_Agreed_Fee_Total", L10n.Strings.BookmarkInvoiceAgreedFeeTotal);
            AddBookmark(available, "Invoice_Agreed_Fee_Total_Foreign_Currency", L10n.Strings.BookmarkInvoiceAgreedFeeTotalForeignCurrency);
            AddBookmark(available, "Invoice_Previous_Total", L10n.Strings.BookmarkInvoicePreviousTotal);
            AddBookmark(available, "Invoice_Overall_Total", L10n.Strings.BookmarkInvoiceOverallTotal);
            AddBookmark(available, "Invoice_Overall_Total_Foreign_Currency", L10n.Strings.BookmarkInvoiceOverallTotalForeignCurrency);
            AddBookmark(available, "Invoice_Total_incl_Tax_Words", L10n.Strings.BookmarkInvoiceTotalInclTaxWords);
            AddBookmark(available, "Invoice_Total_incl_Tax_Words_Foreign_Currency", L10n.Strings.BookmarkInvoiceTotalInclTaxWordsForeignCurrency);
            AddBookmark(available, "Invoice_Total_incl_Tax_Uppercase_Words", L10n.Strings.BookmarkInvoiceTotalInclTaxUppercaseWords);
            AddBookmark(available, "Invoice_Total_incl_Tax_Uppercase_Words_Foreign_Currency", L10n.Strings.BookmarkInvoiceTotalInclTaxUppercaseWordsForeignCurrency);

            AddBookmark(available, "Invoice_Due_Days", L10n.Strings.BookmarkInvoiceDueDays);
            AddBookmark(available, "Invoice_Due_Date_Long", L10n.Strings.BookmarkInvoiceDueDateLong);
            AddBookmark(available, "Invoice_Due_Date_DMMMYYYY", L10n.Strings.BookmarkInvoiceDueDateDMMMYYYY);

            // Currency_Code resolves from the defaultCurrency argument, while the foreign variant
            // and the exchange rate come from the invoice itself.
            AddBookmark(available, "Invoice_Exchange_Rate", L10n.Strings.BookmarkInvoiceExchangeRate);
            AddBookmark(available, "Currency_Code_Foreign_Currency", L10n.Strings.BookmarkCurrencyCodeForeignCurrency);
            AddBookmark(available, "Currency_Code", L10n.Strings.BookmarkCurrencyCode);

            // Project bookmarks are merged after the invoice's own, but at resolution time
            // GetBookmarkValue tries both contacts before the project.
            var bookmarksForProject = new bookmarksForProject();
            Merge(available, bookmarksForProject.Available(organisationId, customFieldsRead));

            // One contact helper serves both merges, so each Prefix assignment must come before
            // the Available call it is meant to shape.
            var bookmarksForContact = new bookmarksForContact();

            bookmarksForContact.Prefix = "Invoice Contact";
            Merge(available, bookmarksForContact.Available(organisationId, customFieldsRead));

            bookmarksForContact.Prefix = "Attention";
            Merge(available, bookmarksForContact.Available(organisationId, customFieldsRead));

            // These four are added without a prefix. FEE_DETAILS_TABLE and TRANSACTION_TABLE have
            // cases in GetBookmarkValue. PROJECT_STATEMENT_TABLE and PROJECT_CONTACTS_TABLE have
            // none there, so they reach the project lookup at its end.
            if (includeTables) {
                AddBookmarkNoPrefix(available, "FEE_DETAILS_TABLE", "Fee Details");
                AddBookmarkNoPrefix(available, "TRANSACTION_TABLE", "Transaction Table");
                AddBookmarkNoPrefix(available, "PROJECT_STATEMENT_TABLE", "Project statement");
                AddBookmarkNoPrefix(available, "PROJECT_CONTACTS_TABLE", "Project Contacts");
            }

            return available;
        }

        /// <summary>
        /// Resolves one bookmark for one invoice. Note that the contact and project helpers called
        /// near the end take currentUser and securityMatrix in different argument orders.
        /// </summary>
        public WordTemplateBookmarkResult GetBookmarkValue(Organisation organisation, Invoice invoice, WordTemplateBookmark wordTemplateBookmark, Contact currentUser, SecurityMatrix securityMatrix, Dictionary<long, WordTable> tables, Currency defaultCurrency) {
            // The base lookup runs first, so an organisation-level bookmark wins over any invoice
            // field with the same source.
            var result = GetBookmarkValue(organisation, wordTemplateBookmark, securityMatrix);

            if (result.WasFound) {
                return result;
            }

            //exit now if no invoice
            if (invoice == null) {
                return result;
            }

            // Cases match the exact source string. Each sets WasFound, so the early return after
            // the switch fires even when the value ends up empty or unset.
            switch (wordTemplateBookmark.Source) {
                case "Invoice_Number":
                    result.WasFound = true;
                    result.Value = invoice.InvoiceNumber;
                    break;
                case "Invoice_Date":
                    result.WasFound = true;
                    try {
                        // ToShortDateString and ToLongDateString follow the current thread
                        // culture, so the same date renders differently on servers with different
                        // locales.
                        result.Value = invoice.Date.ToShortDateString();
                    } catch (Exception) {
                        result.Value = invoice.Date.ToShortDateString();
                    }
                    break;
                case "Invoice_Date_Long":
                    result.WasFound = true;
                    try {
                        result.Value = invoice.Date.ToLongDateString();
                    } catch (Exception) {
                        result.Value = invoice.Date.ToLongDateString();
                    }
                    break;
                case "Invoice_Date_DMMMYYYY":
                    result.WasFound = true;
                    try {
                        // The custom pattern gives the day without padding, the abbreviated month
                        // name and a four-digit year, with the month name taken from the current
                        // culture.
                        result.Value = invoice.Date.ToString("d MMM yyyy");
                    } catch (Exception) {
                        result.Value = invoice.Date.ToString("d MMM yyyy");
                    }
                    break;
                case "Invoice_Text":
                    result.WasFound = true;
                    // A null text becomes an empty string so the bookmark is cleared rather than
                    // left unset.
                    result.Value = invoice.Text ?? "";
                    break;
                case "Invoice_Total":
                    result.WasFound = true;
                    // N2 adds group separators and two decimals in the current culture, e.g.
                    // 1234.5 becomes "1,234.50" where comma groups and dot marks decimals.
                    result.Value = invoice.TotalExTax.ToString("N2");
                    break;
                case "Invoice_Due_Date":
                    result.WasFound = true;
                    try {
                        result.Value = invoice.DueDate.ToShortDateString();
                    } catch (Exception) {
                        result.Value = invoice.DueDate.ToShortDateString();
                    }
                    break;
                case "Invoice_Due_Date_Long":
                    result.WasFound = true;
                    try {
                        result.Value = invoice.DueDate.ToLongDateString();
                    } catch (Exception) {
                        result.Value = invoice.DueDate.ToLongDateString();
                    }
                    break;
                case "Invoice_Due_Date_DMMMYYYY":
                    result.WasFound = true;
                    try {
                        result.Value = invoice.DueDate.ToString("d MMM yyyy");
                    } catch (Exception) {
                        result.Value = invoice.DueDate.ToString("d MMM yyyy");
                    }
                    break;
                case "Invoice_Tax_Total":
                    result.WasFound = true;
                    result.Value = invoice.TotalTax.ToString("N2");
                    break;
                case "Invoice_Total_incl_Tax":
                    result.WasFound = true;
                    result.Value = invoice.TotalIncTax.ToString("N2");
                    break;
                case "Invoice_Address":
                    result.WasFound = true;
                    // With no address the case still counts as found. The lookup stops here and
                    // Value stays as the base lookup left it, instead of falling through to the
                    // contact or project bookmarks.
                    if (invoice.Address == null) {
                        break;
                    }

                    result.Value = invoice.Address.Formatted;
                    break;
                case "Invoice_Period_Start":
                    result.WasFound = true;
                    try {
                        result.Value = invoice.From.ToShortDateString();
                    } catch (Exception) {
                        result.Value = invoice.From.ToShortDateString();
                    }
                    break;
                case "Invoice_Period_Start_Long":
                    result.WasFound = true;
                    try {
                        result.Value = invoice.From.ToLongDateString();
                    } catch (Exception) {
                        result.Value = invoice.From.ToLongDateString();
                    }
                    break;
                case "Invoice_Period_Start_DMMMYYYY":
                    result.WasFound = true;
                    try {
                        result.Value = invoice.From.ToString("d MMM yyyy");
                    } catch (Exception) {
                        result.Value = invoice.From.ToString("d MMM yyyy");
                    }
                    break;
                case "Invoice_Period_End":
                    result.WasFound = true;
                    try {
                        result.Value = invoice.To.ToShortDateString();
                    } catch (Exception) {
                        result.Value = invoice.To.ToShortDateString();
                    }
                    break;
                case "Invoice_Period_End_Long":
                    result.WasFound = true;
                    try {
                        result.Value = invoice.To.ToLongDateString();
                    } catch (Exception) {
                        result.Value = invoice.To.ToLongDateString();
                    }
                    break;
                case "Invoice_Period_End_DMMMYYYY":
                    result.WasFound = true;
                    try {
                        result.Value = invoice.To.ToString("d MMM yyyy");
                    } catch (Exception) {
                        result.Value = invoice.To.ToString("d MMM yyyy");
                    }
                    break;

                case "Invoice_Currency_Symbol":
                    result.WasFound = true;
                    // The plain symbol comes from the defaultCurrency argument, not from the
                    // invoice; a null symbol becomes an empty string.
                    result.Value = defaultCurrency.Symbol ?? "";
                    break;
                case "Invoice_Currency_Symbol_Foreign_Currency":
                    result.WasFound = true;
                    // The foreign symbol is read from the invoice's own Currency, the same object
                    // whose Code and Symbol feed the foreign spelled-out totals.
                    result.Value = invoice.Currency.Symbol ?? "";
                    break;

                case "Invoice_Agreed_Fee_Total":
                    result.WasFound = true;
                    // The base and foreign variants share the project's AgreedFee and differ only
                    // by passing it through BaseToForeign with the invoice's ExchangeRate.
                    result.Value = invoice.Project.AgreedFee.ToString("N2");
                    break;
                case "Invoice_Agreed_Fee_Total_Foreign_Currency":
                    result.WasFound = true;
                    result.Value = ForeignCurrencyConverter.BaseToForeign(invoice.Project.AgreedFee, invoice.ExchangeRate).ToString("N2");
                    break;

                case "Invoice_Previous_Total":
                    result.WasFound = true;
                    // Sums PreviouslyInvoiced over every stage; with no stages the sum is 0 and
                    // prints "0.00".
                    result.Value = invoice.InvoiceStages.Sum(i => i.PreviouslyInvoiced).ToString("N2");
                    break;
                case "Invoice_Overall_Total":
                    result.WasFound = true;
                    // Adds each stage's previous and current amounts, e.g. stages (100, 50) and
                    // (0, 20) give 170, printed "170.00".
                    result.Value = invoice.InvoiceStages.Sum(i => i.PreviouslyInvoiced + i.TotalExTax).ToString("N2");
                    break;
                case "Invoice_Overall_Total_Foreign_Currency":
                    result.WasFound = true;
                    // Same stage sum as the overall total, converted through BaseToForeign before
                    // formatting.
                    result.Value = ForeignCurrencyConverter.BaseToForeign(invoice.InvoiceStages.Sum(i => i.PreviouslyInvoiced + i.TotalExTax), invoice.ExchangeRate).ToString("N2");
                    break;

                case "Invoice_Tax_Total_Foreign_Currency":
                    result.WasFound = true;
                    result.Value = ForeignCurrencyConverter.BaseToForeign(invoice.TotalTax, invoice.ExchangeRate).ToString("N2");
                    break;
                case "Invoice_Total_Foreign_Currency":
                    result.WasFound = true;
                    result.Value = ForeignCurrencyConverter.BaseToForeign(invoice.TotalExTax, invoice.ExchangeRate).ToString("N2");
                    break;
                case "Invoice_Total_incl_Tax_Foreign_Currency":
                    result.WasFound = true;
                    result.Value = ForeignCurrencyConverter.BaseToForeign(invoice.TotalIncTax, invoice.ExchangeRate).ToString("N2");
                    break;
                case "Invoice_Total_incl_Tax_Words_Foreign_Currency":
                    result.WasFound = true;
                    // The converted amount is spelled out using the invoice currency's code and
                    // symbol. The uppercase variant below applies ToUpper to this same text.
                    result.Value = ForeignCurrencyConverter.BaseToForeign(invoice.TotalIncTax, invoice.ExchangeRate).SpellNumber(invoice.Currency.Code, invoice.Currency.Symbol);
                    break;
                case "Invoice_Total_incl_Tax_Uppercase_Words_Foreign_Currency":
                    result.WasFound = true;
                    result.Value = ForeignCurrencyConverter.BaseToForeign(invoice.TotalIncTax, invoice.ExchangeRate).SpellNumber(invoice.Currency.Code, invoice.Currency.Symbol).ToUpper();
                    break;
                case "Invoice_Total_incl_Tax_Words":
                    result.WasFound = true;
                    // The base-currency spelling calls SpellNumber with no currency arguments,
                    // unlike the foreign variants above.
                    result.Value = invoice.TotalIncTax.SpellNumber();
                    break;
                case "Invoice_Total_incl_Tax_Uppercase_Words":
                    result.WasFound = true;
                    result.Value = invoice.TotalIncTax.SpellNumber().ToUpper();
                    break;
                case "Invoice_Due_Days":
                    result.WasFound = true;
                    // Uses the invoice's ready-made InvoiceTermDisplay text rather than a count
                    // computed from the dates; null becomes an empty string.
                    result.Value = invoice.InvoiceTermDisplay ?? "";
                    break;
                case "FEE_DETAILS_TABLE":
                    result.WasFound = true;
                    result.IsTable = true;
                    // Picks the layout keyed by this bookmark's Id. FirstOrDefault yields null
                    // when tables has no such key, and that null goes straight to BuildTable.
                    var feeDetailsTableLayout = (from t in tables where t.Key == wordTemplateBookmark.Id select t.Value).FirstOrDefault();
                    result.Table = BuildTable(feeDetailsTableLayout, invoice, securityMatrix, currentUser, defaultCurrency);
                    break;
                case "TRANSACTION_TABLE":
                    result.WasFound = true;
                    result.IsTable = true;
                    // Same layout lookup as the fee table; one BuildTable call serves both table
                    // kinds, with only the layout differing.
                    var transactionTableLayout = (from t in tables where t.Key == wordTemplateBookmark.Id select t.Value).FirstOrDefault();
                    result.Table = BuildTable(transactionTableLayout, invoice, securityMatrix, currentUser, defaultCurrency);
                    break;
                case "Currency_Code":
                    result.WasFound = true;
                    result.Value = defaultCurrency.Code;
                    break;
                case "Currency_Code_Foreign_Currency":
                    result.WasFound = true;
                    result.Value = invoice.Currency.Code;
                    break;
                case "Invoice_Exchange_Rate":
                    result.WasFound = true;
                    // The rate is rounded for display, e.g. 1.23456 prints "1.23", so the shown
                    // rate may not reproduce the converted amounts exactly.
                    result.Value = invoice.ExchangeRate.ToString("N2");
                    break;
            }

            //exit now if one of the Invoice_ bookmarks returned something else, given that it's highly unlikley similar bookmarks will also be in prefix for bookmarksForProject and bookmarksForContact
            if (result.WasFound) {
                return result;
            }

            // Fresh helpers are made on each call, so the Prefix changes below stay within this
            // call.
            var bookmarksForContact = new bookmarksForContact();
            var bookmarksForProject = new bookmarksForProject();

            //get the contacts bookmark value
            bookmarksForContact.Prefix = "Invoice Contact";
            // The invoice-contact lookup reads invoice.Contact and runs before the attention and
            // project lookups; a found result ends the search.
            result = bookmarksForContact.GetBookmarkValue(organisation, invoice.Contact, wordTemplateBookmark, securityMatrix, currentUser, tables);

            if (result.WasFound) {
                return result;
            }

            // The same helper is reused, so this prefix switch must precede the call that reads
            // invoice.Attention.
            bookmarksForContact.Prefix = "Attention";
            result = bookmarksForContact.GetBookmarkValue(organisation, invoice.Attention, wordTemplateBookmark, securityMatrix, currentUser, tables);

            if (result.WasFound) {
                return result;
            }

            // Last fallback: the project lookup gets a null for its own extra argument, and its
            // result is returned as is, whether or not it was found.
            result = bookmarksForProject.GetBookmarkValue(organisation, invoice.Project, wordTemplateBookmark, currentUser, securityMatrix, tables, null, defaultCurrency);

            return result;
        }

        /// <summary>
        /// Returns the column layout for a table bookmark. Any source the base, the invoice or the
        /// project does not handle yields an empty WordTable instead of null.
        /// </summary>
        public override WordTable GetTableLayout(string tableName, string source, SecurityMatrix securityMatrix) {
            WordTable wordTableLayouts = null;

            // The base layout takes precedence; any non-null result is returned before the
            // invoice-specific cases are tried.
            wordTableLayouts = base.GetTableLayout(tableName, source, securityMatrix);

            if (wordTableLayouts != null) {
                return wordTableLayouts;
            }

            // Fee details and transaction layouts are built by this class's own helpers, while the
            // two project tables are delegated to a fresh bookmarksForProject.
            switch (source) {
                case "FEE_DETAILS_TABLE":
                    wordTableLayouts = feeDetailsTable(tableName, securityMatrix);
                    break;
                case "PROJECT_STATEMENT_TABLE":
                    wordTableLayouts = new bookmarksForProject().GetTableLayout(tableName, source, securityMatrix);
                    break;
                case "PROJECT_CONTACTS_TABLE":
                    wordTableLayouts = new bookmarksForProject().GetTableLayout(tableName, source, securityMatrix);
                    break;
                case "TRANSACTION_TABLE":
                    wordTableLayouts = transactionTable(tableName, securityMatrix);
                    break;
                default:
                    // Unknown sources get an empty WordTable, so callers receive a non-null layout
                    // for any name the switch does not list.
                    wordTableLayouts = new WordTable();
                    break;
            }

            return wordTableLayouts;
        }
    }
}
