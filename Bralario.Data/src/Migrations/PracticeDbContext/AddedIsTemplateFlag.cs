/*
 * Adds a non-nullable IsTemplate boolean with the same shape to Projects, Stages and Phases, and
 * Down removes all three.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedIsTemplateFlag : DbMigration
    {
        public override void Up()
        {
            // The three AddColumn calls do not depend on each other, so their order matters only
            // for Down, which drops Phases, then Stages, then Projects.
            AddColumn("dbo.Projects", "IsTemplate", c => c.Boolean(nullable: false));
            AddColumn("dbo.Stages", "IsTemplate", c => c.Boolean(nullable: false));
            AddColumn("dbo.Phases", "IsTemplate", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Phases", "IsTemplate");
            DropColumn("dbo.Stages", "IsTemplate");
            DropColumn("dbo.Projects", "IsTemplate");
        }
    }
}
