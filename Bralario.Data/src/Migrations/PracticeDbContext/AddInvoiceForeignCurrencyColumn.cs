/*
 * Adds three computed columns to dbo.Invoices through raw SQL, each an invoice total multiplied by
 * ExchangeRate.
 */
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class AddInvoiceForeignCurrencyColumn : DbMigration
    {
        public override void Up()
        {
            // Computed columns store no data; SQL Server evaluates the expression on read, e.g.
            // total 100 at rate 1.5 gives 150.
            Sql(@"ALTER TABLE dbo.Invoices ADD InvoiceTotalExTaxForeignCurrency AS ([InvoiceTotalExTax] * [ExchangeRate])");
            Sql(@"ALTER TABLE dbo.Invoices ADD InvoiceTotalIncTaxForeignCurrency AS ([InvoiceTotalIncTax] * [ExchangeRate])");
            Sql(@"ALTER TABLE dbo.Invoices ADD InvoiceTotalTaxForeignCurrency AS ([InvoiceTotalIncTax] * [ExchangeRate])");
        }
    }
}
