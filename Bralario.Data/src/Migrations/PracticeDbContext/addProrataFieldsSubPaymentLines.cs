/*
 * Adds optional prorata amount and unit-change columns to dbo.SubscriptionPaymentLines on Up, and
 * drops them on Down.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class addProrataFieldsSubPaymentLines : DbMigration
    {
        public override void Up()
        {
            // Both columns are nullable, so existing rows get NULL. With precision 18 and scale 4,
            // an amount has up to 14 digits before the decimal point.
            AddColumn("dbo.SubscriptionPaymentLines", "AmountProrata", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.SubscriptionPaymentLines", "UnitChange", c => c.Long());
        }
        
        public override void Down()
        {
            DropColumn("dbo.SubscriptionPaymentLines", "UnitChange");
            DropColumn("dbo.SubscriptionPaymentLines", "AmountProrata");
        }
    }
}
