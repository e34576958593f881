/*
 * Sets ExchangeRate in dbo.Projects and dbo.Invoices to decimal(18,6) not null. Down does not
 * restore both tables to the same type.
 */
using System;
using System.Data.Entity.Migrations;
    
namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class ViewUpdate : DbMigration
    {
        public override void Up()
        {
            // If the column already has this shape, the alteration leaves it unchanged.
            AlterColumn("dbo.Projects", "ExchangeRate", c => c.Decimal(nullable: false, precision: 18, scale: 6));
            AlterColumn("dbo.Invoices", "ExchangeRate", c => c.Decimal(nullable: false, precision: 18, scale: 6));
        }
        
        public override void Down()
        {
            // Invoices return to scale 4, which rounds any sixth-place decimals.
            AlterColumn("dbo.Invoices", "ExchangeRate", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // Projects instead become a double, with nullability not stated.
            AlterColumn("dbo.Projects", "ExchangeRate", c => c.Double());
        }
    }
}
