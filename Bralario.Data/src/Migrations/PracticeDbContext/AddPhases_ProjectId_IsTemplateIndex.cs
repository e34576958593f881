namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class AddPhases_ProjectId_IsTemplateIndex : DbMigration
    {
        public override void Up()
        {
            CreateIndex("dbo.Phases", new[] { "ProjectId", "IsTemplate" }, name: "IX_ProjectId_IsTemplate");
        }
        
        public override void Down()
        {
            DropIndex("dbo.Phases", "IX_ProjectId_IsTemplate");
        }
    }
}
