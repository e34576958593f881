/*
 * Makes Projects.ConstructionFeeAllocateToCompleteStages nullable in Up and NOT NULL again in
 * Down.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class constructionCostsBitNullable : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.Projects", "ConstructionFeeAllocateToCompleteStages", c => c.Boolean());
        }
        
        public override void Down()
        {
            // This fails if any row holds NULL in the column at that point.
            AlterColumn("dbo.Projects", "ConstructionFeeAllocateToCompleteStages", c => c.Boolean(nullable: false));
        }
    }
}
