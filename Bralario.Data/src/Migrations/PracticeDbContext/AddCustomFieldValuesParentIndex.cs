namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class AddCustomFieldValuesParentIndex : DbMigration
    {
        public override void Up()
        {
            CreateIndex("dbo.CustomFieldValues", new[] { "ParentId", "CustomFieldId", "ParentTypeId" }, name: "IX_ParentId_CustomFieldId_ParentTypeId");
        }
        
        public override void Down()
        {
            DropIndex("dbo.CustomFieldValues", "IX_ParentId_CustomFieldId_ParentTypeId");
        }
    }
}
