/*
 * Adds a nullable boolean column IgnoreForMasterDatabaseSync to dbo.Organisations on upgrade and
 * drops it on downgrade.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedIgnoreForMasterDbSync : DbMigration
    {
        public override void Up()
        {
            // No nullable flag is given, so existing organisation rows hold null rather than
            // false.
            AddColumn("dbo.Organisations", "IgnoreForMasterDatabaseSync", c => c.Boolean());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "IgnoreForMasterDatabaseSync");
        }
    }
}
