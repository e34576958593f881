/*
 * Gives InvoiceStages, Invoices and Transactions each a nullable OfficeId column, indexed and
 * foreign-keyed to Offices.Id. Up adds all columns, then all indexes, then all keys; Down removes
 * keys, indexes and columns in that reverse layering.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddOfficeIdForTransactionsInvoiceStagesInvoices : DbMigration
    {
        public override void Up()
        {
            // The columns are nullable, so existing rows simply get NULL and need no backfill.
            AddColumn("dbo.InvoiceStages", "OfficeId", c => c.Long());
            AddColumn("dbo.Invoices", "OfficeId", c => c.Long());
            AddColumn("dbo.Transactions", "OfficeId", c => c.Long());
            CreateIndex("dbo.InvoiceStages", "OfficeId");
            CreateIndex("dbo.Invoices", "OfficeId");
            CreateIndex("dbo.Transactions", "OfficeId");
            AddForeignKey("dbo.Invoices", "OfficeId", "dbo.Offices", "Id");
            AddForeignKey("dbo.Transactions", "OfficeId", "dbo.Offices", "Id");
            AddForeignKey("dbo.InvoiceStages", "OfficeId", "dbo.Offices", "Id");
        }
        
        public override void Down()
        {
            // All three foreign keys must go before any index or column, because a column cannot
            // be dropped while a constraint still uses it.
            DropForeignKey("dbo.InvoiceStages", "OfficeId", "dbo.Offices");
            DropForeignKey("dbo.Transactions", "OfficeId", "dbo.Offices");
            DropForeignKey("dbo.Invoices", "OfficeId", "dbo.Offices");
            DropIndex("dbo.Transactions", new[] { "OfficeId" });
            DropIndex("dbo.Invoices", new[] { "OfficeId" });
            DropIndex("dbo.InvoiceStages", new[] { "OfficeId" });
            DropColumn("dbo.Transactions", "OfficeId");
            DropColumn("dbo.Invoices", "OfficeId");
            DropColumn("dbo.InvoiceStages", "OfficeId");
        }
    }
}
