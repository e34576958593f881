/*
 * Drops the three foreign-currency computed columns from dbo.Invoices. It checks for each column
 * first, so the script runs whether or not an earlier migration left that column in place.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;

    public partial class RemoveInvoiceFXColumnsIfThere : DbMigration
    {
        public override void Up()
        {
            // Each IF EXISTS looks the column up in sys.columns by the table's object ID and the
            // column name. A missing column is skipped rather than raising an error, so running
            // the script again drops nothing and fails on nothing.
            Sql(@"
                IF EXISTS (SELECT * FROM sys.columns WHERE object_id = Object_id('dbo.Invoices') AND name = 'InvoiceTotalExTaxForeignCurrency')
                BEGIN
                    ALTER TABLE [dbo].[Invoices] DROP COLUMN [InvoiceTotalExTaxForeignCurrency]
                END

                IF EXISTS (SELECT * FROM sys.columns WHERE object_id = Object_id('dbo.Invoices') AND name = 'InvoiceTotalIncTaxForeignCurrency')
                BEGIN
                    ALTER TABLE [dbo].[Invoices] DROP COLUMN [InvoiceTotalIncTaxForeignCurrency]
                END

                IF EXISTS (SELECT * FROM sys.columns WHERE object_id = Object_id('dbo.Invoices') AND name = 'InvoiceTotalTaxForeignCurrency')
                BEGIN
                    ALTER TABLE [dbo].[Invoices] DROP COLUMN [InvoiceTotalTaxForeignCurrency]
                END");
        }

        public override void Down()
        {
        }
    }
}
