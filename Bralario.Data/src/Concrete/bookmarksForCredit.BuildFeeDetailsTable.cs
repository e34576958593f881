/*
 * Builds a filled-in fee details table for a credit invoice from a Word table template. Named
 * sections are taken out of the template, the bookmark placeholders in their cells are replaced,
 * and the sections are appended to a new table in order: a header, then for each invoice stage an
 * optional phase heading and a details section chosen by fee type, then a summary. Each per-stage
 * section name is the section type plus the stage's position in the stage list, so each stage gets
 * its own copy. Any exception replaces the whole result with a one-cell table that shows the
 * message.
 */
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public partial class bookmarksForCredit : bookmarksBase
    {
        /// <summary>
        /// The template is not returned. The template supplies the border, columns, source, name
        /// and section layouts, and creditInvoice supplies the stages and values used to fill them.
        /// </summary>
        private WordTable BuildFeeDetailsTable(WordTable table, Invoice creditInvoice, SecurityMatrix securityMatrix, Contact currentUser, Currency defaultCurrency)
        {
            WordTable tableResult = new WordTable();
            // Only the border and columns are carried over here. Sections and cells are added one
            // at a time by AddSectionToTable, in the order the steps below run.
            tableResult.Border = table.Border.CopyToNew<WordTableBorder>();
            table.Columns.ForEach((col) =>
            {
                tableResult.Columns.Add(col.CopyToNew<WordTableColumn>());
            });
            tableResult.Source = table.Source;
            tableResult.TableName = table.TableName;
            try
            {
                // Header
                string sectionType = "HEADER";
                string sectionName = sectionType;
                WordTableSection headerSection = GetWordTableSection(sectionType, sectionName, table);
                List<WordTableCell> cells = GetSectionCells(sectionType, sectionName, table);
                // The header is filled with a null invoice, stage and transaction, so its
                // bookmarks resolve without invoice data.
                UpdateTableBookmarks(cells, null, null, null, securityMatrix, currentUser, defaultCurrency);
                AddSectionToTable(headerSection, cells, tableResult);
                // With no stages, the result holds only the header and the summary.
                if (creditInvoice.InvoiceStages.Count > 0)
                {
                    // phaseId keeps the last phase that got a heading, so consecutive stages in
                    // one phase share one heading. Example: phase ids 5, 5, 7 give headings before
                    // the first and third stages, while 5, 7, 5 give three headings.
                    long phaseId = 0;
                    creditInvoice.InvoiceStages.ToList().ForEach((creditStage) =>
                    {
                        if (securityMatrix.ProjectPhases)
                        {
                            long? projectPhaseId = creditStage.Stage.PhaseId;
                            // Stages with no phase or with phase 0 get no heading, and they leave
                            // phaseId unchanged.
                            if (projectPhaseId.HasValue && phaseId != projectPhaseId && projectPhaseId != 0)
                            {
                                phaseId = projectPhaseId.Value;
                                string phaseSearch = "";

                                // If a phase's stages use more than one fee type, the phase uses
                                // the MIXED_PHASE section. Otherwise the heading type follows the
                                // current stage's fee type.
                                if (DoesPhaseHaveMixedFeeTypes(phaseId, creditInvoice.InvoiceStages.ToList()))
                                    phaseSearch = "MIXED_PHASE";
                                else
                                {
                                    switch (creditStage.FeeTypeId)
                                    {
                                        case 10: //percent
                                            phaseSearch = "PERCENT_PHASE";
                                            break;
                                        case 20: //rates
                                            phaseSearch = "RATES_PHASE";
                                            break;
                                        case 40: //capped
                                            phaseSearch = "CAPPED_PHASE";
                                            break;
                                        case 50: //fixed
                                            phaseSearch = "FIXED_PHASE";
                                            break;
                                    }
                                }
                                // The index is the stage's position in the stage list. Example:
                                // the third stage of a percent-only phase gives "PERCENT_PHASE2".
                                // For a fee type not listed above, phaseSearch stays empty and the
                                // section name is just the number.
                                string phaseIndex = phaseSearch + creditInvoice.InvoiceStages.ToList().IndexOf(creditStage);
                                WordTableSection headerPhaseSection = GetWordTableSection(phaseSearch, phaseIndex, table);
                                List<WordTableCell> phaseCells = GetSectionCells(phaseSearch, phaseIndex, table);
                                // The phase bookmarks receive every stage sharing this phase id,
                                // not only the current one, so phase values are computed from the
                                // whole group. No transactions are passed.
                                UpdateTableBookmarksForPhase(phaseCells, creditInvoice, creditInvoice.InvoiceStages.ToList().Where(s => s.Stage.PhaseId == projectPhaseId).ToList(), null, securityMatrix, defaultCurrency);
                                AddSectionToTable(headerPhaseSection, phaseCells, tableResult);
                            }
                        }
                        // Every stage gets a details section whether or not phase headings are
                        // enabled. A heading, if any, is added just before it.
                        switch (creditStage.FeeTypeId)
                        {
                            case 10: //percent
                                {
                                    // Example: the first stage in the list gives
                                    // "PERCENT_DETAILS0". The section is filled with both the
                                    // invoice and this stage.
                                    string sectionIndex = "PERCENT_DETAILS" + creditInvoice.InvoiceStages.ToList().IndexOf(creditStage);
                                    WordTableSection percentSection = GetWordTableSection("PERCENT_DETAILS", sectionIndex, table);
                                    List<WordTableCell> percentCells = GetSectionCells("PERCENT_DETAILS", sectionIndex, table);
                                    UpdateTableBookmarks(percentCells, creditInvoice, creditStage, null, securityMatrix, currentUser, defaultCurrency);
                                    AddSectionToTable(percentSection, percentCells, tableResult);
                                    break;
                                }
                            case 20: //rates
                                {
                                    string sectionIndex = "RATES_DETAILS" + creditInvoice.InvoiceStages.ToList().IndexOf(creditStage);
                                    WordTableSection ratesSection = GetWordTableSection("RATES_DETAILS", sectionIndex, table);
                                    List<WordTableCell> ratesCells = GetSectionCells("RATES_DETAILS", sectionIndex, table);
                                    UpdateTableBookmarks(ratesCells, creditInvoice, creditStage, null, securityMatrix, currentUser, defaultCurrency);
                                    AddSectionToTable(ratesSection, ratesCells, tableResult);
                                    break;
                                }
                            case 40: //capped
                                {
                                    string sectionIndex = "CAPPED_DETAILS" + creditInvoice.InvoiceStages.ToList().IndexOf(creditStage);
                                    WordTableSection cappedSection = GetWordTableSection("CAPPED_DETAILS", sectionIndex, table);
                                    List<WordTableCell> cappedCells = GetSectionCells("CAPPED_DETAILS", sectionIndex, table);
                                    UpdateTableBookmarks(cappedCells, creditInvoice, creditStage, null, securityMatrix, currentUser, defaultCurrency);
                                    AddSectionToTable(cappedSection, cappedCells, tableResult);
                                    break;
                                }
                            case 50: //fixed
                                {
                                    string sectionIndex = "FIXED_DETAILS" + creditInvoice.InvoiceStages.ToList().IndexOf(creditStage);
                                    WordTableSection fixedSection = GetWordTableSection("FIXED_DETAILS", sectionIndex, table);
                                    List<WordTableCell> fixedCells = GetSectionCells("FIXED_DETAILS", sectionIndex, table);
                                    UpdateTableBookmarks(fixedCells, creditInvoice, creditStage, null, securityMatrix, currentUser, defaultCurrency);
                                    AddSectionToTable(fixedSection, fixedCells, tableResult);
                                    break;
                                }
                            // Stages with any other fee type add nothing, although a phase heading
                            // may already have been added for them.
                            default:
                                {
                                    break;
                                }
                        }
                    });
                }
                //Add summary section to table
                string summaryIndex = "SUMMARY";
                // The summary is filled with the invoice but no stage, and it is always the last
                // section on success.
                WordTableSection summarySection = GetWordTableSection("SUMMARY", summaryIndex, table);
                List<WordTableCell> summaryCells = GetSectionCells("SUMMARY", summaryIndex, table);
                UpdateTableBookmarks(summaryCells, creditInvoice, null, null, securityMatrix, currentUser, defaultCurrency);
                AddSectionToTable(summarySection, summaryCells, tableResult);
            }
            catch (Exception ex)
            {
                // The partly built tableResult is dropped. The error table has one header section,
                // one row, one column and one cell carrying the exception message.
                WordTable errorTable = new WordTable();
                WordTableSection errorSection = new WordTableSection() { SectionName = "HEADER", SectionType = "HEADER", Border = new WordTableBorder() };
                errorSection.Rows.Add(new WordTableRow() { Border = new WordTableBorder() });
                errorTable.Sections.Add(errorSection);
                WordTableCell errorCell = new WordTableCell()
                {
                    Column = 1,
                    Border = new WordTableBorder(),
                    Columns = 1,
                    Row = 1,
                    Section = "HEADER"
                    ,
                    Text = ex.Message
                    ,
                    TextAlignment = WordTableCellJustification.left
                };
                errorTable.Cells.Add(errorCell);
                // Source and TableName are kept so the error table is identified the same way the
                // normal result would be.
                errorTable.Source = table.Source;
                errorTable.TableName = table.TableName;
                WordTableColumn column = new WordTableColumn();
                errorTable.Columns.Add(column);
                return errorTable;
            }
            return tableResult;
        }
        private void UpdateTableBookmarks(List<WordTableCell> cells, Invoice creditInvoice, InvoiceStage creditStage, Transaction tran, SecurityMatrix securityMatrix,
                Contact currentUser, Currency defaultCurrency)
        {
            // Only cells whose text contains '<' are treated as holding bookmarks. Text is
            // overwritten in place on the list that callers then pass to AddSectionToTable, so
            // this must run before the section is added.
            cells.ForEach((c) =>
            {
                if (c.Text != null && c.Text.Contains("<"))
                {
                    c.Text = GetTableBookmarkValue(c.Text, creditInvoice, creditStage, tran, securityMatrix, currentUser, defaultCurrency);
                }
            });
        }
        private void UpdateTableBookmarksForPhase(List<WordTableCell> cells, Invoice invoice, List<InvoiceStage> stages, List<Transaction> transactions, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            // Works like UpdateTableBookmarks, but values come from GetTableBookmarkValueForPhase
            // using the group of stages. No single stage or current user is passed.
            cells.ForEach((c) =>
            {
                if (c.Text != null && c.Text.Contains("<"))
                {
                    c.Text = GetTableBookmarkValueForPhase(c.Text, invoice, stages, transactions, securityMatrix, defaultCurrency);
                }
            });
        }
    }
}
