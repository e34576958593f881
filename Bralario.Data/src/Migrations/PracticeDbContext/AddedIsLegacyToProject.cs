/*
 * Adds a non-null IsLegacy boolean to dbo.Projects with default false, so existing projects read
 * false; Down removes the column and its values.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedIsLegacyToProject : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Projects", "IsLegacy", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Projects", "IsLegacy");
        }
    }
}
