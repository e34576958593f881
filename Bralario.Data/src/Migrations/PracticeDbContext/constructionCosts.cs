/*
 * Adds a required Boolean column to Projects and another to Stages for construction fee settings.
 * Down drops the same two columns.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class constructionCosts : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Projects", "ConstructionFeeAllocateToCompleteStages", c => c.Boolean(nullable: false));
            AddColumn("dbo.Stages", "ConstructionFeeInclude", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            // Columns are dropped in the reverse of the order in which Up added them.
            DropColumn("dbo.Stages", "ConstructionFeeInclude");
            DropColumn("dbo.Projects", "ConstructionFeeAllocateToCompleteStages");
        }
    }
}
