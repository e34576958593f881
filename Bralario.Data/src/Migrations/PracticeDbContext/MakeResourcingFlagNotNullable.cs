/*
 * Sets NULL CalculateResourcingFromBudget values on Stages to 1 (true), then makes that column
 * non-nullable; Down makes it nullable again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class MakeResourcingFlagNotNullable : DbMigration
    {
        public override void Up()
        {
            // This must run before AlterColumn, because SQL Server refuses to make a column NOT
            // NULL while any row still holds NULL.
            Sql("UPDATE dbo.Stages SET CalculateResourcingFromBudget = 1 WHERE CalculateResourcingFromBudget IS NULL");

            AlterColumn("dbo.Stages", "CalculateResourcingFromBudget", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            // Reverting does not bring back the NULLs that Up replaced with 1.
            AlterColumn("dbo.Stages", "CalculateResourcingFromBudget", c => c.Boolean());
        }
    }
}
