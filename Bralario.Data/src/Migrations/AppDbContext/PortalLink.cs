/*
 * Adds an IsPortalLink flag and a PortalLink string capped at 200 characters to app.Applications,
 * and drops both on rollback.
 */
namespace Bralario.Data.Migrations.AppDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class PortalLink : DbMigration
    {
        public override void Up()
        {
            AddColumn("app.Applications", "IsPortalLink", c => c.Boolean(nullable: false));
            AddColumn("app.Applications", "PortalLink", c => c.String(maxLength: 200));
        }
        
        public override void Down()
        {
            // Columns are dropped in the reverse of the order Up added them.
            DropColumn("app.Applications", "PortalLink");
            DropColumn("app.Applications", "IsPortalLink");
        }
    }
}
