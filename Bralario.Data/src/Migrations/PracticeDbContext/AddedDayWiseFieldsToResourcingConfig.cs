/*
 * Adds two required per-day decimal columns to ResourcingConfigurations and drops them again on
 * downgrade.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class AddedDayWiseFieldsToResourcingConfig : DbMigration
    {
        public override void Up()
        {
            // Precision 18 with scale 4 leaves fourteen digits before the decimal point and four
            // after it.
            AddColumn("dbo.ResourcingConfigurations", "AverageHoursPerDay", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.ResourcingConfigurations", "TotalChargePerDay", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            // Drops the columns in the reverse order of Up.
            DropColumn("dbo.ResourcingConfigurations", "TotalChargePerDay");
            DropColumn("dbo.ResourcingConfigurations", "AverageHoursPerDay");
        }
    }
}
