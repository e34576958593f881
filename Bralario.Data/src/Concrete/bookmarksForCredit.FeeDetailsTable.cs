/*
 * Builds the in-memory model of the fee details table for a credit document and hands it back to
 * the caller, without rendering anything. The model is a WordTable holding an ordered list of
 * sections, each with its own rows and list of placeholder bookmarks, plus one flat list of cells
 * on the table itself. Each cell names its section by string key and its place by column and row.
 * A single `section` variable is reused for every section, so each one must be added to
 * table.Sections before the variable is reassigned. The securityMatrix.ProjectPhases flag decides
 * whether the five *_PHASE sections are included alongside the always-present header, details and
 * summary sections.
 */
using System.Collections.Generic;
using Bralario.Models;
using LanguageStrings = Bralario.L10n.Strings;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// This module contains properties/methods for building bookmarks dictionary - used by Word Quote builder.
    /// </summary>
    public partial class bookmarksForCredit : bookmarksBase
    {
        /// <summary>
        /// Fee Details Table
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="securityMatrix"></param>
        private WordTable feeDetailsTable(string tableName, SecurityMatrix securityMatrix)
        {
            // The table is created before anything else because every later step hangs sections
            // and cells off it. The tableName argument is passed through unchanged, with
            // "FEE_DETAILS_TABLE" as the second argument. Cells are stored on the table, not on
            // the sections. Each cell's Section string is the only link to its section here, and
            // it must equal the last string given to that WordTableSection constructor. For
            // example, "MIXED_PHASE" appears in both places; if either string is edited without
            // the other, that cell loses its section.
            var table = new WordTable(tableName, "FEE_DETAILS_TABLE", 3);

            // Full table border round table
            table.Border.Top = true;
            // Only the Top and Bottom flags of the table border are set in this method. Any other
            // side keeps whatever value WordTable starts with, so a change to the outer frame
            // belongs here rather than on the sections.
            table.Border.Bottom = true;

            // Create header section
            // *********************
            var section = new WordTableSection();
            // The header section is keyed "HEADER". The four header cells below carry that same
            // string, and that string is what ties them to this section. The section object itself
            // is never passed to the cells.
            section = new WordTableSection(LanguageStrings.WordTableSectionHeader, "HEADER");
            // The header gets exactly one row, which is why all four header cells use Row = 1. A
            // header cell given Row = 2 would name a row this section never receives.
            section.Rows.Add(new WordTableRow());

            // Add Stage Column
            table.Cells.Add(new WordTableCell
            {
                Section = "HEADER",
                Column = 1,
                Row = 1,
                Text = "Stage",
                BackgroundColour = 0xDDDDDD,
                IsBold = true
            });
            // Add Invoice Value Column
            table.Cells.Add(new WordTableCell
            {
                Section = "HEADER",
                Column = 2,
                Row = 1,
                Text = "Invoice value ex tax",
                BackgroundColour = 0xDDDDDD,
                IsBold = true,
                TextAlignment = WordTableCellJustification.Centre
            });
            // Add Credit Value Column
            table.Cells.Add(new WordTableCell
            {
                Section = "HEADER",
                Column = 3,
                Row = 1,
                Text = "Credit value ex tax",
                BackgroundColour = 0xDDDDDD,
                IsBold = true,
                TextAlignment = WordTableCellJustification.Centre
            });

            // Dummy Column
            // NOTE: This column is added to prevent the 'value ex tax' column, the widest in the table, from being
            //       reduced to its minimum column width if required to fit in the page width.  To reduce the minimum
            //       column width would result in the text wrapping, which could result in the column heights being
            //       variable between multiple repeat table render, thus results in incorrect display. 
            table.Cells.Add(new WordTableCell
            {
                Section = "HEADER",
                Column = 4,
                Row = 1
            });

            // Add header section to table
            table.Sections.Add(section);

            // Create section for a "Mixed" fee 
            //**********************************
            if (securityMatrix.ProjectPhases)
            {
                // This block runs only when securityMatrix.ProjectPhases is true, and so do the
                // four other *_PHASE blocks. A null securityMatrix throws NullReferenceException
                // at this first property read, before any phase section exists. The mixed section
                // uses the two-argument constructor with its own localized label. The other phase
                // and details sections instead pass a fee-type label and a Phase or Details label
                // before their key.
                section = new WordTableSection(LanguageStrings.WordTableSectionPhaseMixed, "MIXED_PHASE");
                // Each entry pairs a placeholder Id in angle brackets with the localized Text from
                // LanguageStrings. The list falls into three groups: the base amounts, then
                // invoice and credit numbers with the phase credit totals, then foreign-currency
                // counterparts. Unlike FIXED_PHASE, PERCENT_PHASE, RATES_PHASE and CAPPED_PHASE,
                // this list has no <FEE_TYPE> entry. Ids such as <CURRENCY_SYMBOL> repeat across
                // sections, but each section owns a separate list, so editing one list changes no
                // other section.
                section.Bookmarks = new List<WordTableBookmark>
                {
                    new WordTableBookmark() { Id = "<PHASE_NAME>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseName },
                    new WordTableBookmark() { Id = "<CURRENCY_SYMBOL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol },
                    new WordTableBookmark() { Id = "<AGREED_FEE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableAgreedFee },
                    new WordTableBookmark() { Id = "<RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableResidual },
                    new WordTableBookmark() { Id = "<NEW_RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableNewResidual },
                    new WordTableBookmark() { Id = "<OVERALL_CLAIM>", Text = LanguageStrings.BookmarkCreditFeeDetailTableOverallClaim },
                    new WordTableBookmark() { Id = "<PREVIOUS_CLAIMS>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePreviousClaims },
                    new WordTableBookmark() { Id = "<THIS_CLAIM>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaim },
                    new WordTableBookmark() { Id = "<TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableTax },
                    new WordTableBookmark() { Id = "<THIS_CLAIM_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaimIncTax },

                    new WordTableBookmark() { Id = "<INVOICE_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableInvoiceNumber },
                    new WordTableBookmark() { Id = "<PHASE_NOTE>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseNote },
                    new WordTableBookmark() { Id = "<CREDIT_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCreditNumber },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCredit },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditTax },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditIncTax },

                    new WordTableBookmark() { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbolForeignCurrency },
                    new WordTableBookmark() { Id = "<THIS_CLAIM_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaimForeignCurrency },
                    new WordTableBookmark() { Id = "<TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableTaxForeignCurrency },
                    new WordTableBookmark() { Id = "<THIS_CLAIM_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaimIncTaxForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditTaxForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditIncTaxForeignCurrency }
                };

                // One row is added, so the phase-name cell below sits in Row 1. Like the other
                // phase sections, this section has a single row.
                section.Rows.Add(new WordTableRow());
                // Only column 1 of the mixed phase row gets a cell, set in italics. Its text is
                // the same LanguageStrings value that the <PHASE_NAME> entry above pairs with its
                // Id. Columns 2 and 3 of this row get no cells at all.
                table.Cells.Add(new WordTableCell
                {
                    Section = "MIXED_PHASE",
                    Column = 1,
                    Row = 1,
                    Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseName,
                    IsItalic = true
                });

                // Add mixed phase section
                table.Sections.Add(section);
            }

            // Create section for a "Fixed" fee 
            // ********************************
            if (securityMatrix.ProjectPhases)
            {
                // This is a separate `if` on the same ProjectPhases flag as the mixed block, so
                // the two sections are either both added or both skipped. Because it follows the
                // mixed block, a phased table orders its sections as HEADER, MIXED_PHASE,
                // FIXED_PHASE and then FIXED_DETAILS.
                section = new WordTableSection(LanguageStrings.FixedFee, LanguageStrings.Phase, "FIXED_PHASE");
                // These are the same bookmark Ids as MIXED_PHASE with <FEE_TYPE> added at the
                // front. The same Ids, in a slightly different order, reappear in PERCENT_PHASE.
                // The six *_FOREIGN_CURRENCY entries mirror the currency symbol, this-claim, tax
                // and phase credit amounts, but not the agreed fee, residuals or claim history.
                section.Bookmarks = new List<WordTableBookmark>
                {
                    new WordTableBookmark() { Id = "<FEE_TYPE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableFeeType },
                    new WordTableBookmark() { Id = "<PHASE_NAME>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseName },
                    new WordTableBookmark() { Id = "<CURRENCY_SYMBOL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol },
                    new WordTableBookmark() { Id = "<AGREED_FEE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableAgreedFee },
                    new WordTableBookmark() { Id = "<RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableResidual },
                    new WordTableBookmark() { Id = "<NEW_RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableNewResidual },
                    new WordTableBookmark() { Id = "<OVERALL_CLAIM>", Text = LanguageStrings.BookmarkCreditFeeDetailTableOverallClaim },
                    new WordTableBookmark() { Id = "<PREVIOUS_CLAIMS>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePreviousClaims },
                    new WordTableBookmark() { Id = "<THIS_CLAIM>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaim },
                    new WordTableBookmark() { Id = "<TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableTax },
                    new WordTableBookmark() { Id = "<THIS_CLAIM_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaimIncTax },

                    new WordTableBookmark() { Id = "<INVOICE_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableInvoiceNumber },
                    new WordTableBookmark() { Id = "<PHASE_NOTE>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseNote },
                    new WordTableBookmark() { Id = "<CREDIT_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCreditNumber },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCredit },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditTax },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditIncTax },

                    new WordTableBookmark() { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbolForeignCurrency },
                    new WordTableBookmark() { Id = "<THIS_CLAIM_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaimForeignCurrency },
                    new WordTableBookmark() { Id = "<TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableTaxForeignCurrency },
                    new WordTableBookmark() { Id = "<THIS_CLAIM_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaimIncTaxForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditTaxForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditIncTaxForeignCurrency }
                };

                // This is the only row in FIXED_PHASE, and the italic phase-name cell below refers
                // to it as Row 1.
                section.Rows.Add(new WordTableRow());
                // The cell's Section string must read "FIXED_PHASE" exactly, matching the key
                // passed to the constructor above. Copying this block for a new phase section
                // without changing the string would attach the new cell to this section.
                table.Cells.Add(new WordTableCell
                {
                    Section = "FIXED_PHASE",
                    Column = 1,
                    Row = 1,
                    Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseName,
                    IsItalic = true
                });

                // Add fixed phase section
                table.Sections.Add(section);
            }

            // Create section for a "Fixed" fee - without Phasing
            // ***************************************************
            section = new WordTableSection(LanguageStrings.FixedFee, LanguageStrings.Details, "FIXED_DETAILS");
            // FIXED_DETAILS is built whether or not ProjectPhases is set, so a table without
            // phases still holds all four details sections. Its bookmarks describe a stage rather
            // than a phase. They cover name, description, manager, status and client reference,
            // then the claim amounts, then the stage credit totals ex tax, inc tax and tax alone.
            // The foreign-currency group mirrors this-claim, tax and the three stage credit
            // totals.
            section.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark() { Id = "<STAGE_NAME>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageName },
                new WordTableBookmark() { Id = "<STAGE_DESCRIPTION>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageDescription },
                new WordTableBookmark() { Id = "<STAGE_MANAGER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageManager },
                new WordTableBookmark() { Id = "<STAGE_STATUS>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageStatus },
                new WordTableBookmark() { Id = "<STAGE_CLIENT_REFERENCE>", Text = LanguageStrings.BookmarkFeeDetailTableStageClientReference },

                new WordTableBookmark() { Id = "<FEE_TYPE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableFeeType },
                new WordTableBookmark() { Id = "<CURRENCY_SYMBOL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol },
                new WordTableBookmark() { Id = "<RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableResidual },
                new WordTableBookmark() { Id = "<NEW_RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableNewResidual },
                new WordTableBookmark() { Id = "<AGREED_FEE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableAgreedFee },
                new WordTableBookmark() { Id = "<OVERALL_CLAIM>", Text = LanguageStrings.BookmarkCreditFeeDetailTableOverallClaim },
                new WordTableBookmark() { Id = "<PREVIOUS_CLAIMS>", Text = LanguageStrings.BookmarkFeeDetailTablePreviousClaims },
                new WordTableBookmark() { Id = "<THIS_CLAIM>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaim },
                new WordTableBookmark() { Id = "<TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableTax },
                new WordTableBookmark() { Id = "<THIS_CLAIM_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaimIncTax },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_EX_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCredit },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditIncTax },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TAX_TOTAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditTax },

                new WordTableBookmark() { Id = "<CREDIT_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCreditNumber },
                new WordTableBookmark() { Id = "<INVOICE_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableInvoiceNumber },

                new WordTableBookmark() { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbolForeignCurrency },
                new WordTableBookmark() { Id = "<THIS_CLAIM_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaimForeignCurrency },
                new WordTableBookmark() { Id = "<TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableTaxForeignCurrency },
                new WordTableBookmark() { Id = "<THIS_CLAIM_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaimIncTaxForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_EX_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditIncTaxForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TAX_TOTAL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditTaxForeignCurrency }
            };

            // Add heading detail cells
            //***** ADDITIONAL HEADER CELLS - START *****
            section.Rows.Add(new WordTableRow());
            // Column 1 of the details heading row holds the stage-name text with no alignment set,
            // so it keeps the WordTableCell default. Columns 2 and 3 are centred, matching the
            // "Invoice value ex tax" and "Credit value ex tax" header cells above them.
            table.Cells.Add(new WordTableCell { Section = "FIXED_DETAILS", Column = 1, Row = 1, Text = LanguageStrings.BookmarkFeeDetailTableStageName });
            // The currency-symbol string and the this-claim string are joined with `+` and no
            // separator. The cell therefore holds the symbol text immediately followed by the
            // claim text. It sits in column 2, under the invoice value heading.
            table.Cells.Add(new WordTableCell { Section = "FIXED_DETAILS", Column = 2, Row = 1, Text = LanguageStrings.BookmarkFeeDetailTableCurrencySymbol + LanguageStrings.BookmarkCreditFeeDetailTableThisClaim, TextAlignment = WordTableCellJustification.Centre });
            // Column 3 joins the same currency-symbol string to the stage credit string. It sits
            // under the credit value heading. No details row fills column 4, which only the header
            // section uses.
            table.Cells.Add(new WordTableCell { Section = "FIXED_DETAILS", Column = 3, Row = 1, Text = LanguageStrings.BookmarkFeeDetailTableCurrencySymbol + LanguageStrings.BookmarkCreditFeeDetailTableStageCredit, TextAlignment = WordTableCellJustification.Centre });
            // Add section to table
            table.Sections.Add(section);

            // Create accordion section for "Percentage" fee - if phasing
            // **********************************************************
            if (securityMatrix.ProjectPhases)
            {
                // The percent-of-contract phase section is gated by the same ProjectPhases flag.
                // It is added just before PERCENT_DETAILS, so each fee type's phase section, when
                // present, comes before its details section.
                section = new WordTableSection(LanguageStrings.PercentOfContract, LanguageStrings.Phase, "PERCENT_PHASE");
                // The Ids here match FIXED_PHASE entry for entry, except that <PHASE_NAME> comes
                // before <FEE_TYPE>. Placeholders for the agreed fee, claims, tax and phase credit
                // are therefore shared by the fixed and percentage phase sections.
                section.Bookmarks = new List<WordTableBookmark>
                {
                    new WordTableBookmark() { Id = "<PHASE_NAME>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseName },
                    new WordTableBookmark() { Id = "<FEE_TYPE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableFeeType },
                    new WordTableBookmark() { Id = "<CURRENCY_SYMBOL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol },
                    new WordTableBookmark() { Id = "<AGREED_FEE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableAgreedFee },
                    new WordTableBookmark() { Id = "<RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableResidual },
                    new WordTableBookmark() { Id = "<NEW_RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableNewResidual },
                    new WordTableBookmark() { Id = "<OVERALL_CLAIM>", Text = LanguageStrings.BookmarkCreditFeeDetailTableOverallClaim },
                    new WordTableBookmark() { Id = "<PREVIOUS_CLAIMS>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePreviousClaims },
                    new WordTableBookmark() { Id = "<THIS_CLAIM>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaim },
                    new WordTableBookmark() { Id = "<TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableTax },
                    new WordTableBookmark() { Id = "<THIS_CLAIM_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaimIncTax },

                    new WordTableBookmark() { Id = "<INVOICE_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableInvoiceNumber },
                    new WordTableBookmark() { Id = "<PHASE_NOTE>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseNote },
                    new WordTableBookmark() { Id = "<CREDIT_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCreditNumber },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCredit },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditTax },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditIncTax },

                    new WordTableBookmark() { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbolForeignCurrency },
                    new WordTableBookmark() { Id = "<THIS_CLAIM_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaimForeignCurrency },
                    new WordTableBookmark() { Id = "<TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableTaxForeignCurrency },
                    new WordTableBookmark() { Id = "<THIS_CLAIM_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaimIncTaxForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditTaxForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditIncTaxForeignCurrency }
                };

                // As in every phase section, a single row holds the italic phase-name cell.
                section.Rows.Add(new WordTableRow());
                // Only column 1 is filled. The phase row carries just the phase-name text, and its
                // amount columns stay without cells.
                table.Cells.Add(new WordTableCell
                {
                    Section = "PERCENT_PHASE",
                    Column = 1,
                    Row = 1,
                    Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseName,
                    IsItalic = true
                });

                // Add phase section
                table.Sections.Add(section);
            }

            // Create accordion section for "Percentage" fee - without phasing
            // ****************************************************************
            section = new WordTableSection(LanguageStrings.PercentOfContract, LanguageStrings.Details, "PERCENT_DETAILS");
            // PERCENT_DETAILS carries the same stage fields as FIXED_DETAILS. It adds <BUDGET>,
            // <CONTRACT_VALUE> and <CLAIM_OF_CONTRACT_PERCENT>. The budget and contract value get
            // foreign-currency counterparts further down. The percentage entry has none in this
            // list.
            section.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark() { Id = "<STAGE_NAME>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageName },
                new WordTableBookmark() { Id = "<STAGE_DESCRIPTION>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageDescription },
                new WordTableBookmark() { Id = "<STAGE_MANAGER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageManager },
                new WordTableBookmark() { Id = "<STAGE_STATUS>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageStatus },
                new WordTableBookmark() { Id = "<STAGE_CLIENT_REFERENCE>", Text = LanguageStrings.BookmarkFeeDetailTableStageClientReference },

                new WordTableBookmark() { Id = "<FEE_TYPE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableFeeType },
                new WordTableBookmark() { Id = "<CURRENCY_SYMBOL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol },
                new WordTableBookmark() { Id = "<RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableResidual },
                new WordTableBookmark() { Id = "<NEW_RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableNewResidual },
                new WordTableBookmark() { Id = "<BUDGET>", Text = LanguageStrings.BookmarkCreditFeeDetailTableBudget },
                new WordTableBookmark() { Id = "<CONTRACT_VALUE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableContractValue },
                new WordTableBookmark() { Id = "<CLAIM_OF_CONTRACT_PERCENT>", Text = LanguageStrings.BookmarkCreditFeeDetailTableClaimOfContractPercent },
                new WordTableBookmark() { Id = "<AGREED_FEE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableAgreedFee },
                new WordTableBookmark() { Id = "<OVERALL_CLAIM>", Text = LanguageStrings.BookmarkCreditFeeDetailTableOverallClaim },
                new WordTableBookmark() { Id = "<THIS_CLAIM>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaim },
                new WordTableBookmark() { Id = "<TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableTax },
                new WordTableBookmark() { Id = "<THIS_CLAIM_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaimIncTax },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_EX_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCredit },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditIncTax },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TAX_TOTAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditTax },

                new WordTableBookmark() { Id = "<INVOICE_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableInvoiceNumber },
                new WordTableBookmark() { Id = "<CREDIT_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCreditNumber },

                new WordTableBookmark() { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbolForeignCurrency },
                new WordTableBookmark() { Id = "<BUDGET_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableBudgetForeignCurrency },
                new WordTableBookmark() { Id = "<CONTRACT_VALUE_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableContractValueForeignCurrency },
                new WordTableBookmark() { Id = "<THIS_CLAIM_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaimForeignCurrency },
                new WordTableBookmark() { Id = "<TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableTaxForeignCurrency },
                new WordTableBookmark() { Id = "<THIS_CLAIM_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaimIncTaxForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_EX_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditIncTaxForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TAX_TOTAL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditTaxForeignCurrency }
            };

            // Add heading detail cells
            // ***** ADDITIONAL HEADER ROW - START *****
            section.Rows.Add(new WordTableRow());
            // This is the heading row for the percentage details section, keyed "PERCENT_DETAILS".
            // It uses the same three-column layout as the fixed details heading row: stage name,
            // then two centred amount cells.
            table.Cells.Add(new WordTableCell { Section = "PERCENT_DETAILS", Column = 1, Row = 1, Text = LanguageStrings.BookmarkCreditFeeDetailTableStageName });
            // The text joins the currency-symbol and this-claim strings with no separator. It sits
            // in column 2 under the invoice value heading and is centred like that header cell.
            table.Cells.Add(new WordTableCell { Section = "PERCENT_DETAILS", Column = 2, Row = 1, Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol + LanguageStrings.BookmarkCreditFeeDetailTableThisClaim, TextAlignment = WordTableCellJustification.Centre });
            // The stage credit amount text goes in column 3, prefixed by the currency-symbol
            // string. This places it under "Credit value ex tax" in the header row.
            table.Cells.Add(new WordTableCell { Section = "PERCENT_DETAILS", Column = 3, Row = 1, Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol + LanguageStrings.BookmarkCreditFeeDetailTableStageCredit, TextAlignment = WordTableCellJustification.Centre });
            // Add section to table
            table.Sections.Add(section);

            // Create accordion section for "Hourly Rates" fee - if phasing
            // ************************************************************
            if (securityMatrix.ProjectPhases)
            {
                // The hourly-rates phase section follows the same pattern as the other phase
                // sections. It is skipped entirely when ProjectPhases is false, and its key is
                // "RATES_PHASE".
                section = new WordTableSection(LanguageStrings.HourlyRates, LanguageStrings.Phase, "RATES_PHASE");
                // The rates phase list drops the agreed fee and claim entries used by the fixed
                // and percentage phases. In their place it has <PHASE_CHARGE>, <PHASE_TAX> and
                // <PHASE_CHARGE_INC_TAX>. The foreign-currency group mirrors those three charge
                // values and the three phase credit values.
                section.Bookmarks = new List<WordTableBookmark>
                {
                    new WordTableBookmark() { Id = "<PHASE_NAME>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseName },
                    new WordTableBookmark() { Id = "<FEE_TYPE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableFeeType },
                    new WordTableBookmark() { Id = "<CURRENCY_SYMBOL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol },
                    new WordTableBookmark() { Id = "<RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableResidual },
                    new WordTableBookmark() { Id = "<NEW_RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableNewResidual },

                    new WordTableBookmark() { Id = "<PHASE_CHARGE>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCharge },
                    new WordTableBookmark() { Id = "<PHASE_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseTax },
                    new WordTableBookmark() { Id = "<PHASE_CHARGE_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseChargeIncTax },
                    new WordTableBookmark() { Id = "<INVOICE_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableInvoiceNumber },
                    new WordTableBookmark() { Id = "<PHASE_NOTE>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseNote },
                    new WordTableBookmark() { Id = "<CREDIT_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCreditNumber },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCredit },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditTax },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditIncTax },

                    new WordTableBookmark() { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbolForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CHARGE_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseChargeForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseTaxForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CHARGE_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseChargeIncTaxForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditTaxForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditIncTaxForeignCurrency }
                };

                // There is one row, so the phase-name cell below uses Row 1.
                section.Rows.Add(new WordTableRow());
                // Column 1 gets the italic phase-name text, as in every phase section. Nothing
                // else is placed in this section's row.
                table.Cells.Add(new WordTableCell
                {
                    Section = "RATES_PHASE",
                    Column = 1,
                    Row = 1,
                    Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseName,
                    IsItalic = true
                });

                // Add phase section
                table.Sections.Add(section);
            }

            // Create accordion section for "Hourly Rates" fee - without phasing
            // *****************************************************************
            section = new WordTableSection(LanguageStrings.HourlyRates, LanguageStrings.Details, "RATES_DETAILS");
            // RATES_DETAILS keeps the stage fields and adds <TOTAL_CLAIMS>, <STAGE_CHARGE>,
            // <STAGE_TAX>, <STAGE_CHARGE_INC_TAX> and <BUDGET>. It has no <AGREED_FEE> entry. Its
            // foreign-currency group covers the stage charge, tax, charge inc tax, budget and the
            // three stage credit totals.
            section.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark() { Id = "<STAGE_NAME>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageName },
                new WordTableBookmark() { Id = "<STAGE_DESCRIPTION>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageDescription },
                new WordTableBookmark() { Id = "<STAGE_MANAGER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageManager },
                new WordTableBookmark() { Id = "<STAGE_STATUS>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageStatus },
                new WordTableBookmark() { Id = "<STAGE_CLIENT_REFERENCE>", Text = LanguageStrings.BookmarkFeeDetailTableStageClientReference },

                new WordTableBookmark() { Id = "<FEE_TYPE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableFeeType },
                new WordTableBookmark() { Id = "<CURRENCY_SYMBOL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol },
                new WordTableBookmark() { Id = "<RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableResidual },
                new WordTableBookmark() { Id = "<NEW_RESIDUAL>", Text = LanguageStrings.BookmarkFeeDetailTableNewResidual },
                new WordTableBookmark() { Id = "<PREVIOUS_CLAIMS>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePreviousClaims },
                new WordTableBookmark() { Id = "<THIS_CLAIM>", Text = LanguageStrings.BookmarkCreditFeeDetailTableThisClaim },
                new WordTableBookmark() { Id = "<TOTAL_CLAIMS>", Text = LanguageStrings.BookmarkCreditFeeDetailTableTotalClaims },
                new WordTableBookmark() { Id = "<STAGE_CHARGE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCharge },
                new WordTableBookmark() { Id = "<STAGE_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageTax },
                new WordTableBookmark() { Id = "<STAGE_CHARGE_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageChargeIncTax },
                new WordTableBookmark() { Id = "<BUDGET>", Text = LanguageStrings.BookmarkCreditFeeDetailTableBudget },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_EX_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCredit },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditIncTax },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TAX_TOTAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditTax },
                new WordTableBookmark() { Id = "<INVOICE_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableInvoiceNumber },
                new WordTableBookmark() { Id = "<CREDIT_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCreditNumber },

                new WordTableBookmark() { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbolForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CHARGE_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageChargeForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageTaxForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CHARGE_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageChargeIncTaxForeignCurrency },
                new WordTableBookmark() { Id = "<BUDGET_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableBudgetForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_EX_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditIncTaxForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TAX_TOTAL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditTaxForeignCurrency }
            };

            // Add heading detail cells
            //***** ADDITIONAL HEADER CELLS - START *****
            section.Rows.Add(new WordTableRow());
            // Column 1 of the hourly-rates heading row holds the stage-name text. Like the other
            // details headings it takes the default alignment.
            table.Cells.Add(new WordTableCell { Section = "RATES_DETAILS", Column = 1, Row = 1, Text = LanguageStrings.BookmarkCreditFeeDetailTableStageName });
            // The currency-symbol and this-claim strings are joined into one centred cell in
            // column 2, matching the invoice value column of the header.
            table.Cells.Add(new WordTableCell { Section = "RATES_DETAILS", Column = 2, Row = 1, Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol + LanguageStrings.BookmarkCreditFeeDetailTableThisClaim, TextAlignment = WordTableCellJustification.Centre });
            // Column 3 holds the currency-symbol string followed directly by the stage credit
            // string. This keeps all four details sections aligned on the same two amount columns.
            table.Cells.Add(new WordTableCell { Section = "RATES_DETAILS", Column = 3, Row = 1, Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol + LanguageStrings.BookmarkCreditFeeDetailTableStageCredit, TextAlignment = WordTableCellJustification.Centre });
            // Add section to table
            table.Sections.Add(section);

            // Create accordion section for "Capped Rates" fee - if phasing
            // ************************************************************
            if (securityMatrix.ProjectPhases)
            {
                // The capped-rates phase section is the last one gated by ProjectPhases. When the
                // flag is true, five phase sections are added in total: mixed, fixed, percentage,
                // hourly and capped.
                section = new WordTableSection(LanguageStrings.CappedRates, LanguageStrings.Phase, "CAPPED_PHASE");
                // The Ids are the hourly-rates phase Ids plus <PHASE_CAP_VALUE> and its
                // foreign-currency form <PHASE_CAP_VALUE_FOREIGN_CURRENCY>. The entries also
                // appear in a slightly different order.
                section.Bookmarks = new List<WordTableBookmark>
                {
                    new WordTableBookmark() { Id = "<PHASE_NAME>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseName },
                    new WordTableBookmark() { Id = "<FEE_TYPE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableFeeType },
                    new WordTableBookmark() { Id = "<CURRENCY_SYMBOL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol },
                    new WordTableBookmark() { Id = "<RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableResidual },
                    new WordTableBookmark() { Id = "<NEW_RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableNewResidual },

                    new WordTableBookmark() { Id = "<PHASE_CHARGE>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCharge },
                    new WordTableBookmark() { Id = "<PHASE_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseTax },
                    new WordTableBookmark() { Id = "<PHASE_CHARGE_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseChargeIncTax },
                    new WordTableBookmark() { Id = "<PHASE_CAP_VALUE>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCapValue },
                    new WordTableBookmark() { Id = "<INVOICE_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableInvoiceNumber },
                    new WordTableBookmark() { Id = "<CREDIT_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCreditNumber },
                    new WordTableBookmark() { Id = "<PHASE_NOTE>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseNote },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCredit },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditTax },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditIncTax },

                    new WordTableBookmark() { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbolForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CHARGE_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseChargeForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseTaxForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CHARGE_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseChargeIncTaxForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CAP_VALUE_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCapValueForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditTaxForeignCurrency },
                    new WordTableBookmark() { Id = "<PHASE_CREDIT_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseCreditIncTaxForeignCurrency }
                };

                // A single row again, so the italic cell below refers to Row 1.
                section.Rows.Add(new WordTableRow());
                // The cell's Section must read "CAPPED_PHASE" to match the constructor key above.
                // The text is the same phase-name string used by the other phase rows.
                table.Cells.Add(new WordTableCell
                {
                    Section = "CAPPED_PHASE",
                    Column = 1,
                    Row = 1,
                    Text = LanguageStrings.BookmarkCreditFeeDetailTablePhaseName,
                    IsItalic = true
                });

                // Add phase section
                table.Sections.Add(section);
            }

            // Create accordion section for "Capped Rates" fee - without phasing
            // *****************************************************************
            section = new WordTableSection(LanguageStrings.CappedRates, LanguageStrings.Details, "CAPPED_DETAILS");
            // CAPPED_DETAILS adds the cap fields <CAP_VALUE>, <CAP_USED_PERCENT> and
            // <CAP_AVAILABLE_PERCENT> to the stage, charge, budget and credit-total entries. Only
            // <CAP_VALUE> gets a foreign-currency counterpart. The two percentage entries do not
            // appear in the foreign group.
            section.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark() { Id = "<STAGE_NAME>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageName },
                new WordTableBookmark() { Id = "<STAGE_DESCRIPTION>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageDescription },
                new WordTableBookmark() { Id = "<STAGE_MANAGER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageManager },
                new WordTableBookmark() { Id = "<STAGE_CHARGE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCharge },
                new WordTableBookmark() { Id = "<STAGE_STATUS>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageStatus },
                new WordTableBookmark() { Id = "<STAGE_CLIENT_REFERENCE>", Text = LanguageStrings.BookmarkFeeDetailTableStageClientReference },
                new WordTableBookmark() { Id = "<FEE_TYPE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableFeeType },
                new WordTableBookmark() { Id = "<CURRENCY_SYMBOL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol },
                new WordTableBookmark() { Id = "<CAP_VALUE>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCapValue },
                new WordTableBookmark() { Id = "<CAP_USED_PERCENT>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCapUsedPercent },
                new WordTableBookmark() { Id = "<CAP_AVAILABLE_PERCENT>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCapAvailablePercent },
                new WordTableBookmark() { Id = "<RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableResidual },
                new WordTableBookmark() { Id = "<NEW_RESIDUAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableNewResidual },
                new WordTableBookmark() { Id = "<BUDGET>", Text = LanguageStrings.BookmarkCreditFeeDetailTableBudget },
                new WordTableBookmark() { Id = "<TOTAL_CLAIMS>", Text = LanguageStrings.BookmarkCreditFeeDetailTableTotalClaims },
                new WordTableBookmark() { Id = "<STAGE_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageTax },
                new WordTableBookmark() { Id = "<STAGE_CHARGE_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageChargeIncTax },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_EX_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCredit },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditIncTax },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TAX_TOTAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditTax },
                new WordTableBookmark() { Id = "<INVOICE_NUMBER>", Text = LanguageStrings.BookmarkFeeDetailTableInvoiceNumber },
                new WordTableBookmark() { Id = "<CREDIT_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCreditNumber },

                new WordTableBookmark() { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbolForeignCurrency },
                new WordTableBookmark() { Id = "<BUDGET_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableBudgetForeignCurrency },
                new WordTableBookmark() { Id = "<CAP_VALUE_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCapValueForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CHARGE_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageChargeForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageTaxForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CHARGE_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageChargeIncTaxForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_EX_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TOTAL_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditIncTaxForeignCurrency },
                new WordTableBookmark() { Id = "<STAGE_CREDIT_TAX_TOTAL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableStageCreditTaxForeignCurrency }
            };

            // Add heading detail cells
            //***** ADDITIONAL HEADER ROW - START *****
            section.Rows.Add(new WordTableRow());
            // Column 1 of the capped details heading row holds the stage-name text. As in the
            // other details sections, the row has three cells.
            table.Cells.Add(new WordTableCell { Section = "CAPPED_DETAILS", Column = 1, Row = 1, Text = LanguageStrings.BookmarkCreditFeeDetailTableStageName });
            // The currency-symbol and this-claim strings are joined with no separator and centred
            // in column 2.
            table.Cells.Add(new WordTableCell { Section = "CAPPED_DETAILS", Column = 2, Row = 1, Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol + LanguageStrings.BookmarkCreditFeeDetailTableThisClaim, TextAlignment = WordTableCellJustification.Centre });
            // Column 3 joins the currency-symbol string with the stage credit string, centred
            // under the credit value heading. This is the last details section added before the
            // summary.
            table.Cells.Add(new WordTableCell { Section = "CAPPED_DETAILS", Column = 3, Row = 1, Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol + LanguageStrings.BookmarkCreditFeeDetailTableStageCredit, TextAlignment = WordTableCellJustification.Centre });
            // Add section to table
            table.Sections.Add(section);

            // Create section for the summary of a Credit Quote
            // ************************************************
            section = new WordTableSection(LanguageStrings.Totals, LanguageStrings.Summary, "SUMMARY");
            // SUMMARY is added unconditionally and always comes last, after CAPPED_DETAILS. Unlike
            // every other section, it sets borders on the section itself. Here the top border is
            // set.
            section.Border.Top = true;
            // The summary section's bottom border is also set, in addition to the row borders
            // added below.
            section.Border.Bottom = true;
            // The summary bookmarks are table-wide totals rather than per-stage or per-phase
            // values. They cover the agreed fee total, the invoice totals with the invoice number,
            // and the three credit totals. The foreign-currency group mirrors the invoice and
            // credit totals. <AGREED_FEE_TOTAL> and <INVOICE_NUMBER> have no foreign forms.
            section.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark() { Id = "<CURRENCY_SYMBOL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol },
                new WordTableBookmark() { Id = "<AGREED_FEE_TOTAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableAgreedFeeTotal },
                new WordTableBookmark() { Id = "<INVOICE_TOTAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableInvoiceTotal },
                new WordTableBookmark() { Id = "<INVOICE_TAX_TOTAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableInvoiceTaxTotal },
                new WordTableBookmark() { Id = "<INVOICE_TOTAL_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableInvoiceTotalIncTax },
                new WordTableBookmark() { Id = "<INVOICE_NUMBER>", Text = LanguageStrings.BookmarkCreditFeeDetailTableInvoiceNumber },
                new WordTableBookmark() { Id = "<CREDIT_TOTAL_EX_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCreditTotalExTax },
                new WordTableBookmark() { Id = "<CREDIT_TOTAL_INC_TAX>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCreditTotalIncTax },
                new WordTableBookmark() { Id = "<CREDIT_TAX_TOTAL>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCreditTaxTotal },

                new WordTableBookmark() { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbolForeignCurrency },
                new WordTableBookmark() { Id = "<INVOICE_TOTAL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableInvoiceTotalForeignCurrency },
                new WordTableBookmark() { Id = "<INVOICE_TAX_TOTAL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableInvoiceTaxTotalForeignCurrency },
                new WordTableBookmark() { Id = "<INVOICE_TOTAL_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableInvoiceTotalIncTaxForeignCurrency },
                new WordTableBookmark() { Id = "<CREDIT_TOTAL_EX_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCreditTotalExTaxForeignCurrency },
                new WordTableBookmark() { Id = "<CREDIT_TOTAL_INC_TAX_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCreditTotalIncTaxForeignCurrency },
                new WordTableBookmark() { Id = "<CREDIT_TAX_TOTAL_FOREIGN_CURRENCY>", Text = LanguageStrings.BookmarkCreditFeeDetailTableCreditTaxTotalForeignCurrency }
            };

            // Add table rows
            // **************
            WordTableRow row = new WordTableRow();
            // Row 1 is the credit total row. Its top border is set, which divides the totals from
            // the sections above it.
            row.Border.Top = true;
            // Rows are numbered by the order they are added. This first Add makes this object Row
            // 1, which the "CREDIT TOTAL" cells refer to.
            section.Rows.Add(row);
            // Row 2 is a plain row with no border flags set here. It holds the credit tax cells.
            section.Rows.Add(new WordTableRow());
            // The `row` variable is reassigned only after the first row object is already in
            // section.Rows. Later border settings therefore apply to the new third row, not to Row
            // 1.
            row = new WordTableRow();
            // Row 3 is the inc-tax total. Its top border separates it from the credit tax row.
            row.Border.Top = true;
            // The bottom border on Row 3 closes off the total credit value row at the end of the
            // table.
            row.Border.Bottom = true;
            // This third Add makes the bordered object Row 3. The "TOTAL CREDIT VALUE (INC TAX)"
            // cells below use that row number. Adding rows in a different order would move the
            // borders to other totals.
            section.Rows.Add(row);

            // Add Section to table
            table.Sections.Add(section);

            // Heading: Credit Total - Heading
            table.Cells.Add(new WordTableCell { Section = "SUMMARY", Column = 2, Row = 1, Text = "CREDIT TOTAL", IsBold = true, TextAlignment = WordTableCellJustification.Centre });

            // Heading: Credit Total - Value
            table.Cells.Add(new WordTableCell { Section = "SUMMARY", Column = 3, Row = 1, Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol + LanguageStrings.BookmarkCreditFeeDetailTableCreditTotalExTax, TextAlignment = WordTableCellJustification.Centre });

            // Heading: Credit Total Tax - Heading
            table.Cells.Add(new WordTableCell { Section = "SUMMARY", Column = 2, Row = 2, Text = "CREDIT TAX", IsBold = true, TextAlignment = WordTableCellJustification.Centre });

            // Heading: Credit Total Tax - Value
            table.Cells.Add(new WordTableCell { Section = "SUMMARY", Column = 3, Row = 2, Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol + LanguageStrings.BookmarkCreditFeeDetailTableCreditTaxTotal, TextAlignment = WordTableCellJustification.Centre });

            // Heading: Total Credit Value - Heading
            table.Cells.Add(new WordTableCell { Section = "SUMMARY", Column = 2, Row = 3, Text = "TOTAL CREDIT VALUE (INC TAX)", IsBold = true, TextAlignment = WordTableCellJustification.Centre });

            // Heading: Total Credit Value - Value
            table.Cells.Add(new WordTableCell { Section = "SUMMARY", Column = 3, Row = 3, Text = LanguageStrings.BookmarkCreditFeeDetailTableCurrencySymbol + LanguageStrings.BookmarkCreditFeeDetailTableCreditTotalIncTax, TextAlignment = WordTableCellJustification.Centre });

            // The caller receives the model only, with no rendering or substitution done here.
            // With ProjectPhases false, Sections holds 6 entries: header, four details and
            // summary. Cells holds 22: 4 header, 3 in each of the 4 details sections, and 6
            // summary. With ProjectPhases true, the five phase sections add one cell each, giving
            // 11 sections and 27 cells.
            return table;
        }
    }
}
