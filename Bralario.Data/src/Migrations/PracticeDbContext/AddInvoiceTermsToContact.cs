/*
 * Adds a nullable InvoiceTermId column to Contacts, indexes it and links it by foreign key to
 * InvoiceTerms.Id; rollback removes all three in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddInvoiceTermsToContact : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Contacts", "InvoiceTermId", c => c.Long());
            CreateIndex("dbo.Contacts", "InvoiceTermId");
            AddForeignKey("dbo.Contacts", "InvoiceTermId", "dbo.InvoiceTerms", "Id");
        }
        
        public override void Down()
        {
            // The foreign key is dropped first because it depends on the column that DropColumn
            // removes last.
            DropForeignKey("dbo.Contacts", "InvoiceTermId", "dbo.InvoiceTerms");
            DropIndex("dbo.Contacts", new[] { "InvoiceTermId" });
            DropColumn("dbo.Contacts", "InvoiceTermId");
        }
    }
}
