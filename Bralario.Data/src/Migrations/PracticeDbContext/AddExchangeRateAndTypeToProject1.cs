/*
 * Replaces dbo.Projects.ExchangeRate by dropping and re-adding it instead of altering it, so any
 * values it held are discarded in both directions.
 */
using System;
using System.Data.Entity.Migrations;
    
namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class AddExchangeRateAndTypeToProject1 : DbMigration
    {
        public override void Up()
        {
            DropColumn("dbo.Projects", "ExchangeRate");
            // The new column is a non-nullable decimal(18,4).
            AddColumn("dbo.Projects", "ExchangeRate", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Projects", "ExchangeRate");
            // Down re-creates the column as a double, without stating nullability.
            AddColumn("dbo.Projects", "ExchangeRate", c => c.Double());
        }
    }
}
