namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class AddFlagForMigrationBudgetCreatedTasks : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Tasks", "MigrationBudgetCreatedTask", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Tasks", "MigrationBudgetCreatedTask");
        }
    }
}
