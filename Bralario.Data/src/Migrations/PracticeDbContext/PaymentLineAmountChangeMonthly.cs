/*
 * Adds a non-null AmountChangeMonthly column to dbo.SubscriptionPaymentLines; Down drops it.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class PaymentLineAmountChangeMonthly : DbMigration
    {
        public override void Up()
        {
            // The money store type holds four decimal places, matching scale 4, e.g. 12.3456.
            AddColumn("dbo.SubscriptionPaymentLines", "AmountChangeMonthly", c => c.Decimal(nullable: false, precision: 18, scale: 4, storeType: "money"));
        }
        
        public override void Down()
        {
            DropColumn("dbo.SubscriptionPaymentLines", "AmountChangeMonthly");
        }
    }
}
