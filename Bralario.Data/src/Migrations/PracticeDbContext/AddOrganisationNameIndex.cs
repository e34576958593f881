namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class AddOrganisationNameIndex : DbMigration
    {
        public override void Up()
        {
            CreateIndex("dbo.Organisations", "Name", name: "IX_Name");
        }
        
        public override void Down()
        {
            DropIndex("dbo.Organisations", "IX_Name");
        }
    }
}
