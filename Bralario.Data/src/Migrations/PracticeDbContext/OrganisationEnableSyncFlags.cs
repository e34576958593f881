/*
 * Adds two non-nullable boolean flags, EnableDirectorySync and EnableFileSync, to Organisations,
 * and the false default fills existing rows, so both start off.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class OrganisationEnableSyncFlags : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "EnableDirectorySync", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.Organisations", "EnableFileSync", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            // Drops the two flags in the reverse of the order Up added them.
            DropColumn("dbo.Organisations", "EnableFileSync");
            DropColumn("dbo.Organisations", "EnableDirectorySync");
        }
    }
}
