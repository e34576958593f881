/*
 * Adds an unbounded, nullable PermissionsOverride text column to SecurityLevels; existing rows
 * hold NULL, and Down drops the column with whatever it stored.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddedPermissionOverrideColumn : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.SecurityLevels", "PermissionsOverride", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.SecurityLevels", "PermissionsOverride");
        }
    }
}
