/*
 * Builds the layout of an invoice's transaction listing as a seven-column WordTable. The table is
 * made of named sections plus one flat list of cells, and each cell points back to its section by
 * a key string. transactionTable appends a heading section, then five expense groups in a fixed
 * order (staff, travel, cash, supplier, office), then a totals section. Each group is a header, an
 * optional phase header, a details section, an optional phase footer and a footer. One
 * SecurityMatrix flag decides whether the phase sections appear, and
 * GetTransactionTableDetailBookmarks gives every details section its own fresh bookmark list.
 */
using Bralario.L10n;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Concrete {
    public partial class bookmarksForInvoice : bookmarksBase {

        /// <summary>
        /// Returns a new table on each call and keeps no state between calls. securityMatrix must
        /// not be null: the staff phase check is the first place it is dereferenced, so a null
        /// argument throws NullReferenceException there. With ProjectPhases false the table gets 17
        /// sections (1 heading, 5 groups of 3, 1 summary) and 45 cells (7 heading, 35 details, 3
        /// summary). With it true it gets 27 sections and 80 cells, because 5 phase headers of 7
        /// cells each are added.
        /// </summary>
        private WordTable transactionTable(string tableName, SecurityMatrix securityMatrix) {
            // The third argument, 7, equals the number of column positions (1 to 7) that the cells
            // below use, so this number and the cell column indexes must change together.
            // tableName and the fixed key TRANSACTION_TABLE are passed through unchanged.
            WordTable wordTable = new WordTable(tableName, "TRANSACTION_TABLE", 7);
            // Only the table's outer top and bottom edges are set here. The summary section at the
            // end sets its own top border separately.
            wordTable.Border.Top = true;
            wordTable.Border.Bottom = true;

            // Headings
            WordTableSection heading = new WordTableSection();
            // The last constructor argument ("HEADER") is the section key. Cells are added to
            // wordTable.Cells, not to the section, and name their section through their Section
            // property, so this key and those Section strings must stay identical for the cells to
            // refer to this section.
            heading = new WordTableSection(Strings.WordTableSectionHeader, "HEADER");
            // One empty row is added and every heading cell uses Row = 1. Every section in this
            // table does the same, so a cell's Row counts from 1 within its own section, not
            // across the whole table.
            heading.Rows.Add(new WordTableRow());
            // Column titles are literal English strings, while the section labels below come from
            // Strings values. Every cell in this table uses FontSize 16.
            wordTable.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 1, Row = 1, Text = "Stage", IsBold = true, FontSize = 16 });
            wordTable.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 2, Row = 1, Text = "Date", IsBold = true, FontSize = 16 });
            wordTable.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 3, Row = 1, Text = "Rate", IsBold = true, FontSize = 16 });
            wordTable.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 4, Row = 1, Text = "Description", IsBold = true, FontSize = 16 });
            wordTable.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 5, Row = 1, Text = "Note", IsBold = true, FontSize = 16 });
            // Only the two numeric columns, 6 and 7, are centred; columns 1 to 5 keep the default
            // TextAlignment. Each details row repeats this pattern, and the summary row also
            // centres column 5.
            wordTable.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 6, Row = 1, Text = "Hours / Units", IsBold = true, TextAlignment = WordTableCellJustification.Center, FontSize = 16 });
            wordTable.Cells.Add(new WordTableCell() { Section = "HEADER", Column = 7, Row = 1, Text = "Value", IsBold = true, TextAlignment = WordTableCellJustification.Center, FontSize = 16 });
            // The heading section is added after its cells, which works because cells link to it
            // by key, not by position. The order of the Sections.Add calls sets the order of the
            // Sections list: heading, then each group in turn, then summary.
            wordTable.Sections.Add(heading);

            // Staff Expense
            {
                // Header
                heading = new WordTableSection(Strings.StaffRates, Strings.Header, "STAFF_HEADER");
                // A group header has no rows and no cells, only bookmarks. They come from
                // GetTransactionTableTypeGroupBookmarks, called with this group's Strings label.
                // The group footer at the end of this block calls it with the same label.
                heading.Bookmarks = GetTransactionTableTypeGroupBookmarks(Strings.StaffRates);
                wordTable.Sections.Add(heading);

                // Phase header
                if (securityMatrix.ProjectPhases) {
                    // ProjectPhases controls both this phase header and the phase footer after the
                    // details section. For each group the two phase sections therefore appear
                    // together or not at all, and with the flag false the group has three sections
                    // instead of five.
                    heading = new WordTableSection(Strings.StaffRates, Strings.PhaseHeader, "STAFF_PHASE_HEADER");
                    heading.Bookmarks = GetTransactionTablePhaseBookmarks();
                    heading.Rows.Add(new WordTableRow());
                    // Column 1 has Columns = 7 and columns 2 to 7 have Columns = 0 with empty
                    // text, which describes one cell spanning the whole row. All seven cells still
                    // get the same BackgroundColour value, IsBold and FontSize. The text mixes
                    // literal words with the bracketed name <Phase Name>.
                    wordTable.Cells.Add(new WordTableCell() { Section = "STAFF_PHASE_HEADER", Column = 1, Columns = 7, Row = 1, Text = "Staff hours for <Phase Name> phase", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "STAFF_PHASE_HEADER", Column = 2, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "STAFF_PHASE_HEADER", Column = 3, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "STAFF_PHASE_HEADER", Column = 4, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "STAFF_PHASE_HEADER", Column = 5, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "STAFF_PHASE_HEADER", Column = 6, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "STAFF_PHASE_HEADER", Column = 7, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Sections.Add(heading);
                }

                // Detail
                heading = new WordTableSection(Strings.StaffRates, Strings.Details, "STAFF_DETAILS");
                // Each details section gets its own list, because
                // GetTransactionTableDetailBookmarks builds a new list and new bookmark objects on
                // every call. Editing one group's detail bookmarks therefore leaves the other four
                // groups unaffected.
                heading.Bookmarks = GetTransactionTableDetailBookmarks();
                // The details section has one row of seven cells whose texts are bracketed field
                // names. These texts are literal strings and are separate from the bookmark list
                // assigned just above.
                heading.Rows.Add(new WordTableRow());
                // Each details cell sits in the same column number as a heading title in the
                // HEADER section, from 1 to 7, so the two rows line up column for column.
                wordTable.Cells.Add(new WordTableCell() { Section = "STAFF_DETAILS", Column = 1, Row = 1, Text = "<Stage Name>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "STAFF_DETAILS", Column = 2, Row = 1, Text = "<Item Date>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "STAFF_DETAILS", Column = 3, Row = 1, Text = "<Item Classification>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "STAFF_DETAILS", Column = 4, Row = 1, Text = "<Item Description>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "STAFF_DETAILS", Column = 5, Row = 1, Text = "<Item Note>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "STAFF_DETAILS", Column = 6, Row = 1, Text = "<Item No Units>", TextAlignment = WordTableCellJustification.Center, FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "STAFF_DETAILS", Column = 7, Row = 1, Text = "<Item Charge>", TextAlignment = WordTableCellJustification.Center, FontSize = 16 });
                // The details section is added only when the five group blocks reach this step, so
                // within a group the sections always run header, phase header, details, phase
                // footer, footer.
                wordTable.Sections.Add(heading);

                // Phase footer
                if (securityMatrix.ProjectPhases) {
                    // Unlike the phase header, the phase footer gets bookmarks but no rows and no
                    // cells.
                    heading = new WordTableSection(Strings.StaffRates, Strings.PhaseFooter, "STAFF_PHASE_FOOTER");
                    heading.Bookmarks = GetTransactionTablePhaseBookmarks();
                    wordTable.Sections.Add(heading);
                }
                
                // Footer
                heading = new WordTableSection(Strings.StaffRates, Strings.Footer, "STAFF_FOOTER");
                // Closes the staff group. Header and footer get bookmarks from the same call with
                // the same Strings.StaffRates argument.
                heading.Bookmarks = GetTransactionTableTypeGroupBookmarks(Strings.StaffRates);
                wordTable.Sections.Add(heading);
            }

            // Travel Expense
            {
                // Header
                heading = new WordTableSection(Strings.TravelExpense, Strings.Header, "TRAVEL_HEADER");
                // The travel, cash, supplier and office blocks repeat the staff block step for
                // step. Only three things change: the Strings group label, the key prefix on every
                // section and cell, and the wording of the phase header text. A layout change made
                // in one block has to be repeated in all five to keep the groups alike.
                heading.Bookmarks = GetTransactionTableTypeGroupBookmarks(Strings.TravelExpense);
                wordTable.Sections.Add(heading);

                // Phase header
                if (securityMatrix.ProjectPhases) {
                    // Follows the staff phase header: bookmarks come from the same call, and the
                    // section exists only when ProjectPhases is set.
                    heading = new WordTableSection(Strings.TravelExpense, Strings.PhaseHeader, "TRAVEL_PHASE_HEADER");
                    heading.Bookmarks = GetTransactionTablePhaseBookmarks();
                    heading.Rows.Add(new WordTableRow());
                    // Same seven-cell spanning pattern as the staff phase header, with the section
                    // key TRAVEL_PHASE_HEADER and travel wording.
                    wordTable.Cells.Add(new WordTableCell() { Section = "TRAVEL_PHASE_HEADER", Column = 1, Columns = 7, Row = 1, Text = "Travel expenses for <Phase Name> phase", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "TRAVEL_PHASE_HEADER", Column = 2, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "TRAVEL_PHASE_HEADER", Column = 3, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "TRAVEL_PHASE_HEADER", Column = 4, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "TRAVEL_PHASE_HEADER", Column = 5, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "TRAVEL_PHASE_HEADER", Column = 6, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "TRAVEL_PHASE_HEADER", Column = 7, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Sections.Add(heading);
                }

                // Detail
                heading = new WordTableSection(Strings.TravelExpense, Strings.Details, "TRAVEL_DETAILS");
                // The chained assignment stores a single fresh detail list in Bookmarks, the same
                // result as the plain assignment in the staff block.
                heading.Bookmarks = heading.Bookmarks = GetTransactionTableDetailBookmarks();
                heading.Rows.Add(new WordTableRow());
                wordTable.Cells.Add(new WordTableCell() { Section = "TRAVEL_DETAILS", Column = 1, Row = 1, Text = "<Stage Name>" , FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "TRAVEL_DETAILS", Column = 2, Row = 1, Text = "<Item Date>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "TRAVEL_DETAILS", Column = 3, Row = 1, Text = "<Item Classification>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "TRAVEL_DETAILS", Column = 4, Row = 1, Text = "<Item Description>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "TRAVEL_DETAILS", Column = 5, Row = 1, Text = "<Item Note>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "TRAVEL_DETAILS", Column = 6, Row = 1, Text = "<Item No Units>", TextAlignment = WordTableCellJustification.Center, FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "TRAVEL_DETAILS", Column = 7, Row = 1, Text = "<Item Charge>", TextAlignment = WordTableCellJustification.Center, FontSize = 16 });
                wordTable.Sections.Add(heading);

                // Phase footer
                if (securityMatrix.ProjectPhases) {
                    // Built only under the same ProjectPhases check as TRAVEL_PHASE_HEADER, so the
                    // travel phase pair stays matched.
                    heading = new WordTableSection(Strings.TravelExpense, Strings.PhaseFooter, "TRAVEL_PHASE_FOOTER");
                    heading.Bookmarks = GetTransactionTablePhaseBookmarks();
                    wordTable.Sections.Add(heading);
                }

                // Footer
                heading = new WordTableSection(Strings.TravelExpense, Strings.Footer, "TRAVEL_FOOTER");
                // The same Strings.TravelExpense argument as the travel header, which keeps the
                // group's opening and closing bookmarks requested alike.
                heading.Bookmarks = GetTransactionTableTypeGroupBookmarks(Strings.TravelExpense);
                wordTable.Sections.Add(heading);
            }

            // Cash Expense
            {
                // Header
                heading = new WordTableSection(Strings.CashExpense, Strings.Header, "CASH_HEADER");
                // The cash group starts here and follows the same five-step shape, with the
                // section keys prefixed CASH_.
                heading.Bookmarks = GetTransactionTableTypeGroupBookmarks(Strings.CashExpense);
                wordTable.Sections.Add(heading);

                // Phase header
                if (securityMatrix.ProjectPhases) {
                    // Present only when ProjectPhases is true, paired with CASH_PHASE_FOOTER
                    // further down.
                    heading = new WordTableSection(Strings.CashExpense, Strings.PhaseHeader, "CASH_PHASE_HEADER");
                    heading.Bookmarks = GetTransactionTablePhaseBookmarks();
                    heading.Rows.Add(new WordTableRow());
                    // The spanning cell's text is the only part of this row that differs from the
                    // other phase headers, apart from the section key.
                    wordTable.Cells.Add(new WordTableCell() { Section = "CASH_PHASE_HEADER", Column = 1, Columns = 7, Row = 1, Text = "Cash expense for <Phase Name> phase", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "CASH_PHASE_HEADER", Column = 2, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "CASH_PHASE_HEADER", Column = 3, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "CASH_PHASE_HEADER", Column = 4, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "CASH_PHASE_HEADER", Column = 5, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "CASH_PHASE_HEADER", Column = 6, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "CASH_PHASE_HEADER", Column = 7, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Sections.Add(heading);
                }

                // Detail
                heading = new WordTableSection(Strings.CashExpense, Strings.Details, "CASH_DETAILS");
                // A fresh detail bookmark list, separate from the lists held by the staff and
                // travel details sections.
                heading.Bookmarks = heading.Bookmarks = GetTransactionTableDetailBookmarks();
                heading.Rows.Add(new WordTableRow());
                wordTable.Cells.Add(new WordTableCell() { Section = "CASH_DETAILS", Column = 1, Row = 1, Text = "<Stage Name>" , FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "CASH_DETAILS", Column = 2, Row = 1, Text = "<Item Date>" , FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "CASH_DETAILS", Column = 3, Row = 1, Text = "<Item Classification>" , FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "CASH_DETAILS", Column = 4, Row = 1, Text = "<Item Description>" , FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "CASH_DETAILS", Column = 5, Row = 1, Text = "<Item Note>" , FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "CASH_DETAILS", Column = 6, Row = 1, Text = "<Item No Units>", TextAlignment = WordTableCellJustification.Center, FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "CASH_DETAILS", Column = 7, Row = 1, Text = "<Item Charge>", TextAlignment = WordTableCellJustification.Center, FontSize = 16 });
                wordTable.Sections.Add(heading);

                // Phase footer
                if (securityMatrix.ProjectPhases) {
                    heading = new WordTableSection(Strings.CashExpense, Strings.PhaseFooter, "CASH_PHASE_FOOTER");
                    heading.Bookmarks = GetTransactionTablePhaseBookmarks();
                    wordTable.Sections.Add(heading);
                }

                // Footer
                heading = new WordTableSection(Strings.CashExpense, Strings.Footer, "CASH_FOOTER");
                // Ends the cash group before the supplier group begins; the section order in the
                // list follows these calls.
                heading.Bookmarks = GetTransactionTableTypeGroupBookmarks(Strings.CashExpense);
                wordTable.Sections.Add(heading);
            }

            // Supplier Expense
            {
                // Header
                heading = new WordTableSection(Strings.SupplierExpense, Strings.Header, "SUPPLIER_HEADER");
                // The supplier group starts here, with the section keys prefixed SUPPLIER_.
                heading.Bookmarks = GetTransactionTableTypeGroupBookmarks(Strings.SupplierExpense);
                wordTable.Sections.Add(heading);

                // Phase header
                if (securityMatrix.ProjectPhases) {
                    // Gated by the same flag as the other phase headers; SUPPLIER_PHASE_FOOTER
                    // below is gated identically.
                    heading = new WordTableSection(Strings.SupplierExpense, Strings.PhaseHeader, "SUPPLIER_PHASE_HEADER");
                    heading.Bookmarks = GetTransactionTablePhaseBookmarks();
                    heading.Rows.Add(new WordTableRow());
                    wordTable.Cells.Add(new WordTableCell() { Section = "SUPPLIER_PHASE_HEADER", Column = 1, Columns = 7, Row = 1, Text = "Supplier expenses for <Phase Name> phase", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "SUPPLIER_PHASE_HEADER", Column = 2, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "SUPPLIER_PHASE_HEADER", Column = 3, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "SUPPLIER_PHASE_HEADER", Column = 4, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "SUPPLIER_PHASE_HEADER", Column = 5, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "SUPPLIER_PHASE_HEADER", Column = 6, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "SUPPLIER_PHASE_HEADER", Column = 7, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Sections.Add(heading);
                }
                
                // Detail
                heading = new WordTableSection(Strings.SupplierExpense, Strings.Details, "SUPPLIER_DETAILS");
                // A fresh detail bookmark list, as for every other details section.
                heading.Bookmarks = heading.Bookmarks = GetTransactionTableDetailBookmarks();
                heading.Rows.Add(new WordTableRow());
                wordTable.Cells.Add(new WordTableCell() { Section = "SUPPLIER_DETAILS", Column = 1, Row = 1, Text = "<Stage Name>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "SUPPLIER_DETAILS", Column = 2, Row = 1, Text = "<Item Date>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "SUPPLIER_DETAILS", Column = 3, Row = 1, Text = "<Item Classification>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "SUPPLIER_DETAILS", Column = 4, Row = 1, Text = "<Item Description>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "SUPPLIER_DETAILS", Column = 5, Row = 1, Text = "<Item Note>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "SUPPLIER_DETAILS", Column = 6, Row = 1, Text = "<Item No Units>", TextAlignment = WordTableCellJustification.Center, FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "SUPPLIER_DETAILS", Column = 7, Row = 1, Text = "<Item Charge>", TextAlignment = WordTableCellJustification.Center, FontSize = 16 });
                wordTable.Sections.Add(heading);

                // Phase footer
                if (securityMatrix.ProjectPhases) {
                    heading = new WordTableSection(Strings.SupplierExpense, Strings.PhaseFooter, "SUPPLIER_PHASE_FOOTER");
                    heading.Bookmarks = GetTransactionTablePhaseBookmarks();
                    wordTable.Sections.Add(heading);
                }

                // Footer
                heading = new WordTableSection(Strings.SupplierExpense, Strings.Footer, "SUPPLIER_FOOTER");
                // Closes the supplier group with the same group label as its header.
                heading.Bookmarks = GetTransactionTableTypeGroupBookmarks(Strings.SupplierExpense);
                wordTable.Sections.Add(heading);
            }

            // Office Expense
            {
                // Header
                heading = new WordTableSection(Strings.OfficeExpense, Strings.Header, "OFFICE_HEADER");
                // The office group is the fifth and last expense group, so its footer is the last
                // group section before the summary.
                heading.Bookmarks = GetTransactionTableTypeGroupBookmarks(Strings.OfficeExpense);
                wordTable.Sections.Add(heading);

                // Phase header
                if (securityMatrix.ProjectPhases) {
                    // The office phase header is built only with ProjectPhases set, like the four
                    // before it.
                    heading = new WordTableSection(Strings.OfficeExpense, Strings.PhaseHeader, "OFFICE_PHASE_HEADER");
                    heading.Bookmarks = GetTransactionTablePhaseBookmarks();
                    heading.Rows.Add(new WordTableRow());
                    wordTable.Cells.Add(new WordTableCell() { Section = "OFFICE_PHASE_HEADER", Column = 1, Columns = 7, Row = 1, Text = "Office expenses for <Phase Name> phase", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "OFFICE_PHASE_HEADER", Column = 2, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "OFFICE_PHASE_HEADER", Column = 3, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "OFFICE_PHASE_HEADER", Column = 4, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "OFFICE_PHASE_HEADER", Column = 5, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "OFFICE_PHASE_HEADER", Column = 6, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Cells.Add(new WordTableCell() { Section = "OFFICE_PHASE_HEADER", Column = 7, Columns = 0, Row = 1, Text = "", BackgroundColour = 14540253, IsBold = true, FontSize = 16 });
                    wordTable.Sections.Add(heading);
                }
                
                // Detail
                heading = new WordTableSection(Strings.OfficeExpense, Strings.Details, "OFFICE_DETAILS");
                // A fresh detail bookmark list, as for the other four details sections.
                heading.Bookmarks = heading.Bookmarks = GetTransactionTableDetailBookmarks();
                heading.Rows.Add(new WordTableRow());
                wordTable.Cells.Add(new WordTableCell() { Section = "OFFICE_DETAILS", Column = 1, Row = 1, Text = "<Stage Name>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "OFFICE_DETAILS", Column = 2, Row = 1, Text = "<Item Date>" , FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "OFFICE_DETAILS", Column = 3, Row = 1, Text = "<Item Classification>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "OFFICE_DETAILS", Column = 4, Row = 1, Text = "<Item Description>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "OFFICE_DETAILS", Column = 5, Row = 1, Text = "<Item Note>", FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "OFFICE_DETAILS", Column = 6, Row = 1, Text = "<Item No Units>", TextAlignment = WordTableCellJustification.Center, FontSize = 16 });
                wordTable.Cells.Add(new WordTableCell() { Section = "OFFICE_DETAILS", Column = 7, Row = 1, Text = "<Item Charge>", TextAlignment = WordTableCellJustification.Center, FontSize = 16 });
                wordTable.Sections.Add(heading);

                // Phase footer
                if (securityMatrix.ProjectPhases) {
                    // The last phase section in the list when phases are enabled.
                    heading = new WordTableSection(Strings.OfficeExpense, Strings.PhaseFooter, "OFFICE_PHASE_FOOTER");
                    heading.Bookmarks = GetTransactionTablePhaseBookmarks();
                    wordTable.Sections.Add(heading);
                }

                // Footer
                heading = new WordTableSection(Strings.OfficeExpense, Strings.Footer, "OFFICE_FOOTER");
                // The office footer is followed directly by the summary, whatever the
                // ProjectPhases setting.
                heading.Bookmarks = GetTransactionTableTypeGroupBookmarks(Strings.OfficeExpense);
                wordTable.Sections.Add(heading);
            }

            // Summary
            heading = new WordTableSection(Strings.Totals, Strings.Summary, "SUMMARY");
            // The summary sits outside the five groups and is not controlled by ProjectPhases, so
            // it is always the last section. It sets its own top border on top of the table's
            // outer borders.
            heading.Border.Top = true;
            // The single summary row fills only columns 5 to 7. Columns 1 to 4 get no cell at all
            // in this section.
            heading.Rows.Add(new WordTableRow());
            // Bookmarks are requested with Strings.Totals, through the same helper that the group
            // headers and footers use with their group labels.
            heading.Bookmarks = GetTransactionTableTypeGroupBookmarks(Strings.Totals);
            // Column 5, which holds the note in details rows, holds the TOTALS caption here, bold
            // and centred like the two total values beside it.
            wordTable.Cells.Add(new WordTableCell() { Section = "SUMMARY", Column = 5, Row = 1, Text = "TOTALS", IsBold = true, TextAlignment = WordTableCellJustification.Center, FontSize = 16 });
            wordTable.Cells.Add(new WordTableCell() { Section = "SUMMARY", Column = 6, Row = 1, Text = "<Total No Units>", IsBold = true, TextAlignment = WordTableCellJustification.Center, FontSize = 16 });
            // This cell joins two bracketed names in one string, <Currency Symbol> and <Total
            // Charge>, while the details rows show only <Item Charge> in column 7.
            wordTable.Cells.Add(new WordTableCell() { Section = "SUMMARY", Column = 7, Row = 1, Text = "<Currency Symbol><Total Charge>", IsBold = true, TextAlignment = WordTableCellJustification.Center, FontSize = 16 });
            wordTable.Sections.Add(heading);

            // The result describes layout only: sections, their bookmarks and a flat list of cells
            // keyed by section. This method fills in no transaction values.
            return wordTable;
        }

        /// <summary>
        /// Builds the detail bookmark list: fifteen Id and Text pairs, each Id an upper-case name
        /// in angle brackets and each Text a Strings entry.
        /// </summary>
        private List<WordTableBookmark> GetTransactionTableDetailBookmarks() {
            // Returns a new list of new WordTableBookmark objects on every call, so no two
            // sections share one. The Ids cover more fields than the seven details cells show,
            // including rate, tax, charge including tax, invoice number, expense type and task
            // name. The entry order is fixed by this initializer.
            return new List<WordTableBookmark>() {
                new WordTableBookmark { Id = "<STAGE_NAME>" , Text = Strings.BookmarkTransactionTableStageName },
                new WordTableBookmark { Id = "<STAGE_DESCRIPTION>", Text = Strings.BookmarkTransactionTableStageDescription},
                new WordTableBookmark { Id = "<ITEM_CLASSIFICATION>", Text = Strings.BookmarkTransactionTableItemClassification},
                new WordTableBookmark { Id = "<ITEM_DESCRIPTION>", Text = Strings.BookmarkTransactionTableItemDescription},
                new WordTableBookmark { Id = "<ITEM_NOTE>", Text = Strings.BookmarkTransactionTableItemNote},
                new WordTableBookmark { Id = "<ITEM_NO_UNITS>", Text = Strings.BookmarkTransactionTableItemNoUnits},
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkTransactionTableCurrencySymbol},
                new WordTableBookmark { Id = "<ITEM_RATE>", Text = Strings.BookmarkTransactionTableItemRate},
                new WordTableBookmark { Id = "<ITEM_CHARGE>", Text = Strings.BookmarkTransactionTableItemCharge},
                new WordTableBookmark { Id = "<ITEM_TAX>", Text = Strings.BookmarkTransactionTableItemTax},
                new WordTableBookmark { Id = "<ITEM_CHARGE_INC_TAX>", Text = Strings.BookmarkTransactionTableItemChargeIncTax},
                new WordTableBookmark { Id = "<INVOICE_NUMBER>", Text = Strings.BookmarkTransactionTableInvoiceNumber},
                new WordTableBookmark { Id = "<EXPENSE_TYPE>", Text = Strings.BookmarkTransactionTableExpenseType },
                new WordTableBookmark { Id = "<ITEM_DATE>", Text = Strings.BookmarkTransactionTableItemDate },
                new WordTableBookmark { Id = "<TASK_NAME>", Text = Strings.BookmarkTransactionTableTaskName },
            };
        }

    }
}
