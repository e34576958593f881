/*
 * Adds an IsDefaultEmailFolder flag to both Folders and FolderTemplates, and Down removes both
 * columns again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class DefaultEmailFolder : DbMigration
    {
        public override void Up()
        {
            // The flag is non-nullable, so existing rows must receive a value when it is added.
            AddColumn("dbo.Folders", "IsDefaultEmailFolder", c => c.Boolean(nullable: false));
            AddColumn("dbo.FolderTemplates", "IsDefaultEmailFolder", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.FolderTemplates", "IsDefaultEmailFolder");
            DropColumn("dbo.Folders", "IsDefaultEmailFolder");
        }
    }
}
