/*
 * Moves every non-null Tasks.DueDate into EndDate and then clears DueDate, both in one
 * transaction.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdateTaskDueDate : DbMigration
    {
        public override void Up()
        {
            // The copy must run before the clear. Down is empty, so reverting does not bring
            // DueDate back.
            Sql(@"Begin Tran
		            Update Tasks Set EndDate = DueDate where DueDate is not null
		            Update Tasks Set DueDate = NULL where DueDate is not null
	              Commit Tran");
        }
        
        public override void Down()
        {
        }
    }
}
