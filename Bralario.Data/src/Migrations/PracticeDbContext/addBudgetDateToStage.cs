/*
 * Adds an optional BudgetDate column to Stages, so existing rows hold null; Down drops it and
 * loses any stored dates.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class addBudgetDateToStage : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Stages", "BudgetDate", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Stages", "BudgetDate");
        }
    }
}
