/*
 * Up and Down are both empty, so applying or reverting this migration changes no schema or data.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdateSecurityStaffIdForApplicableFolders : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
