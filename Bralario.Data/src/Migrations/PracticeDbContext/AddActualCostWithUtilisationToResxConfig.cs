/*
 * Adds a non-nullable decimal column ActualCostWithUtilisation to ResourcingConfigurations in Up,
 * and Down drops it again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddActualCostWithUtilisationToResxConfig : DbMigration
    {
        public override void Up()
        {
            // Precision 18 with scale 4 leaves 14 digits before the point and 4 after, so a value
            // such as 12345.6789 is stored exactly.
            AddColumn("dbo.ResourcingConfigurations", "ActualCostWithUtilisation", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.ResourcingConfigurations", "ActualCostWithUtilisation");
        }
    }
}
