/*
 * Adds PrebillingOption to dbo.InvoiceStages as a nullable int, so existing rows get NULL. Down
 * drops it again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class addInvoiceStagePrebillOption : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.InvoiceStages", "PrebillingOption", c => c.Int());
        }
        
        public override void Down()
        {
            DropColumn("dbo.InvoiceStages", "PrebillingOption");
        }
    }
}
