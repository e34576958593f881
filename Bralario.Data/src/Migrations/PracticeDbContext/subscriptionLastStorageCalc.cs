/*
 * Up adds a required DateTime column to Subscriptions, so existing rows must receive some value
 * when it is added; Down drops it.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class subscriptionLastStorageCalc : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Subscriptions", "LastStorageCalculation", c => c.DateTime(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Subscriptions", "LastStorageCalculation");
        }
    }
}
