/*
 * Adds a required ForecastDistributionTypeId to Stages and then sets it to 1 on every existing
 * row.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddForecastDistributionTypeIdToStage : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Stages", "ForecastDistributionTypeId", c => c.Long(nullable: false));
            // Runs after the AddColumn so the column exists; the formatted text is UPDATE Stages
            // SET ForecastDistributionTypeId = 1, with no WHERE.
            Sql(string.Format("UPDATE Stages SET ForecastDistributionTypeId = {0}", 1));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Stages", "ForecastDistributionTypeId");
        }
    }
}
