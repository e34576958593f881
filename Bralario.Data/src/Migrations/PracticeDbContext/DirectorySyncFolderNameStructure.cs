/*
 * Adds a required integer column DirectorySyncFolderNameStructure to dbo.Organisations; Down
 * removes it, so rolling back discards every value stored in it.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class DirectorySyncFolderNameStructure : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "DirectorySyncFolderNameStructure", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "DirectorySyncFolderNameStructure");
        }
    }
}
