/*
 * Up widens two daily amount columns in SubscriptionPayments from 2 to 4 decimal places while
 * keeping 18 total digits; Down narrows them back.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class subscriptionPaymentDecimalPlaces : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.SubscriptionPayments", "PaidDailyAmount", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.SubscriptionPayments", "RequiredDailyAmount", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        /// <summary>
        /// Narrowing the scale makes SQL Server round stored values, so 1.2345 comes back as 1.23
        /// and 1.2355 as 1.24.
        /// </summary>
        public override void Down()
        {
            AlterColumn("dbo.SubscriptionPayments", "RequiredDailyAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.SubscriptionPayments", "PaidDailyAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
    }
}
