/*
 * Adds two nullable string columns, limited to 100 and 50 characters, to dbo.Projects in Up, and
 * removes them in Down so the change can be rolled back.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddSelvefenFlagsInProjectsTable : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Projects", "SelvefenProjectFolderCreatedBy", c => c.String(maxLength: 100));
            AddColumn("dbo.Projects", "SelvefenProjectId", c => c.String(maxLength: 50));
        }
        
        public override void Down()
        {
            // Columns are dropped in the reverse order of creation, and any values stored in them
            // are lost.
            DropColumn("dbo.Projects", "SelvefenProjectId");
            DropColumn("dbo.Projects", "SelvefenProjectFolderCreatedBy");
        }
    }
}
