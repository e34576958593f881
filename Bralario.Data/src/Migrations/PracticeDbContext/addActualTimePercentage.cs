/*
 * Adds a nullable decimal(18,4) ActualTimePercentage column to projects, stages and phases, and
 * removes them in reverse order on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class addActualTimePercentage : DbMigration
    {
        public override void Up()
        {
             // No default is set, so existing rows get NULL; scale 4 keeps values such as 45.1234.
             AddColumn("dbo.Projects", "ActualTimePercentage", c => c.Decimal(precision: 18, scale: 4));
             AddColumn("dbo.Stages", "ActualTimePercentage", c => c.Decimal(precision: 18, scale: 4));
             AddColumn("dbo.Phases", "ActualTimePercentage", c => c.Decimal(precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Phases", "ActualTimePercentage");
            DropColumn("dbo.Stages", "ActualTimePercentage");
            DropColumn("dbo.Projects", "ActualTimePercentage");
        }
    }
}
