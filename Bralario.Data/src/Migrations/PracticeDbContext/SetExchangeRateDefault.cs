/*
 * Gives ExchangeRate in dbo.Projects and dbo.Invoices a database default of 1.0. The type stays
 * decimal(18,6) not null.
 */
using System;
using System.Data.Entity.Migrations;
    
namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class SetExchangeRateDefault : DbMigration
    {
        public override void Up()
        {
            // Inserts that leave this column out then get a rate of 1. Existing rows keep the
            // values they already hold.
            AlterColumn("dbo.Projects", "ExchangeRate", c => c.Decimal(nullable: false, precision: 18, scale: 6, defaultValue: 1.0M));
            AlterColumn("dbo.Invoices", "ExchangeRate", c => c.Decimal(nullable: false, precision: 18, scale: 6, defaultValue: 1.0M));
        }
        
        public override void Down()
        {
            // Restating the column without defaultValue takes the default away again, so inserts
            // must then supply a rate.
            AlterColumn("dbo.Projects", "ExchangeRate", c => c.Decimal(nullable: false, precision: 18, scale: 6));
            AlterColumn("dbo.Invoices", "ExchangeRate", c => c.Decimal(nullable: false, precision: 18, scale: 6));
        }
    }
}
