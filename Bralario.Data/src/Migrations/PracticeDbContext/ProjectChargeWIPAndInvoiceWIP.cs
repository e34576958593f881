/*
 * Adds the ChargeWIP and InvoiceWip decimal columns to dbo.Projects. Down drops them in reverse
 * order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class ProjectChargeWIPAndInvoiceWIP : DbMigration
    {
        public override void Up()
        {
            // Precision 18 with scale 4 keeps four decimal places and up to fourteen integer
            // digits, for example 12345.6789.
            AddColumn("dbo.Projects", "ChargeWIP", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Projects", "InvoiceWip", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Projects", "InvoiceWip");
            DropColumn("dbo.Projects", "ChargeWIP");
        }
    }
}
