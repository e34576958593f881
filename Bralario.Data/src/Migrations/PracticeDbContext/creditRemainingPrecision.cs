/*
 * Changes four credit amount columns on dbo.Subscriptions and dbo.SubscriptionPayments from four
 * decimal places to two, keeping precision 18; Down sets them back to scale 4.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class creditRemainingPrecision : DbMigration
    {
        public override void Up()
        {
            // Whole digits grow from 14 to 16, so no stored amount overflows, but digits beyond
            // the second decimal place are lost, e.g. 10.1275 becomes 10.13.
            AlterColumn("dbo.Subscriptions", "CreditRemaining", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.SubscriptionPayments", "CreditApplied", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.SubscriptionPayments", "CreditRemainingBefore", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.SubscriptionPayments", "CreditRemainingAfter", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
        
        public override void Down()
        {
            // Going back does not restore digits lost on Up, and whole digits shrink from 16 to
            // 14.
            AlterColumn("dbo.Subscriptions", "CreditRemaining", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.SubscriptionPayments", "CreditApplied", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.SubscriptionPayments", "CreditRemainingBefore", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.SubscriptionPayments", "CreditRemainingAfter", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
    }
}
