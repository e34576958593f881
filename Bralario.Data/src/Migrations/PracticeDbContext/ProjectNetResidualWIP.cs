/*
 * Adds the non-nullable NetResidualWIP decimal column to dbo.Projects, and drops it on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class ProjectNetResidualWIP : DbMigration
    {
        public override void Up()
        {
            // This column uses the same 18,4 decimal shape as the ChargeWIP and InvoiceWip
            // columns.
            AddColumn("dbo.Projects", "NetResidualWIP", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Projects", "NetResidualWIP");
        }
    }
}
