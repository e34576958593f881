/*
 * Adds the non-nullable boolean columns IsDefaultTemplate and IsActiveTemplate to dbo.Projects on
 * upgrade. Down drops them again, in the reverse of the order Up added them.
 */
using System;
using System.Data.Entity.Migrations;
    
namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class AddDefaultAndActiveFlagForTemplate : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Projects", "IsDefaultTemplate", c => c.Boolean(nullable: false));
            AddColumn("dbo.Projects", "IsActiveTemplate", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            // Dropping these columns deletes every stored flag value, so re-applying Up cannot
            // bring the earlier values back.
            DropColumn("dbo.Projects", "IsActiveTemplate");
            DropColumn("dbo.Projects", "IsDefaultTemplate");
        }
    }
}
