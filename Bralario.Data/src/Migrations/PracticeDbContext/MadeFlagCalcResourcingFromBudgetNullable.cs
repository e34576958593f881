/*
 * Relaxes Stages.CalculateResourcingFromBudget to allow NULL, and Down makes it required again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class MadeFlagCalcResourcingFromBudgetNullable : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.Stages", "CalculateResourcingFromBudget", c => c.Boolean());
        }
        
        public override void Down()
        {
            // Reverting needs every row to hold true or false first, since a NULL stored while the
            // column was nullable blocks the NOT NULL change.
            AlterColumn("dbo.Stages", "CalculateResourcingFromBudget", c => c.Boolean(nullable: false));
        }
    }
}
