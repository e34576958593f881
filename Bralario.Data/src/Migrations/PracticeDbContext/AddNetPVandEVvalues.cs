/*
 * Adds four decimal(18,4) columns to each of dbo.Projects, dbo.Stages and dbo.Phases: net earned
 * value, net planned value and a percentage for each. Down drops the same twelve columns.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddNetPVandEVvalues : DbMigration
    {
        public override void Up()
        {
            // No nullable argument is passed, so these columns accept NULL and existing rows get
            // NULL rather than zero. Precision 18 with scale 4 keeps four decimal places, for
            // example 12.3456.
            AddColumn("dbo.Projects", "NetEarnedValue", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "NetEarnedValuePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "NetPlannedValue", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Projects", "NetPlannedValuePercentage", c => c.Decimal(precision: 18, scale: 4));
            // The same four columns as on projects, added to stages.
            AddColumn("dbo.Stages", "NetEarnedValue", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "NetEarnedValuePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "NetPlannedValue", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "NetPlannedValuePercentage", c => c.Decimal(precision: 18, scale: 4));
            // The same four columns again, added to phases.
            AddColumn("dbo.Phases", "NetEarnedValue", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "NetEarnedValuePercentage", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "NetPlannedValue", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Phases", "NetPlannedValuePercentage", c => c.Decimal(precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            // Columns are dropped in exactly the reverse of the order Up adds them, phases first
            // and projects last. No data is kept, so any values stored in these columns are lost
            // on rollback.
            DropColumn("dbo.Phases", "NetPlannedValuePercentage");
            DropColumn("dbo.Phases", "NetPlannedValue");
            DropColumn("dbo.Phases", "NetEarnedValuePercentage");
            DropColumn("dbo.Phases", "NetEarnedValue");
            DropColumn("dbo.Stages", "NetPlannedValuePercentage");
            DropColumn("dbo.Stages", "NetPlannedValue");
            DropColumn("dbo.Stages", "NetEarnedValuePercentage");
            DropColumn("dbo.Stages", "NetEarnedValue");
            DropColumn("dbo.Projects", "NetPlannedValuePercentage");
            DropColumn("dbo.Projects", "NetPlannedValue");
            DropColumn("dbo.Projects", "NetEarnedValuePercentage");
            DropColumn("dbo.Projects", "NetEarnedValue");
        }
    }
}
