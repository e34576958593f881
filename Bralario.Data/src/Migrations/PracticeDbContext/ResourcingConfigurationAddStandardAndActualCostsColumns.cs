/*
 * Adds two required decimal columns, ActualCosts and StandardCosts, to
 * dbo.ResourcingConfigurations, and drops both on downgrade.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ResourcingConfigurationAddStandardAndActualCostsColumns : DbMigration
    {
        public override void Up()
        {
            // Precision 18 with scale 4 keeps four decimal places, leaving room for up to 14
            // digits before the point.
            AddColumn("dbo.ResourcingConfigurations", "ActualCosts", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.ResourcingConfigurations", "StandardCosts", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            // Columns are dropped in the reverse order of Up, discarding their stored values.
            DropColumn("dbo.ResourcingConfigurations", "StandardCosts");
            DropColumn("dbo.ResourcingConfigurations", "ActualCosts");
        }
    }
}
