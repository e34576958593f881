/*
 * A migration that adds credit tracking: a remaining-credit balance on Subscriptions, and on
 * SubscriptionPayments the credit applied plus the balance before and after.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class addCreditFieldsToSubscription : DbMigration
    {
        public override void Up()
        {
            // Precision 18 and scale 4 allow 14 digits before the point and 4 after, e.g.
            // 12345678901234.5678.
            AddColumn("dbo.Subscriptions", "CreditRemaining", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.SubscriptionPayments", "CreditApplied", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.SubscriptionPayments", "CreditRemainingBefore", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.SubscriptionPayments", "CreditRemainingAfter", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            // The columns are dropped in the reverse order that Up added them.
            DropColumn("dbo.SubscriptionPayments", "CreditRemainingAfter");
            DropColumn("dbo.SubscriptionPayments", "CreditRemainingBefore");
            DropColumn("dbo.SubscriptionPayments", "CreditApplied");
            DropColumn("dbo.Subscriptions", "CreditRemaining");
        }
    }
}
