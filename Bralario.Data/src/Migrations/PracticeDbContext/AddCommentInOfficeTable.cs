namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddCommentInOfficeTable : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddCommentInOfficeTable));
        
        string IMigrationMetadata.Id
        {
            get { return "201812170619089_AddCommentInOfficeTable"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            AddColumn("dbo.Offices", "Comment", c => c.String(maxLength: 200));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Offices", "Comment");
        }
    }
}
