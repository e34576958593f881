/*
 * Adds a required integer Type column to Tasks, sets every existing task to type 1, and drops the
 * column in Down.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class UpdateTaskTypeMilestone : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Tasks", "Type", c => c.Int(nullable: false));
            // The update has no WHERE clause, so every row in Tasks gets Type = 1 inside one
            // explicit transaction.
            Sql(@"Begin Tran
		            Update Tasks Set Type = 1
	              Commit Tran");
        }
        
        public override void Down()
        {
            DropColumn("dbo.Tasks", "Type");
        }
    }
}
