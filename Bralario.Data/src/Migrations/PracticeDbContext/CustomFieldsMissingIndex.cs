namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class CustomFieldsMissingIndex : DbMigration
    {
        public override void Up()
        {
            Sql(@"CREATE NONCLUSTERED INDEX [IX_ParentTypeId_CustomFieldId_Inc]
                    ON [dbo].[CustomFieldValues] ([ParentTypeId],[CustomFieldId])
                    INCLUDE ([ParentId])", false);
        }
        
        public override void Down()
        {
            DropIndex("dbo.CustomFieldValues", "IX_ParentTypeId_CustomFieldId_Inc");
        }
    }
}
