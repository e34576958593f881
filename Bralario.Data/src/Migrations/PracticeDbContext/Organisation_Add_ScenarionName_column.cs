/*
 * Adds a text column named ScenarioImported to Organisations and drops it again on downgrade.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class Organisation_Add_ScenarionName_column : DbMigration
    {
        public override void Up()
        {
            // No nullability or length is set, so existing rows simply hold null.
            AddColumn("dbo.Organisations", "ScenarioImported", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "ScenarioImported");
        }
    }
}
