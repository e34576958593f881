/*
 * Turns Word table templates into filled tables for an invoice document. BuildTable picks a
 * builder from the template's Source value. The fee-details builder copies the template's border
 * and columns into a new table and then appends sections in a fixed order: one header, then for
 * each invoice stage an optional phase row and the header, detail and footer rows for that stage's
 * fee type, and last a summary. Each section is found in the template by a group name and an
 * instance key built from the stage's position, and also the transaction group's position for
 * detail rows. Its cells then have their bookmarks filled before the section is appended. Any
 * exception replaces the whole result with a one-cell table that shows the exception message.
 */
using Bralario.L10n;
using Bralario.Models;
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public partial class bookmarksForInvoice : bookmarksBase
    {
        /// <summary>
        /// Returns the seven placeholders a phase row of the transaction table can hold, each
        /// paired with its localized description, for example "&lt;PHASE_TOTAL_TAX&gt;".
        /// </summary>
        private List<WordTableBookmark> GetTransactionTablePhaseBookmarks()
        {
            // A new list is built on each call, so callers can change the result without affecting
            // later calls.
            return new List<WordTableBookmark>
            {
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkTransactionTablePhaseCurrencySymbol },
                new WordTableBookmark { Id = "<PHASE_NAME>", Text = Strings.BookmarkTransactionTablePhaseName },
                new WordTableBookmark { Id = "<PHASE_TOTAL_UNITS>", Text = Strings.BookmarkTransactionTablePhaseTotalUnits },
                new WordTableBookmark { Id = "<PHASE_TOTAL_VALUE>", Text = Strings.BookmarkTransactionTablePhaseTotalValue },
                new WordTableBookmark { Id = "<PHASE_TOTAL_VALUE_FOREIGN_CURRENCY>", Text = Strings.BookmarkTransactionTablePhaseTotalValueForeignCurrency },
                new WordTableBookmark { Id = "<PHASE_TOTAL_TAX>", Text = Strings.BookmarkTransactionTablePhaseTotalTax },
                new WordTableBookmark { Id = "<PHASE_TOTAL_VALUE_INC_TAX>", Text = Strings.BookmarkTransactionTablePhaseTotalValueIncTax },
            };
        }

        /// <summary>
        /// Returns six placeholders in either case: four shared currency, unit and value entries,
        /// plus two tax entries that depend on whether the group is the totals group.
        /// </summary>
        private List<WordTableBookmark> GetTransactionTableTypeGroupBookmarks(string sectionGroup)
        {
            List<WordTableBookmark> bookmarks = new List<WordTableBookmark>
                {
                    new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkTransactionTableCurrencySymbol },
                    new WordTableBookmark { Id = "<TOTAL_NO_UNITS>", Text = Strings.BookmarkTransactionTableTotalUnits },
                    new WordTableBookmark { Id = "<TOTAL_VALUE>", Text = Strings.BookmarkTransactionTableTotalValue },
                    new WordTableBookmark { Id = "<TOTAL_VALUE_FOREIGN_CURRENCY>", Text = Strings.BookmarkTransactionTableTotalValueForeignCurrency },
                };
            // The group name is compared with the localized Strings.Totals value, so the caller
            // must pass that same localized text for the invoice-level entries to be chosen.
            if (sectionGroup == Strings.Totals)
            {
                // The totals group reports tax and tax-inclusive amounts for the whole invoice
                // rather than for a single group.
                bookmarks.Add(new WordTableBookmark { Id = "<INVOICE_TAX_TOTAL>", Text = Strings.BookmarkFeeDetailTableInvoiceTaxTotal });
                bookmarks.Add(new WordTableBookmark { Id = "<INVOICE_TOTAL_INC_TAX>", Text = Strings.BookmarkFeeDetailTableInvoiceTotalIncTax });
            }
            else
            {
                // Any other group, including an empty or unknown name, gets the group-level tax
                // and tax-inclusive placeholders.
                bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_TAX>", Text = Strings.BookmarkTransactionTableTotalTax });
                bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_VALUE_INC_TAX>", Text = Strings.BookmarkTransactionTableTotalValueIncTax });
            }
            return bookmarks;
        }

        /// <summary>
        /// Sends the template to the builder that matches its Source key, and returns null when the
        /// key matches neither supported table.
        /// </summary>
        private WordTable BuildTable(WordTable table, Invoice invoice, SecurityMatrix securityMatrix, Contact currentUser, Currency defaultCurrency)
        {
            switch (table.Source)
            {
                case "FEE_DETAILS_TABLE":
                    return BuildFeeDetailsTable(table, invoice, securityMatrix, currentUser, defaultCurrency);
                case "TRANSACTION_TABLE":
                    return BuildTransactionTable(table, invoice, securityMatrix, currentUser, defaultCurrency);
            }
            // Callers must handle null here, because a Source other than the two keys above
            // produces no table.
            return null;
        }

        /// <summary>
        /// Builds a new table rather than editing the template, which lets the same template be
        /// read many times while keys are generated. All sections are appended in the order the
        /// code visits them, so the row order of the output follows the order of InvoiceStages.
        /// </summary>
        private WordTable BuildFeeDetailsTable(WordTable table, Invoice invoice, SecurityMatrix securityMatrix, Contact currentUser, Currency defaultCurrency)
        {
            WordTable tableResult = new WordTable();


            // Border and columns are copied so that later changes to the result cannot reach back
            // into the template.
            tableResult.Border = table.Border.CopyToNew();
            table.Columns.ForEach(col => tableResult.Columns.Add(col.CopyToNew()));

            tableResult.Source = table.Source;
            tableResult.TableName = table.TableName;

            // Anything thrown from here on, including a null stage, project or phase reference, is
            // caught below and turned into an error table, so callers never receive a half-built
            // table.
            try
            {
                // The same section, cells and sectionType variables are reused for every section,
                // including inside the lambdas below, which capture and overwrite them.
                string sectionType = "HEADER";
                var section = GetWordTableSection("HEADER", sectionType, table);
                var cells = GetSectionCells("HEADER", sectionType, table);
                // The top header gets no invoice, stage or transaction, so only bookmarks that
                // need the security matrix, current user or default currency can be filled in it.
                UpdateTableBookmarks(cells, null, null, null, securityMatrix, currentUser, null, defaultCurrency);
                AddSectionToTable(section, cells, tableResult);

                // With no stages, the output is just the header followed by the summary.
                if (invoice.InvoiceStages.Count > 0)
                {
                    // Holds the phase of the last phase row written. It starts at 0 so the first
                    // stage with a nonzero phase always gets a phase row. If stages of one phase
                    // are not next to each other, the phase row is written again each time that
                    // phase comes back.
                    long phaseId = 0;
                    invoice.InvoiceStages.ToList().ForEach(stage =>
                    {
                        // Fee detail phase
                        if (securityMatrix.ProjectPhases && invoice.Project.EnablePhases && phaseId != stage.Stage.PhaseId && stage.Stage.PhaseId.HasValue && stage.Stage.PhaseId != 0)
                        {
                            // The new phase is stored before its row is built, so the following
                            // stages of the same phase skip this block.
                            phaseId = stage.Stage.PhaseId.Value;
                            // When the phase does not mix fee types, the group is taken from this
                            // first stage's fee type. A fee type other than 10, 20, 40 or 50
                            // leaves the group empty, and the empty name is still passed to the
                            // section lookup.
                            string sectionGroup = "";
                            //Determine if a mixed fee type grouping is present in the phase being processed.
                            if (DoesPhaseHaveMixedFeeTypes(stage.Stage.PhaseId.Value, invoice.InvoiceStages.ToList()))
                                sectionGroup = "MIXED_PHASE";
                            else
                                switch (stage.FeeTypeId)
                                {
                                    case 10:
                                        sectionGroup = "PERCENT_PHASE";
                                        break;
                                    case 20:
                                        sectionGroup = "RATES_PHASE";
                                        break;
                                    case 40:
                                        sectionGroup = "CAPPED_PHASE";
                                        break;
                                    case 50:
                                        sectionGroup = "FIXED_PHASE";
                                        break;
                                }

                            // The key combines the group with the stage's position in the stage
                            // list. For example, a rates-only phase starting at the fourth stage
                            // gives "RATES_PHASE3".
                            sectionType = sectionGroup + invoice.InvoiceStages.ToList().IndexOf(stage).ToString();
                            section = GetWordTableSection(sectionGroup, sectionType, table);
                            cells = GetSectionCells(sectionGroup, sectionType, table);
                            // Totals for the phase come from every stage in the invoice with the
                            // same PhaseId, not just the stages next to this one.
                            UpdateTableBookmarksForPhase(cells, invoice, invoice.InvoiceStages.Where(s => s.Stage.PhaseId == stage.Stage.PhaseId).ToList(), null, securityMatrix, defaultCurrency);
                            AddSectionToTable(section, cells, tableResult);
                        }

                        // A fee type other than the four cases adds no rows for the stage, though
                        // a phase row may already have been written above.
                        switch (stage.FeeTypeId)
                        {
                            case 10: // Percent
                                {
                                    string sectionGroup = "PERCENT_HEADER"; // Section group should be common to all the table rows that might contain data for that group.

                                    sectionType = sectionGroup + invoice.InvoiceStages.ToList().IndexOf(stage).ToString(); // Generate the Identify for this section row.
                                    section = GetWordTableSection(sectionGroup, sectionType, table); // Search distinct heading rows since they might be multiple heading rows in the same group. 
                                    cells = GetSectionCells(sectionGroup, sectionType, table);
                                    UpdateTableBookmarks(cells, invoice, stage, null, securityMatrix, currentUser, null, defaultCurrency); // Update the header rows for this section. There can only be one heading per group so we can safely update the bookmarks now.
                                    AddSectionToTable(section, cells, tableResult);// Add da header to da table in header

                                    // Detail rows are skipped only when Transactions is null. An
                                    // empty list still reaches GetGroupedTransactions.
                                    if (stage.Transactions != null) // Will contain the line items per type.
                                    {
                                        var grouped = GetGroupedTransactions(stage.Transactions, table.TransactionGroupingOption); // Get the data grouping rows.

                                        // One section is added for each grouped entry returned, so
                                        // grouping can make fewer rows than there are raw
                                        // transactions.
                                        grouped.ForEach(tran => // Create the section rows.
                                        {
                                            // Detail keys append the group's position after a
                                            // hyphen, so the second group of the third stage
                                            // becomes "PERCENT_DETAILS2-1".
                                            sectionType = "PERCENT_DETAILS" + invoice.InvoiceStages.ToList().IndexOf(stage).ToString() + "-" + grouped.IndexOf(tran).ToString();  // Generate the details section Identify for this section row.
                                            section = GetWordTableSection("PERCENT_DETAILS", sectionType, table);
                                            cells = GetSectionCells("PERCENT_DETAILS", sectionType, table);
                                            UpdateTableBookmarks(cells, invoice, stage, tran, securityMatrix, currentUser, null, defaultCurrency);
                                            AddSectionToTable(section, cells, tableResult); // Add them rows to da table in details
                                        }
                                        );
                                    }

                                    // The footer is added even when the stage has no transactions,
                                    // so every percent stage has both a header and a footer.
                                    sectionGroup = "PERCENT_FOOTER";  // Use the footer directly because chances are it is a summary for the percent group.

                                    sectionType = sectionGroup + invoice.InvoiceStages.ToList().IndexOf(stage).ToString(); // Generate the Identify for this section row.
                                    section = GetWordTableSection(sectionGroup, sectionType, table);// Search footer rows since they might be multiple footer rows in the same group. 
                                    cells = GetSectionCells(sectionGroup, sectionType, table);
                                    UpdateTableBookmarks(cells, invoice, stage, null, securityMatrix, currentUser, null, defaultCurrency);// Update the footer rows for this section. 
                                    AddSectionToTable(section, cells, tableResult);
                                }
                                break;

                            case 20: // Rates
                                {
                                    // Build rates table header row
                                    string sectionGroup = "RATES_HEADER";

                                    sectionType = sectionGroup + invoice.InvoiceStages.ToList().IndexOf(stage).ToString();
                                    section = GetWordTableSection(sectionGroup, sectionType, table);
                                    cells = GetSectionCells(sectionGroup, sectionType, table);
                                    UpdateTableBookmarks(cells, invoice, stage, null, securityMatrix, currentUser, null, defaultCurrency);
                                    AddSectionToTable(section, cells, tableResult);

                                    // Rates and capped stages need at least one transaction before
                                    // the detail heading and detail rows are written. The
                                    // null-conditional check also treats a null list as false.
                                    if (stage.Transactions?.Count > 0)// Staff rates heading.
                                    {
                                        // The detail heading is filled from the stage alone and
                                        // comes before the per-group rows.
                                        sectionType = "RATES_DETAILS_HEADER" + invoice.InvoiceStages.ToList().IndexOf(stage).ToString();
                                        section = GetWordTableSection("RATES_DETAILS_HEADER", sectionType, table);
                                        cells = GetSectionCells("RATES_DETAILS_HEADER", sectionType, table);
                                        UpdateTableBookmarks(cells, invoice, stage, null, securityMatrix, currentUser, null, defaultCurrency);
                                        AddSectionToTable(section, cells, tableResult);
                                        // The grouping option comes from the template, so a single
                                        // template setting decides how transactions are combined
                                        // for every stage.
                                        var grouped = GetGroupedTransactions(stage.Transactions, table.TransactionGroupingOption);
                                        
                                        // Build staff rate rows (loop)
                                        grouped.ForEach(tran =>
                                        {
                                            // Each key uses both positions, for example
                                            // "RATES_DETAILS0-2" for the third group of the first
                                            // stage.
                                            sectionType = "RATES_DETAILS" + invoice.InvoiceStages.ToList().IndexOf(stage).ToString() + "-" + grouped.IndexOf(tran).ToString();
                                            section = GetWordTableSection("RATES_DETAILS", sectionType, table);
                                            cells = GetSectionCells("RATES_DETAILS", sectionType, table);
                                            UpdateTableBookmarks(cells, invoice, stage, tran, securityMatrix, currentUser, null, defaultCurrency);
                                            AddSectionToTable(section, cells, tableResult);
                                        }
                                        );
                                    }

                                    // Build summary table (rates footer)
                                    sectionGroup = "RATES_FOOTER";

                                    // The footer is keyed by stage position only, because there is
                                    // one footer for each rates stage.
                                    sectionType = sectionGroup + invoice.InvoiceStages.ToList().IndexOf(stage).ToString();
                                    section = GetWordTableSection(sectionGroup, sectionType, table);
                                    cells = GetSectionCells(sectionGroup, sectionType, table);
                                    UpdateTableBookmarks(cells, invoice, stage, null, securityMatrix, currentUser, null, defaultCurrency);
                                   
                                    AddSectionToTable(section, cells, tableResult);
                                }
                                break;

                            case 40: // Capped
                                {
                                    // Build capped table row
                                    string sectionGroup = "CAPPED_HEADER";

                                    sectionType = sectionGroup + invoice.InvoiceStages.ToList().IndexOf(stage).ToString();
                                    section = GetWordTableSection(sectionGroup, sectionType, table);
                                    cells = GetSectionCells(sectionGroup, sectionType, table);
                                    UpdateTableBookmarks(cells, invoice, stage, null, securityMatrix, currentUser, null, defaultCurrency);
                                    AddSectionToTable(section, cells, tableResult);

                                    // As with rates, the heading and rows for capped transactions
                                    // are skipped when the list is null or empty.
                                    if (stage.Transactions?.Count > 0)// Capped transactions heading.
                                    {
                                        sectionType = "CAPPED_DETAILS_HEADER" + invoice.InvoiceStages.ToList().IndexOf(stage).ToString();
                                        section = GetWordTableSection("CAPPED_DETAILS_HEADER", sectionType, table);
                                        cells = GetSectionCells("CAPPED_DETAILS_HEADER", sectionType, table);
                                        UpdateTableBookmarks(cells, invoice, stage, null, securityMatrix, currentUser, null, defaultCurrency);
                                        AddSectionToTable(section, cells, tableResult);
                                        // The result is read only for its entries and their
                                        // positions, which set how many detail rows are written.
                                        var grouped = GetGroupedTransactions(stage.Transactions, table.TransactionGroupingOption); // Get the data grouping rows if any exists.

                                        // Build capped rows (loop) for all the transactions
                                        grouped.ForEach(tran =>
                                        {
                                            // For example, the first group of the second stage
                                            // gets the key "CAPPED_DETAILS1-0".
                                            sectionType = "CAPPED_DETAILS" + invoice.InvoiceStages.ToList().IndexOf(stage).ToString() + "-" + grouped.IndexOf(tran).ToString();
                                            section = GetWordTableSection("CAPPED_DETAILS", sectionType, table);
                                            cells = GetSectionCells("CAPPED_DETAILS", sectionType, table);
                                            UpdateTableBookmarks(cells, invoice, stage, tran, securityMatrix, currentUser, null, defaultCurrency);
                                            AddSectionToTable(section, cells, tableResult);
                                        }
                                        );
                                    }

                                    // Build capped footer rows for totals.
                                    sectionGroup = "CAPPED_FOOTER";

                                    // The capped footer is written for every capped stage, whether
                                    // or not it had transactions.
                                    sectionType = sectionGroup + invoice.InvoiceStages.ToList().IndexOf(stage).ToString();
                                    section = GetWordTableSection(sectionGroup, sectionType, table);
                                    cells = GetSectionCells(sectionGroup, sectionType, table);
                                    UpdateTableBookmarks(cells, invoice, stage, null, securityMatrix, currentUser, null, defaultCurrency);
                                    AddSectionToTable(section, cells, tableResult);
                                }
                                break;

                            case 50: // Fixed
                                {
                                    // Build fixed fee table header row which contains total for table(sum of below rows).
                                    string sectionGroup = "FIXED_HEADER";

                                    sectionType = sectionGroup + invoice.InvoiceStages.ToList().IndexOf(stage).ToString();
                                    section = GetWordTableSection(sectionGroup, sectionType, table);
                                    cells = GetSectionCells(sectionGroup, sectionType, table);
                                    UpdateTableBookmarks(cells, invoice, stage, null, securityMatrix, currentUser, null, defaultCurrency);
                                      AddSectionToTable(section, cells, tableResult);

                                    // Like percent stages, fixed stages check only for null and
                                    // have no separate detail heading row.
                                    if (stage.Transactions != null) //Build data transaction rows
                                    {

                                        // Get the data grouping rows.
                                        var grouped = GetGroupedTransactions(stage.Transactions, table.TransactionGroupingOption);

                                        // Each grouped entry is passed as the transaction
                                        // argument, so that detail bookmarks fill from that group
                                        // instead of the whole stage.
                                        grouped.ForEach(tran => // Create the section row.
                                        {
                                            sectionType = "FIXED_DETAILS" + invoice.InvoiceStages.ToList().IndexOf(stage).ToString() + "-" + grouped.IndexOf(tran).ToString(); // Generate the Identifier for this section row.
                                            section = GetWordTableSection("FIXED_DETAILS", sectionType, table);
                                            cells = GetSectionCells("FIXED_DETAILS", sectionType, table);
                                            UpdateTableBookmarks(cells, invoice, stage, tran, securityMatrix, currentUser, null, defaultCurrency);
                                            AddSectionToTable(section, cells, tableResult); // Add rows to da table in details
                                        }
                                        );
                                    }

                                    // Build fixed footer row.
                                    sectionGroup = "FIXED_FOOTER";

                                    sectionType = sectionGroup + invoice.InvoiceStages.ToList().IndexOf(stage).ToString();  // Use the footer directly because chances are it is a summary for the fixed group.
                                    // The footer always follows the header and any detail rows of
                                    // the same stage.
                                    section = GetWordTableSection(sectionGroup, sectionType, table);
                                    cells = GetSectionCells(sectionGroup, sectionType, table);
                                    UpdateTableBookmarks(cells, invoice, stage, null, securityMatrix, currentUser, null, defaultCurrency);// Update the footer rows for this section.
                                   
                                    AddSectionToTable(section, cells, tableResult);

                                }
                                break;
                        }
                    }
                    );
                }
                // Build Summary Table Rows
                string sectionTypeSummary = "SUMMARY";
                // The summary is looked up with one fixed key because it appears once, after every
                // stage.
                var sectionSummary = GetWordTableSection("SUMMARY", sectionTypeSummary, table);
                var cellsSummary = GetSectionCells("SUMMARY", sectionTypeSummary, table);
                // The summary gets the invoice but no stage or transaction, so its bookmarks fill
                // from invoice-wide values.
                UpdateTableBookmarks(cellsSummary, invoice, null, null, securityMatrix, currentUser, null, defaultCurrency);
                AddSectionToTable(sectionSummary, cellsSummary, tableResult);
            }
            catch (Exception ex)
            {
                // The partly built tableResult is dropped. The caller gets this minimal table
                // instead, so the document still has a table in this place.
                WordTable errorTable = new WordTable();
                WordTableSection dummySection = new WordTableSection
                {
                    SectionName = "HEADER",
                    SectionType = "HEADER",
                    Border = new WordTableBorder()
                };
                // One section, one row, one cell and one column give the smallest layout that can
                // still be rendered.
                dummySection.Rows.Add(new WordTableRow { Border = new WordTableBorder() });
                errorTable.Sections.Add(dummySection);

                // The cell is placed at row 1, column 1 of the header and spans one column, so the
                // message takes up the whole table.
                WordTableCell cell = new WordTableCell
                {
                    Column = 1,
                    Border = new WordTableBorder(),
                    Columns = 1,
                    Row = 1,
                    Section = "HEADER",
                    Text = ex.Message,
                    TextAlignment = WordTableCellJustification.Left
                };
                errorTable.Cells.Add(cell);

                // Source and TableName are copied so the error table can be placed where the
                // template table would have gone.
                errorTable.Source = table.Source;
                errorTable.TableName = table.TableName;
                WordTableColumn dummyColumn = new WordTableColumn();
                errorTable.Columns.Add(dummyColumn);

                return errorTable;
            }

            // This is reached only when no exception was thrown, and the table holds the header,
            // all stage sections and the summary.
            return tableResult;
        }
    }
}
