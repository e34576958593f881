/*
 * Builds the template for an invoice's fee-details table: a five-column WordTable made of keyed
 * sections, each holding a list of placeholder bookmarks, its rows and any preset cell texts.
 * Cells go into the table's own cell list and are tied to a section only by a matching Section key
 * plus Row and Column numbers. Sections are added in a fixed order: column headings, a mixed
 * phase, then phase, header, details and footer for fixed fee, percentage of contract, hourly
 * rates and capped rates, with a transactions header before the two rate kinds' details, and a
 * three-row summary last. Every phase section depends on securityMatrix.ProjectPhases.
 */
using System.Collections.Generic;

using Bralario.Data.Concrete;
using Bralario.Identity;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
	public partial class bookmarksForInvoice : bookmarksBase
	{

		/// <summary>
		/// Returns a new table on each call; nothing is cached or kept between calls.
		/// securityMatrix is read only for its ProjectPhases flag. That flag decides whether the
		/// five phase sections (mixed, fixed, percentage, hourly and capped) are included. With it
		/// false, the table holds the headings, the header, details and footer sections of each fee
		/// type, and the summary. securityMatrix is dereferenced without a null check, so a null
		/// argument throws when the first phase check runs, after the heading section is already
		/// built. Cell texts stay as placeholders; this method fills in no invoice values.
		/// </summary>
		private WordTable feeDetailsTable(string tableName, SecurityMatrix securityMatrix)
		{
			// Create word table
			var table = new WordTable(tableName, "FEE_DETAILS_TABLE", 5);
			// Cells in every section below use columns 1 to 5, which matches the 5 passed to the
			// WordTable constructor above. Adding a sixth column would mean changing that number
			// and the cells of every section together, since the headings, stage rows and summary
			// rows all assume five. The table as a whole gets a top border here, separate from the
			// summary section's own borders further down.
			table.Border.Top = true;
			// The bottom border applies to the whole table; the summary section and its third row
			// also set bottom borders of their own.
			table.Border.Bottom = true;

			// One variable is reused for every section. Each block assigns a fresh
			// WordTableSection, sets its bookmarks and rows, and passes it to table.Sections.Add
			// before the next block overwrites the variable. A new block that assigns and fills a
			// section but leaves out its Sections.Add call would drop that section from the table
			// with no error. Its cells would still be added to table.Cells under its key.
			WordTableSection section;

			// Phase name header
			section = new WordTableSection(Strings.WordTableSectionHeader, "HEADER");

			// One row, and all five heading cells below use Row = 1 to sit in it. This is the only
			// section with no bookmark list, because its cells carry fixed titles rather than
			// placeholders.
			section.Rows.Add(new WordTableRow());

			// Column 1 title. All five title cells share the same BackgroundColour value and
			// IsBold, so a change to the heading shade has to be made in five places. This first
			// cell keeps the default alignment, and columns 2 to 5 are centred. The stage name
			// cells of the fixed, percentage, hourly and capped header rows fall under it.
			table.Cells.Add(new WordTableCell
			{
				Section = "HEADER",
				Column = 1, Row = 1,
				Text = "Description",
				BackgroundColour = 14540253,
				IsBold = true
			});

			// Column 2 title. The fixed and percentage header rows put <Currency Symbol><Agreed
			// Fee> under it, the capped header row puts the cap value, and the hourly header row
			// leaves it empty.
			table.Cells.Add(new WordTableCell
			{
				Section = "HEADER",
				Column = 2, Row = 1,
				Text = "Agreed Fee",
				BackgroundColour = 14540253,
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});

			// Column 3 title. The fixed and percentage header rows show <Overall Complete %>%
			// here, the capped header row shows <Cap Used %>%, and the hourly header row has no
			// cell in this column.
			table.Cells.Add(new WordTableCell
			{
				Section = "HEADER",
				Column = 3, Row = 1,
				Text = "Complete %",
				BackgroundColour = 14540253,
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});

			// Column 4 title. Every stage header row, fixed, percentage, hourly and capped alike,
			// puts <Currency Symbol><Previous Claims> under it.
			table.Cells.Add(new WordTableCell
			{
				Section = "HEADER",
				Column = 4, Row = 1,
				Text = "Previously invoiced",
				BackgroundColour = 14540253,
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});

			// Column 5 title. It sits above This Claim in the fixed and percentage header rows and
			// above Stage Charge in the hourly and capped header rows. In the summary rows it sits
			// above the invoice totals.
			table.Cells.Add(new WordTableCell
			{
				Section = "HEADER",
				Column = 5, Row = 1,
				Text = "Current invoice",
				BackgroundColour = 14540253,
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});

			// The heading section is added first, so it leads table.Sections. Each later block
			// adds its section in the order the blocks are written, so moving a block changes the
			// section order.
			table.Sections.Add(section);

			// Mixed phase body row
			if (securityMatrix.ProjectPhases)
			{
				// The mixed phase uses the same two-argument constructor as the heading section, a
				// label from Strings and a key. The fee-type sections below pass three arguments:
				// a fee type, a part name and a key. The key string given here is what cells must
				// repeat in their Section property to belong to this section.
				section = new WordTableSection(Strings.WordTableSectionPhaseMixed, "MIXED_PHASE");

				// Each bookmark pairs an Id placeholder with a label from Strings. This list has
				// both <AGREED_FEE> and <AGREED_FEE_AND_CAP> but no <FEE_TYPE> and no
				// complete-percent Ids. Five Ids have a _FOREIGN_CURRENCY form: currency symbol,
				// agreed fee, this claim, tax and this claim inc tax. Residual, new residual,
				// overall claim and previous claims have none.
				section.Bookmarks = new List<WordTableBookmark>
				{
					new WordTableBookmark { Id = "<PHASE_NAME>",							Text = Strings.BookmarkFeeDetailTablePhaseName },
					new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
					new WordTableBookmark { Id = "<AGREED_FEE>",								Text = Strings.BookmarkFeeDetailTableAgreedFee },
					new WordTableBookmark { Id = "<AGREED_FEE_AND_CAP>",						Text = Strings.BookmarkFeeDetailTableAgreedFeeAndCap },
					new WordTableBookmark { Id = "<RESIDUAL>",								Text = Strings.BookmarkFeeDetailTableResidual },
					new WordTableBookmark { Id = "<NEW_RESIDUAL>",							Text = Strings.BookmarkFeeDetailTableNewResidual },
					new WordTableBookmark { Id = "<OVERALL_CLAIM>",							Text = Strings.BookmarkFeeDetailTableOverallClaim },
					new WordTableBookmark { Id = "<PREVIOUS_CLAIMS>",						Text = Strings.BookmarkFeeDetailTablePreviousClaims },
					new WordTableBookmark { Id = "<THIS_CLAIM>",								Text = Strings.BookmarkFeeDetailTableThisClaim },
					new WordTableBookmark { Id = "<TAX>",									Text = Strings.BookmarkFeeDetailTableTax },
					new WordTableBookmark { Id = "<THIS_CLAIM_INC_TAX>",					Text = Strings.BookmarkFeeDetailTableThisClaimIncTax },
					new WordTableBookmark { Id = "<INVOICE_NUMBER>",							Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
					new WordTableBookmark { Id = "<PHASE_NOTE>",								Text = Strings.BookmarkFeeDetailTablePhaseNote },
					new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",		Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
					new WordTableBookmark { Id = "<AGREED_FEE_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableAgreedFeeForeignCurrency },
					new WordTableBookmark { Id = "<THIS_CLAIM_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableThisClaimForeignCurrency },
					new WordTableBookmark { Id = "<TAX_FOREIGN_CURRENCY>",					Text = Strings.BookmarkFeeDetailTableTaxForeignCurrency },
					new WordTableBookmark { Id = "<THIS_CLAIM_INC_TAX_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableThisClaimIncTaxForeignCurrency }
				};

				// One row, filled only in column 1; columns 2 to 5 of the mixed phase row get no
				// cell at all.
				section.Rows.Add(new WordTableRow());
			
				// The cell text <Phase Name> is in title case with spaces, not in the <PHASE_NAME>
				// form of the bookmark Ids; this method does not map one form onto the other.
				// Mixed and fixed phase names are bold, while the percentage, hourly and capped
				// phase names below set no IsBold.
				table.Cells.Add(new WordTableCell {
					Section = "MIXED_PHASE",
					Column = 1, Row = 1,
					Text = "<Phase Name>",
					IsBold = true
				});

				// Added only inside the ProjectPhases block, so with the flag false the mixed
				// phase section, its row and its cell are all left out together.
				table.Sections.Add(section);
			}

			// Fixed phase body row
			if (securityMatrix.ProjectPhases)
			{
				// Fixed fee phase section. This check repeats the one above on the same flag, so
				// the mixed and fixed phase sections are either both present or both absent.
				section = new WordTableSection(Strings.FixedFee, Strings.Phase, "FIXED_PHASE");

				// Same Ids as the mixed list, except that <FEE_TYPE> replaces <AGREED_FEE_AND_CAP>
				// and <OVERALL_COMPLETE_PERCENT> and <PREVIOUS_COMPLETE_PERCENT> are added, for 20
				// in all. The percentage phase list below repeats these 20 in the same order.
				section.Bookmarks = new List<WordTableBookmark>
				{
					new WordTableBookmark { Id = "<PHASE_NAME>",							Text = Strings.BookmarkFeeDetailTablePhaseName },
					new WordTableBookmark { Id = "<FEE_TYPE>",							Text = Strings.BookmarkFeeDetailTableFeeType },
					new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
					new WordTableBookmark { Id = "<AGREED_FEE>",								Text = Strings.BookmarkFeeDetailTableAgreedFee },
					new WordTableBookmark { Id = "<RESIDUAL>",								Text = Strings.BookmarkFeeDetailTableResidual },
					new WordTableBookmark { Id = "<NEW_RESIDUAL>",							Text = Strings.BookmarkFeeDetailTableNewResidual },
					new WordTableBookmark { Id = "<OVERALL_COMPLETE_PERCENT>",			Text = Strings.BookmarkFeeDetailTableOverallCompletePercent },
					new WordTableBookmark { Id = "<PREVIOUS_COMPLETE_PERCENT>",			Text = Strings.BookmarkFeeDetailTablePreviousCompletePercent },
					new WordTableBookmark { Id = "<OVERALL_CLAIM>",						Text = Strings.BookmarkFeeDetailTableOverallClaim },
					new WordTableBookmark { Id = "<PREVIOUS_CLAIMS>",						Text = Strings.BookmarkFeeDetailTablePreviousClaims },
					new WordTableBookmark { Id = "<THIS_CLAIM>",							Text = Strings.BookmarkFeeDetailTableThisClaim },
					new WordTableBookmark { Id = "<TAX>",									Text = Strings.BookmarkFeeDetailTableTax },
					new WordTableBookmark { Id = "<THIS_CLAIM_INC_TAX>",					Text = Strings.BookmarkFeeDetailTableThisClaimIncTax },
					new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
					new WordTableBookmark { Id = "<PHASE_NOTE>",							Text = Strings.BookmarkFeeDetailTablePhaseNote },
					new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
					new WordTableBookmark { Id = "<AGREED_FEE_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableAgreedFeeForeignCurrency },
					new WordTableBookmark { Id = "<THIS_CLAIM_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableThisClaimForeignCurrency },
					new WordTableBookmark { Id = "<TAX_FOREIGN_CURRENCY>",				Text = Strings.BookmarkFeeDetailTableTaxForeignCurrency },
					new WordTableBookmark { Id = "<THIS_CLAIM_INC_TAX_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableThisClaimIncTaxForeignCurrency }
				};

				// As with the mixed phase, one row with only column 1 filled.
				section.Rows.Add(new WordTableRow());

				// Bold phase name in column 1. The key FIXED_PHASE has to be spelt exactly as in
				// the constructor above, because that string is the only link this method makes
				// between the cell and its section.
				table.Cells.Add(new WordTableCell {
					Section = "FIXED_PHASE",
					Column = 1, Row = 1,
					Text = "<Phase Name>",
					IsBold = true
				});

				// Inside the same ProjectPhases block, so with the flag false the FIXED_PHASE key
				// reaches neither table.Sections nor table.Cells.
				table.Sections.Add(section);
			}

			// Fixed header body row
			section = new WordTableSection(Strings.FixedFee, Strings.Header, "FIXED_HEADER");

			// The fixed fee stage header adds stage fields (name, description, manager, status,
			// client reference) and <BUDGET>, and drops the phase name and phase note. It keeps
			// agreed fee, both complete percents, and the overall, previous and this-claim
			// amounts. The fixed footer list below holds the same 24 Ids in the same order, so a
			// change to one list leaves them out of step unless made to both.
			section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<STAGE_NAME>",							Text = Strings.BookmarkFeeDetailTableStageName },
				new WordTableBookmark { Id = "<STAGE_DESCRIPTION>",					Text = Strings.BookmarkFeeDetailTableStageDescription },
				new WordTableBookmark { Id = "<STAGE_MANAGER>",						Text = Strings.BookmarkFeeDetailTableStageManager },
				new WordTableBookmark { Id = "<STAGE_STATUS>",						Text = Strings.BookmarkFeeDetailTableStageStatus },
				new WordTableBookmark { Id = "<STAGE_CLIENT_REFERENCE>",				Text = Strings.BookmarkFeeDetailTableStageClientReference },
				new WordTableBookmark { Id = "<FEE_TYPE>",							Text = Strings.BookmarkFeeDetailTableFeeType },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<RESIDUAL>",							Text = Strings.BookmarkFeeDetailTableResidual },
				new WordTableBookmark { Id = "<NEW_RESIDUAL>",						Text = Strings.BookmarkFeeDetailTableNewResidual },
				new WordTableBookmark { Id = "<BUDGET>",								Text = Strings.BookmarkFeeDetailTableBudget },
				new WordTableBookmark { Id = "<AGREED_FEE>",							Text = Strings.BookmarkFeeDetailTableAgreedFee },
				new WordTableBookmark { Id = "<OVERALL_COMPLETE_PERCENT>",			Text = Strings.BookmarkFeeDetailTableOverallCompletePercent },
				new WordTableBookmark { Id = "<PREVIOUS_COMPLETE_PERCENT>",			Text = Strings.BookmarkFeeDetailTablePreviousCompletePercent },
				new WordTableBookmark { Id = "<OVERALL_CLAIM>",						Text = Strings.BookmarkFeeDetailTableOverallClaim },
				new WordTableBookmark { Id = "<PREVIOUS_CLAIMS>",						Text = Strings.BookmarkFeeDetailTablePreviousClaims },
				new WordTableBookmark { Id = "<THIS_CLAIM>",							Text = Strings.BookmarkFeeDetailTableThisClaim },
				new WordTableBookmark { Id = "<TAX>",									Text = Strings.BookmarkFeeDetailTableTax },
				new WordTableBookmark { Id = "<THIS_CLAIM_INC_TAX>",					Text = Strings.BookmarkFeeDetailTableThisClaimIncTax },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<AGREED_FEE_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableAgreedFeeForeignCurrency },
				new WordTableBookmark { Id = "<THIS_CLAIM_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableThisClaimForeignCurrency },
				new WordTableBookmark { Id = "<TAX_FOREIGN_CURRENCY>",				Text = Strings.BookmarkFeeDetailTableTaxForeignCurrency },
				new WordTableBookmark { Id = "<THIS_CLAIM_INC_TAX_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableThisClaimIncTaxForeignCurrency }
			};

			// A single row whose five cells fill every column, so the stage line lines up with the
			// five column titles.
			section.Rows.Add(new WordTableRow());

			// Stage name under the Description title, with default alignment like that title.
			table.Cells.Add(new WordTableCell { Section = "FIXED_HEADER", Column = 1, Row = 1, Text = "<Stage Name>" });
			// The currency symbol placeholder comes directly before the amount with no space
			// between. With a symbol £ and a fee of 1,200.00, the cell would read £1,200.00 once
			// both placeholders are replaced.
			table.Cells.Add(new WordTableCell { Section = "FIXED_HEADER", Column = 2, Row = 1, Text = "<Currency Symbol><Agreed Fee>", TextAlignment = WordTableCellJustification.Centered });
			// A literal percent sign follows the placeholder, so the value put in should be a bare
			// number: 40 gives 40%, whereas a value already ending in % would show as 40%%.
			table.Cells.Add(new WordTableCell { Section = "FIXED_HEADER", Column = 3, Row = 1, Text = "<Overall Complete %>%", TextAlignment = WordTableCellJustification.Centered });
			// Previous claims sit under the Previously invoiced title, in the same column every
			// stage header row uses for them.
			table.Cells.Add(new WordTableCell { Section = "FIXED_HEADER", Column = 4, Row = 1, Text = "<Currency Symbol><Previous Claims>", TextAlignment = WordTableCellJustification.Centered });
			// This claim sits under the Current invoice title.
			table.Cells.Add(new WordTableCell { Section = "FIXED_HEADER", Column = 5, Row = 1, Text = "<Currency Symbol><This Claim>", TextAlignment = WordTableCellJustification.Centered });

			// The fixed header follows the fixed phase when ProjectPhases is true, and otherwise
			// directly follows the heading section.
			table.Sections.Add(section);

			// Fixed detail body row
			section = new WordTableSection(Strings.FixedFee, Strings.Details, "FIXED_DETAILS");

			// The fixed fee details list holds line-item Ids: classification, units, rate, charge,
			// item tax, charge inc tax and expense type, plus stage name and invoice number. Rate,
			// charge, item tax and charge inc tax also have foreign-currency forms. The
			// percentage, hourly and capped details lists below carry the same 15 Ids in the same
			// order.
			section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<STAGE_NAME>",							Text = Strings.BookmarkFeeDetailTableStageName },
				new WordTableBookmark { Id = "<ITEM_CLASSIFICATION>",					Text = Strings.BookmarkFeeDetailTableItemClassification },
				new WordTableBookmark { Id = "<ITEM_NO_UNITS>",						Text = Strings.BookmarkFeeDetailTableItemNoUnits },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<ITEM_RATE>",							Text = Strings.BookmarkFeeDetailTableItemRate },
				new WordTableBookmark { Id = "<ITEM_CHARGE>",							Text = Strings.BookmarkFeeDetailTableItemCharge },
				new WordTableBookmark { Id = "<ITEM_TAX>",							Text = Strings.BookmarkFeeDetailTableItemTax },
				new WordTableBookmark { Id = "<ITEM_CHARGE_INC_TAX>",					Text = Strings.BookmarkFeeDetailTableItemChargeIncTax },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<EXPENSE_TYPE>",						Text = Strings.BookmarkFeeDetailTableExpenseType },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_RATE_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableItemRateForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_CHARGE_FOREIGN_CURRENCY>",		Text = Strings.BookmarkFeeDetailTableItemChargeForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_TAX_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableItemTaxForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_CHARGE_INC_TAX_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableItemChargeIncTaxForeignCurrency }
			};
			
			// Unlike the hourly and capped details sections, this one gets no row and no cells;
			// only its key and bookmark list are set before it is added.
			table.Sections.Add(section);

			// Fixed footer row
			section = new WordTableSection(Strings.FixedFee, Strings.Footer, "FIXED_FOOTER");

			// The footer bookmarks match the fixed header list exactly. The footer itself adds no
			// row and no cells, the same as every footer section in this method.
			section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<STAGE_NAME>",							Text = Strings.BookmarkFeeDetailTableStageName },
				new WordTableBookmark { Id = "<STAGE_DESCRIPTION>",					Text = Strings.BookmarkFeeDetailTableStageDescription },
				new WordTableBookmark { Id = "<STAGE_MANAGER>",						Text = Strings.BookmarkFeeDetailTableStageManager },
				new WordTableBookmark { Id = "<STAGE_STATUS>",						Text = Strings.BookmarkFeeDetailTableStageStatus },
				new WordTableBookmark { Id = "<STAGE_CLIENT_REFERENCE>",				Text = Strings.BookmarkFeeDetailTableStageClientReference },
				new WordTableBookmark { Id = "<FEE_TYPE>",							Text = Strings.BookmarkFeeDetailTableFeeType },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<RESIDUAL>",							Text = Strings.BookmarkFeeDetailTableResidual },
				new WordTableBookmark { Id = "<NEW_RESIDUAL>",						Text = Strings.BookmarkFeeDetailTableNewResidual },
				new WordTableBookmark { Id = "<BUDGET>",								Text = Strings.BookmarkFeeDetailTableBudget },
				new WordTableBookmark { Id = "<AGREED_FEE>",							Text = Strings.BookmarkFeeDetailTableAgreedFee },
				new WordTableBookmark { Id = "<OVERALL_COMPLETE_PERCENT>",			Text = Strings.BookmarkFeeDetailTableOverallCompletePercent },
				new WordTableBookmark { Id = "<PREVIOUS_COMPLETE_PERCENT>",			Text = Strings.BookmarkFeeDetailTablePreviousCompletePercent },
				new WordTableBookmark { Id = "<OVERALL_CLAIM>",						Text = Strings.BookmarkFeeDetailTableOverallClaim },
				new WordTableBookmark { Id = "<PREVIOUS_CLAIMS>",						Text = Strings.BookmarkFeeDetailTablePreviousClaims },
				new WordTableBookmark { Id = "<THIS_CLAIM>",							Text = Strings.BookmarkFeeDetailTableThisClaim },
				new WordTableBookmark { Id = "<TAX>",									Text = Strings.BookmarkFeeDetailTableTax },
				new WordTableBookmark { Id = "<THIS_CLAIM_INC_TAX>",					Text = Strings.BookmarkFeeDetailTableThisClaimIncTax },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<AGREED_FEE_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableAgreedFeeForeignCurrency },
				new WordTableBookmark { Id = "<THIS_CLAIM_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableThisClaimForeignCurrency },
				new WordTableBookmark { Id = "<TAX_FOREIGN_CURRENCY>",				Text = Strings.BookmarkFeeDetailTableTaxForeignCurrency },
				new WordTableBookmark { Id = "<THIS_CLAIM_INC_TAX_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableThisClaimIncTaxForeignCurrency }
			};

			// Added straight after the details, so the fixed fee sections sit together in
			// table.Sections as phase (when enabled), header, details, footer.
			table.Sections.Add(section);

			// Percentage phase body row
			if (securityMatrix.ProjectPhases)
			{
				// Percentage of contract phase, gated on ProjectPhases again. The bookmark list
				// and the statements after it are indented less than the if body, but every one of
				// them up to the closing brace belongs to that block.
				section = new WordTableSection(Strings.PercentOfContract, Strings.Phase, "PERCENT_PHASE");

				// Same 20 Ids as the fixed phase list, in the same order, so the two phase kinds
				// offer the same placeholders.
				section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<PHASE_NAME>",							Text = Strings.BookmarkFeeDetailTablePhaseName },
				new WordTableBookmark { Id = "<FEE_TYPE>",							Text = Strings.BookmarkFeeDetailTableFeeType },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<AGREED_FEE>",							Text = Strings.BookmarkFeeDetailTableAgreedFee },
				new WordTableBookmark { Id = "<RESIDUAL>",							Text = Strings.BookmarkFeeDetailTableResidual },
				new WordTableBookmark { Id = "<NEW_RESIDUAL>",						Text = Strings.BookmarkFeeDetailTableNewResidual },
				new WordTableBookmark { Id = "<OVERALL_COMPLETE_PERCENT>",			Text = Strings.BookmarkFeeDetailTableOverallCompletePercent },
				new WordTableBookmark { Id = "<PREVIOUS_COMPLETE_PERCENT>",			Text = Strings.BookmarkFeeDetailTablePreviousCompletePercent },
				new WordTableBookmark { Id = "<OVERALL_CLAIM>",						Text = Strings.BookmarkFeeDetailTableOverallClaim },
				new WordTableBookmark { Id = "<PREVIOUS_CLAIMS>",						Text = Strings.BookmarkFeeDetailTablePreviousClaims },
				new WordTableBookmark { Id = "<THIS_CLAIM>",							Text = Strings.BookmarkFeeDetailTableThisClaim },
				new WordTableBookmark { Id = "<TAX>",									Text = Strings.BookmarkFeeDetailTableTax },
				new WordTableBookmark { Id = "<THIS_CLAIM_INC_TAX>",					Text = Strings.BookmarkFeeDetailTableThisClaimIncTax },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<PHASE_NOTE>",							Text = Strings.BookmarkFeeDetailTablePhaseNote },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<AGREED_FEE_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableAgreedFeeForeignCurrency },
				new WordTableBookmark { Id = "<THIS_CLAIM_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableThisClaimForeignCurrency },
				new WordTableBookmark { Id = "<TAX_FOREIGN_CURRENCY>",				Text = Strings.BookmarkFeeDetailTableTaxForeignCurrency },
				new WordTableBookmark { Id = "<THIS_CLAIM_INC_TAX_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableThisClaimIncTaxForeignCurrency }
			};

			// Still inside the if block despite its indentation. One row, with a cell only in
			// column 1.
			section.Rows.Add(new WordTableRow());

			// Unlike the mixed and fixed phase names, this cell sets no IsBold and so takes
			// whatever WordTableCell defaults to.
			table.Cells.Add(new WordTableCell {
				Section = "PERCENT_PHASE",
				Column = 1, Row = 1,
				Text = "<Phase Name>"
			});

				// With ProjectPhases false, the percentage block adds nothing and the percentage
				// header comes straight after the fixed footer.
				table.Sections.Add(section);
			}

			// Percentage header row
			section = new WordTableSection(Strings.PercentOfContract, Strings.Header, "PERCENT_HEADER");

			// The percentage header extends the fixed header list with <CONTRACT_VALUE>,
			// <CLAIM_OF_CONTRACT_PERCENT> and <CONTRACT_VALUE_FOREIGN_CURRENCY>, giving 27 Ids.
			// The percentage footer below repeats all 27 in the same order.
			section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<STAGE_NAME>",							Text = Strings.BookmarkFeeDetailTableStageName },
				new WordTableBookmark { Id = "<STAGE_DESCRIPTION>",					Text = Strings.BookmarkFeeDetailTableStageDescription },
				new WordTableBookmark { Id = "<STAGE_MANAGER>",						Text = Strings.BookmarkFeeDetailTableStageManager },
				new WordTableBookmark { Id = "<STAGE_STATUS>",						Text = Strings.BookmarkFeeDetailTableStageStatus },
				new WordTableBookmark { Id = "<STAGE_CLIENT_REFERENCE>",				Text = Strings.BookmarkFeeDetailTableStageClientReference },
				new WordTableBookmark { Id = "<FEE_TYPE>",							Text = Strings.BookmarkFeeDetailTableFeeType },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<RESIDUAL>",							Text = Strings.BookmarkFeeDetailTableResidual },
				new WordTableBookmark { Id = "<NEW_RESIDUAL>",						Text = Strings.BookmarkFeeDetailTableNewResidual },
				new WordTableBookmark { Id = "<BUDGET>",								Text = Strings.BookmarkFeeDetailTableBudget },
				new WordTableBookmark { Id = "<AGREED_FEE>",							Text = Strings.BookmarkFeeDetailTableAgreedFee },
				new WordTableBookmark { Id = "<OVERALL_COMPLETE_PERCENT>",			Text = Strings.BookmarkFeeDetailTableOverallCompletePercent },
				new WordTableBookmark { Id = "<PREVIOUS_COMPLETE_PERCENT>",			Text = Strings.BookmarkFeeDetailTablePreviousCompletePercent },
				new WordTableBookmark { Id = "<OVERALL_CLAIM>",						Text = Strings.BookmarkFeeDetailTableOverallClaim },
				new WordTableBookmark { Id = "<PREVIOUS_CLAIMS>",						Text = Strings.BookmarkFeeDetailTablePreviousClaims },
				new WordTableBookmark { Id = "<THIS_CLAIM>",							Text = Strings.BookmarkFeeDetailTableThisClaim },
				new WordTableBookmark { Id = "<TAX>",									Text = Strings.BookmarkFeeDetailTableTax },
				new WordTableBookmark { Id = "<THIS_CLAIM_INC_TAX>",					Text = Strings.BookmarkFeeDetailTableThisClaimIncTax },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<CONTRACT_VALUE>",						Text = Strings.BookmarkFeeDetailTableContractValue },
				new WordTableBookmark { Id = "<CLAIM_OF_CONTRACT_PERCENT>",			Text = Strings.BookmarkFeeDetailTableClaimOfContractPercent },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<AGREED_FEE_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableAgreedFeeForeignCurrency },
				new WordTableBookmark { Id = "<THIS_CLAIM_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableThisClaimForeignCurrency },
				new WordTableBookmark { Id = "<CONTRACT_VALUE_FOREIGN_CURRENCY>",		Text = Strings.BookmarkFeeDetailTableContractValueForeignCurrency },
				new WordTableBookmark { Id = "<TAX_FOREIGN_CURRENCY>",				Text = Strings.BookmarkFeeDetailTableTaxForeignCurrency },
				new WordTableBookmark { Id = "<THIS_CLAIM_INC_TAX_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableThisClaimIncTaxForeignCurrency }
			};

			// One row with all five columns filled, laid out exactly like the fixed header row.
			// The contract value Ids have no cell of their own in this row.
			section.Rows.Add(new WordTableRow());

			// The five cells here repeat the fixed header's texts and alignment one for one, so
			// both fee types show the same five figures in the same columns.
			table.Cells.Add(new WordTableCell { Section = "PERCENT_HEADER", Column = 1, Row = 1, Text = "<Stage Name>" });
			table.Cells.Add(new WordTableCell { Section = "PERCENT_HEADER", Column = 2, Row = 1, Text = "<Currency Symbol><Agreed Fee>", TextAlignment = WordTableCellJustification.Centered });
			// Same bare-number rule as the fixed header: the literal % after the placeholder means
			// a value of 12.5 shows as 12.5%.
			table.Cells.Add(new WordTableCell { Section = "PERCENT_HEADER", Column = 3, Row = 1, Text = "<Overall Complete %>%", TextAlignment = WordTableCellJustification.Centered });
			table.Cells.Add(new WordTableCell { Section = "PERCENT_HEADER", Column = 4, Row = 1, Text = "<Currency Symbol><Previous Claims>", TextAlignment = WordTableCellJustification.Centered });
			table.Cells.Add(new WordTableCell { Section = "PERCENT_HEADER", Column = 5, Row = 1, Text = "<Currency Symbol><This Claim>", TextAlignment = WordTableCellJustification.Centered });

			// The percentage header follows the percentage phase when it is present, keeping each
			// fee type's sections together.
			table.Sections.Add(section);

			// Percentage detail row
			section = new WordTableSection(Strings.PercentOfContract, Strings.Details, "PERCENT_DETAILS");

			// Same 15 line-item Ids as the fixed details list.
			section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<STAGE_NAME>",							Text = Strings.BookmarkFeeDetailTableStageName },
				new WordTableBookmark { Id = "<ITEM_CLASSIFICATION>",					Text = Strings.BookmarkFeeDetailTableItemClassification },
				new WordTableBookmark { Id = "<ITEM_NO_UNITS>",						Text = Strings.BookmarkFeeDetailTableItemNoUnits },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<ITEM_RATE>",							Text = Strings.BookmarkFeeDetailTableItemRate },
				new WordTableBookmark { Id = "<ITEM_CHARGE>",							Text = Strings.BookmarkFeeDetailTableItemCharge },
				new WordTableBookmark { Id = "<ITEM_TAX>",							Text = Strings.BookmarkFeeDetailTableItemTax },
				new WordTableBookmark { Id = "<ITEM_CHARGE_INC_TAX>",					Text = Strings.BookmarkFeeDetailTableItemChargeIncTax },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<EXPENSE_TYPE>",						Text = Strings.BookmarkFeeDetailTableExpenseType },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_RATE_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableItemRateForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_CHARGE_FOREIGN_CURRENCY>",		Text = Strings.BookmarkFeeDetailTableItemChargeForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_TAX_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableItemTaxForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_CHARGE_INC_TAX_FOREIGN_CURRENCY>",Text = Strings.BookmarkFeeDetailTableItemChargeIncTaxForeignCurrency }
			};

			// As with the fixed details, no row and no cells are added; the section carries only
			// its key and bookmarks.
			table.Sections.Add(section);

			// Percentage footer row
			section = new WordTableSection(Strings.PercentOfContract, Strings.Footer, "PERCENT_FOOTER");

			// The footer bookmarks match the percentage header's 27 Ids; no row or cells are
			// added.
			section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<STAGE_NAME>",							Text = Strings.BookmarkFeeDetailTableStageName },
				new WordTableBookmark { Id = "<STAGE_DESCRIPTION>",					Text = Strings.BookmarkFeeDetailTableStageDescription },
				new WordTableBookmark { Id = "<STAGE_MANAGER>",						Text = Strings.BookmarkFeeDetailTableStageManager },
				new WordTableBookmark { Id = "<STAGE_STATUS>",						Text = Strings.BookmarkFeeDetailTableStageStatus },
				new WordTableBookmark { Id = "<STAGE_CLIENT_REFERENCE>",				Text = Strings.BookmarkFeeDetailTableStageClientReference },
				new WordTableBookmark { Id = "<FEE_TYPE>",							Text = Strings.BookmarkFeeDetailTableFeeType },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<RESIDUAL>",							Text = Strings.BookmarkFeeDetailTableResidual },
				new WordTableBookmark { Id = "<NEW_RESIDUAL>",						Text = Strings.BookmarkFeeDetailTableNewResidual },
				new WordTableBookmark { Id = "<BUDGET>",								Text = Strings.BookmarkFeeDetailTableBudget },
				new WordTableBookmark { Id = "<AGREED_FEE>",							Text = Strings.BookmarkFeeDetailTableAgreedFee },
				new WordTableBookmark { Id = "<OVERALL_COMPLETE_PERCENT>",			Text = Strings.BookmarkFeeDetailTableOverallCompletePercent },
				new WordTableBookmark { Id = "<PREVIOUS_COMPLETE_PERCENT>",			Text = Strings.BookmarkFeeDetailTablePreviousCompletePercent },
				new WordTableBookmark { Id = "<OVERALL_CLAIM>",						Text = Strings.BookmarkFeeDetailTableOverallClaim },
				new WordTableBookmark { Id = "<PREVIOUS_CLAIMS>",						Text = Strings.BookmarkFeeDetailTablePreviousClaims },
				new WordTableBookmark { Id = "<THIS_CLAIM>",							Text = Strings.BookmarkFeeDetailTableThisClaim },
				new WordTableBookmark { Id = "<TAX>",									Text = Strings.BookmarkFeeDetailTableTax },
				new WordTableBookmark { Id = "<THIS_CLAIM_INC_TAX>",					Text = Strings.BookmarkFeeDetailTableThisClaimIncTax },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<CONTRACT_VALUE>",						Text = Strings.BookmarkFeeDetailTableContractValue },
				new WordTableBookmark { Id = "<CLAIM_OF_CONTRACT_PERCENT>",			Text = Strings.BookmarkFeeDetailTableClaimOfContractPercent },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<AGREED_FEE_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableAgreedFeeForeignCurrency },
				new WordTableBookmark { Id = "<THIS_CLAIM_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableThisClaimForeignCurrency },
				new WordTableBookmark { Id = "<CONTRACT_VALUE_FOREIGN_CURRENCY>",		Text = Strings.BookmarkFeeDetailTableContractValueForeignCurrency },
				new WordTableBookmark { Id = "<TAX_FOREIGN_CURRENCY>",				Text = Strings.BookmarkFeeDetailTableTaxForeignCurrency },
				new WordTableBookmark { Id = "<THIS_CLAIM_INC_TAX_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableThisClaimIncTaxForeignCurrency }
			};

			// Closes the percentage of contract group, which runs from its optional phase through
			// to this footer.
			table.Sections.Add(section);

			// Rates phase body row
			if (securityMatrix.ProjectPhases)
			{
				// Hourly rates phase, gated like the other phase sections. Every statement up to
				// the closing brace is inside the if, whatever its indentation.
				section = new WordTableSection(Strings.HourlyRates, Strings.Phase, "RATES_PHASE");

				// Rate-based phases carry charge amounts instead of claims: <PHASE_CHARGE>,
				// <PHASE_TAX> and <PHASE_CHARGE_INC_TAX>, each with a foreign-currency form, plus
				// agreed fee and previous claims. The list has no complete-percent, overall claim
				// or this-claim Ids, unlike the fixed and percentage phase lists, 17 Ids in all.
				section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<PHASE_NAME>",							Text = Strings.BookmarkFeeDetailTablePhaseName },
				new WordTableBookmark { Id = "<FEE_TYPE>",							Text = Strings.BookmarkFeeDetailTableFeeType },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<RESIDUAL>",							Text = Strings.BookmarkFeeDetailTableResidual },
				new WordTableBookmark { Id = "<NEW_RESIDUAL>",						Text = Strings.BookmarkFeeDetailTableNewResidual },
				new WordTableBookmark { Id = "<PHASE_CHARGE>",						Text = Strings.BookmarkFeeDetailTablePhaseCharge },
				new WordTableBookmark { Id = "<PHASE_TAX>",							Text = Strings.BookmarkFeeDetailTablePhaseTax },
				new WordTableBookmark { Id = "<PHASE_CHARGE_INC_TAX>",				Text = Strings.BookmarkFeeDetailTablePhaseChargeIncTax },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<PHASE_NOTE>",							Text = Strings.BookmarkFeeDetailTablePhaseNote },
				new WordTableBookmark { Id = "<AGREED_FEE>",							Text = Strings.BookmarkFeeDetailTableAgreedFee },
				new WordTableBookmark { Id = "<PREVIOUS_CLAIMS>",						Text = Strings.BookmarkFeeDetailTablePreviousClaims },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<PHASE_CHARGE_FOREIGN_CURRENCY>",		Text = Strings.BookmarkFeeDetailTablePhaseChargeForeignCurrency },
				new WordTableBookmark { Id = "<AGREED_FEE_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableAgreedFeeForeignCurrency },
				new WordTableBookmark { Id = "<PHASE_TAX_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTablePhaseTaxForeignCurrency },
				new WordTableBookmark { Id = "<PHASE_CHARGE_INC_TAX_FOREIGN_CURRENCY>",Text = Strings.BookmarkFeeDetailTablePhaseChargeIncTaxForeignCurrency }
			};

			// One row with a cell only in column 1, as for every phase section.
			section.Rows.Add(new WordTableRow());

				// Plain, non-bold phase name, keyed to RATES_PHASE.
				table.Cells.Add(new WordTableCell {
					Section = "RATES_PHASE",
					Column = 1, Row = 1,
					Text = "<Phase Name>"
				});

				// Added only when ProjectPhases is true, ahead of the hourly header.
				table.Sections.Add(section);
			}

			// Rates header row
			section = new WordTableSection(Strings.HourlyRates, Strings.Header, "RATES_HEADER");

			// The hourly header has no complete-percent, overall claim or this-claim Ids. In their
			// place it lists <TOTAL_CLAIMS> and the <STAGE_CHARGE>, <STAGE_TAX> and
			// <STAGE_CHARGE_INC_TAX> group, each with a foreign-currency form. It still lists
			// <AGREED_FEE> and its foreign form. The hourly footer below matches this list except
			// that it has neither agreed-fee Id.
			section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<STAGE_NAME>",							Text = Strings.BookmarkFeeDetailTableStageName },
				new WordTableBookmark { Id = "<STAGE_DESCRIPTION>",					Text = Strings.BookmarkFeeDetailTableStageDescription },
				new WordTableBookmark { Id = "<STAGE_MANAGER>",						Text = Strings.BookmarkFeeDetailTableStageManager },
				new WordTableBookmark { Id = "<STAGE_STATUS>",						Text = Strings.BookmarkFeeDetailTableStageStatus },
				new WordTableBookmark { Id = "<STAGE_CLIENT_REFERENCE>",				Text = Strings.BookmarkFeeDetailTableStageClientReference },
				new WordTableBookmark { Id = "<FEE_TYPE>",							Text = Strings.BookmarkFeeDetailTableFeeType },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<RESIDUAL>",							Text = Strings.BookmarkFeeDetailTableResidual },
				new WordTableBookmark { Id = "<NEW_RESIDUAL>",						Text = Strings.BookmarkFeeDetailTableNewResidual },
				new WordTableBookmark { Id = "<BUDGET>",								Text = Strings.BookmarkFeeDetailTableBudget },
				new WordTableBookmark { Id = "<PREVIOUS_CLAIMS>",						Text = Strings.BookmarkFeeDetailTablePreviousClaims },
				new WordTableBookmark { Id = "<TOTAL_CLAIMS>",						Text = Strings.BookmarkFeeDetailTableTotalClaims },
				new WordTableBookmark { Id = "<STAGE_CHARGE>",						Text = Strings.BookmarkFeeDetailTableStageCharge },
				new WordTableBookmark { Id = "<STAGE_TAX>",							Text = Strings.BookmarkFeeDetailTableStageTax },
				new WordTableBookmark { Id = "<STAGE_CHARGE_INC_TAX>",				Text = Strings.BookmarkFeeDetailTableStageChargeIncTax },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<AGREED_FEE>",							Text = Strings.BookmarkFeeDetailTableAgreedFee },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<STAGE_CHARGE_FOREIGN_CURRENCY>",		Text = Strings.BookmarkFeeDetailTableStageChargeForeignCurrency },
				new WordTableBookmark { Id = "<AGREED_FEE_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableAgreedFeeForeignCurrency },
				new WordTableBookmark { Id = "<STAGE_TAX_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableStageTaxForeignCurrency },
				new WordTableBookmark { Id = "<STAGE_CHARGE_INC_TAX_FOREIGN_CURRENCY>",Text = Strings.BookmarkFeeDetailTableStageChargeIncTaxForeignCurrency }
			};

			// One row, but only columns 1, 4 and 5 get cells. Columns 2 and 3, titled Agreed Fee
			// and Complete %, have no cell in the hourly header row.
			section.Rows.Add(new WordTableRow());

			// Stage name in column 1, as in the other header rows.
			table.Cells.Add(new WordTableCell { Section = "RATES_HEADER", Column = 1, Row = 1, Text = "<Stage Name>" });
			// Previous claims under Previously invoiced, in the same column as for the other fee
			// types.
			table.Cells.Add(new WordTableCell { Section = "RATES_HEADER", Column = 4, Row = 1, Text = "<Currency Symbol><Previous Claims>", TextAlignment = WordTableCellJustification.Centered });
			// Stage charge takes the Current invoice column, where the fixed and percentage header
			// rows put This Claim.
			table.Cells.Add(new WordTableCell { Section = "RATES_HEADER", Column = 5, Row = 1, Text = "<Currency Symbol><Stage Charge>", TextAlignment = WordTableCellJustification.Centered });

			// The hourly header follows the hourly phase when present and comes before the
			// transactions header.
			table.Sections.Add(section);

			// Rates transactions header row
			section = new WordTableSection(Strings.HourlyRates, Strings.TransactionsHeader, "RATES_DETAILS_HEADER");

			// The transactions header lists only stage name and transaction count. Its cells below
			// hold fixed column titles rather than placeholders, so neither Id appears in any of
			// them.
			section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<STAGE_NAME>",							Text = Strings.BookmarkFeeDetailTableStageName },
				new WordTableBookmark { Id = "<TRANSACTION_COUNT>",					Text = Strings.BookmarkFeeDetailTableTransactionCount }
			};

			// One row, with cells in columns 2 to 5 and none in column 1.
			section.Rows.Add(new WordTableRow());

			// These titles sit directly above the hourly detail cells: Rate over item
			// classification, Rate per hour over item rate, No units over item units and Total
			// over item charge. Rate keeps the default alignment and the other three are centred,
			// the same as the detail cells beneath them.
			table.Cells.Add(new WordTableCell { Section = "RATES_DETAILS_HEADER", Column = 2, Row = 1, Text = "Rate", IsBold = true });
			table.Cells.Add(new WordTableCell { Section = "RATES_DETAILS_HEADER", Column = 3, Row = 1, Text = "Rate per hour", IsBold = true, TextAlignment = WordTableCellJustification.Centered });
			table.Cells.Add(new WordTableCell { Section = "RATES_DETAILS_HEADER", Column = 4, Row = 1, Text = "No units", IsBold = true, TextAlignment = WordTableCellJustification.Centered });
			table.Cells.Add(new WordTableCell { Section = "RATES_DETAILS_HEADER", Column = 5, Row = 1, Text = "Total", IsBold = true, TextAlignment = WordTableCellJustification.Centered });

			// Added between the hourly header and the hourly details, so the column titles come
			// before the detail section in table.Sections.
			table.Sections.Add(section);

			// Rates detail body row
			section = new WordTableSection(Strings.HourlyRates, Strings.Transactions, "RATES_DETAILS");

			// Same 15 line-item Ids as the fixed and percentage details lists.
			section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<STAGE_NAME>",							Text = Strings.BookmarkFeeDetailTableStageName },
				new WordTableBookmark { Id = "<ITEM_CLASSIFICATION>",					Text = Strings.BookmarkFeeDetailTableItemClassification },
				new WordTableBookmark { Id = "<ITEM_NO_UNITS>",						Text = Strings.BookmarkFeeDetailTableItemNoUnits },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<ITEM_RATE>",							Text = Strings.BookmarkFeeDetailTableItemRate },
				new WordTableBookmark { Id = "<ITEM_CHARGE>",							Text = Strings.BookmarkFeeDetailTableItemCharge },
				new WordTableBookmark { Id = "<ITEM_TAX>",							Text = Strings.BookmarkFeeDetailTableItemTax },
				new WordTableBookmark { Id = "<ITEM_CHARGE_INC_TAX>",					Text = Strings.BookmarkFeeDetailTableItemChargeIncTax },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<EXPENSE_TYPE>",						Text = Strings.BookmarkFeeDetailTableExpenseType },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_RATE_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableItemRateForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_CHARGE_FOREIGN_CURRENCY>",		Text = Strings.BookmarkFeeDetailTableItemChargeForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_TAX_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableItemTaxForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_CHARGE_INC_TAX_FOREIGN_CURRENCY>",Text = Strings.BookmarkFeeDetailTableItemChargeIncTaxForeignCurrency }
			};

			// Unlike the fixed and percentage details, the hourly details get a template row with
			// cells in columns 2 to 5.
			section.Rows.Add(new WordTableRow());

			// Column 1 gets no cell here, leaving the stage name column clear in the detail row.
			table.Cells.Add(new WordTableCell { Section = "RATES_DETAILS", Column = 2, Row = 1, Text = "<Item Classification>" });
			// With a rate of 85.00 and a symbol of $, this cell would read $85.00 once both
			// placeholders are replaced.
			table.Cells.Add(new WordTableCell { Section = "RATES_DETAILS", Column = 3, Row = 1, Text = "<Currency Symbol><Item Rate>", TextAlignment = WordTableCellJustification.Centered });
			// Units carry no currency symbol, unlike the rate and charge either side.
			table.Cells.Add(new WordTableCell { Section = "RATES_DETAILS", Column = 4, Row = 1, Text = "<Item No Units>", TextAlignment = WordTableCellJustification.Centered });
			// Item charge, under the Total title of the transactions header.
			table.Cells.Add(new WordTableCell { Section = "RATES_DETAILS", Column = 5, Row = 1, Text = "<Currency Symbol><Item Charge>", TextAlignment = WordTableCellJustification.Centered });

			// Added after the transactions header and before the hourly footer.
			table.Sections.Add(section);

			// Rates footer row
			section = new WordTableSection(Strings.HourlyRates, Strings.Footer, "RATES_FOOTER");
			
			// The footer bookmarks are the hourly header list without <AGREED_FEE> and
			// <AGREED_FEE_FOREIGN_CURRENCY>; no row or cells are added.
			section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<STAGE_NAME>",							Text = Strings.BookmarkFeeDetailTableStageName },
				new WordTableBookmark { Id = "<STAGE_DESCRIPTION>",					Text = Strings.BookmarkFeeDetailTableStageDescription },
				new WordTableBookmark { Id = "<STAGE_MANAGER>",						Text = Strings.BookmarkFeeDetailTableStageManager },
				new WordTableBookmark { Id = "<STAGE_STATUS>",						Text = Strings.BookmarkFeeDetailTableStageStatus },
				new WordTableBookmark { Id = "<STAGE_CLIENT_REFERENCE>",				Text = Strings.BookmarkFeeDetailTableStageClientReference },
				new WordTableBookmark { Id = "<FEE_TYPE>",							Text = Strings.BookmarkFeeDetailTableFeeType },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<RESIDUAL>",							Text = Strings.BookmarkFeeDetailTableResidual },
				new WordTableBookmark { Id = "<NEW_RESIDUAL>",						Text = Strings.BookmarkFeeDetailTableNewResidual },
				new WordTableBookmark { Id = "<BUDGET>",								Text = Strings.BookmarkFeeDetailTableBudget },
				new WordTableBookmark { Id = "<PREVIOUS_CLAIMS>",						Text = Strings.BookmarkFeeDetailTablePreviousClaims },
				new WordTableBookmark { Id = "<TOTAL_CLAIMS>",						Text = Strings.BookmarkFeeDetailTableTotalClaims },
				new WordTableBookmark { Id = "<STAGE_CHARGE>",						Text = Strings.BookmarkFeeDetailTableStageCharge },
				new WordTableBookmark { Id = "<STAGE_TAX>",							Text = Strings.BookmarkFeeDetailTableStageTax },
				new WordTableBookmark { Id = "<STAGE_CHARGE_INC_TAX>",				Text = Strings.BookmarkFeeDetailTableStageChargeIncTax },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<STAGE_CHARGE_FOREIGN_CURRENCY>",		Text = Strings.BookmarkFeeDetailTableStageChargeForeignCurrency },
				new WordTableBookmark { Id = "<STAGE_TAX_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableStageTaxForeignCurrency },
				new WordTableBookmark { Id = "<STAGE_CHARGE_INC_TAX_FOREIGN_CURRENCY>",Text = Strings.BookmarkFeeDetailTableStageChargeIncTaxForeignCurrency }
			};

			// Closes the hourly rates group: optional phase, header, transactions header, details,
			// footer.
			table.Sections.Add(section);

			// Capped rates phase body row
			if (securityMatrix.ProjectPhases)
			{
				// Capped rates phase, the last of the five sections gated on ProjectPhases. All
				// statements up to the closing brace sit inside the if.
				section = new WordTableSection(Strings.CappedRates, Strings.Phase, "CAPPED_PHASE");

				// Builds on the hourly phase list and adds <PHASE_CAP_VALUE> with its foreign
				// form. It also adds <CAPPED_USED_PERCENTAGE>, whose label comes from the same
				// Strings entry as the capped header's <CAP_USED_PERCENT>, although the two Ids
				// are different strings. This list has no agreed-fee Ids.
				section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<PHASE_NAME>",							Text = Strings.BookmarkFeeDetailTablePhaseName },
				new WordTableBookmark { Id = "<FEE_TYPE>",							Text = Strings.BookmarkFeeDetailTableFeeType },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<RESIDUAL>",							Text = Strings.BookmarkFeeDetailTableResidual },
				new WordTableBookmark { Id = "<NEW_RESIDUAL>",						Text = Strings.BookmarkFeeDetailTableNewResidual },
				new WordTableBookmark { Id = "<PHASE_CHARGE>",						Text = Strings.BookmarkFeeDetailTablePhaseCharge },
				new WordTableBookmark { Id = "<PHASE_TAX>",							Text = Strings.BookmarkFeeDetailTablePhaseTax },
				new WordTableBookmark { Id = "<PHASE_CHARGE_INC_TAX>",				Text = Strings.BookmarkFeeDetailTablePhaseChargeIncTax },
				new WordTableBookmark { Id = "<PHASE_CAP_VALUE>",						Text = Strings.BookmarkFeeDetailTablePhaseCapValue },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<PHASE_NOTE>",							Text = Strings.BookmarkFeeDetailTablePhaseNote },
				new WordTableBookmark { Id = "<CAPPED_USED_PERCENTAGE>",				Text = Strings.BookmarkFeeDetailTableCapUsedPercent },
				new WordTableBookmark { Id = "<PREVIOUS_CLAIMS>",						Text = Strings.BookmarkFeeDetailTablePreviousClaims },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<PHASE_CHARGE_FOREIGN_CURRENCY>",		Text = Strings.BookmarkFeeDetailTablePhaseChargeForeignCurrency },
				new WordTableBookmark { Id = "<PHASE_TAX_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTablePhaseTaxForeignCurrency },
				new WordTableBookmark { Id = "<PHASE_CHARGE_INC_TAX_FOREIGN_CURRENCY>",Text = Strings.BookmarkFeeDetailTablePhaseChargeIncTaxForeignCurrency },
				new WordTableBookmark { Id = "<PHASE_CAP_VALUE_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTablePhaseCapValueForeignCurrency }
			};

			// One row, with a cell only in column 1.
			section.Rows.Add(new WordTableRow());

				// Plain phase name, as for the percentage and hourly phases.
				table.Cells.Add(new WordTableCell {
					Section = "CAPPED_PHASE",
					Column = 1, Row = 1,
					Text = "<Phase Name>"
				});

				// Added only with ProjectPhases true; otherwise the capped header follows the
				// hourly footer directly.
				table.Sections.Add(section);
			}

			// Capped rates header row
			section = new WordTableSection(Strings.CappedRates, Strings.Header, "CAPPED_HEADER");

			// The capped header follows the hourly header list without its agreed-fee Ids. It adds
			// <CAP_VALUE>, <CAP_USED_PERCENT> and <CAP_AVAILABLE_PERCENT>, plus
			// <CAP_VALUE_FOREIGN_CURRENCY>, for 24 Ids. The capped footer repeats these 24 in the
			// same order.
			section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<STAGE_NAME>",							Text = Strings.BookmarkFeeDetailTableStageName },
				new WordTableBookmark { Id = "<STAGE_DESCRIPTION>",					Text = Strings.BookmarkFeeDetailTableStageDescription },
				new WordTableBookmark { Id = "<STAGE_MANAGER>",						Text = Strings.BookmarkFeeDetailTableStageManager },
				new WordTableBookmark { Id = "<STAGE_STATUS>",						Text = Strings.BookmarkFeeDetailTableStageStatus },
				new WordTableBookmark { Id = "<STAGE_CLIENT_REFERENCE>",				Text = Strings.BookmarkFeeDetailTableStageClientReference },
				new WordTableBookmark { Id = "<FEE_TYPE>",							Text = Strings.BookmarkFeeDetailTableFeeType },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<CAP_VALUE>",							Text = Strings.BookmarkFeeDetailTableCapValue },
				new WordTableBookmark { Id = "<CAP_USED_PERCENT>",					Text = Strings.BookmarkFeeDetailTableCapUsedPercent },
				new WordTableBookmark { Id = "<CAP_AVAILABLE_PERCENT>",				Text = Strings.BookmarkFeeDetailTableCapAvailablePercent },
				new WordTableBookmark { Id = "<RESIDUAL>",							Text = Strings.BookmarkFeeDetailTableResidual },
				new WordTableBookmark { Id = "<NEW_RESIDUAL>",						Text = Strings.BookmarkFeeDetailTableNewResidual },
				new WordTableBookmark { Id = "<BUDGET>",								Text = Strings.BookmarkFeeDetailTableBudget },
				new WordTableBookmark { Id = "<PREVIOUS_CLAIMS>",						Text = Strings.BookmarkFeeDetailTablePreviousClaims },
				new WordTableBookmark { Id = "<TOTAL_CLAIMS>",						Text = Strings.BookmarkFeeDetailTableTotalClaims },
				new WordTableBookmark { Id = "<STAGE_CHARGE>",						Text = Strings.BookmarkFeeDetailTableStageCharge },
				new WordTableBookmark { Id = "<STAGE_TAX>",							Text = Strings.BookmarkFeeDetailTableStageTax },
				new WordTableBookmark { Id = "<STAGE_CHARGE_INC_TAX>",				Text = Strings.BookmarkFeeDetailTableStageChargeIncTax },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<CAP_VALUE_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableCapValueForeignCurrency },
				new WordTableBookmark { Id = "<STAGE_CHARGE_FOREIGN_CURRENCY>",		Text = Strings.BookmarkFeeDetailTableStageChargeForeignCurrency },
				new WordTableBookmark { Id = "<STAGE_TAX_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableStageTaxForeignCurrency },
				new WordTableBookmark { Id = "<STAGE_CHARGE_INC_TAX_FOREIGN_CURRENCY>",Text = Strings.BookmarkFeeDetailTableStageChargeIncTaxForeignCurrency }
			};

			// Unlike the hourly header, all five columns get a cell in the capped header row.
			section.Rows.Add(new WordTableRow());

			// Stage name in column 1, as in every stage header row.
			table.Cells.Add(new WordTableCell { Section = "CAPPED_HEADER", Column = 1, Row = 1, Text = "<Stage Name>" });
			// Cap value takes column 2, under the Agreed Fee title, where fixed and percentage
			// rows show the agreed fee.
			table.Cells.Add(new WordTableCell { Section = "CAPPED_HEADER", Column = 2, Row = 1, Text = "<Currency Symbol><Cap Value>", TextAlignment = WordTableCellJustification.Centered } );
			// Cap used percent takes column 3 with a literal % after it, so a value of 75 shows as
			// 75%.
			table.Cells.Add(new WordTableCell { Section = "CAPPED_HEADER", Column = 3, Row = 1, Text = "<Cap Used %>%", TextAlignment = WordTableCellJustification.Centered });
			// Previous claims in column 4, matching the other fee types.
			table.Cells.Add(new WordTableCell { Section = "CAPPED_HEADER", Column = 4, Row = 1, Text = "<Currency Symbol><Previous Claims>", TextAlignment = WordTableCellJustification.Centered });
			// Stage charge in column 5, as in the hourly header row.
			table.Cells.Add(new WordTableCell { Section = "CAPPED_HEADER", Column = 5, Row = 1, Text = "<Currency Symbol><Stage Charge>", TextAlignment = WordTableCellJustification.Centered });

			// The capped header comes after the capped phase when present.
			table.Sections.Add(section);

			// Capped rates transactions header row
			section = new WordTableSection(Strings.CappedRates, Strings.TransactionsHeader, "CAPPED_DETAILS_HEADER");

			// Same two Ids as the hourly transactions header.
			section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<STAGE_NAME>",							Text = Strings.BookmarkFeeDetailTableStageName },
				new WordTableBookmark { Id = "<TRANSACTION_COUNT>",					Text = Strings.BookmarkFeeDetailTableTransactionCount }
			};

			// One row. The four title cells below copy the hourly transactions header's texts,
			// boldness and alignment exactly.
			section.Rows.Add(new WordTableRow());

			// Column 1 again gets no cell, leaving it blank above the detail rows.
			table.Cells.Add(new WordTableCell { Section = "CAPPED_DETAILS_HEADER", Column = 2, Row = 1, Text = "Rate", IsBold = true });
			table.Cells.Add(new WordTableCell { Section = "CAPPED_DETAILS_HEADER", Column = 3, Row = 1, Text = "Rate per hour", IsBold = true, TextAlignment = WordTableCellJustification.Centered });
			table.Cells.Add(new WordTableCell { Section = "CAPPED_DETAILS_HEADER", Column = 4, Row = 1, Text = "No units", IsBold = true, TextAlignment = WordTableCellJustification.Centered });
			table.Cells.Add(new WordTableCell { Section = "CAPPED_DETAILS_HEADER", Column = 5, Row = 1, Text = "Total", IsBold = true, TextAlignment = WordTableCellJustification.Centered });

			// Added between the capped header and the capped details.
			table.Sections.Add(section);

			// Capped rates detail body row
			section = new WordTableSection(Strings.CappedRates, Strings.Transactions, "CAPPED_DETAILS");

			// Same 15 line-item Ids as every other details list in this method.
			section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<STAGE_NAME>",							Text = Strings.BookmarkFeeDetailTableStageName },
				new WordTableBookmark { Id = "<ITEM_CLASSIFICATION>",					Text = Strings.BookmarkFeeDetailTableItemClassification },
				new WordTableBookmark { Id = "<ITEM_NO_UNITS>",						Text = Strings.BookmarkFeeDetailTableItemNoUnits },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<ITEM_RATE>",							Text = Strings.BookmarkFeeDetailTableItemRate },
				new WordTableBookmark { Id = "<ITEM_CHARGE>",							Text = Strings.BookmarkFeeDetailTableItemCharge },
				new WordTableBookmark { Id = "<ITEM_TAX>",							Text = Strings.BookmarkFeeDetailTableItemTax },
				new WordTableBookmark { Id = "<ITEM_CHARGE_INC_TAX>",					Text = Strings.BookmarkFeeDetailTableItemChargeIncTax },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<EXPENSE_TYPE>",						Text = Strings.BookmarkFeeDetailTableExpenseType },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_RATE_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableItemRateForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_CHARGE_FOREIGN_CURRENCY>",		Text = Strings.BookmarkFeeDetailTableItemChargeForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_TAX_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableItemTaxForeignCurrency },
				new WordTableBookmark { Id = "<ITEM_CHARGE_INC_TAX_FOREIGN_CURRENCY>",Text = Strings.BookmarkFeeDetailTableItemChargeIncTaxForeignCurrency }
			};

			// One row with cells in columns 2 to 5, laid out like the hourly detail row.
			section.Rows.Add(new WordTableRow());

			// Classification in column 2 with default alignment, under the Rate title.
			table.Cells.Add(new WordTableCell { Section = "CAPPED_DETAILS", Column = 2, Row = 1, Text = "<Item Classification>" });
			// Currency symbol and rate run together with no space, as in the hourly detail row.
			table.Cells.Add(new WordTableCell { Section = "CAPPED_DETAILS", Column = 3, Row = 1, Text = "<Currency Symbol><Item Rate>", TextAlignment = WordTableCellJustification.Centered });
			// Units, centred and without a currency symbol.
			table.Cells.Add(new WordTableCell { Section = "CAPPED_DETAILS", Column = 4, Row = 1, Text = "<Item No Units>", TextAlignment = WordTableCellJustification.Centered });
			// Item charge under the Total title.
			table.Cells.Add(new WordTableCell { Section = "CAPPED_DETAILS", Column = 5, Row = 1, Text = "<Currency Symbol><Item Charge>", TextAlignment = WordTableCellJustification.Centered });

			// Added after the capped transactions header, before the capped footer.
			table.Sections.Add(section);

			// Capped rates footer row
			section = new WordTableSection(Strings.CappedRates, Strings.Footer, "CAPPED_FOOTER");

			// The footer bookmarks match the capped header's 24 Ids; like every footer here, it
			// gets no row or cells.
			section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<STAGE_NAME>",							Text = Strings.BookmarkFeeDetailTableStageName },
				new WordTableBookmark { Id = "<STAGE_DESCRIPTION>",					Text = Strings.BookmarkFeeDetailTableStageDescription },
				new WordTableBookmark { Id = "<STAGE_MANAGER>",						Text = Strings.BookmarkFeeDetailTableStageManager },
				new WordTableBookmark { Id = "<STAGE_STATUS>",						Text = Strings.BookmarkFeeDetailTableStageStatus },
				new WordTableBookmark { Id = "<STAGE_CLIENT_REFERENCE>",				Text = Strings.BookmarkFeeDetailTableStageClientReference },
				new WordTableBookmark { Id = "<FEE_TYPE>",							Text = Strings.BookmarkFeeDetailTableFeeType },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<CAP_VALUE>",							Text = Strings.BookmarkFeeDetailTableCapValue },
				new WordTableBookmark { Id = "<CAP_USED_PERCENT>",					Text = Strings.BookmarkFeeDetailTableCapUsedPercent },
				new WordTableBookmark { Id = "<CAP_AVAILABLE_PERCENT>",				Text = Strings.BookmarkFeeDetailTableCapAvailablePercent },
				new WordTableBookmark { Id = "<RESIDUAL>",							Text = Strings.BookmarkFeeDetailTableResidual },
				new WordTableBookmark { Id = "<NEW_RESIDUAL>",						Text = Strings.BookmarkFeeDetailTableNewResidual },
				new WordTableBookmark { Id = "<BUDGET>",								Text = Strings.BookmarkFeeDetailTableBudget },
				new WordTableBookmark { Id = "<PREVIOUS_CLAIMS>",						Text = Strings.BookmarkFeeDetailTablePreviousClaims },
				new WordTableBookmark { Id = "<TOTAL_CLAIMS>",						Text = Strings.BookmarkFeeDetailTableTotalClaims },
				new WordTableBookmark { Id = "<STAGE_CHARGE>",						Text = Strings.BookmarkFeeDetailTableStageCharge },
				new WordTableBookmark { Id = "<STAGE_TAX>",							Text = Strings.BookmarkFeeDetailTableStageTax },
				new WordTableBookmark { Id = "<STAGE_CHARGE_INC_TAX>",				Text = Strings.BookmarkFeeDetailTableStageChargeIncTax },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<CAP_VALUE_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableCapValueForeignCurrency },
				new WordTableBookmark { Id = "<STAGE_CHARGE_FOREIGN_CURRENCY>",		Text = Strings.BookmarkFeeDetailTableStageChargeForeignCurrency },
				new WordTableBookmark { Id = "<STAGE_TAX_FOREIGN_CURRENCY>",			Text = Strings.BookmarkFeeDetailTableStageTaxForeignCurrency },
				new WordTableBookmark { Id = "<STAGE_CHARGE_INC_TAX_FOREIGN_CURRENCY>",Text = Strings.BookmarkFeeDetailTableStageChargeIncTaxForeignCurrency }
			};
			
			// The capped footer is the last fee-type section; only the summary follows.
			table.Sections.Add(section);

			// Summary
			section = new WordTableSection(Strings.Totals, Strings.Summary, "SUMMARY");
			// The summary section gets its own top and bottom borders, besides the borders each of
			// its three rows sets below.
			section.Border.Top = true;
			// Bottom border for the section; the third row also sets a bottom border.
			section.Border.Bottom = true;

			// The summary bookmarks are invoice-level totals, not per-stage values. The agreed
			// fee, previously invoiced and overall invoiced totals are listed, but no summary cell
			// text refers to them. Only the agreed fee total, invoice total, tax total and total
			// inc tax have foreign-currency forms.
			section.Bookmarks = new List<WordTableBookmark>
			{
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL>",						Text = Strings.BookmarkFeeDetailTableCurrencySymbol },
				new WordTableBookmark { Id = "<AGREED_FEE_TOTAL>",					Text = Strings.BookmarkFeeDetailTableAgreedFeeTotal },
				new WordTableBookmark { Id = "<PREVIOUS_INVOICED_TOTAL>",				Text = Strings.BookmarkFeeDetailTablePreviousInvoicedTotal },
				new WordTableBookmark { Id = "<OVERALL_INVOICED_TOTAL>",				Text = Strings.BookmarkFeeDetailTableOverallInvoicedTotal },
				new WordTableBookmark { Id = "<INVOICE_TOTAL>",						Text = Strings.BookmarkFeeDetailTableInvoiceTotal },
				new WordTableBookmark { Id = "<INVOICE_TAX_TOTAL>",					Text = Strings.BookmarkFeeDetailTableInvoiceTaxTotal },
				new WordTableBookmark { Id = "<INVOICE_TOTAL_INC_TAX>",				Text = Strings.BookmarkFeeDetailTableInvoiceTotalIncTax },
				new WordTableBookmark { Id = "<INVOICE_NUMBER>",						Text = Strings.BookmarkFeeDetailTableInvoiceNumber },
				new WordTableBookmark { Id = "<CURRENCY_SYMBOL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableCurrencySymbolForeignCurrency },
				new WordTableBookmark { Id = "<AGREED_FEE_TOTAL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableAgreedFeeTotalForeignCurrency },
				new WordTableBookmark { Id = "<INVOICE_TOTAL_FOREIGN_CURRENCY>",		Text = Strings.BookmarkFeeDetailTableInvoiceTotalForeignCurrency },
				new WordTableBookmark { Id = "<INVOICE_TAX_TOTAL_FOREIGN_CURRENCY>",	Text = Strings.BookmarkFeeDetailTableInvoiceTaxTotalForeignCurrency },
				new WordTableBookmark { Id = "<INVOICE_TOTAL_INC_TAX_FOREIGN_CURRENCY>",Text = Strings.BookmarkFeeDetailTableInvoiceTotalIncTaxForeignCurrency }
			};

			// Three rows: row 1 (sub total) has a top border, row 2 (tax) has none, and row 3
			// (total inc tax) has top and bottom borders. The cells below use Row 1 to 3 to land
			// in these rows.
			section.Rows.Add(new WordTableRow { Border = { Top = true } });
			section.Rows.Add(new WordTableRow());
			section.Rows.Add(new WordTableRow { Border = { Top = true, Bottom = true } });

			// Unlike the other blocks, this section is added before its cells. The cells are still
			// tied to it only through the SUMMARY key.
			table.Sections.Add(section);

			// Columns 1 to 3 of each summary row get blank, bold, centred cells, so the labels and
			// amounts fall under the Previously invoiced and Current invoice titles.
			table.Cells.Add(new WordTableCell {
				Section = "SUMMARY",
				Column = 1, Row = 1,
				Text = "",
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});

			table.Cells.Add(new WordTableCell {
				Section = "SUMMARY",
				Column = 2, Row = 1,
				Text = "",
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});

			table.Cells.Add(new WordTableCell {
				Section = "SUMMARY",
				Column = 3, Row = 1,
				Text = "",
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});
			
			// Row 1 label in column 4, bold and centred like the other two labels.
			table.Cells.Add(new WordTableCell {
				Section = "SUMMARY",
				Column = 4, Row = 1,
				Text = "SUB TOTAL",
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});

			// Amount cells in column 5 are centred but not bold, unlike the labels beside them.
			table.Cells.Add(new WordTableCell {
				Section = "SUMMARY",
				Column = 5, Row = 1,
				Text = "<Currency Symbol><Invoice Total>",
				TextAlignment = WordTableCellJustification.Centered
			});

			table.Cells.Add(new WordTableCell {
				Section = "SUMMARY",
				Column = 1, Row = 2,
				Text = "",
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});

			table.Cells.Add(new WordTableCell {
				Section = "SUMMARY",
				Column = 2, Row = 2,
				Text = "",
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});

			table.Cells.Add(new WordTableCell {
				Section = "SUMMARY",
				Column = 3, Row = 2,
				Text = "",
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});

			// Row 2 label, on the row that has no border of its own.
			table.Cells.Add(new WordTableCell {
				Section = "SUMMARY",
				Column = 4, Row = 2,
				Text = "TAX",
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});

			// Tax total placeholder, in the same column as the sub total above it.
			table.Cells.Add(new WordTableCell {
				Section = "SUMMARY",
				Column = 5, Row = 2,
				Text = "<Currency Symbol><Invoice Tax Total>",
				TextAlignment = WordTableCellJustification.Centered
			});

			table.Cells.Add(new WordTableCell {
				Section = "SUMMARY",
				Column = 1, Row = 3,
				Text = "",
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});

			table.Cells.Add(new WordTableCell {
				Section = "SUMMARY",
				Column = 2, Row = 3,
				Text = "",
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});

			table.Cells.Add(new WordTableCell {
				Section = "SUMMARY",
				Column = 3, Row = 3,
				Text = "",
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});

			// Row 3 label, on the row with top and bottom borders.
			table.Cells.Add(new WordTableCell {
				Section = "SUMMARY",
				Column = 4, Row = 3,
				Text = "TOTAL INC TAX",
				IsBold = true,
				TextAlignment = WordTableCellJustification.Centered
			});

			// This placeholder's wording, with (inc tax) in brackets, differs from the
			// <INVOICE_TOTAL_INC_TAX> bookmark Id, as every cell placeholder here differs in form
			// from its Id.
			table.Cells.Add(new WordTableCell {
				Section = "SUMMARY",
				Column = 5, Row = 3,
				Text = "<Currency Symbol><Invoice Total (inc tax)>",
				TextAlignment = WordTableCellJustification.Centered
			});

			// The table goes back with every selected section and cell in place and all
			// placeholders still unreplaced.
			return table;
		}

	}
}
