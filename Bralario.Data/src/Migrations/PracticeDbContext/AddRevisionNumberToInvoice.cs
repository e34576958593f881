/*
 * Adds a required integer RevisionNumber column to dbo.Invoices, and Down removes it again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddRevisionNumberToInvoice : DbMigration
    {
        public override void Up()
        {
            // The default of 1 gives existing invoice rows a value for the non-nullable column.
            AddColumn("dbo.Invoices", "RevisionNumber", c => c.Int(nullable: false, defaultValue: 1));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Invoices", "RevisionNumber");
        }
    }
}
