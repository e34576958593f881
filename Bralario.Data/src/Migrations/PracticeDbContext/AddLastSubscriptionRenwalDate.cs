/*
 * Adds a required LastRenewalDate column to dbo.Subscriptions and drops it on downgrade.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddLastSubscriptionRenwalDate : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Subscriptions", "LastRenewalDate", c => c.DateTime(nullable: false));
        }
        
        public override void Down()
        {
            // Dropping the column discards every stored renewal date.
            DropColumn("dbo.Subscriptions", "LastRenewalDate");
        }
    }
}
