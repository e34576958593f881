/*
 * Schema migration run by Entity Framework 6 that adds draft invoice and revenue columns to
 * Transactions and the same 21 tax-split total columns to both Invoices and InvoiceStages. It then
 * moves the invoice values of existing draft rows into the new draft columns. Up works in three
 * steps: it adds every column, copies invoice fields into draft fields for rows whose StatusId is
 * 55, then resets those rows' invoice fields. Down drops the same columns in reverse order. The
 * migration Id and target model come from the other half of this partial class, which implements
 * IMigrationMetadata.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class addInvoiceReportingAndDraftInvoiceTransactionFields : DbMigration
    {
        /// <summary>
        /// Up queues its AddColumn operations first and the Sql call last, and EF runs them in that
        /// order, so the UPDATEs can refer to the new columns. The SQL then runs two UPDATEs on
        /// Transactions rows with StatusId 55: the first copies each Invoice* value into its Draft*
        /// twin, and the second resets the Invoice* values, so the copy has to run first. A draft
        /// row with InvoiceCharge 120.50 and InvoiceUnits 3 ends with DraftInvoiceCharge 120.50,
        /// DraftInvoiceUnits 3, InvoiceCharge 0 and InvoiceUnits 1. Rows with any other StatusId
        /// are left untouched.
        /// </summary>
        public override void Up()
        {
            // c.String() and c.DateTime() with no nullable argument create nullable columns, so
            // DraftInvoiceNumber and DraftInvoiceDate are the only added columns that accept null;
            // DraftInvoiceDate can therefore hold a null InvoiceDate copied by the SQL.
            AddColumn("dbo.Transactions", "DraftInvoiceNumber", c => c.String());
            AddColumn("dbo.Transactions", "DraftInvoiceDate", c => c.DateTime());
            // Each amount column is a non-nullable decimal(18,4), with 14 digits before the point
            // and 4 after, so the largest value it can hold is 99999999999999.9999.
            AddColumn("dbo.Transactions", "DraftInvoiceCharge", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Transactions", "DraftInvoiceRateValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Transactions", "DraftInvoiceValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Transactions", "DraftInvoiceValueTotal", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Transactions", "DraftInvoiceOriginalValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Transactions", "DraftInvoiceOriginalValueTotal", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Transactions", "DraftInvoiceMarkup", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Transactions", "DraftInvoiceMarkupTotal", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // The SQL copies InvoiceUnits here and then resets InvoiceUnits to 1 rather than 0, so
            // after the migration a draft row shows 1 unit on its live fields and its earlier
            // count only in this column.
            AddColumn("dbo.Transactions", "DraftInvoiceUnits", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Transactions", "DraftInvoiceTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Transactions", "DraftRevenueTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // DraftInvoiceLocked is the only Boolean added; on status 55 rows the first UPDATE
            // fills it from InvoiceLocked.
            AddColumn("dbo.Transactions", "DraftInvoiceLocked", c => c.Boolean(nullable: false));
            // RevenueMarkupExTax, RevenueExTax and RevenueTotalExTax are the only non-draft
            // columns added to Transactions, and the first UPDATE sets all three to 0 on status 55
            // rows.
            AddColumn("dbo.Transactions", "RevenueMarkupExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Transactions", "RevenueExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // The first UPDATE both zeroes this column and copies it into DraftRevenueTotalExTax;
            // SQL Server evaluates every SET right-hand side against the row as it was before the
            // statement, so the copy gets the value the column held just after being added, not
            // the 0 written in the same statement.
            AddColumn("dbo.Transactions", "RevenueTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // Invoices and InvoiceStages receive the same 21 columns, seven quantities each split
            // into ExTax, Tax and IncTax forms; the SQL below writes none of them, so they keep
            // whatever initial value column creation gives existing rows.
            AddColumn("dbo.Invoices", "InvoiceTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "InvoiceTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "InvoiceTotalTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "CreditReturningFeeTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "CreditReturningFeeTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "CreditReturningFeeTotalTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "NetInvoiceTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "NetInvoiceTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "NetInvoiceTotalTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "CreditTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "CreditTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "CreditTotalTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "RevenueTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "RevenueTotalTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "RevenueTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "InvoiceWriteOffExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "InvoiceWriteOffIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "InvoiceWriteOffTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "AdjustedAmountExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "AdjustedAmountTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Invoices", "AdjustedAmountIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // This block matches the Invoices list above name for name; if a column here is added
            // or renamed, the matching DropColumn call in Down needs the same change.
            AddColumn("dbo.InvoiceStages", "InvoiceTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "InvoiceTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "InvoiceTotalTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "CreditReturningFeeTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "CreditReturningFeeTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "CreditReturningFeeTotalTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "NetInvoiceTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "NetInvoiceTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "NetInvoiceTotalTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "CreditTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "CreditTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "CreditTotalTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "RevenueTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "RevenueTotalTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "RevenueTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "InvoiceWriteOffExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "InvoiceWriteOffIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "InvoiceWriteOffTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "AdjustedAmountExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "AdjustedAmountTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.InvoiceStages", "AdjustedAmountIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));

            //populate draft invoice data with existing complete invoice info
            //note that RevenueTotalExTax fields are not populated as they should wait until the next complete invoice stage is loaded to reflect any raw import revenue change

            Sql(@"
                    UPDATE 
	                    Transactions 
                    SET
	                    RevenueTotalExTax = 0, 
	                    RevenueExTax = 0,
	                    RevenueMarkupExTax = 0,
	                    DraftInvoiceLocked = InvoiceLocked,
	                    DraftRevenueTotalExTax = RevenueTotalExTax,
	                    DraftInvoiceTotalExTax = InvoiceTotalExTax,
	                    DraftInvoiceUnits =InvoiceUnits,
	                    DraftInvoiceMarkup = InvoiceMarkup,
	                    DraftInvoiceOriginalValueTotal = InvoiceOriginalValueTotal,
	                    DraftInvoiceOriginalValue = InvoiceOriginalValue,
	                    DraftInvoiceValueTotal = InvoiceValueTotal,
	                    DraftInvoiceValue = InvoiceValue,
	                    DraftInvoiceRateValue = InvoiceRateValue,
	                    DraftInvoiceCharge = InvoiceCharge,
	                    DraftInvoiceDate = InvoiceDate,
	                    DraftInvoiceNumber = InvoiceNumber
                    WHERE 
	                    Transactions.StatusId in (55) -- invoice draft

                    UPDATE
	                    Transactions 
                    SET
	                    InvoiceTotalExTax = 0,
	                    InvoiceUnits =1,
	                    InvoiceMarkup = 0,
	                    InvoiceOriginalValueTotal = 0,
	                    InvoiceOriginalValue = 0,
	                    InvoiceValueTotal = 0,
	                    InvoiceValue = 0,
	                    InvoiceRateValue = 0,
	                    InvoiceCharge = 0,
	                    InvoiceDate = null,
	                    InvoiceNumber = ''
                    WHERE 
	                    Transactions.StatusId in (55) -- invoice draft
                ");
        }
        
        /// <summary>
        /// Down drops columns only and runs no SQL, so the Invoice* values that Up reset on status
        /// 55 rows are not restored from the Draft* columns; once those columns are dropped the
        /// copied values are gone.
        /// </summary>
        public override void Down()
        {
            // Tables are handled in the reverse of Up's order, InvoiceStages first, and each of
            // its 21 added columns is dropped here.
            DropColumn("dbo.InvoiceStages", "AdjustedAmountIncTax");
            DropColumn("dbo.InvoiceStages", "AdjustedAmountTax");
            DropColumn("dbo.InvoiceStages", "AdjustedAmountExTax");
            DropColumn("dbo.InvoiceStages", "InvoiceWriteOffTax");
            DropColumn("dbo.InvoiceStages", "InvoiceWriteOffIncTax");
            DropColumn("dbo.InvoiceStages", "InvoiceWriteOffExTax");
            DropColumn("dbo.InvoiceStages", "RevenueTotalIncTax");
            DropColumn("dbo.InvoiceStages", "RevenueTotalTax");
            DropColumn("dbo.InvoiceStages", "RevenueTotalExTax");
            DropColumn("dbo.InvoiceStages", "CreditTotalTax");
            DropColumn("dbo.InvoiceStages", "CreditTotalIncTax");
            DropColumn("dbo.InvoiceStages", "CreditTotalExTax");
            DropColumn("dbo.InvoiceStages", "NetInvoiceTotalTax");
            DropColumn("dbo.InvoiceStages", "NetInvoiceTotalIncTax");
            DropColumn("dbo.InvoiceStages", "NetInvoiceTotalExTax");
            DropColumn("dbo.InvoiceStages", "CreditReturningFeeTotalTax");
            DropColumn("dbo.InvoiceStages", "CreditReturningFeeTotalIncTax");
            DropColumn("dbo.InvoiceStages", "CreditReturningFeeTotalExTax");
            DropColumn("dbo.InvoiceStages", "InvoiceTotalTax");
            DropColumn("dbo.InvoiceStages", "InvoiceTotalIncTax");
            DropColumn("dbo.InvoiceStages", "InvoiceTotalExTax");
            // Invoices drops cover the same 21 names as the InvoiceStages block above.
            DropColumn("dbo.Invoices", "AdjustedAmountIncTax");
            DropColumn("dbo.Invoices", "AdjustedAmountTax");
            DropColumn("dbo.Invoices", "AdjustedAmountExTax");
            DropColumn("dbo.Invoices", "InvoiceWriteOffTax");
            DropColumn("dbo.Invoices", "InvoiceWriteOffIncTax");
            DropColumn("dbo.Invoices", "InvoiceWriteOffExTax");
            DropColumn("dbo.Invoices", "RevenueTotalIncTax");
            DropColumn("dbo.Invoices", "RevenueTotalTax");
            DropColumn("dbo.Invoices", "RevenueTotalExTax");
            DropColumn("dbo.Invoices", "CreditTotalTax");
            DropColumn("dbo.Invoices", "CreditTotalIncTax");
            DropColumn("dbo.Invoices", "CreditTotalExTax");
            DropColumn("dbo.Invoices", "NetInvoiceTotalTax");
            DropColumn("dbo.Invoices", "NetInvoiceTotalIncTax");
            DropColumn("dbo.Invoices", "NetInvoiceTotalExTax");
            DropColumn("dbo.Invoices", "CreditReturningFeeTotalTax");
            DropColumn("dbo.Invoices", "CreditReturningFeeTotalIncTax");
            DropColumn("dbo.Invoices", "CreditReturningFeeTotalExTax");
            DropColumn("dbo.Invoices", "InvoiceTotalTax");
            DropColumn("dbo.Invoices", "InvoiceTotalIncTax");
            DropColumn("dbo.Invoices", "InvoiceTotalExTax");
            // All 17 Transactions columns added by Up are dropped, including the three Revenue*
            // columns that Up zeroes on draft rows; no column that existed before this migration
            // is removed.
            DropColumn("dbo.Transactions", "RevenueTotalExTax");
            DropColumn("dbo.Transactions", "RevenueExTax");
            DropColumn("dbo.Transactions", "RevenueMarkupExTax");
            DropColumn("dbo.Transactions", "DraftInvoiceLocked");
            DropColumn("dbo.Transactions", "DraftRevenueTotalExTax");
            DropColumn("dbo.Transactions", "DraftInvoiceTotalExTax");
            DropColumn("dbo.Transactions", "DraftInvoiceUnits");
            DropColumn("dbo.Transactions", "DraftInvoiceMarkupTotal");
            DropColumn("dbo.Transactions", "DraftInvoiceMarkup");
            DropColumn("dbo.Transactions", "DraftInvoiceOriginalValueTotal");
            DropColumn("dbo.Transactions", "DraftInvoiceOriginalValue");
            DropColumn("dbo.Transactions", "DraftInvoiceValueTotal");
            DropColumn("dbo.Transactions", "DraftInvoiceValue");
            DropColumn("dbo.Transactions", "DraftInvoiceRateValue");
            DropColumn("dbo.Transactions", "DraftInvoiceCharge");
            DropColumn("dbo.Transactions", "DraftInvoiceDate");
            DropColumn("dbo.Transactions", "DraftInvoiceNumber");
        }
    }
}
