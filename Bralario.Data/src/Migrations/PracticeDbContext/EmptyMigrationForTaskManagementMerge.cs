/*
 * Makes no schema change; both Up and Down are empty, so applying it only records this migration
 * as applied.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class EmptyMigrationForTaskManagementMerge : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
