/*
 * Removes InvoiceTotalExTaxForeignCurrency, InvoiceTotalIncTaxForeignCurrency and
 * InvoiceTotalTaxForeignCurrency from dbo.Invoices, skipping any that are already gone.
 */
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class RollbackInvoiceForeignCurrencyColumn : DbMigration
    {
        public override void Up()
        {
            // Three independent guarded blocks run in one batch. If, say, only the tax column
            // exists, just that column is dropped and the other two checks pass without error.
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
    }
}
