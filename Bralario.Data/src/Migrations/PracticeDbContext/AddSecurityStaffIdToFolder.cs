/*
 * Adds a nullable long SecurityStaffId column to dbo.Folders, and Down drops it.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddSecurityStaffIdToFolder : DbMigration
    {
        public override void Up()
        {
            // Long() with no arguments makes a nullable column, so existing folders hold null.
            AddColumn("dbo.Folders", "SecurityStaffId", c => c.Long());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Folders", "SecurityStaffId");
        }
    }
}
