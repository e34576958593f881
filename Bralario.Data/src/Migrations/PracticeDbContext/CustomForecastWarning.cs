/*
 * Adds a non-nullable CustomForecastWarning flag to Stages, then sets any NULL values in it to 0
 * (false); Down drops the column.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CustomForecastWarning : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Stages", "CustomForecastWarning", c => c.Boolean(nullable: false));
            // This runs after AddColumn so that the column exists when the UPDATE executes.
            Sql("UPDATE Stages SET CustomForecastWarning = 0 WHERE CustomForecastWarning IS NULL");
        }
        
        public override void Down()
        {
            DropColumn("dbo.Stages", "CustomForecastWarning");
        }
    }
}
