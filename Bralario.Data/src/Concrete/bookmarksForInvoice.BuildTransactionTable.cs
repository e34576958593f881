/*
 * Builds one invoice transaction table for a Word template by taking the template table's layout,
 * narrowing the invoice's transactions with the table's filters, and appending rendered sections
 * in a fixed order. A HEADER section comes first and a SUMMARY section last, and both are emitted
 * even when no transaction matches. Both are fed the whole filtered list. Between them come up to
 * five transaction-type groups (Time as staff, Travel, Cash, Bill as supplier, OfficeExpense as
 * office), each only when it has entries. Every section goes through the same sequence:
 * GetWordTableSection and GetSectionCells with a template kind and a name, then an
 * UpdateTableBookmarks variant to fill the cells, then AddSectionToTable. Inside a group, optional
 * phase header and footer sections wrap the consecutive entries of one phase, and IsLastOfPhase
 * decides where a phase ends.
 */
namespace Bralario.Data.Concrete
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Models;
    using Infrastructure;
    using TransactionType = Bralario.Infrastructure.WellKnownConstants.TransactionType;

    public partial class bookmarksForInvoice : bookmarksBase
    {
        /// <summary>
        /// Returns a new table rather than altering the template. Only the border, columns, source
        /// and name are taken over, and every row comes from the sections appended below.
        /// Exceptions are logged, not thrown, so the caller can receive a table that holds only the
        /// sections added before a failure.
        /// </summary>
        private WordTable BuildTransactionTable(WordTable table, Invoice invoice, SecurityMatrix securityMatrix, Contact currentUser, Currency defaultCurrency)
        {
            var tableResult = new WordTable();
            // Filters and template sections are not carried over to the result. Sections are
            // looked up from the template table each time one is needed.
            tableResult.Border = table.Border.CopyToNew<WordTableBorder>();
            table.Columns.ForEach(col => { tableResult.Columns.Add(col.CopyToNew<WordTableColumn>()); });
            tableResult.Source = table.Source;
            tableResult.TableName = table.TableName;
            // The try covers filtering and every section, so one failing step ends the build at
            // that point. Sections appended earlier stay in tableResult.
            try
            {
                var timeTransactions = new List<Transaction>();
                var cashTransactions = new List<Transaction>();
                var travelTransactions = new List<Transaction>();
                var supplierTransactions = new List<Transaction>();
                var officeTransactions = new List<Transaction>();

                // Transactions from all invoice stages are flattened into one sequence, and the
                // filters below stay deferred until ToList. Each filter applies only when it holds
                // a value, so an empty filter set keeps every transaction. Active filters stack as
                // AND: a transaction must pass each one.
                var transactions = invoice.InvoiceStages.SelectMany(s => s.Transactions).AsQueryable();
                if (table.Filters.FeeTypeIds.Count > 0)
                    transactions = transactions.Where(t => table.Filters.FeeTypeIds.Contains(t.Stage_FeeTypeId));
                // Stage and task filters match a case-insensitive substring because both sides are
                // upper-cased. For example, a filter of "des" keeps a stage displayed as "Detailed
                // Design".
                if (!string.IsNullOrEmpty(table.Filters.StageName))
                    transactions = transactions.Where(t => t.StageDisplay.ToUpper().Contains(table.Filters.StageName.ToUpper()));
                if (!string.IsNullOrEmpty(table.Filters.TaskName))
                    transactions = transactions.Where(t => t.TaskDisplay.ToUpper().Contains(table.Filters.TaskName.ToUpper()));
                // Id-list filters test exact membership. For example, TransactionTypeIds holding
                // only the Time type leaves just the staff group to render.
                if (table.Filters.RateIds.Count > 0)
                    transactions = transactions.Where(t => table.Filters.RateIds.Contains(t.Rate.Id));
                if (table.Filters.TransactionTypeIds.Count > 0)
                    transactions = transactions.Where(t => table.Filters.TransactionTypeIds.Contains(t.TransactionTypeId));
                // Custom-field filtering is resolved once into a set of stage ids, limited to the
                // stages on this invoice. Transactions are then kept only when their StageId is in
                // that set.
                if (table.Filters.StageCustomFields.Count > 0)
                {
                    var bookmarks = new bookmarksForCustomFields();
                    var stageIds = bookmarks.GetStageIdsBasedUponCustomFields(invoice.OrganisationId, table.Filters.StageCustomFields, invoice.InvoiceStages.Select(s => s.StageId).ToList());
                    transactions = transactions.Where(t => stageIds.Contains(t.StageId));
                }

                // ToList runs the whole filter chain once. Every later step, including HEADER and
                // SUMMARY, works on this fixed list.
                var allTransactions = transactions.ToList();

                #region Table Header

                // The table header is emitted before any check for data, so a table with no
                // matching transactions still gets HEADER and SUMMARY. It is passed no invoice,
                // stage or single transaction, only the whole filtered list.
                var sectionName = "HEADER";
                var section = GetWordTableSection("HEADER", sectionName, table);
                var cells = GetSectionCells("HEADER", sectionName, table);
                UpdateTableBookmarks(cells, null, null, null, securityMatrix, currentUser, allTransactions, defaultCurrency);
                AddSectionToTable(section, cells, tableResult);

                #endregion

                // Groups appear in a fixed order: staff, travel, cash, supplier, office. A
                // transaction whose type is none of these five is rendered in no group, but it
                // stays in allTransactions and so still reaches HEADER and SUMMARY.
                if (allTransactions.Count > 0)
                {
                    #region Staff Transactions

                    // Sorting by the nullable PhaseId makes each phase's entries contiguous, which
                    // the phase header and footer logic depends on. LINQ orders null first, so
                    // unphased entries lead the group. OrderBy is stable, so entries keep their
                    // earlier order within a phase.
                    timeTransactions = allTransactions.Where(t => t.TransactionTypeId == (int)TransactionType.Time).OrderBy(t => t.InvoiceStage.Stage.PhaseId).ToList();
                    if (timeTransactions.Count > 0)
                    {
                        sectionName = "STAFF_HEADER";
                        section = GetWordTableSection("STAFF_HEADER", sectionName, table);
                        cells = GetSectionCells("STAFF_HEADER", sectionName, table);
                        // The group header and footer both get the full list for this type, while
                        // each detail row gets one transaction.
                        UpdateTableBookmarksForTransactionTypeGroup(cells, invoice, timeTransactions, securityMatrix, defaultCurrency);
                        AddSectionToTable(section, cells, tableResult);
                        // phaseId and showPhaseFooter are captured by the ForEach lambda and carry
                        // state from entry to entry: the phase currently open, and whether a
                        // footer is still owed for it. Starting at 0 means the first entry with a
                        // real phase always counts as a change.
                        var phaseId = 0L;
                        var showPhaseFooter = false;
                        timeTransactions.ForEach(time =>
                        {
                            // Phase sections need both the security matrix flag and the project's
                            // EnablePhases. With either one off, the group is just a header, its
                            // details and a footer.
                            if (securityMatrix.ProjectPhases && invoice.Project.EnablePhases)    // Check Phase Rendering is switched on for this Invoice
                            {
                                // PhaseId is nullable, so a null phase compares unequal to the
                                // tracked value. The next check keeps null and 0 from opening a
                                // phase, and entries with either value leave phaseId untouched.
                                if (phaseId != time.InvoiceStage.Stage.PhaseId)                  // Phase has changed
                                {
                                    if (time.InvoiceStage.Stage.PhaseId != null && time.InvoiceStage.Stage.PhaseId != 0L)    // Phase is enabled
                                    {
                                        phaseId = time.InvoiceStage.Stage.PhaseId.Value;        // Track current phase id
                                        showPhaseFooter = true;
                                        // Section names carry the phase id, for example
                                        // STAFF_PHASE_HEADER-7, so each phase instance gets its
                                        // own name.
                                        sectionName = $"STAFF_PHASE_HEADER-{phaseId}";
                                        section = GetWordTableSection("STAFF_PHASE_HEADER", sectionName, table);
                                        cells = GetSectionCells("STAFF_PHASE_HEADER", sectionName, table);
                                        // The phase subset is built with ToList at once, while
                                        // phaseId still holds the phase just opened. Because the
                                        // lambda captures phaseId itself, a deferred query here
                                        // would read whatever value phaseId held later.
                                        UpdateTableBookmarksForPhase(cells, invoice, null, timeTransactions.Where(t => t.InvoiceStage.Stage.PhaseId == phaseId).ToList(), securityMatrix, defaultCurrency);
                                        AddSectionToTable(section, cells, tableResult);
                                    }
                                }
                            }

                            // Each detail section name ends in the entry's position in the sorted
                            // group as found by IndexOf, giving names such as STAFF_DETAILS0 and
                            // STAFF_DETAILS1.
                            sectionName = "STAFF_DETAILS" + timeTransactions.IndexOf(time).ToString();
                            section = GetWordTableSection("STAFF_DETAILS", sectionName, table);
                            cells = GetSectionCells("STAFF_DETAILS", sectionName, table);
                            // Detail rows get the invoice, the entry's invoice stage and the entry
                            // itself, but no list. This is the reverse of HEADER and SUMMARY.
                            UpdateTableBookmarks(cells, invoice, time.InvoiceStage, time, securityMatrix, currentUser, null, defaultCurrency);
                            AddSectionToTable(section, cells, tableResult);

                            if (securityMatrix.ProjectPhases && invoice.Project.EnablePhases)   // Check Phase Rendering is switched on for this Invoice
                            {
                                // A phase footer is owed only after a phase header was emitted,
                                // and it follows the detail row of that phase's last entry. Trace
                                // for phases [null, 7, 7, 9]: DETAILS0 with no phase header,
                                // PHASE_HEADER-7, DETAILS1, DETAILS2, PHASE_FOOTER-7 because the
                                // next entry is in phase 9, PHASE_HEADER-9, DETAILS3, then
                                // PHASE_FOOTER-9 because it is last.
                                if (showPhaseFooter && IsLastOfPhase(timeTransactions, time, phaseId))
                                {
                                    // Clearing the flag stops a footer from repeating. Only the
                                    // next phase header sets it again.
                                    showPhaseFooter = false;
                                    sectionName = $"STAFF_PHASE_FOOTER-{phaseId}";
                                    section = GetWordTableSection("STAFF_PHASE_FOOTER", sectionName, table);
                                    cells = GetSectionCells("STAFF_PHASE_FOOTER", sectionName, table);
                                    // The footer gets the same phase subset as its header, so both
                                    // see the same entries.
                                    UpdateTableBookmarksForPhase(cells, invoice, null, timeTransactions.Where(t => t.InvoiceStage.Stage.PhaseId == phaseId).ToList(), securityMatrix, defaultCurrency);
                                    AddSectionToTable(section, cells, tableResult);
                                }
                            }
                        });

                        // The group footer closes the group after every detail row and phase
                        // footer, and again receives the whole group list.
                        sectionName = "STAFF_FOOTER";
                        section = GetWordTableSection("STAFF_FOOTER", sectionName, table);
                        cells = GetSectionCells("STAFF_FOOTER", sectionName, table);
                        UpdateTableBookmarksForTransactionTypeGroup(cells, invoice, timeTransactions, securityMatrix, defaultCurrency);
                        AddSectionToTable(section, cells, tableResult);
                    }

                    #endregion

                    #region Travel Transactions

                    // Travel repeats the staff pattern with TRAVEL_ section kinds and its own
                    // phaseId and showPhaseFooter, so phase state never carries over between
                    // groups.
                    travelTransactions = allTransactions.Where(t => t.TransactionTypeId == (int)TransactionType.Travel).OrderBy(t => t.InvoiceStage.Stage.PhaseId).ToList();
                    if (travelTransactions.Count > 0)
                    {
                        sectionName = "TRAVEL_HEADER";
                        section = GetWordTableSection("TRAVEL_HEADER", sectionName, table);
                        cells = GetSectionCells("TRAVEL_HEADER", sectionName, table);
                        UpdateTableBookmarksForTransactionTypeGroup(cells, invoice, travelTransactions, securityMatrix, defaultCurrency);
                        AddSectionToTable(section, cells, tableResult);
                        var phaseId = 0L;
                        var showPhaseFooter = false;
                        travelTransactions.ForEach(travel =>
                        {
                            if (securityMatrix.ProjectPhases && invoice.Project.EnablePhases)    // Check Phase Rendering is switched on for this Invoice
                            {
                                if (phaseId != travel.InvoiceStage.Stage.PhaseId)                   // Phase has changed
                                {
                                    if (travel.InvoiceStage.Stage.PhaseId != null && travel.InvoiceStage.Stage.PhaseId != 0L)    // Phase is enabled
                                    {
                                        phaseId = travel.InvoiceStage.Stage.PhaseId.Value;           // Track current phase id
                                        showPhaseFooter = true;
                                        sectionName = $"TRAVEL_PHASE_HEADER-{phaseId}";
                                        section = GetWordTableSection("TRAVEL_PHASE_HEADER", sectionName, table);
                                        cells = GetSectionCells("TRAVEL_PHASE_HEADER", sectionName, table);
                                        UpdateTableBookmarksForPhase(cells, invoice, null, travelTransactions.Where(t => t.InvoiceStage.Stage.PhaseId == phaseId).ToList(), securityMatrix, defaultCurrency);
                                        AddSectionToTable(section, cells, tableResult);
                                    }
                                }
                            }

                            sectionName = "TRAVEL_DETAILS" + travelTransactions.IndexOf(travel).ToString();
                            section = GetWordTableSection("TRAVEL_DETAILS", sectionName, table);
                            cells = GetSectionCells("TRAVEL_DETAILS", sectionName, table);
                            UpdateTableBookmarks(cells, invoice, travel.InvoiceStage, travel, securityMatrix, currentUser, null, defaultCurrency);
                            AddSectionToTable(section, cells, tableResult);

                            if (securityMatrix.ProjectPhases && invoice.Project.EnablePhases)     // Check Phase Rendering is switched on for this Invoice
                            {
                                if (showPhaseFooter && IsLastOfPhase(travelTransactions, travel, phaseId))
                                {
                                    showPhaseFooter = false;
                                    sectionName = $"TRAVEL_PHASE_FOOTER-{phaseId}";
                                    section = GetWordTableSection("TRAVEL_PHASE_FOOTER", sectionName, table);
                                    cells = GetSectionCells("TRAVEL_PHASE_FOOTER", sectionName, table);
                                    UpdateTableBookmarksForPhase(cells, invoice, null, travelTransactions.Where(t => t.InvoiceStage.Stage.PhaseId == phaseId).ToList(), securityMatrix, defaultCurrency);
                                    AddSectionToTable(section, cells, tableResult);
                                }
                            }
                        });

                        sectionName = "TRAVEL_FOOTER";
                        section = GetWordTableSection("TRAVEL_FOOTER", sectionName, table);
                        cells = GetSectionCells("TRAVEL_FOOTER", sectionName, table);
                        UpdateTableBookmarksForTransactionTypeGroup(cells, invoice, travelTransactions, securityMatrix, defaultCurrency);
                        AddSectionToTable(section, cells, tableResult);
                    }

                    #endregion

                    #region Cash Transactions

                    // Cash follows the same pattern with CASH_ kinds. Any change to phase handling
                    // has to be made alike in each of the five group blocks.
                    cashTransactions = allTransactions.Where(t => t.TransactionTypeId == (int)TransactionType.Cash).OrderBy(t => t.InvoiceStage.Stage.PhaseId).ToList();
                    if (cashTransactions.Count > 0)
                    {
                        sectionName = "CASH_HEADER";
                        section = GetWordTableSection("CASH_HEADER", sectionName, table);
                        cells = GetSectionCells("CASH_HEADER", sectionName, table);
                        UpdateTableBookmarksForTransactionTypeGroup(cells, invoice, cashTransactions, securityMatrix, defaultCurrency);
                        AddSectionToTable(section, cells, tableResult);
                        var phaseId = 0L;
                        var showPhaseFooter = false;
                        cashTransactions.ForEach(cash =>
                        {
                            if (securityMatrix.ProjectPhases && invoice.Project.EnablePhases)  // Check Phase Rendering is switched on for this Invoice
                            {
                                if (phaseId != cash.InvoiceStage.Stage.PhaseId)                  // Phase has changed
                                {
                                    if (cash.InvoiceStage.Stage.PhaseId != null && cash.InvoiceStage.Stage.PhaseId != 0L)    // Phase is enabled
                                    {
                                        phaseId = cash.InvoiceStage.Stage.PhaseId.Value;         // Track current phase id
                                        showPhaseFooter = true;
                                        sectionName = $"CASH_PHASE_HEADER-{phaseId}";
                                        section = GetWordTableSection("CASH_PHASE_HEADER", sectionName, table);
                                        cells = GetSectionCells("CASH_PHASE_HEADER", sectionName, table);
                                        UpdateTableBookmarksForPhase(cells, invoice, null, cashTransactions.Where(t => t.InvoiceStage.Stage.PhaseId == phaseId).ToList(), securityMatrix, defaultCurrency);
                                        AddSectionToTable(section, cells, tableResult);
                                    }
                                }
                            }

                            sectionName = "CASH_DETAILS" + cashTransactions.IndexOf(cash).ToString();
                            section = GetWordTableSection("CASH_DETAILS", sectionName, table);
                            cells = GetSectionCells("CASH_DETAILS", sectionName, table);
                            UpdateTableBookmarks(cells, invoice, cash.InvoiceStage, cash, securityMatrix, currentUser, null, defaultCurrency);
                            AddSectionToTable(section, cells, tableResult);

                            if (securityMatrix.ProjectPhases && invoice.Project.EnablePhases)     // Check Phase Rendering is switched on for this Invoice
                            {
                                if (showPhaseFooter && IsLastOfPhase(cashTransactions, cash, phaseId))
                                {
                                    showPhaseFooter = false;
                                    sectionName = $"CASH_PHASE_FOOTER-{phaseId}";
                                    section = GetWordTableSection("CASH_PHASE_FOOTER", sectionName, table);
                                    cells = GetSectionCells("CASH_PHASE_FOOTER", sectionName, table);
                                    UpdateTableBookmarksForPhase(cells, invoice, null, cashTransactions.Where(t => t.InvoiceStage.Stage.PhaseId == phaseId).ToList(), securityMatrix, defaultCurrency);
                                    AddSectionToTable(section, cells, tableResult);
                                }
                            }
                        });

                        sectionName = "CASH_FOOTER";
                        section = GetWordTableSection("CASH_FOOTER", sectionName, table);
                        cells = GetSectionCells("CASH_FOOTER", sectionName, table);
                        UpdateTableBookmarksForTransactionTypeGroup(cells, invoice, cashTransactions, securityMatrix, defaultCurrency);
                        AddSectionToTable(section, cells, tableResult);
                    }

                    #endregion

                    #region Supplier Transactions

                    // Bill-type transactions render under SUPPLIER_ section kinds, with the same
                    // ordering and phase logic as the other groups.
                    supplierTransactions = allTransactions.Where(t => t.TransactionTypeId == (int)TransactionType.Bill).OrderBy(t => t.InvoiceStage.Stage.PhaseId).ToList();
                    if (supplierTransactions.Count > 0)
                    {
                        sectionName = "SUPPLIER_HEADER";
                        section = GetWordTableSection("SUPPLIER_HEADER", sectionName, table);
                        cells = GetSectionCells("SUPPLIER_HEADER", sectionName, table);
                        UpdateTableBookmarksForTransactionTypeGroup(cells, invoice, supplierTransactions, securityMatrix, defaultCurrency);
                        AddSectionToTable(section, cells, tableResult);
                        var phaseId = 0L;
                        var showPhaseFooter = false;
                        supplierTransactions.ForEach(supplier =>
                        {
                            if (securityMatrix.ProjectPhases && invoice.Project.EnablePhases)    // Check Phase Rendering is switched on for this Invoice
                            {
                                if (phaseId != supplier.InvoiceStage.Stage.PhaseId)                  // Phase has changed
                                {
                                    if (supplier.InvoiceStage.Stage.PhaseId != null && supplier.InvoiceStage.Stage.PhaseId != 0L)    // Phase is enabled
                                    {
                                        phaseId = supplier.InvoiceStage.Stage.PhaseId.Value;         // Track current phase id
                                        showPhaseFooter = true;
                                        sectionName = $"SUPPLIER_PHASE_HEADER-{phaseId}";
                                        section = GetWordTableSection("SUPPLIER_PHASE_HEADER", sectionName, table);
                                        cells = GetSectionCells("SUPPLIER_PHASE_HEADER", sectionName, table);
                                        UpdateTableBookmarksForPhase(cells, invoice, null, supplierTransactions.Where(t => t.InvoiceStage.Stage.PhaseId == phaseId).ToList(), securityMatrix, defaultCurrency);
                                        AddSectionToTable(section, cells, tableResult);
                                    }
                                }
                            }

                            sectionName = "SUPPLIER_DETAILS" + supplierTransactions.IndexOf(supplier).ToString();
                            section = GetWordTableSection("SUPPLIER_DETAILS", sectionName, table);
                            cells = GetSectionCells("SUPPLIER_DETAILS", sectionName, table);
                            UpdateTableBookmarks(cells, invoice, supplier.InvoiceStage, supplier, securityMatrix, currentUser, null, defaultCurrency);
                            AddSectionToTable(section, cells, tableResult);

                            if (securityMatrix.ProjectPhases && invoice.Project.EnablePhases)     // Check Phase Rendering is switched on for this Invoice
                            {
                                if (showPhaseFooter && IsLastOfPhase(supplierTransactions, supplier, phaseId))
                                {
                                    showPhaseFooter = false;
                                    sectionName = $"SUPPLIER_PHASE_FOOTER-{phaseId}";
                                    section = GetWordTableSection("SUPPLIER_PHASE_FOOTER", sectionName, table);
                                    cells = GetSectionCells("SUPPLIER_PHASE_FOOTER", sectionName, table);
                                    UpdateTableBookmarksForPhase(cells, invoice, null, supplierTransactions.Where(t => t.InvoiceStage.Stage.PhaseId == phaseId).ToList(), securityMatrix, defaultCurrency);
                                    AddSectionToTable(section, cells, tableResult);
                                }
                            }
                        });
                        sectionName = "SUPPLIER_FOOTER";
                        section = GetWordTableSection("SUPPLIER_FOOTER", sectionName, table);
                        cells = GetSectionCells("SUPPLIER_FOOTER", sectionName, table);
                        UpdateTableBookmarksForTransactionTypeGroup(cells, invoice, supplierTransactions, securityMatrix, defaultCurrency);
                        AddSectionToTable(section, cells, tableResult);
                    }

                    #endregion

                    #region Office Transactions

                    // OfficeExpense transactions form the last group, OFFICE_, which comes just
                    // before the table summary.
                    officeTransactions = allTransactions.Where(t => t.TransactionTypeId == (int)TransactionType.OfficeExpense).OrderBy(t => t.InvoiceStage.Stage.PhaseId).ToList();
                    if (officeTransactions.Count > 0)
                    {
                        sectionName = "OFFICE_HEADER";
                        section = GetWordTableSection("OFFICE_HEADER", sectionName, table);
                        cells = GetSectionCells("OFFICE_HEADER", sectionName, table);
                        UpdateTableBookmarksForTransactionTypeGroup(cells, invoice, officeTransactions, securityMatrix, defaultCurrency);
                        AddSectionToTable(section, cells, tableResult);
                        var phaseId = 0L;
                        var showPhaseFooter = false;
                        officeTransactions.ForEach(office =>
                        {
                            if (securityMatrix.ProjectPhases && invoice.Project.EnablePhases)    // Check Phase Rendering is switched on for this Invoice
                            {
                                if (phaseId != office.InvoiceStage.Stage.PhaseId)                  // Phase has changed
                                {
                                    if (office.InvoiceStage.Stage.PhaseId != null && office.InvoiceStage.Stage.PhaseId != 0L)    // Phase is enabled
                                    {
                                        phaseId = office.InvoiceStage.Stage.PhaseId.Value;         // Track current phase id
                                        showPhaseFooter = true;
                                        sectionName = $"OFFICE_PHASE_HEADER-{phaseId}";
                                        section = GetWordTableSection("OFFICE_PHASE_HEADER", sectionName, table);
                                        cells = GetSectionCells("OFFICE_PHASE_HEADER", sectionName, table);
                                        UpdateTableBookmarksForPhase(cells, invoice, null, officeTransactions.Where(t => t.InvoiceStage.Stage.PhaseId == phaseId).ToList(), securityMatrix, defaultCurrency);
                                        AddSectionToTable(section, cells, tableResult);
                                    }
                                }
                            }

                            sectionName = "OFFICE_DETAILS" + officeTransactions.IndexOf(office).ToString();
                            section = GetWordTableSection("OFFICE_DETAILS", sectionName, table);
                            cells = GetSectionCells("OFFICE_DETAILS", sectionName, table);
                            UpdateTableBookmarks(cells, invoice, office.InvoiceStage, office, securityMatrix, currentUser, null, defaultCurrency);
                            AddSectionToTable(section, cells, tableResult);

                            if (securityMatrix.ProjectPhases && invoice.Project.EnablePhases)     // Check Phase Rendering is switched on for this Invoice
                            {
                                if (showPhaseFooter && IsLastOfPhase(officeTransactions, office, phaseId))
                                {
                                    showPhaseFooter = false;
                                    sectionName = $"OFFICE_PHASE_FOOTER-{phaseId}";
                                    section = GetWordTableSection("OFFICE_PHASE_FOOTER", sectionName, table);
                                    cells = GetSectionCells("OFFICE_PHASE_FOOTER", sectionName, table);
                                    UpdateTableBookmarksForPhase(cells, invoice, null, officeTransactions.Where(t => t.InvoiceStage.Stage.PhaseId == phaseId).ToList(), securityMatrix, defaultCurrency);
                                    AddSectionToTable(section, cells, tableResult);
                                }
                            }
                        });

                        sectionName = "OFFICE_FOOTER";
                        section = GetWordTableSection("OFFICE_FOOTER", sectionName, table);
                        cells = GetSectionCells("OFFICE_FOOTER", sectionName, table);
                        UpdateTableBookmarksForTransactionTypeGroup(cells, invoice, officeTransactions, securityMatrix, defaultCurrency);
                        AddSectionToTable(section, cells, tableResult);
                    }

                    #endregion
                }

                #region Table Footer

                // SUMMARY is emitted even when allTransactions is empty. Unlike HEADER, it also
                // gets the invoice alongside the whole filtered list.
                sectionName = "SUMMARY";
                section = GetWordTableSection("SUMMARY", sectionName, table);
                cells = GetSectionCells("SUMMARY", sectionName, table);
                UpdateTableBookmarks(cells, invoice, null, null, securityMatrix, currentUser, allTransactions, defaultCurrency);
                AddSectionToTable(section, cells, tableResult);

                #endregion
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, and the method goes on to return the partly
                // built table. Callers get no sign of the error other than missing sections.
                TraceLogger.LogException(ex);
            }
            return tableResult;
        }

        /// <summary>
        /// Whether the entry is the last of its phase in its phase-ordered group: the group ends
        /// after it, or the next entry is in another phase.
        /// </summary>
        private static bool IsLastOfPhase(List<Transaction> transactions, Transaction entry, long phaseId)
        {
            // The list must be the phase-sorted group that holds the entry. For phases [7, 7, 9]
            // and phaseId 7: the entry at 0 has a next entry in phase 7, so the result is false;
            // the entry at 1 is followed by phase 9, so the result is true; the entry at 2 is
            // last, so the result is true.
            var index = transactions.IndexOf(entry);
            // The index check runs first, so for the last entry the short-circuit stops index + 1
            // from reading past the end. The comparison is lifted over the nullable PhaseId, so a
            // null next phase counts as different.
            return index == transactions.Count - 1 || transactions[index + 1].InvoiceStage.Stage.PhaseId != phaseId;
        }
    }
}
