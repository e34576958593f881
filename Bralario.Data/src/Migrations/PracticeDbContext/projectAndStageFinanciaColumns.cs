/*
 * Adds the same set of decimal(18,4), NOT NULL financial total columns to the Projects and Stages
 * tables in Up, and drops them again in Down. The other part of this partial class supplies the
 * migration Id and the stored target model, which Entity Framework uses to order this migration
 * and to track whether it has been applied.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class projectAndStageFinanciaColumns : DbMigration
    {
        /// <summary>
        /// Runs when the database is migrated forward past this migration, adding 13 columns to
        /// Projects and then 12 to Stages.
        /// </summary>
        public override void Up()
        {
            // Precision 18 with scale 4 leaves 14 digits before the decimal point and 4 after, so
            // the largest storable value is 99,999,999,999,999.9999.
            AddColumn("dbo.Projects", "NetInvoiceTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Projects", "NetInvoiceTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Projects", "CreditReturningFeeTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Projects", "CreditReturningFeeTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // InvoiceAndWip here and InvoicedAndWIP below are two separate columns whose names
            // differ by one letter, so a model property must use the exact spelling of the column
            // it maps to.
            AddColumn("dbo.Projects", "InvoiceAndWip", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Projects", "RevenueAndWip", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Projects", "RevenueTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Projects", "RevenueTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Projects", "AdjustedAmountExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Projects", "AdjustedAmountIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Projects", "InvoicedAndWIP", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Projects", "TransactionWipExDraftInvoiceValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // TransactionDraftInvoiceValue is added only to Projects; the Stages block has no
            // matching column, and Down drops it only from Projects.
            AddColumn("dbo.Projects", "TransactionDraftInvoiceValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // The Stages block repeats the Projects columns except TransactionDraftInvoiceValue,
            // listing InvoicedAndWIP before InvoiceAndWip rather than after the Adjusted columns.
            AddColumn("dbo.Stages", "NetInvoiceTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Stages", "NetInvoiceTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Stages", "CreditReturningFeeTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Stages", "CreditReturningFeeTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Stages", "InvoicedAndWIP", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Stages", "InvoiceAndWip", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Stages", "RevenueAndWip", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Stages", "RevenueTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Stages", "RevenueTotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Stages", "AdjustedAmountExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Stages", "AdjustedAmountIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Stages", "TransactionWipExDraftInvoiceValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        /// <summary>
        /// Runs when rolling back past this migration, dropping every column that Up added. The
        /// drops come in exact reverse of the Up order.
        /// </summary>
        public override void Down()
        {
            // Stages columns come off first because Up added them last.
            DropColumn("dbo.Stages", "TransactionWipExDraftInvoiceValue");
            DropColumn("dbo.Stages", "AdjustedAmountIncTax");
            DropColumn("dbo.Stages", "AdjustedAmountExTax");
            DropColumn("dbo.Stages", "RevenueTotalIncTax");
            DropColumn("dbo.Stages", "RevenueTotalExTax");
            DropColumn("dbo.Stages", "RevenueAndWip");
            DropColumn("dbo.Stages", "InvoiceAndWip");
            DropColumn("dbo.Stages", "InvoicedAndWIP");
            DropColumn("dbo.Stages", "CreditReturningFeeTotalIncTax");
            DropColumn("dbo.Stages", "CreditReturningFeeTotalExTax");
            DropColumn("dbo.Stages", "NetInvoiceTotalIncTax");
            DropColumn("dbo.Stages", "NetInvoiceTotalExTax");
            // The Projects drops mirror the 13 Projects additions in Up, starting from
            // TransactionDraftInvoiceValue, the last one added.
            DropColumn("dbo.Projects", "TransactionDraftInvoiceValue");
            DropColumn("dbo.Projects", "TransactionWipExDraftInvoiceValue");
            DropColumn("dbo.Projects", "InvoicedAndWIP");
            DropColumn("dbo.Projects", "AdjustedAmountIncTax");
            DropColumn("dbo.Projects", "AdjustedAmountExTax");
            DropColumn("dbo.Projects", "RevenueTotalIncTax");
            DropColumn("dbo.Projects", "RevenueTotalExTax");
            DropColumn("dbo.Projects", "RevenueAndWip");
            DropColumn("dbo.Projects", "InvoiceAndWip");
            DropColumn("dbo.Projects", "CreditReturningFeeTotalIncTax");
            DropColumn("dbo.Projects", "CreditReturningFeeTotalExTax");
            DropColumn("dbo.Projects", "NetInvoiceTotalIncTax");
            DropColumn("dbo.Projects", "NetInvoiceTotalExTax");
        }
    }
}
