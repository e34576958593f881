/*
 * Adds four columns to dbo.Subscriptions in Up and drops the same four in Down. Two are nullable
 * DateTime columns; a long and an int are non-nullable.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Add_MigrationStartDate_EndDate_CalucationTime_TO_Subscription : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Subscriptions", "StartMigrationDateTime", c => c.DateTime());
            AddColumn("dbo.Subscriptions", "EndMigrationDateTime", c => c.DateTime());
            // Both non-nullable columns are added with no default given here, so existing
            // Subscriptions rows rely on the provider to fill them.
            AddColumn("dbo.Subscriptions", "MigrationComputeDurationMS", c => c.Long(nullable: false));
            AddColumn("dbo.Subscriptions", "MigrationStartedCount", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            // Down drops the columns in a different order from Up, which is harmless because none
            // depends on another.
            DropColumn("dbo.Subscriptions", "MigrationComputeDurationMS");
            DropColumn("dbo.Subscriptions", "EndMigrationDateTime");
            DropColumn("dbo.Subscriptions", "StartMigrationDateTime");
            DropColumn("dbo.Subscriptions", "MigrationStartedCount");
        }
    }
}
