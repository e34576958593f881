/*
 * Supplies the proposal bookmarks used to fill document templates. It lists the bookmark names a
 * template may use, resolves one bookmark to text for a given proposal, supplies default layouts
 * for the fee details and proposal stages tables, and fills those tables from the proposal's
 * stages. Available gathers names from the base class, the proposal's own fields, three contact
 * roles, the current user and the project. GetBookmarkValue tries the base class, the proposal's
 * fields, the same three contact roles and then the project, in that order, and the contact
 * prefixes must match between the two methods. Table bookmarks go through BuildTable, whose
 * builders clone template sections per stage, phase, rate and task, then rewrite each cell's
 * angle-bracket placeholders through UpdateTableBookmarks and GetTableBookmarkValue before
 * appending the section to a new output table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using Bralario.Infrastructure;
using Bralario.Infrastructure.Utilities;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Bookmark collection for Proposal.
    /// </summary>
    public class bookmarksForProposal : bookmarksBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="bookmarksForProposal"/>.
        /// </summary>
        public bookmarksForProposal() : base()
        {
            // Prefix is assigned in the constructor body, after base() has run, so it overrides
            // whatever the base constructor left in it. Every new instance therefore starts with
            // the Proposal prefix, and nothing else in this class assigns Prefix on itself.
            Prefix = "Proposal";
        }

        /// <summary>
        /// Gets the bookmark for the Proposal.
        /// </summary>
        public override List<WordTemplateBookmark> Available(long organisationId, Boolean customFieldsRead, Boolean includeTables = false)
        {
            // The table bookmarks are not passed to the base call. They are added below only when
            // includeTables is set, so the table placeholders stay out of plain field lists.
            List<WordTemplateBookmark> result = base.Available(organisationId, customFieldsRead);

            // Each source name passed here has a case of the same name in the proposal switch of
            // GetBookmarkValue. If one side is renamed without the other, the bookmark stays
            // listed but the proposal switch no longer answers it, and the lookup falls through to
            // the contact and project helpers. The display label comes from the localised Strings
            // resources.
            AddBookmark(result, "Proposal_Fee", Strings.BookmarkProposalProposalFee);
            AddBookmark(result, "Proposal_Tax", Strings.BookmarkProposalProposalTax);
            AddBookmark(result, "Proposal_Fee_Inc_Tax", Strings.BookmarkProposalProposalFeeIncTax);
            AddBookmark(result, "Currency_Symbol", Strings.BookmarkProposalCurrencySymbol);
            // The four foreign-currency entries are resolved by converting the base amount with
            // the project's exchange rate, or by reading the project's currency symbol. They
            // therefore depend on the proposal's Project being loaded when GetBookmarkValue runs.
            AddBookmark(result, "Proposal_Fee_Foreign_Currency", Strings.BookmarkProposalProposalFeeForeignCurrency);
            AddBookmark(result, "Proposal_Tax_Foreign_Currency", Strings.BookmarkProposalProposalTaxForeignCurrency);
            AddBookmark(result, "Proposal_Fee_Inc_Tax_Foreign_Currency", Strings.BookmarkProposalProposalFeeIncTaxForeignCurrency);
            AddBookmark(result, "Currency_Symbol_Foreign_Currency", Strings.BookmarkProposalCurrencySymbolForeignCurrency);
            // Resolved from the proposal's Address.Formatted text, not from any of the contact
            // helpers merged below.
            AddBookmark(result, "Proposal_Address", Strings.BookmarkProposalAddress);

            // One contact helper is reused for three roles, and only its prefix changes, so each
            // role gets its own names such as "Proposal Contact", "Proposal Attention" and
            // "Proposal Dear". Parent contact fields are left out for all three.
            bookmarksForContact bookmarksForContact = new bookmarksForContact();
            bookmarksForContact.Prefix = "Proposal Contact";
            // IncludeParentContactDetails is assigned again in each block, although nothing in
            // between resets it. Each block therefore sets up its own role completely and keeps
            // working if another block is removed or reordered.
            bookmarksForContact.IncludeParentContactDetails = false;
            Merge(result, bookmarksForContact.Available(organisationId, customFieldsRead));

            bookmarksForContact.Prefix = "Proposal Attention";
            bookmarksForContact.IncludeParentContactDetails = false;
            Merge(result, bookmarksForContact.Available(organisationId, customFieldsRead));

            bookmarksForContact.Prefix = "Proposal Dear";
            bookmarksForContact.IncludeParentContactDetails = false;
            Merge(result, bookmarksForContact.Available(organisationId, customFieldsRead));

            // The current user's staff bookmarks are listed under the Current User prefix, with
            // remuneration hidden below. In GetBookmarkValue the currentUser argument reaches the
            // contact and project helpers as a parameter.
            bookmarksForStaff bookmarksForStaff = new bookmarksForStaff();
            bookmarksForStaff.Prefix = "Current User";
            // The current user's remuneration fields are never offered in proposal documents.
            bookmarksForStaff.ShowRemuneration = false;
            Merge(result, bookmarksForStaff.Available(organisationId, customFieldsRead));

            // The project helper keeps its own default prefix, unlike the contact and staff
            // helpers, which are each given one here.
            bookmarksForProject bookmarksForProject = new bookmarksForProject();
            Merge(result, bookmarksForProject.Available(organisationId, customFieldsRead));

            if (includeTables)
            {
                // These four sources must match the case labels in GetTableLayout. The first two
                // are built by this class. The two project tables take their layout from the
                // project helper in GetTableLayout, and, having no case in the proposal switch of
                // GetBookmarkValue, they are resolved by the project helper at the end of that
                // method. They are added without a prefix, so their names stay in this fixed
                // upper-case form.
                AddBookmarkNoPrefix(result, "FEE_DETAILS_TABLE", "Fee Details");
                AddBookmarkNoPrefix(result, "PROPOSAL_STAGES_TABLE", "Proposal Stage Details");
                AddBookmarkNoPrefix(result, "PROJECT_STATEMENT_TABLE", "Project statement");
                AddBookmarkNoPrefix(result, "PROJECT_CONTACTS_TABLE", "Project Contacts");
            }

            // The list holds the base entries first, then the proposal fields, the three contact
            // roles, the current user, the project, and finally any table entries.
            return result;
        }

        /// <summary>
        /// Gets the proposal bookmark value.
        /// </summary>
        public WordTemplateBookmarkResult GetBookmarkValue(Organisation organisation, Proposal proposal, WordTemplateBookmark wordTemplateBookmark, Contact currentUser, SecurityMatrix securityMatrix, Dictionary<long, WordTable> tables, Currency defaultCurrency)
        {
            // The shared bookmarks from the base class are checked first, so a base bookmark with
            // the same source name takes priority over the proposal cases below.
            WordTemplateBookmarkResult result = GetBookmarkValue(organisation, wordTemplateBookmark, securityMatrix, null);

            if (result.WasFound == true)
            {
                return result;
            }

            // When there is no proposal, only base bookmarks can be resolved, and the result comes
            // back with WasFound unset.
            if (proposal == null)
            {
                return result;
            }

            // Source is matched exactly and case-sensitively here, unlike the table cell lookups
            // further down, which upper-case the name first. Amounts use the "N2" format, which
            // groups thousands and rounds to two decimals in the current culture. For example, a
            // fee of 12345.6 becomes "12,345.60" under an English culture.
            switch (wordTemplateBookmark.Source)
            {
                case "Proposal_Fee":
                    result.WasFound = true; result.Value = proposal.Fee.ToString("N2");
                    break;
                case "Proposal_Tax":
                    result.WasFound = true; result.Value = proposal.Tax.ToString("N2");
                    break;
                case "Proposal_Fee_Inc_Tax":
                    result.WasFound = true; result.Value = proposal.FeeIncTax.ToString("N2");
                    break;
                case "Currency_Symbol":
                    // The plain symbol and code come from defaultCurrency, while the
                    // foreign-currency variants below read the project's own Currency. A document
                    // can therefore show the amount in both currencies side by side.
                    result.WasFound = true; result.Value = defaultCurrency.Symbol;
                    break;
                case "Proposal_Fee_Foreign_Currency":
                    // The fee is first passed through BaseToForeign with the project's
                    // ExchangeRate, then formatted with "N2" like the plain fee. The tax and
                    // fee-including-tax cases below follow the same steps.
                    result.WasFound = true; result.Value = ForeignCurrencyConverter.BaseToForeign(proposal.Fee, proposal.Project.ExchangeRate).ToString("N2");
                    break;
                case "Proposal_Tax_Foreign_Currency":
                    result.WasFound = true; result.Value = ForeignCurrencyConverter.BaseToForeign(proposal.Tax, proposal.Project.ExchangeRate).ToString("N2");
                    break;
                case "Proposal_Fee_Inc_Tax_Foreign_Currency":
                    result.WasFound = true; result.Value = ForeignCurrencyConverter.BaseToForeign(proposal.FeeIncTax, proposal.Project.ExchangeRate).ToString("N2");
                    break;
                case "Currency_Symbol_Foreign_Currency":
                    result.WasFound = true; result.Value = proposal.Project.Currency.Symbol;
                    break;
                // The two currency code bookmarks are resolved here but are not among the names
                // Available adds.
                case "Currency_Code":
                    result.WasFound = true; result.Value = defaultCurrency.Code;
                    break;
                case "Currency_Code_Foreign_Currency":
                    result.WasFound = true; result.Value = proposal.Project.Currency.Code;
                    break;
                case "Proposal_Address":
                    result.WasFound = true; result.Value = proposal.Address.Formatted;
                    break;
                case "FEE_DETAILS_TABLE":
                    result.WasFound = true;
                    // IsTable tells the caller to read Table rather than Value. Value is not
                    // assigned in either table case.
                    result.IsTable = true;
                    // The layout is looked up by the bookmark's Id. If the tables dictionary has
                    // no entry, the layout is null and BuildTable will throw when it reads its
                    // Source.
                    WordTable tblFeeDetailsLayout = tables.Where(t => t.Key == wordTemplateBookmark.Id).Select(t => t.Value).FirstOrDefault();
                    // BuildTable picks its builder from the layout's own Source, not from this
                    // case label. Whichever layout is stored under the bookmark's Id therefore
                    // decides which kind of table is built.
                    result.Table = BuildTable(tblFeeDetailsLayout, proposal, securityMatrix, defaultCurrency);
                    break;
                case "PROPOSAL_STAGES_TABLE":
                    result.WasFound = true;
                    result.IsTable = true;
                    // Same lookup as the fee details case. A stages layout found under this Id is
                    // routed by BuildTable to BuildProposalStagesTable.
                    WordTable tblStagesLayout = tables.Where(t => t.Key == wordTemplateBookmark.Id).Select(t => t.Value).FirstOrDefault();
                    result.Table = BuildTable(tblStagesLayout, proposal, securityMatrix, defaultCurrency);
                    break;
                // Any other source, including the two project table bookmarks, leaves WasFound
                // unset and falls through to the contact and project lookups below.
                default:
                    break;
            }

            if (result.WasFound == true)
            {
                return result;
            }

            // Each contact role is tried in turn, and the first one that recognises the bookmark
            // wins. The prefixes must match the ones used in Available so the names line up.
            bookmarksForContact bookmarksForContact = new bookmarksForContact();
            bookmarksForContact.Prefix = "Proposal Contact";
            // Each contact lookup replaces result outright, so only the lookup that finds the
            // bookmark supplies the object returned. The Proposal Contact role reads the
            // proposal's ToContact.
            result = bookmarksForContact.GetBookmarkValue(organisation, proposal.ToContact, wordTemplateBookmark, securityMatrix, currentUser, tables, null);
            if (result.WasFound == true)
            {
                return result;
            }

            bookmarksForContact.Prefix = "Proposal Attention";
            // The Attention role reuses the same helper instance, now with the Attention prefix,
            // and reads AttentionContact.
            result = bookmarksForContact.GetBookmarkValue(organisation, proposal.AttentionContact, wordTemplateBookmark, securityMatrix, currentUser, tables, null);
            if (result.WasFound == true)
            {
                return result;
            }

            bookmarksForContact.Prefix = "Proposal Dear";
            // The Dear role reads DearContact. It is the last contact role tried before the
            // project lookup.
            result = bookmarksForContact.GetBookmarkValue(organisation, proposal.DearContact, wordTemplateBookmark, securityMatrix, currentUser, tables, null);
            if (result.WasFound == true)
            {
                return result;
            }

            bookmarksForProject bookmarksForProject = new bookmarksForProject();
            // The project lookup runs last, and its result is returned whether or not it found a
            // value.
            result = bookmarksForProject.GetBookmarkValue(organisation, proposal.Project, wordTemplateBookmark, currentUser, securityMatrix, tables, null, defaultCurrency);

            return result;
        }

        /// <summary>
        /// Gets the Proposal WordTable layout.
        /// </summary>
        public override WordTable GetTableLayout(String tableName, String source, SecurityMatrix securityMatrix)
        {
            WordTable result = null;

            // Any layout the base class knows takes priority. The switch below only handles
            // sources it does not recognise.
            result = base.GetTableLayout(tableName, source, securityMatrix);

            if (result == null)
            {
                switch (source)
                {
                    case "FEE_DETAILS_TABLE":
                        // The default layouts for the two proposal tables are built as new objects
                        // on every call. A caller can therefore edit the returned layout without
                        // affecting any later call.
                        result = feeDetailsTable(tableName, securityMatrix);
                        break;
                    case "PROPOSAL_STAGES_TABLE":
                        result = feeProposalStagesTable(tableName, securityMatrix);
                        break;
                    case "PROJECT_CONTACTS_TABLE":
                        // Both project tables are delegated to a new project helper with the same
                        // tableName and source, so their layouts come entirely from that helper.
                        bookmarksForProject bookmarksForProject = new bookmarksForProject();
                        result = bookmarksForProject.GetTableLayout(tableName, source, securityMatrix);
                        break;
                    case "PROJECT_STATEMENT_TABLE":
                        bookmarksForProject bookmarksForProject2 = new bookmarksForProject();
                        result = bookmarksForProject2.GetTableLayout(tableName, source, securityMatrix);
                        break;
                    default:
                        // An unrecognised source gets an empty table rather than null.
                        result = new WordTable();
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the fee details table style.
        /// </summary>
        private WordTable feeDetailsTable(String tableName, SecurityMatrix securityMatrix)
        {
            // The final argument is 4, and every preset cell below uses a column from 1 to 4. The
            // whole table starts with a top border only; the stages layout also sets a bottom
            // border.
            WordTable table = new WordTable(tableName, "FEE_DETAILS_TABLE", 4);
            table.Border.Top = true;

            WordTableSection wordTableSection = new WordTableSection();

            // Cells are stored on the table, not on the section. They are tied to a section by the
            // Section string, which must equal the key given to the section here, such as HEADER,
            // for the cell to belong to it. Rows are added to each section explicitly, and a
            // cell's Row number refers to one of those rows.
            wordTableSection = new WordTableSection(Strings.WordTableSectionHeader, "HEADER");
            wordTableSection.Rows.Add(new WordTableRow());

            // Each header cell's background colour is a packed colour value, the same for every
            // header cell.
            table.Cells.Add(new WordTableCell { Section = "HEADER", Column = 1, Row = 1, Text = "Stage", BackgroundColour = 14540253, IsBold = true });
            table.Cells.Add(new WordTableCell { Section = "HEADER", Column = 2, Row = 1, Text = "Fee type", BackgroundColour = 14540253, IsBold = true, TextAlignment = WordTableCellJustification.Centre });
            table.Cells.Add(new WordTableCell { Section = "HEADER", Column = 3, Row = 1, Text = "Budget estimate (Hourly rates only)", BackgroundColour = 14540253, IsBold = true, TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell { Section = "HEADER", Column = 4, Row = 1, Text = "Amount", BackgroundColour = 14540253, IsBold = true, TextAlignment = WordTableCellJustification.Right });

            // The Ids here use upper-case names with underscores. The preset cell text uses spaced
            // names such as "<Proposal Total>", which GetTableBookmarkValue matches after
            // upper-casing as "PROPOSAL TOTAL". The header offers the same proposal totals as the
            // TOTALS section, so they can be placed at either end of the table.
            wordTableSection.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark { Id = "<PROPOSAL_TOTAL>", Text = Strings.BookmarkFeeDetailTableProposalTotal },
                new WordTableBookmark { Id = "<PROPOSAL_TOTAL_TAX>", Text = Strings.BookmarkFeeDetailTableProposalTotalTax },
                new WordTableBookmark { Id = "<PROPOSAL_TOTAL_INC_TAX>", Text = Strings.BookmarkFeeDetailTableProposalTotalIncTax },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
                new WordTableBookmark { Id = "<PROPOSAL_TOTAL_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableProposalTotalForeignCurrency },
                new WordTableBookmark { Id = "<PROPOSAL_TOTAL_TAX_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableProposalTotalTaxForeignCurrency },
                new WordTableBookmark { Id = "<PROPOSAL_TOTAL_INC_TAX_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableProposalTotalIncTaxForeignCurrency },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency }
            };

            // Budget totals are offered only to users with budget rights. The value lookup also
            // returns "0" for budget bookmarks when the user lacks these rights.
            if (securityMatrix.ProjectBudgets == true)
            {
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<PROPOSAL_BUDGET_TOTAL>", Text = Strings.BookmarkFeeDetailTableProposalBudgetTotal });
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<PROPOSAL_BUDGET_TOTAL_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableProposalBudgetTotalForeignCurrency });
            }
            // Sections are appended in a fixed order: header, optional phase, the fixed fee group,
            // the percent group, the hourly group and the capped group. Each group is followed by
            // its rate or budget sections where they exist, and totals come last.
            table.Sections.Add(wordTableSection);

            // The phase section exists in the template only when the user can see phases. The
            // builder also checks the project's EnablePhases setting before it emits this section.
            if (securityMatrix.ProjectPhases == true)
            {
                // The PHASE section is filled by GetTableBookmarkValueForPhase with every stage of
                // one phase. Its fee and budget bookmarks are therefore phase totals, not
                // single-stage values.
                wordTableSection = new WordTableSection(Strings.WordTableSectionPhase, "PHASE");

                wordTableSection.Bookmarks = new List<WordTableBookmark>
                {
                    new WordTableBookmark { Id = "<PHASE_NAME>", Text = Strings.BookmarkFeeDetailTablePhaseName },
                    new WordTableBookmark { Id = "<PHASE_DESCRIPTION>", Text = Strings.BookmarkFeeDetailTablePhaseDescription },
                    new WordTableBookmark { Id = "<FEE>", Text = Strings.BookmarkFeeDetailTableFee },
                    new WordTableBookmark { Id = "<FEE_TAX>", Text = Strings.BookmarkFeeDetailTableFeeTax },
                    new WordTableBookmark { Id = "<FEE_INC_TAX>", Text = Strings.BookmarkFeeDetailTableFeeIncTax },
                    new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
                    new WordTableBookmark { Id = "<FEE_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableFeeForeignCurrency },
                    new WordTableBookmark { Id = "<FEE_TAX_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableFeeTaxForeignCurrency },
                    new WordTableBookmark { Id = "<FEE_INC_TAX_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableFeeIncTaxForeignCurrency },
                    new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency }
                };

                if (securityMatrix.ProjectBudgets == true)
                {
                    wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_BUDGET_HOURS>", Text = Strings.BookmarkFeeDetailTableTotalBudgetHours });
                    wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_BUDGET>", Text = Strings.BookmarkFeeDetailTableTotalBudget });
                    wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_BUDGET_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableTotalBudgetForeignCurrency });
                }

                wordTableSection.Rows.Add(new WordTableRow());

                // Only column 1 of the phase row is preset, in bold, with the phase name. The
                // other three columns of that row start empty.
                table.Cells.Add(new WordTableCell { Section = "PHASE", Column = 1, Row = 1, Text = "<Phase Name>", IsBold = true });
                table.Sections.Add(wordTableSection);
            }

            // Stages with fee type id 50 are drawn from this section, one copy per stage in
            // BuildFeeDetailsTable.
            wordTableSection = new WordTableSection(Strings.FixedFee, Strings.Details, "FIXED_FEE");
            wordTableSection.Rows.Add(new WordTableRow());

            table.Cells.Add(new WordTableCell { Section = "FIXED_FEE", Column = 1, Row = 1, Text = "<Stage Name>" });
            table.Cells.Add(new WordTableCell { Section = "FIXED_FEE", Column = 2, Row = 1, Text = "<Fee Type>", TextAlignment = WordTableCellJustification.Centre });
            // Column 3 is headed for hourly-rate budgets only, so fixed-fee rows show a literal
            // dash there.
            table.Cells.Add(new WordTableCell { Section = "FIXED_FEE", Column = 3, Row = 1, Text = "-", TextAlignment = WordTableCellJustification.Right });
            // Both placeholders in this cell are resolved together. The symbol comes from
            // defaultCurrency and the fee from the stage, not from the proposal.
            table.Cells.Add(new WordTableCell { Section = "FIXED_FEE", Column = 4, Row = 1, Text = "<Currency Symbol><Fee>", TextAlignment = WordTableCellJustification.Right });

            wordTableSection.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark { Id = "<STAGE_NAME>", Text = Strings.BookmarkFeeDetailTableStageName },
                new WordTableBookmark { Id = "<STAGE_DESCRIPTION>", Text = Strings.BookmarkFeeDetailTableStageDescription },
                new WordTableBookmark { Id = "<FEE_TYPE>", Text = Strings.BookmarkFeeDetailTableFeeType },
                new WordTableBookmark { Id = "<FEE>", Text = Strings.BookmarkFeeDetailTableFee },
                new WordTableBookmark { Id = "<FEE_TAX>", Text = Strings.BookmarkFeeDetailTableFeeTax },
                new WordTableBookmark { Id = "<FEE_INC_TAX>", Text = Strings.BookmarkFeeDetailTableFeeIncTax },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
                new WordTableBookmark { Id = "<FEE_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableFeeForeignCurrency },
                new WordTableBookmark { Id = "<FEE_TAX_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableFeeTaxForeignCurrency },
                new WordTableBookmark { Id = "<FEE_INC_TAX_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableFeeIncTaxForeignCurrency },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency }
            };

            // Inserting PHASE_DESCRIPTION and then PHASE_NAME at index 0 puts the name first and
            // the description second in the list.
            if (securityMatrix.ProjectPhases == true)
            {
                wordTableSection.Bookmarks.Insert(0, new WordTableBookmark { Id = "<PHASE_DESCRIPTION>", Text = Strings.BookmarkFeeDetailTablePhaseDescription });
                wordTableSection.Bookmarks.Insert(0, new WordTableBookmark { Id = "<PHASE_NAME>", Text = Strings.BookmarkFeeDetailTablePhaseName });
            }

            if (securityMatrix.ProjectBudgets == true)
            {
                // Budget bookmarks go to the end of the list, after the foreign-currency ones, and
                // only for users with budget rights.
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_BUDGET_HOURS>", Text = Strings.BookmarkFeeDetailTableTotalBudgetHours });
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_BUDGET>", Text = Strings.BookmarkFeeDetailTableTotalBudget });
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_BUDGET_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableTotalBudgetForeignCurrency });
            }

            table.Sections.Add(wordTableSection);

            // The budget header and detail sections have no preset cells, so they stay empty until
            // the layout is edited.
            if (securityMatrix.ProjectBudgets == true)
            {
                wordTableSection = new WordTableSection(Strings.FixedFee, Strings.WordTableSectionBudgetHeader, "FIXED_BUDGET_HEADER");
                table.Sections.Add(wordTableSection);

                // The detail section has a bookmark list but no preset row or cells. The builder
                // emits one copy of it for each qualifying task of a fixed-fee stage that includes
                // a budget.
                wordTableSection = new WordTableSection(Strings.FixedFee, Strings.WordTableSectionBudget, "FIXED_BUDGET_DETAILS");
                wordTableSection.Bookmarks = new List<WordTableBookmark>
                {
                    new WordTableBookmark { Id = "<DESCRIPTION>", Text = Strings.BookmarkFeeDetailTableDescription },
                    new WordTableBookmark { Id = "<TASK>", Text = Strings.BookmarkFeeDetailTableTask },
                    new WordTableBookmark { Id = "<NO_UNITS>", Text = Strings.BookmarkFeeDetailTableNoUnits },
                    new WordTableBookmark { Id = "<RATE_PER_UNIT>", Text = Strings.BookmarkFeeDetailTableRatePerUnit },
                    new WordTableBookmark { Id = "<UNITS>", Text = Strings.BookmarkFeeDetailTableUnits },
                    new WordTableBookmark { Id = "<TOTAL>", Text = Strings.BookmarkFeeDetailTableTotal },
                    new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
                    new WordTableBookmark { Id = "<NOTE>", Text = Strings.BookmarkFeeDetailTableNote }
                };
                table.Sections.Add(wordTableSection);
            }

            // Stages with fee type id 10 use this section. Its list adds contract value, contract
            // value in foreign currency and contract percent, which no other section offers.
            wordTableSection = new WordTableSection(Strings.PercentOfContract, Strings.Details, "PERCENT");
            wordTableSection.Rows.Add(new WordTableRow());

            table.Cells.Add(new WordTableCell { Section = "PERCENT", Column = 1, Row = 1, Text = "<Stage Name>" });
            table.Cells.Add(new WordTableCell { Section = "PERCENT", Column = 2, Row = 1, Text = "<Fee Type>", TextAlignment = WordTableCellJustification.Centre });
            table.Cells.Add(new WordTableCell { Section = "PERCENT", Column = 3, Row = 1, Text = "-", TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell { Section = "PERCENT", Column = 4, Row = 1, Text = "<Currency Symbol><Fee>", TextAlignment = WordTableCellJustification.Right });

            wordTableSection.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark { Id = "<STAGE_NAME>", Text = Strings.BookmarkFeeDetailTableStageName },
                new WordTableBookmark { Id = "<STAGE_DESCRIPTION>", Text = Strings.BookmarkFeeDetailTableStageDescription },
                new WordTableBookmark { Id = "<FEE_TYPE>", Text = Strings.BookmarkFeeDetailTableFeeType },
                new WordTableBookmark { Id = "<CONTRACT_VALUE>", Text = Strings.BookmarkFeeDetailTableContractValue },
                new WordTableBookmark { Id = "<CONTRACT_VALUE_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableContractValueForeignCurrency },
                new WordTableBookmark { Id = "<CONTRACT_PERCENT>", Text = Strings.BookmarkFeeDetailTableContractPercent },
                new WordTableBookmark { Id = "<FEE>", Text = Strings.BookmarkFeeDetailTableFee },
                new WordTableBookmark { Id = "<FEE_TAX>", Text = Strings.BookmarkFeeDetailTableFeeTax },
                new WordTableBookmark { Id = "<FEE_INC_TAX>", Text = Strings.BookmarkFeeDetailTableFeeIncTax },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
                new WordTableBookmark { Id = "<FEE_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableFeeForeignCurrency },
                new WordTableBookmark { Id = "<FEE_TAX_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableFeeTaxForeignCurrency },
                new WordTableBookmark { Id = "<FEE_INC_TAX_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableFeeIncTaxForeignCurrency },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency }
            };

            if (securityMatrix.ProjectPhases == true)
            {
                wordTableSection.Bookmarks.Insert(0, new WordTableBookmark { Id = "<PHASE_DESCRIPTION>", Text = Strings.BookmarkFeeDetailTablePhaseDescription });
                wordTableSection.Bookmarks.Insert(0, new WordTableBookmark { Id = "<PHASE_NAME>", Text = Strings.BookmarkFeeDetailTablePhaseName });
            }

            if (securityMatrix.ProjectBudgets == true)
            {
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_BUDGET_HOURS>", Text = Strings.BookmarkFeeDetailTableTotalBudgetHours });
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_BUDGET>", Text = Strings.BookmarkFeeDetailTableTotalBudget });
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_BUDGET_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableTotalBudgetForeignCurrency });
            }

            table.Sections.Add(wordTableSection);

            if (securityMatrix.ProjectBudgets == true)
            {
                wordTableSection = new WordTableSection(Strings.PercentOfContract, Strings.WordTableSectionBudgetHeader, "PERCENT_BUDGET_HEADER");
                table.Sections.Add(wordTableSection);

                wordTableSection = new WordTableSection(Strings.PercentOfContract, Strings.WordTableSectionBudget, "PERCENT_BUDGET_DETAILS");
                wordTableSection.Bookmarks = new List<WordTableBookmark>
                {
                    new WordTableBookmark { Id = "<DESCRIPTION>", Text = Strings.BookmarkFeeDetailTableDescription },
                    new WordTableBookmark { Id = "<TASK>", Text = Strings.BookmarkFeeDetailTableTask },
                    new WordTableBookmark { Id = "<NO_UNITS>", Text = Strings.BookmarkFeeDetailTableNoUnits },
                    new WordTableBookmark { Id = "<RATE_PER_UNIT>", Text = Strings.BookmarkFeeDetailTableRatePerUnit },
                    new WordTableBookmark { Id = "<UNITS>", Text = Strings.BookmarkFeeDetailTableUnits },
                    new WordTableBookmark { Id = "<TOTAL>", Text = Strings.BookmarkFeeDetailTableTotal },
                    new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
                    new WordTableBookmark { Id = "<NOTE>", Text = Strings.BookmarkFeeDetailTableNote }
                };
                table.Sections.Add(wordTableSection);
            }

            // Stages with fee type id 20 use this header row. Column 3 shows the stage's budget
            // amount, which GetTableBookmarkValue replaces with "0" for users without budget
            // rights, so a symbol of "$" gives "$0" there. Column 4 holds the literal italic text
            // Hourly rates.
            wordTableSection = new WordTableSection(Strings.HourlyRates, Strings.Header, "RATES_HEADER");
            wordTableSection.Rows.Add(new WordTableRow());

            table.Cells.Add(new WordTableCell { Section = "RATES_HEADER", Column = 1, Row = 1, Text = "<Stage Name>" });
            table.Cells.Add(new WordTableCell { Section = "RATES_HEADER", Column = 2, Row = 1, Text = "<Fee Type>", TextAlignment = WordTableCellJustification.Centre });
            table.Cells.Add(new WordTableCell { Section = "RATES_HEADER", Column = 3, Row = 1, Text = "<Currency Symbol><Total Budget>", TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell { Section = "RATES_HEADER", Column = 4, Row = 1, Text = "Hourly rates", IsItalic = true, TextAlignment = WordTableCellJustification.Right });

            wordTableSection.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark { Id = "<STAGE_NAME>", Text = Strings.BookmarkFeeDetailTableStageName },
                new WordTableBookmark { Id = "<STAGE_DESCRIPTION>", Text = Strings.BookmarkFeeDetailTableStageDescription },
                new WordTableBookmark { Id = "<FEE_TYPE>", Text = Strings.BookmarkFeeDetailTableFeeType },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency }
            };

            if (securityMatrix.ProjectPhases == true)
            {
                wordTableSection.Bookmarks.Insert(0, new WordTableBookmark { Id = "<PHASE_DESCRIPTION>", Text = Strings.BookmarkFeeDetailTablePhaseDescription });
                wordTableSection.Bookmarks.Insert(0, new WordTableBookmark { Id = "<PHASE_NAME>", Text = Strings.BookmarkFeeDetailTablePhaseName });
            }

            if (securityMatrix.ProjectBudgets == true)
            {
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_BUDGET_HOURS>", Text = Strings.BookmarkFeeDetailTableTotalBudgetHours });
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_BUDGET>", Text = Strings.BookmarkFeeDetailTableTotalBudget });
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_BUDGET_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableTotalBudgetForeignCurrency });
            }

            table.Sections.Add(wordTableSection);

            // No row or cell is preset here. Each rate variation of a stage gets its own copy of
            // this section, and the rate bookmarks read that variation's values.
            wordTableSection = new WordTableSection(Strings.HourlyRates, Strings.Details, "RATES_DETAILS");
            wordTableSection.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark { Id = "<RATE_TYPE>", Text = Strings.BookmarkFeeDetailTableRateType },
                new WordTableBookmark { Id = "<RATE_DESCRIPTION>", Text = Strings.BookmarkFeeDetailTableRateDescription },
                new WordTableBookmark { Id = "<RATE>", Text = Strings.BookmarkFeeDetailTableRate },
                new WordTableBookmark { Id = "<RATE_TAX>", Text = Strings.BookmarkFeeDetailTableRateTax },
                new WordTableBookmark { Id = "<RATE_INC_TAX>", Text = Strings.BookmarkFeeDetailTableRateIncTax },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
                new WordTableBookmark { Id = "<RATE_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableRateForeignCurrency },
                new WordTableBookmark { Id = "<RATE_TAX_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableRateTaxForeignCurrency },
                new WordTableBookmark { Id = "<RATE_INC_TAX_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableRateIncTaxForeignCurrency },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency }
            };

            table.Sections.Add(wordTableSection);

            if (securityMatrix.ProjectBudgets == true)
            {
                wordTableSection = new WordTableSection(Strings.HourlyRates, Strings.WordTableSectionBudgetHeader, "RATES_BUDGET_HEADER");
                table.Sections.Add(wordTableSection);

                wordTableSection = new WordTableSection(Strings.HourlyRates, Strings.WordTableSectionBudget, "RATES_BUDGET_DETAILS");
                wordTableSection.Bookmarks = new List<WordTableBookmark>
                {
                    new WordTableBookmark { Id = "<DESCRIPTION>", Text = Strings.BookmarkFeeDetailTableDescription },
                    new WordTableBookmark { Id = "<TASK>", Text = Strings.BookmarkFeeDetailTableTask },
                    new WordTableBookmark { Id = "<NO_UNITS>", Text = Strings.BookmarkFeeDetailTableNoUnits },
                    new WordTableBookmark { Id = "<RATE_PER_UNIT>", Text = Strings.BookmarkFeeDetailTableRatePerUnit },
                    new WordTableBookmark { Id = "<UNITS>", Text = Strings.BookmarkFeeDetailTableUnits },
                    new WordTableBookmark { Id = "<TOTAL>", Text = Strings.BookmarkFeeDetailTableTotal },
                    new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
                    new WordTableBookmark { Id = "<NOTE>", Text = Strings.BookmarkFeeDetailTableNote }
                };
                table.Sections.Add(wordTableSection);
            }

            // Stages with fee type id 40 use this header row. It shows the cap value in column 4
            // and a dash in column 3.
            wordTableSection = new WordTableSection(Strings.CappedRates, Strings.Header, "CAPPED_HEADER");
            wordTableSection.Rows.Add(new WordTableRow());

            table.Cells.Add(new WordTableCell { Section = "CAPPED_HEADER", Column = 1, Row = 1, Text = "<Stage Name>" });
            table.Cells.Add(new WordTableCell { Section = "CAPPED_HEADER", Column = 2, Row = 1, Text = "<Fee Type>", TextAlignment = WordTableCellJustification.Centre });
            table.Cells.Add(new WordTableCell { Section = "CAPPED_HEADER", Column = 3, Row = 1, Text = "-", TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell { Section = "CAPPED_HEADER", Column = 4, Row = 1, Text = "<Currency Symbol><Cap Value>", TextAlignment = WordTableCellJustification.Right });

            wordTableSection.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark { Id = "<STAGE_NAME>", Text = Strings.BookmarkFeeDetailTableStageName },
                new WordTableBookmark { Id = "<STAGE_DESCRIPTION>", Text = Strings.BookmarkFeeDetailTableStageDescription },
                new WordTableBookmark { Id = "<FEE_TYPE>", Text = Strings.BookmarkFeeDetailTableFeeType },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
                new WordTableBookmark { Id = "<CAP_VALUE>", Text = Strings.BookmarkFeeDetailTableCapValue },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
                new WordTableBookmark { Id = "<CAP_VALUE_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableCapValueForeignCurrency }
            };

            if (securityMatrix.ProjectPhases == true)
            {
                wordTableSection.Bookmarks.Insert(0, new WordTableBookmark { Id = "<PHASE_DESCRIPTION>", Text = Strings.BookmarkFeeDetailTablePhaseDescription });
                wordTableSection.Bookmarks.Insert(0, new WordTableBookmark { Id = "<PHASE_NAME>", Text = Strings.BookmarkFeeDetailTablePhaseName });
            }

            if (securityMatrix.ProjectBudgets == true)
            {
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_BUDGET_HOURS>", Text = Strings.BookmarkFeeDetailTableTotalBudgetHours });
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_BUDGET>", Text = Strings.BookmarkFeeDetailTableTotalBudget });
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<TOTAL_BUDGET_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableTotalBudgetForeignCurrency });
            }

            table.Sections.Add(wordTableSection);

            // Capped details offer the same rate bookmarks as hourly details, because both are
            // filled per rate variation by the same lookup.
            wordTableSection = new WordTableSection(Strings.CappedRates, Strings.Details, "CAPPED_DETAILS");
            wordTableSection.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark { Id = "<RATE_TYPE>", Text = Strings.BookmarkFeeDetailTableRateType },
                new WordTableBookmark { Id = "<RATE_DESCRIPTION>", Text = Strings.BookmarkFeeDetailTableRateDescription },
                new WordTableBookmark { Id = "<RATE>", Text = Strings.BookmarkFeeDetailTableRate },
                new WordTableBookmark { Id = "<RATE_TAX>", Text = Strings.BookmarkFeeDetailTableRateTax },
                new WordTableBookmark { Id = "<RATE_INC_TAX>", Text = Strings.BookmarkFeeDetailTableRateIncTax },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
                new WordTableBookmark { Id = "<RATE_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableRateForeignCurrency },
                new WordTableBookmark { Id = "<RATE_TAX_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableRateTaxForeignCurrency },
                new WordTableBookmark { Id = "<RATE_INC_TAX_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableRateIncTaxForeignCurrency },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency }
            };

            table.Sections.Add(wordTableSection);

            if (securityMatrix.ProjectBudgets == true)
            {
                wordTableSection = new WordTableSection(Strings.CappedRates, Strings.WordTableSectionBudgetHeader, "CAPPED_BUDGET_HEADER");
                table.Sections.Add(wordTableSection);

                wordTableSection = new WordTableSection(Strings.CappedRates, Strings.WordTableSectionBudget, "CAPPED_BUDGET_DETAILS");
                wordTableSection.Bookmarks = new List<WordTableBookmark>
                {
                    new WordTableBookmark { Id = "<DESCRIPTION>", Text = Strings.BookmarkFeeDetailTableDescription },
                    new WordTableBookmark { Id = "<TASK>", Text = Strings.BookmarkFeeDetailTableTask },
                    new WordTableBookmark { Id = "<NO_UNITS>", Text = Strings.BookmarkFeeDetailTableNoUnits },
                    new WordTableBookmark { Id = "<RATE_PER_UNIT>", Text = Strings.BookmarkFeeDetailTableRatePerUnit },
                    new WordTableBookmark { Id = "<UNITS>", Text = Strings.BookmarkFeeDetailTableUnits },
                    new WordTableBookmark { Id = "<TOTAL>", Text = Strings.BookmarkFeeDetailTableTotal },
                    new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
                    new WordTableBookmark { Id = "<NOTE>", Text = Strings.BookmarkFeeDetailTableNote }
                };
                table.Sections.Add(wordTableSection);
            }

            // The totals section has three rows: subtotal, tax, and total including tax. A top
            // border on the third row separates the grand total from the rows above it.
            wordTableSection = new WordTableSection(Strings.Totals, Strings.Summary, "TOTALS");
            // The section has both a top and a bottom border, and the third row adds its own top
            // border as well.
            wordTableSection.Border.Top = true;
            wordTableSection.Border.Bottom = true;
            wordTableSection.Rows.Add(new WordTableRow());
            wordTableSection.Rows.Add(new WordTableRow());
            WordTableRow wordTableRow = new WordTableRow();
            wordTableRow.Border.Top = true;
            wordTableSection.Rows.Add(wordTableRow);

            // Columns 1 and 2 stay empty in every totals row, with labels in column 3 and amounts
            // in column 4. The subtotal amount in row 1 is not bold, while the tax and total
            // amounts are.
            table.Cells.Add(new WordTableCell { Section = "TOTALS", Column = 3, Row = 1, Text = "SUB TOTAL", IsBold = true, TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell { Section = "TOTALS", Column = 4, Row = 1, Text = "<Currency Symbol><Proposal Total>", TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell { Section = "TOTALS", Column = 3, Row = 2, Text = "TAX", IsBold = true, TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell { Section = "TOTALS", Column = 4, Row = 2, Text = "<Currency Symbol><Proposal Total Tax>", IsBold = true, TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell { Section = "TOTALS", Column = 3, Row = 3, Text = "TOTAL INC TAX", IsBold = true, TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell { Section = "TOTALS", Column = 4, Row = 3, Text = "<Currency Symbol><Proposal Total (inc tax)>", IsBold = true, TextAlignment = WordTableCellJustification.Right });

            wordTableSection.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark { Id = "<PROPOSAL_TOTAL>", Text = Strings.BookmarkFeeDetailTableProposalTotal },
                new WordTableBookmark { Id = "<PROPOSAL_TOTAL_TAX>", Text = Strings.BookmarkFeeDetailTableProposalTotalTax },
                new WordTableBookmark { Id = "<PROPOSAL_TOTAL_INC_TAX>", Text = Strings.BookmarkFeeDetailTableProposalTotalIncTax },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
                new WordTableBookmark { Id = "<PROPOSAL_TOTAL_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableProposalTotalForeignCurrency },
                new WordTableBookmark { Id = "<PROPOSAL_TOTAL_TAX_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableProposalTotalTaxForeignCurrency },
                new WordTableBookmark { Id = "<PROPOSAL_TOTAL_INC_TAX_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableProposalTotalIncTaxForeignCurrency },
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency }
            };

            // These are the same two budget totals the header section offers, added under the same
            // budget-rights check.
            if (securityMatrix.ProjectBudgets == true)
            {
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<PROPOSAL_BUDGET_TOTAL>", Text = Strings.BookmarkFeeDetailTableProposalBudgetTotal });
                wordTableSection.Bookmarks.Add(new WordTableBookmark { Id = "<PROPOSAL_BUDGET_TOTAL_FOREIGN_CURRENCY>", Text = Strings.BookmarkFeeDetailTableProposalBudgetTotalForeignCurrency });
            }

            table.Sections.Add(wordTableSection);

            return table;
        }

        /// <summary>
        /// Builds the given Fee Details WordTable.
        /// </summary>
        private WordTable BuildTable(WordTable table, Proposal proposal, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            // A null is returned for any source other than the two built here, so the caller's
            // result table is null in that case.
            switch (table.Source)
            {
                case "FEE_DETAILS_TABLE":
                    return BuildFeeDetailsTable(table, proposal, securityMatrix, defaultCurrency);
                case "PROPOSAL_STAGES_TABLE":
                    return BuildProposalStagesTable(table, proposal, securityMatrix, defaultCurrency);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the Fee Details WordTable.
        /// </summary>
        private WordTable BuildFeeDetailsTable(WordTable table, Proposal proposal, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            WordTable tableResult = new WordTable();

            // The template's border and column settings are copied into a new table, so building
            // the output never changes the layout passed in, which may be reused.
            tableResult.Border = table.Border.CopyToNew<WordTableBorder>();
            table.Columns.ForEach(col =>
            {
                tableResult.Columns.Add(col.CopyToNew<WordTableColumn>());
            });

            // Source and TableName are copied so the output can still be matched to its layout.
            // Sections and cells are not copied here; they are added one at a time below.
            tableResult.Source = table.Source;
            tableResult.TableName = table.TableName;

            // Starts false on every call, so the limit of one set of rate rows applies to each
            // table built, not across tables.
            Boolean ratesDetailsPrinted = false;

            // Any exception here is passed on to the caller, so a partly built table, for example
            // one with the header and earlier stages but no totals row, is never returned.
            try
            {
                // Every section is produced in four steps: fetch the template section under a new
                // name, fetch its cells, rewrite their placeholders, then add both to tableResult.
                // The rewrite comes before AddSectionToTable so the cells handed over already
                // carry values. For the header, stage, rate and task are all null, so only
                // proposal-level values apply.
                String sectionName = "HEADER";
                WordTableSection wordTableSection = GetWordTableSection("HEADER", sectionName, table);
                List<WordTableCell> cells = GetSectionCells("HEADER", sectionName, table);
                UpdateTableBookmarks(cells, proposal, null, null, null, securityMatrix, defaultCurrency);
                AddSectionToTable(wordTableSection, cells, tableResult);

                // With a null or empty stage list, the output holds just the header and the totals
                // sections.
                if (proposal.ProposalStages != null && proposal.ProposalStages.Count > 0)
                {
                    // phaseId starts at 0, which the check below never assigns. The first stage
                    // with a non-zero phase therefore always emits a phase row.
                    Int64 phaseId = 0;
                    // The loop follows ProposalStages order. Section names use the stage's
                    // position from IndexOf on a new list, so the third stage's fixed-fee section
                    // is named FIXED_FEE2.
                    proposal.ProposalStages.ToList().ForEach(proposalStage =>
                    {
                        // Phase rows need both the user's right to see phases and the project's
                        // EnablePhases setting. If either is off, the stages are listed with no
                        // phase headings.
                        if (securityMatrix.ProjectPhases == true && proposal.Project.EnablePhases == true)
                        {
                            // A phase row is emitted only when the phase id changes from the
                            // previous stage. Stages must therefore arrive grouped by phase, or
                            // the same phase heading will appear more than once.
                            if (phaseId != proposalStage.Stage.PhaseId)
                            {
                                // Stages with no phase, or phase id 0, get no phase row and leave
                                // phaseId unchanged, so a later stage in that earlier phase does
                                // not repeat its heading.
                                if (proposalStage.Stage.PhaseId != null && proposalStage.Stage.PhaseId != 0)
                                {
                                    phaseId = proposalStage.Stage.PhaseId.Value;

                                    // The section name carries the stage's index so that each copy
                                    // of a template section gets its own name in the output table;
                                    // otherwise sections cloned from one template would share a
                                    // name.
                                    sectionName = "PHASE" + proposal.ProposalStages.ToList().IndexOf(proposalStage).ToString();
                                    WordTableSection wordTableSection1 = GetWordTableSection("PHASE", sectionName, table);
                                    List<WordTableCell> cells1 = GetSectionCells("PHASE", sectionName, table);
                                    // Every stage in this phase is passed, not just this one, so
                                    // the phase row shows totals summed across all of the phase's
                                    // stages.
                                    UpdateTableBookmarksForPhase(cells1, proposal, proposal.ProposalStages.Where(s => s.Stage.PhaseId == proposalStage.Stage.PhaseId).ToList(), null, securityMatrix, defaultCurrency);
                                    AddSectionToTable(wordTableSection1, cells1, tableResult);
                                }
                            }
                        }

                        // Fee type ids map to template sections as follows: 50 is fixed fee, 10 is
                        // percent of contract, 20 is hourly rates, and 40 is capped rates. A stage
                        // with any other id adds no rows to the table.
                        switch (proposalStage.Stage.FeeTypeId)
                        {
                            case 50:
                                sectionName = "FIXED_FEE" + proposal.ProposalStages.ToList().IndexOf(proposalStage).ToString();
                                WordTableSection wordTableSection2 = GetWordTableSection("FIXED_FEE", sectionName, table);
                                List<WordTableCell> cells2 = GetSectionCells("FIXED_FEE", sectionName, table);
                                UpdateTableBookmarks(cells2, proposal, proposalStage, null, null, securityMatrix, defaultCurrency);
                                AddSectionToTable(wordTableSection2, cells2, tableResult);

                                // Budget sections appear only when the stage sets IncludeBudget
                                // and the user has budget rights. The budget header comes first,
                                // then one row for each task that qualifies, in Stage.Tasks order.
                                if (proposalStage.IncludeBudget == true && securityMatrix.ProjectBudgets == true)
                                {
                                    sectionName = "FIXED_BUDGET_HEADER" + proposal.ProposalStages.ToList().IndexOf(proposalStage).ToString();
                                    WordTableSection wordTableSection1 = GetWordTableSection("FIXED_BUDGET_HEADER", sectionName, table);
                                    List<WordTableCell> cells1 = GetSectionCells("FIXED_BUDGET_HEADER", sectionName, table);
                                    UpdateTableBookmarks(cells1, proposal, proposalStage, null, null, securityMatrix, defaultCurrency);
                                    AddSectionToTable(wordTableSection1, cells1, tableResult);

                                    proposalStage.Stage.Tasks.ToList().ForEach(task =>
                                    {
                                        // A task gets a budget row only if at least one staff line
                                        // has a positive budget amount or positive budget units.
                                        // Tasks with no budget are left out, so the row count can
                                        // be smaller than the task count.
                                        if (task.TaskRateStaffs.Any(a => a.BudgetAmount > 0) == true || task.TaskRateStaffs.Any(b => b.BudgetUnits > 0) == true)
                                        {
                                            // The name carries both the stage index and the task
                                            // index, for example "FIXED_BUDGET_DETAILS2-0", so
                                            // budget rows for the same task position in different
                                            // stages do not collide.
                                            sectionName = "FIXED_BUDGET_DETAILS" + proposal.ProposalStages.ToList().IndexOf(proposalStage).ToString() + "-" + proposalStage.Stage.Tasks.ToList().IndexOf(task).ToString();
                                            WordTableSection taskSection = GetWordTableSection("FIXED_BUDGET_DETAILS", sectionName, table);
                                            List<WordTableCell> taskCells = GetSectionCells("FIXED_BUDGET_DETAILS", sectionName, table);
                                            UpdateTableBookmarks(taskCells, proposal, proposalStage, null, task, securityMatrix, defaultCurrency);
                                            AddSectionToTable(taskSection, taskCells, tableResult);
                                        }
                                    });
                                }

                                break;

                            case 10:
                                // Percent-of-contract stages follow the same pattern as fixed fee:
                                // the main row, then the optional budget header and task rows,
                                // with section names that start with PERCENT.
                                sectionName = "PERCENT" + proposal.ProposalStages.ToList().IndexOf(proposalStage).ToString();
                                WordTableSection wordTableSection3 = GetWordTableSection("PERCENT", sectionName, table);
                                List<WordTableCell> cells3 = GetSectionCells("PERCENT", sectionName, table);
                                UpdateTableBookmarks(cells3, proposal, proposalStage, null, null, securityMatrix, defaultCurrency);
                                AddSectionToTable(wordTableSection3, cells3, tableResult);

                                if (proposalStage.IncludeBudget == true && securityMatrix.ProjectBudgets == true)
                                {
                                    sectionName = "PERCENT_BUDGET_HEADER" + proposal.ProposalStages.ToList().IndexOf(proposalStage).ToString();
                                    WordTableSection wordTableSection1 = GetWordTableSection("PERCENT_BUDGET_HEADER", sectionName, table);
                                    List<WordTableCell> cells1 = GetSectionCells("PERCENT_BUDGET_HEADER", sectionName, table);
                                    UpdateTableBookmarks(cells1, proposal, proposalStage, null, null, securityMatrix, defaultCurrency);
                                    AddSectionToTable(wordTableSection1, cells1, tableResult);

                                    proposalStage.Stage.Tasks.ToList().ForEach(task =>
                                    {
                                        if (task.TaskRateStaffs.Any(a => a.BudgetAmount > 0) == true || task.TaskRateStaffs.Any(b => b.BudgetUnits > 0) == true)
                                        {
                                            sectionName = "PERCENT_BUDGET_DETAILS" + proposal.ProposalStages.ToList().IndexOf(proposalStage).ToString() + "-" + proposalStage.Stage.Tasks.ToList().IndexOf(task).ToString();
                                            WordTableSection taskSection = GetWordTableSection("PERCENT_BUDGET_DETAILS", sectionName, table);
                                            List<WordTableCell> taskCells = GetSectionCells("PERCENT_BUDGET_DETAILS", sectionName, table);
                                            UpdateTableBookmarks(taskCells, proposal, proposalStage, null, task, securityMatrix, defaultCurrency);
                                            AddSectionToTable(taskSection, taskCells, tableResult);
                                        }
                                    });
                                }

                                break;

                            case 20:
                                // An hourly-rate stage emits its header row first, then its rate
                                // rows, then any budget sections, always in that order.
                                sectionName = "RATES_HEADER" + proposal.ProposalStages.ToList().IndexOf(proposalStage).ToString();
                                WordTableSection wordTableSection4 = GetWordTableSection("RATES_HEADER", sectionName, table);
                                List<WordTableCell> cells4 = GetSectionCells("RATES_HEADER", sectionName, table);
                                UpdateTableBookmarks(cells4, proposal, proposalStage, null, null, securityMatrix, defaultCurrency);
                                AddSectionToTable(wordTableSection4, cells4, tableResult);

                                // Rate rows print for every hourly or capped stage only when the
                                // user has RatesProjectVariations. Otherwise they print only for
                                // the first such stage, because ratesDetailsPrinted is shared by
                                // the hourly and capped cases for the whole table.
                                if (securityMatrix.RatesProjectVariations == true || ratesDetailsPrinted == false)
                                {
                                    // The flag is set before Rates is checked, so a stage whose
                                    // Rates is null still counts as the stage that printed the
                                    // rate rows.
                                    ratesDetailsPrinted = true;

                                    if (proposalStage.Rates != null)
                                    {
                                        proposalStage.Rates.ToList().ForEach(rate =>
                                        {
                                            // The name carries both the stage index and the rate
                                            // index, so the fourth rate of the second stage gives
                                            // RATES_DETAILS1-3.
                                            sectionName = "RATES_DETAILS" + proposal.ProposalStages.ToList().IndexOf(proposalStage).ToString() + "-" + proposalStage.Rates.ToList().IndexOf(rate).ToString();
                                            WordTableSection rateSection = GetWordTableSection("RATES_DETAILS", sectionName, table);
                                            List<WordTableCell> rateCells = GetSectionCells("RATES_DETAILS", sectionName, table);
                                            UpdateTableBookmarks(rateCells, proposal, proposalStage, rate, null, securityMatrix, defaultCurrency);
                                            AddSectionToTable(rateSection, rateCells, tableResult);
                                        });
                                    }
                                }

                                if (proposalStage.IncludeBudget == true && securityMatrix.ProjectBudgets == true)
                                {
                                    sectionName = "RATES_BUDGET_HEADER" + proposal.ProposalStages.ToList().IndexOf(proposalStage).ToString();
                                    WordTableSection wordTableSection1 = GetWordTableSection("RATES_BUDGET_HEADER", sectionName, table);
                                    List<WordTableCell> cells1 = GetSectionCells("RATES_BUDGET_HEADER", sectionName, table);
                                    UpdateTableBookmarks(cells1, proposal, proposalStage, null, null, securityMatrix, defaultCurrency);
                                    AddSectionToTable(wordTableSection1, cells1, tableResult);

                                    proposalStage.Stage.Tasks.ToList().ForEach(task =>
                                    {
                                        if (task.TaskRateStaffs.Any(a => a.BudgetAmount > 0) == true || task.TaskRateStaffs.Any(b => b.BudgetUnits > 0) == true)
                                        {
                                            sectionName = "RATES_BUDGET_DETAILS" + proposal.ProposalStages.ToList().IndexOf(proposalStage).ToString() + "-" + proposalStage.Stage.Tasks.ToList().IndexOf(task).ToString();
                                            WordTableSection taskSection = GetWordTableSection("RATES_BUDGET_DETAILS", sectionName, table);
                                            List<WordTableCell> taskCells = GetSectionCells("RATES_BUDGET_DETAILS", sectionName, table);
                                            UpdateTableBookmarks(taskCells, proposal, proposalStage, null, task, securityMatrix, defaultCurrency);
                                            AddSectionToTable(taskSection, taskCells, tableResult);
                                        }
                                    });
                                }

                                break;

                            case 40:
                                // Capped stages follow the hourly case step for step. They use
                                // section keys that start with CAPPED and the same rate lookup.
                                sectionName = "CAPPED_HEADER" + proposal.ProposalStages.ToList().IndexOf(proposalStage).ToString();
                                WordTableSection wordTableSection5 = GetWordTableSection("CAPPED_HEADER", sectionName, table);
                                List<WordTableCell> cells5 = GetSectionCells("CAPPED_HEADER", sectionName, table);
                                UpdateTableBookmarks(cells5, proposal, proposalStage, null, null, securityMatrix, defaultCurrency);
                                AddSectionToTable(wordTableSection5, cells5, tableResult);

                                // This is the same flag as in the hourly-rates case, so a capped
                                // stage after an hourly stage prints no rate rows unless
                                // RatesProjectVariations is set.
                                if (securityMatrix.RatesProjectVariations == true || ratesDetailsPrinted == false)
                                {
                                    ratesDetailsPrinted = true;

                                    if (proposalStage.Rates != null)
                                    {
                                        proposalStage.Rates.ToList().ForEach(rate =>
                                        {
                                            sectionName = "CAPPED_DETAILS" + proposal.ProposalStages.ToList().IndexOf(proposalStage).ToString() + "-" + proposalStage.Rates.ToList().IndexOf(rate).ToString();
                                            WordTableSection rateSection = GetWordTableSection("CAPPED_DETAILS", sectionName, table);
                                            List<WordTableCell> rateCells = GetSectionCells("CAPPED_DETAILS", sectionName, table);
                                            UpdateTableBookmarks(rateCells, proposal, proposalStage, rate, null, securityMatrix, defaultCurrency);
                                            AddSectionToTable(rateSection, rateCells, tableResult);
                                        });
                                    }
                                }

                                if (proposalStage.IncludeBudget == true && securityMatrix.ProjectBudgets == true)
                                {
                                    sectionName = "CAPPED_BUDGET_HEADER" + proposal.ProposalStages.ToList().IndexOf(proposalStage).ToString();
                                    WordTableSection wordTableSection1 = GetWordTableSection("CAPPED_BUDGET_HEADER", sectionName, table);
                                    List<WordTableCell> cells1 = GetSectionCells("CAPPED_BUDGET_HEADER", sectionName, table);
                                    UpdateTableBookmarks(cells1, proposal, proposalStage, null, null, securityMatrix, defaultCurrency);
                                    AddSectionToTable(wordTableSection1, cells1, tableResult);

                                    proposalStage.Stage.Tasks.ToList().ForEach(task =>
                                    {
                                        if (task.TaskRateStaffs.Any(a => a.BudgetAmount > 0) == true || task.TaskRateStaffs.Any(b => b.BudgetUnits > 0) == true)
                                        {
                                            sectionName = "CAPPED_BUDGET_DETAILS" + proposal.ProposalStages.ToList().IndexOf(proposalStage).ToString() + "-" + proposalStage.Stage.Tasks.ToList().IndexOf(task).ToString();
                                            WordTableSection taskSection = GetWordTableSection("CAPPED_BUDGET_DETAILS", sectionName, table);
                                            List<WordTableCell> taskCells = GetSectionCells("CAPPED_BUDGET_DETAILS", sectionName, table);
                                            UpdateTableBookmarks(taskCells, proposal, proposalStage, null, task, securityMatrix, defaultCurrency);
                                            AddSectionToTable(taskSection, taskCells, tableResult);
                                        }
                                    });
                                }

                                break;
                        }
                    });
                }

                // The totals section is always added last, after every stage, whether or not any
                // stage produced rows.
                sectionName = "TOTALS";
                WordTableSection wordTableSection9 = GetWordTableSection("TOTALS", sectionName, table);
                List<WordTableCell> cells9 = GetSectionCells("TOTALS", sectionName, table);
                UpdateTableBookmarks(cells9, proposal, null, null, null, securityMatrix, defaultCurrency);
                AddSectionToTable(wordTableSection9, cells9, tableResult);
            }
            catch (Exception)
            {
                throw;
            }

            return tableResult;
        }

        /// <summary>
        /// Updates Word Table bookmarks.
        /// </summary>
        private void UpdateTableBookmarksForPhase(List<WordTableCell> cells, Proposal proposal, List<ProposalStage> stages, List<Transaction> transactions, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            // Only cells whose text contains "<" are rewritten, in place. Literal labels such as
            // "Stage" keep their text, and cells with null text are skipped. The fee details
            // builder passes null for transactions.
            cells.ForEach(c =>
            {
                if (c.Text != null && c.Text.Contains("<"))
                {
                    c.Text = GetTableBookmarkValueForPhase(c.Text, proposal, stages, transactions, securityMatrix, defaultCurrency);
                }
            });
        }

        /// <summary>
        /// Gets the value for the Word Table bookmarks.
        /// </summary>
        private String GetTableBookmarkValueForPhase(String cellString, Proposal proposal, List<ProposalStage> stages, List<Transaction> transactions, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            BookmarkTableCell bookmarkTableCell = new BookmarkTableCell();
            // The parsed cell supplies the list of placeholder names and the format text that
            // String.Format fills at the end.
            bookmarkTableCell = GetBookmarkTableCell(cellString);

            List<String> bookmarkValues = new List<String>();
            if (bookmarkTableCell.BookmarkNames.Count > 0)
            {
                bookmarkTableCell.BookmarkNames.ForEach(b =>
                {
                    String bookmarkValue = String.Empty;
                    // Names are upper-cased before matching, so "<Phase Name>" and "<phase name>"
                    // resolve to the same case.
                    switch (b.ToUpper())
                    {
                        case "PHASE NAME":
                            // Only the first stage's phase is read, so every stage passed in must
                            // share one phase; the fee details builder filters by PhaseId before
                            // calling, so this holds there. When stages is null the first
                            // transaction's phase is used instead.
                            bookmarkValue = stages != null ? stages.FirstOrDefault().Stage.Phase.Name : transactions.FirstOrDefault().Stage.Phase.Name; break;
                        case "PHASE DESCRIPTION":
                            bookmarkValue = stages != null ? stages.FirstOrDefault().Stage.Phase.Note : transactions.FirstOrDefault().Stage.Phase.Note; break;
                        case "PHASE NOTE":
                            // Unlike the name and description cases, this reads stages with no
                            // fallback to transactions, so stages must be set whenever a cell uses
                            // Phase Note.
                            bookmarkValue = stages.FirstOrDefault().Stage.Phase.Note; break;
                        case "CURRENCY SYMBOL":
                            bookmarkValue = defaultCurrency.Symbol; break;
                        case "CURRENCY SYMBOL FOREIGN CURRENCY":
                            bookmarkValue = proposal.Project.Currency.Symbol; break;
                        case "AGREED FEE":
                            // Money values are summed across the phase's stages before formatting.
                            // Two stages with agreed fees of 1000 and 2500.5 give "3,500.50" under
                            // an English culture.
                            bookmarkValue = stages.Sum(s => s.Stage.AgreedFee).ToString("N2"); break;
                        case "AGREED FEE FOREIGN CURRENCY":
                            // In the foreign-currency cases the summed amount is converted once,
                            // not stage by stage.
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(stages.Sum(s => s.Stage.AgreedFee), proposal.Project.ExchangeRate).ToString("N2"); break;
                        case "RESIDUAL":
                            bookmarkValue = stages.Sum(s => s.Stage.Residual).ToString("N2"); break;
                        case "FEE":
                            bookmarkValue = stages.Sum(s => s.Stage.Fee).ToString("N2"); break;
                        case "FEE TAX":
                            bookmarkValue = stages.Sum(s => s.Stage.FeeTax).ToString("N2"); break;
                        case "FEE (INC TAX)":
                            bookmarkValue = stages.Sum(s => s.Stage.FeeIncTax).ToString("N2"); break;
                        case "FEE FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(stages.Sum(s => s.Stage.Fee), proposal.Project.ExchangeRate).ToString("N2"); break;
                        case "FEE TAX FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(stages.Sum(s => s.Stage.FeeTax), proposal.Project.ExchangeRate).ToString("N2"); break;
                        case "FEE (INC TAX) FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(stages.Sum(s => s.Stage.FeeIncTax), proposal.Project.ExchangeRate).ToString("N2"); break;
                        case "TOTAL BUDGET HOURS":
                            // Without budget rights these return the literal "0", not "0.00", so
                            // they are formatted differently from the other amounts.
                            bookmarkValue = securityMatrix.ProjectBudgets == true ? stages.Sum(s => s.BudgetUnits).ToString("N2") : "0"; break;
                        case "TOTAL BUDGET":
                            bookmarkValue = securityMatrix.ProjectBudgets == true ? stages.Sum(s => s.BudgetAmount).ToString("N2") : "0"; break;
                        case "TOTAL BUDGET FOREIGN CURRENCY":
                            bookmarkValue = securityMatrix.ProjectBudgets == true ? ForeignCurrencyConverter.BaseToForeign(stages.Sum(s => s.BudgetAmount), proposal.Project.ExchangeRate).ToString("N2") : "0"; break;
                        default:
                            bookmarkValue = b; break;
                    }

                    bookmarkValues.Add(bookmarkValue);
                });
            }

            // The cell text holds one numbered placeholder per bookmark name, in the order the
            // names were found, so bookmarkValues must keep that order. Unknown names are passed
            // through unchanged, so "<Foo>" comes out as "Foo".
            return String.Format(bookmarkTableCell.CellText, bookmarkValues.ToArray());
        }

        /// <summary>
        /// Builds the Proposal Stages WordTable.
        /// </summary>
        private WordTable BuildProposalStagesTable(WordTable table, Proposal proposal, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            // Follows the same copy-and-append pattern as the fee details builder: copy the border
            // and columns, then add the header, one details section per stage, and the footer.
            WordTable tableResult = new WordTable();

            tableResult.Border = table.Border.CopyToNew<WordTableBorder>();
            table.Columns.ForEach(col =>
            {
                tableResult.Columns.Add(col.CopyToNew<WordTableColumn>());
            });

            tableResult.Source = table.Source;
            tableResult.TableName = table.TableName;

            try
            {
                String sectionName = "HEADER";
                WordTableSection wordTableSection = GetWordTableSection("HEADER", sectionName, table);
                List<WordTableCell> cells = GetSectionCells("HEADER", sectionName, table);
                UpdateTableBookmarks(cells, proposal, null, null, null, securityMatrix, defaultCurrency);
                AddSectionToTable(wordTableSection, cells, tableResult);

                String sectionNameDetails = String.Empty;
                String sectionNameFooter = String.Empty;

                // Each stage gets one details section, named by its index, for example "DETAILS0".
                // The phase group header and footer sections in the layout are not emitted by this
                // builder.
                if (proposal.ProposalStages != null && proposal.ProposalStages.Count > 0)
                {
                    proposal.ProposalStages.ToList().ForEach(proposalStage =>
                    {
                        // Produces the same name as concatenation would, for example DETAILS0 for
                        // the first stage and DETAILS1 for the second.
                        sectionNameDetails = String.Format("DETAILS{0}", proposal.ProposalStages.ToList().IndexOf(proposalStage));
                        WordTableSection wordTableSection1 = GetWordTableSection("DETAILS", sectionNameDetails, table);
                        List<WordTableCell> cells1 = GetSectionCells("DETAILS", sectionNameDetails, table);
                        UpdateTableBookmarks(cells1, proposal, proposalStage, null, null, securityMatrix, defaultCurrency);
                        AddSectionToTable(wordTableSection1, cells1, tableResult);
                    });
                }

                // The footer is added even when there are no stages. With stage, rate and task all
                // null, only proposal-level values resolve in it.
                sectionNameFooter = "FOOTER";
                WordTableSection wordTableSection2 = GetWordTableSection("FOOTER", sectionNameFooter, table);
                List<WordTableCell> cells2 = GetSectionCells("FOOTER", sectionNameFooter, table);
                UpdateTableBookmarks(cells2, proposal, null, null, null, securityMatrix, defaultCurrency);
                AddSectionToTable(wordTableSection2, cells2, tableResult);
            }
            catch (Exception)
            {
                throw;
            }

            return tableResult;
        }

        /// <summary>
        /// Gets the proposal stages table style.
        /// </summary>
        private WordTable feeProposalStagesTable(String tableName, SecurityMatrix securityMatrix)
        {
            // This table gets both a top and a bottom border, unlike the fee details table, which
            // sets only the top.
            WordTable table = new WordTable(tableName, "PROPOSAL_STAGES_TABLE", 4);
            table.Border.Top = true;
            table.Border.Bottom = true;

            WordTableSection wordTableSection = new WordTableSection();
            wordTableSection = new WordTableSection(Strings.WordTableSectionHeader, "HEADER");
            wordTableSection.Rows.Add(new WordTableRow());

            // The header cells use the same background colour value and bold text as the fee
            // details header, but keep the default alignment.
            table.Cells.Add(new WordTableCell { Section = "HEADER", Column = 1, Row = 1, Text = "Stage", BackgroundColour = 14540253, IsBold = true });
            table.Cells.Add(new WordTableCell { Section = "HEADER", Column = 2, Row = 1, Text = "Stage manager", BackgroundColour = 14540253, IsBold = true });
            table.Cells.Add(new WordTableCell { Section = "HEADER", Column = 3, Row = 1, Text = "Scope description", BackgroundColour = 14540253, IsBold = true });
            table.Cells.Add(new WordTableCell { Section = "HEADER", Column = 4, Row = 1, Text = "Extra details (Tags)", BackgroundColour = 14540253, IsBold = true });

            table.Sections.Add(wordTableSection);

            if (securityMatrix.ProjectPhases == true)
            {
                // The group header and footer sections are offered only to users who can see
                // phases.
                wordTableSection = new WordTableSection(Strings.WordTableSectionGroupOneHeader, "GROUP_1_HEADER");
                wordTableSection.Bookmarks = new List<WordTableBookmark>
                {
                    new WordTableBookmark { Id = "<PHASE_NAME>", Text = Strings.BookmarkProposalStagesTablePhaseName },
                    new WordTableBookmark { Id = "<PHASE_DESCRIPTION>", Text = Strings.BookmarkProposalStagesTablePhaseDescription }
                };

                table.Sections.Add(wordTableSection);
            }

            wordTableSection = new WordTableSection(Strings.WordTableSectionDetails, "DETAILS");
            // Each stage's details row has its own top and bottom border inside the table.
            wordTableSection.Border.Top = true;
            wordTableSection.Border.Bottom = true;
            wordTableSection.Rows.Add(new WordTableRow());

            table.Cells.Add(new WordTableCell { Section = "DETAILS", Column = 1, Row = 1, Text = "<Stage Name>" });
            table.Cells.Add(new WordTableCell { Section = "DETAILS", Column = 2, Row = 1, Text = "<Stage Manager>" });
            table.Cells.Add(new WordTableCell { Section = "DETAILS", Column = 3, Row = 1, Text = "<Stage Description>" });
            table.Cells.Add(new WordTableCell { Section = "DETAILS", Column = 4, Row = 1, Text = "<Stage Tags>" });

            // Status, cost centre and discipline are offered as bookmarks but have no preset cell.
            // They are resolved by GetTableBookmarkValue only once a cell names them.
            wordTableSection.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark { Id = "<STAGE_NAME>", Text = Strings.BookmarkProposalStagesTableStageName },
                new WordTableBookmark { Id = "<STAGE_MANAGER>", Text = Strings.BookmarkProposalStagesTableStageManager },
                new WordTableBookmark { Id = "<STAGE_DESCRIPTION>", Text = Strings.BookmarkProposalStagesTableStageDescription },
                new WordTableBookmark { Id = "<STAGE_TAGS>", Text = Strings.BookmarkProposalStagesTableStageTags },
                new WordTableBookmark { Id = "<STAGE_STATUS>", Text = Strings.BookmarkProposalStagesTableStageStatus },
                new WordTableBookmark { Id = "<COST_CENTRE>", Text = Strings.BookmarkProposalStagesTableCostCentre },
                new WordTableBookmark { Id = "<DISCIPLINE>", Text = Strings.BookmarkProposalStagesTableDiscipline }
            };

            table.Sections.Add(wordTableSection);

            if (securityMatrix.ProjectPhases == true)
            {
                wordTableSection = new WordTableSection(Strings.WordTableSectionGroupOneFooter, "GROUP_1_FOOTER");
                wordTableSection.Bookmarks = new List<WordTableBookmark>
                {
                    new WordTableBookmark { Id = "<PHASE_NAME>", Text = Strings.BookmarkProposalStagesTablePhaseName },
                    new WordTableBookmark { Id = "<PHASE_DESCRIPTION>", Text = Strings.BookmarkProposalStagesTablePhaseDescription }
                };

                table.Sections.Add(wordTableSection);
            }

            // The footer starts with no rows, cells or bookmarks.
            wordTableSection = new WordTableSection(Strings.WordTableSectionFooter, "FOOTER");

            table.Sections.Add(wordTableSection);

            return table;
        }

        /// <summary>
        /// Updates Word Table bookmarks.
        /// </summary>
        private void UpdateTableBookmarks(List<WordTableCell> cells, Proposal proposal, ProposalStage proposalStage, RateVariation rate, Task task, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            // The same rule applies as in the phase variant: only cells containing "<" are
            // rewritten, in place. Rate and task are passed through as given, so they are null for
            // header, totals and stage rows.
            cells.ForEach(c =>
            {
                if (c.Text != null && c.Text.Contains("<"))
                {
                    c.Text = GetTableBookmarkValue(c.Text, proposal, proposalStage, rate, task, securityMatrix, defaultCurrency);
                }
            });
        }

        /// <summary>
        /// Gets the value for the Word Table bookmarks.
        /// </summary>
        private String GetTableBookmarkValue(String cellString, Proposal proposal, ProposalStage proposalStage, RateVariation rate, Task task, SecurityMatrix securityMatrix, Currency defaultCurrency)
        {
            BookmarkTableCell bookmarkTableCell = new BookmarkTableCell();
            bookmarkTableCell = GetBookmarkTableCell(cellString);

            List<String> bookmarkValues = new List<String>();
            if (bookmarkTableCell.BookmarkNames.Count > 0)
            {
                bookmarkTableCell.BookmarkNames.ForEach(b =>
                {
                    String bookmarkValue = String.Empty;
                    // Unlike the phase lookup, stage values here come from the single stage, rate
                    // or task passed in. The proposal-level cases read the proposal and its
                    // project.
                    switch (b.ToUpper())
                    {
                        case "PROPOSAL BUDGET TOTAL":
                            // The budget total is shown only with budget rights. Otherwise the
                            // literal "0" is returned, as in the foreign-currency budget case
                            // below.
                            bookmarkValue = securityMatrix.ProjectBudgets == true ? proposal.BudgetTotal.ToString("N2") : "0"; break;
                        case "PROPOSAL TOTAL":
                            bookmarkValue = proposal.Fee.ToString("N2"); break;
                        case "PROPOSAL TOTAL TAX":
                            bookmarkValue = proposal.Tax.ToString("N2"); break;
                        case "PROPOSAL TOTAL (INC TAX)":
                            bookmarkValue = proposal.FeeIncTax.ToString("N2"); break;
                        case "CURRENCY SYMBOL":
                            bookmarkValue = defaultCurrency.Symbol; break;
                        case "PROPOSAL BUDGET TOTAL FOREIGN CURRENCY":
                            bookmarkValue = securityMatrix.ProjectBudgets == true ? ForeignCurrencyConverter.BaseToForeign(proposal.BudgetTotal, proposal.Project.ExchangeRate).ToString("N2") : "0"; break;
                        case "PROPOSAL TOTAL FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(proposal.Fee, proposal.Project.ExchangeRate).ToString("N2"); break;
                        case "PROPOSAL TOTAL TAX FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(proposal.Tax, proposal.Project.ExchangeRate).ToString("N2"); break;
                        case "PROPOSAL TOTAL (INC TAX) FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(proposal.FeeIncTax, proposal.Project.ExchangeRate).ToString("N2"); break;
                        case "CURRENCY SYMBOL FOREIGN CURRENCY":
                            bookmarkValue = proposal.Project.Currency.Symbol; break;
                        case "PHASE NAME":
                            // When the project disables phases, the phase name is blank. With no
                            // project loaded, the stage's phase name is used if the stage has one.
                            bookmarkValue = proposal.Project?.EnablePhases == false ? String.Empty : proposalStage.Stage.Phase?.Name; break;
                        case "PHASE DESCRIPTION":
                            // Phase description always resolves to an empty string in this lookup,
                            // whereas the phase lookup reads the phase's Note.
                            bookmarkValue = ""; break;
                        case "STAGE NAME":
                            bookmarkValue = proposalStage.Stage.Name; break;
                        case "STAGE DESCRIPTION":
                            // Bare line feeds in the note are turned into the platform newline so
                            // they keep their line breaks in the document.
                            bookmarkValue = proposalStage.Stage.Note != null ? proposalStage.Stage.Note.Replace("\n", Environment.NewLine) : ""; break;
                        case "FEE TYPE":
                            bookmarkValue = proposalStage.Stage.FeeType; break;
                        case "FEE":
                            // Stage amounts read the stage's own Fee, FeeTax and FeeIncTax, not
                            // the proposal totals.
                            bookmarkValue = proposalStage.Stage.Fee.ToString("N2"); break;
                        case "FEE TAX":
                            bookmarkValue = proposalStage.Stage.FeeTax.ToString("N2"); break;
                        case "FEE (INC TAX)":
                            bookmarkValue = proposalStage.Stage.FeeIncTax.ToString("N2"); break;
                        case "FEE FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(proposalStage.Stage.Fee, proposal.Project.ExchangeRate).ToString("N2"); break;
                        case "FEE TAX FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(proposalStage.Stage.FeeTax, proposal.Project.ExchangeRate).ToString("N2"); break;
                        case "FEE (INC TAX) FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(proposalStage.Stage.FeeIncTax, proposal.Project.ExchangeRate).ToString("N2"); break;
                        case "TOTAL BUDGET HOURS":
                            // Budget hours and the budget amount come from the ProposalStage
                            // itself, not from its Stage.
                            bookmarkValue = securityMatrix.ProjectBudgets == true ? proposalStage.BudgetUnits.ToString("N2") : "0"; break;
                        case "TOTAL BUDGET":
                            bookmarkValue = securityMatrix.ProjectBudgets == true ? proposalStage.BudgetAmount.ToString("N2") : "0"; break;
                        case "TOTAL BUDGET FOREIGN CURRENCY":
                            bookmarkValue = securityMatrix.ProjectBudgets == true ? ForeignCurrencyConverter.BaseToForeign(proposalStage.BudgetAmount, proposal.Project.ExchangeRate).ToString("N2") : "0"; break;
                        case "CONTRACT VALUE":
                            bookmarkValue = proposalStage.Stage.ContractAmount.ToString("N2"); break;
                        case "CONTRACT VALUE FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(proposalStage.Stage.ContractAmount, proposal.Project.ExchangeRate).ToString("N2"); break;
                        case "CONTRACT %":
                            // The percentage is formatted as a plain number with no percent sign,
                            // so 12.5 becomes "12.50".
                            bookmarkValue = proposalStage.Stage.ContractPercent.ToString("N2"); break;
                        case "CAP VALUE":
                            bookmarkValue = proposalStage.Stage.CapValue.ToString("N2"); break;
                        case "CAP VALUE FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(proposalStage.Stage.CapValue, proposal.Project.ExchangeRate).ToString("N2"); break;
                        case "RATE TYPE":
                            // Type 1, and any unknown type, shows as Staff; type 2 shows as
                            // Inspection.
                            switch (rate.Rate.TypeId)
                            {
                                case 1:
                                    bookmarkValue = Strings.Staff; break;
                                case 2:
                                    bookmarkValue = Strings.Inspection; break;
                                default:
                                    bookmarkValue = Strings.Staff; break;
                            }
                            break;
                        case "RATE DESCRIPTION":
                            bookmarkValue = rate.Rate.Name; break;
                        case "RATE":
                            // Rate values come from the RateVariation passed in, which the
                            // builders supply only for rate detail sections.
                            bookmarkValue = rate.Value.ToString("N2"); break;
                        case "RATE TAX":
                            bookmarkValue = rate.Tax.ToString("N2"); break;
                        case "RATE (INC TAX)":
                            bookmarkValue = rate.ValueIncTax.ToString("N2"); break;
                        case "RATE FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(rate.Value, proposal.Project.ExchangeRate).ToString("N2"); break;
                        case "RATE TAX FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(rate.Tax, proposal.Project.ExchangeRate).ToString("N2"); break;
                        case "RATE (INC TAX) FOREIGN CURRENCY":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(rate.ValueIncTax, proposal.Project.ExchangeRate).ToString("N2"); break;
                        case "STAGE TAGS":
                            bookmarkValue = proposalStage.Stage.Tags; break;
                        case "STAGE MANAGER":
                            // Only the first sub-manager is shown. With none, the value is null.
                            bookmarkValue = proposalStage.Stage.SubManagers.FirstOrDefault()?.Contact.Name; break;
                        case "STAGE STATUS":
                            bookmarkValue = proposalStage.Stage.StatusName; break;
                        case "COST CENTRE":
                            bookmarkValue = proposalStage.Stage.CostCentre.Name; break;
                        case "DISCIPLINE":
                            bookmarkValue = proposalStage.Stage.Discipline.Name; break;
                        // The budget detail bookmarks Description and Units come out empty, and No
                        // Units, Rate Per Unit and Total always come out as "0.00". Only Task and
                        // Note come from the task.
                        case "DESCRIPTION":
                            bookmarkValue = ""; break;
                        case "TASK":
                            // Task name and note come from the task passed in, which the builders
                            // supply only for budget detail rows.
                            bookmarkValue = task.Name; break;
                        case "NO UNITS":
                            bookmarkValue = "0.00"; break;
                        case "RATE PER UNIT":
                            bookmarkValue = "0.00"; break;
                        case "UNITS":
                            bookmarkValue = ""; break;
                        case "TOTAL":
                            bookmarkValue = "0.00"; break;
                        case "NOTE":
                            bookmarkValue = task.Note; break;
                        default:
                            bookmarkValue = b; break;
                    }

                    bookmarkValues.Add(bookmarkValue);
                });
            }

            // Values are added in the same order the bookmark names appear in the cell, so each
            // numbered placeholder in CellText lines up with its value. For example, "<Currency
            // Symbol><Fee>" with a symbol of "$" and a fee of 1500 gives "$1,500.00".
            return String.Format(bookmarkTableCell.CellText, bookmarkValues.ToArray());
        }

        /// <summary>
        /// Method to return if a phase has different fee types.
        /// </summary>
        Boolean DoesPhaseHaveMixedFeeTypes(Int64 phaseId, List<ProposalStage> stages)
        {
            // Stages outside the given phase are ignored, and the rest are grouped by fee type id.
            // For example, stages of types 50, 50 and 20 in phase 7 form two groups and give true,
            // while a phase with no stages forms none and gives false.
            if (stages.Where(s => s.Stage.PhaseId == phaseId).GroupBy(s => s.Stage.FeeTypeId).ToList().Count > 1)
            {
                return true;
            }

            return false;
        }
    }
}
