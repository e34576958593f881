/*
 * Redefines InvoiceTotalTaxForeignCurrency on dbo.Invoices as InvoiceTotalTax multiplied by
 * ExchangeRate.
 */
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class UpdateInvoiceForeignCurrencyColumn : DbMigration
    {
        public override void Up()
        {
            // A computed column's expression cannot be altered in place, so the column is dropped
            // and re-added; the drop fails if the column is absent.
            Sql(@"
                ALTER TABLE dbo.Invoices
                DROP COLUMN InvoiceTotalTaxForeignCurrency;
                ALTER TABLE dbo.Invoices 
                ADD InvoiceTotalTaxForeignCurrency AS ([InvoiceTotalTax] * [ExchangeRate])");
        }
    }
}
