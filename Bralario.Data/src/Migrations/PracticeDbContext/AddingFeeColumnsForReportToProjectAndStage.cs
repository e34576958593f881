/*
 * Adds five required decimal columns used for fee and cap figures to Projects and Stages, and Down
 * drops the same five in reverse order.
 */
using System;
using System.Data.Entity.Migrations;
namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class AddingFeeColumnsForReportToProjectAndStage : DbMigration
    {
        /// <summary>
        /// Projects gets all three new columns, while Stages gets only the two fee-and-cap columns.
        /// </summary>
        public override void Up()
        {
            // Precision 18 with scale 2 keeps two decimal places and allows up to sixteen digits
            // before the point, e.g. 9999999999999999.99.
            AddColumn("dbo.Projects", "Cap", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.Projects", "AgreedFeeAndCap", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.Projects", "FeeAndCap", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.Stages", "AgreedFeeAndCap", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.Stages", "FeeAndCap", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
        
        /// <summary>
        /// Each drop reverses one AddColumn from Up, so Stages and Projects end up as they were
        /// before this migration.
        /// </summary>
        public override void Down()
        {
            DropColumn("dbo.Stages", "FeeAndCap");
            DropColumn("dbo.Stages", "AgreedFeeAndCap");
            DropColumn("dbo.Projects", "FeeAndCap");
            DropColumn("dbo.Projects", "AgreedFeeAndCap");
            DropColumn("dbo.Projects", "Cap");
        }
    }
}
