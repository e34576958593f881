/*
 * Raises the scale of ExchangeRate in dbo.Projects and dbo.Invoices from 4 to 6 while keeping
 * precision 18. Digits left of the point drop from 14 to 12, and a stored 1.2345 reads as
 * 1.234500.
 */
using System;
using System.Data.Entity.Migrations;
    
namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class ChangeExchangeRatePrecision : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.Projects", "ExchangeRate", c => c.Decimal(nullable: false, precision: 18, scale: 6));
            AlterColumn("dbo.Invoices", "ExchangeRate", c => c.Decimal(nullable: false, precision: 18, scale: 6));
        }
        
        public override void Down()
        {
            // Narrowing back to scale 4 rounds extra decimals, so 1.234567 becomes 1.2346.
            AlterColumn("dbo.Invoices", "ExchangeRate", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.Projects", "ExchangeRate", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
    }
}
