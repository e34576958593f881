/*
 * Creates an index named IX_Task_2 on Tasks.ProjectId, and drops it by that name on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class TasksProjectIndex : DbMigration
    {
        public override void Up()
        {
            CreateIndex("dbo.Tasks", "ProjectId", name: "IX_Task_2");
        }
        
        public override void Down()
        {
            // Down can only find the index by name if this name matches the one given in Up.
            DropIndex("dbo.Tasks", "IX_Task_2");
        }
    }
}
