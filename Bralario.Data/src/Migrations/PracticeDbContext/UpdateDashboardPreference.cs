/*
 * Adds an optional Preferences text column with no length limit to DashboardPanels, and drops it
 * on downgrade.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class UpdateDashboardPreference : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.DashboardPanels", "Preferences", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.DashboardPanels", "Preferences");
        }
    }
}
