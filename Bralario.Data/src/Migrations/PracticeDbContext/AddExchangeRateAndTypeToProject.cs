/*
 * Adds a required integer ExchangeRateType and a nullable double ExchangeRate to Projects. Down
 * drops both, last added first, returning the table to its earlier shape.
 */
namespace Bralario.Data.Migrations.PracticeDbContext {
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddExchangeRateAndTypeToProject : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Projects", "ExchangeRateType", c => c.Int(nullable: false));
            AddColumn("dbo.Projects", "ExchangeRate", c => c.Double());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Projects", "ExchangeRate");
            DropColumn("dbo.Projects", "ExchangeRateType");
        }
    }
}
