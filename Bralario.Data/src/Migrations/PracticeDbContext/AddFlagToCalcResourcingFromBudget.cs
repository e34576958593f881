/*
 * Adds the required CalculateResourcingFromBudget flag to Stages, and Down removes it along with
 * its data.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddFlagToCalcResourcingFromBudget : DbMigration
    {
        public override void Up()
        {
            // The default of true fills every existing Stage row, which a NOT NULL column added to
            // a non-empty table needs.
            AddColumn("dbo.Stages", "CalculateResourcingFromBudget", c => c.Boolean(nullable: false, defaultValue: true));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Stages", "CalculateResourcingFromBudget");
        }
    }
}
