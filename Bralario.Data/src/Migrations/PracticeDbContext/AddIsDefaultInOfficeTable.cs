/*
 * Adds a required boolean IsDefault column to dbo.Offices on upgrade, and Down removes it along
 * with its stored values.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddIsDefaultInOfficeTable : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Offices", "IsDefault", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Offices", "IsDefault");
        }
    }
}
