/*
 * Adds a required SubscriptionExpiryDate column to dbo.SubscriptionPayments, and Down drops the
 * column together with its values.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class SubscriptionPaymentSubscriptionExpiry : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.SubscriptionPayments", "SubscriptionExpiryDate", c => c.DateTime(nullable: false));
            // Sets the fixed date 2000-01-01 on every row whose SubscriptionExpiryDate is null.
            Sql("UPDATE SubscriptionPayments SET SubscriptionExpiryDate = '2000-01-01' WHERE SubscriptionExpiryDate is null");
        }
        
        public override void Down()
        {
            DropColumn("dbo.SubscriptionPayments", "SubscriptionExpiryDate");
        }
    }
}
