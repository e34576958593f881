/*
 * Adds a required AllowFreeTrial boolean column to app.Applications and removes it again on
 * rollback.
 */
namespace Bralario.Data.Migrations.AppDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddAllowFreeTrialFieldToApplicationTable : DbMigration
    {
        public override void Up()
        {
            AddColumn("app.Applications", "AllowFreeTrial", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            // Rollback discards the column's stored values.
            DropColumn("app.Applications", "AllowFreeTrial");
        }
    }
}
