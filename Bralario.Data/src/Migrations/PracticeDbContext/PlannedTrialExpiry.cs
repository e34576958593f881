/*
 * Adds PlannedTrialExpiry to Subscriptions as a nullable date-time, so existing subscriptions
 * simply hold NULL; Down drops the column along with any values stored in it.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class PlannedTrialExpiry : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Subscriptions", "PlannedTrialExpiry", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Subscriptions", "PlannedTrialExpiry");
        }
    }
}
