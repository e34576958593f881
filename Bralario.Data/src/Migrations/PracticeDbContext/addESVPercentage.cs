/*
 * Entity Framework migration that adds a nullable decimal(18,4) EarnedScheduledVariancePercentage
 * column to the Projects, Stages and Phases tables. Down drops the three columns in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class addESVPercentage : DbMigration
    {
        public override void Up()
        {
            // Scale 4 keeps four decimal places, with up to 14 digits before the point, so 12.3456
            // is stored exactly.
            AddColumn("dbo.Projects", "EarnedScheduledVariancePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "EarnedScheduledVariancePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "EarnedScheduledVariancePercentage", c => c.Decimal(precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Phases", "EarnedScheduledVariancePercentage");
            DropColumn("dbo.Stages", "EarnedScheduledVariancePercentage");
            DropColumn("dbo.Projects", "EarnedScheduledVariancePercentage");
        }
    }
}
