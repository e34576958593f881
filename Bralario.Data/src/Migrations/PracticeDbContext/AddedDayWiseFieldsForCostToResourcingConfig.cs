/*
 * Adds two non-nullable per-day cost columns, ActualCostPerDay and StandardCostPerDay, to
 * ResourcingConfigurations, and Down drops both in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedDayWiseFieldsForCostToResourcingConfig : DbMigration
    {
        public override void Up()
        {
            // Scale 4 keeps four decimal places out of 18 digits, so a day cost such as 350.1250
            // is stored without rounding.
            AddColumn("dbo.ResourcingConfigurations", "ActualCostPerDay", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.ResourcingConfigurations", "StandardCostPerDay", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.ResourcingConfigurations", "StandardCostPerDay");
            DropColumn("dbo.ResourcingConfigurations", "ActualCostPerDay");
        }
    }
}
