namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class DocumentVersionSharepointSupport : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.DocumentVersions", "SharepointExportDate", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("dbo.DocumentVersions", "SharepointExportDate");
        }
    }
}
