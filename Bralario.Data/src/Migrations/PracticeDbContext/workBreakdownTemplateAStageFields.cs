/*
 * Adds required 64-bit CostCentreId and DisciplineId columns to WorkbreakdownStageTemplates; Down
 * removes them in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class workBreakdownTemplateAStageFields : DbMigration
    {
        public override void Up()
        {
            // Only plain columns are added: no index or foreign key to a cost centre or discipline
            // table is created here.
            AddColumn("dbo.WorkbreakdownStageTemplates", "CostCentreId", c => c.Long(nullable: false));
            AddColumn("dbo.WorkbreakdownStageTemplates", "DisciplineId", c => c.Long(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.WorkbreakdownStageTemplates", "DisciplineId");
            DropColumn("dbo.WorkbreakdownStageTemplates", "CostCentreId");
        }
    }
}
