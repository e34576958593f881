/*
 * Adds a nullable LastPaymentErrorDate column to Subscriptions, so existing rows start with NULL;
 * Down drops the column and its values.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class SubscriptionLastPaymentErrorDate : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Subscriptions", "LastPaymentErrorDate", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Subscriptions", "LastPaymentErrorDate");
        }
    }
}
