namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddNullableOfficeIdInWBDTables : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddNullableOfficeIdInWBDTables));
        
        string IMigrationMetadata.Id
        {
            get { return "201812190258186_AddNullableOfficeIdInWBDTables"; }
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
            AddColumn("dbo.Stages", "OfficeId", c => c.Long());
            AddColumn("dbo.Tasks", "OfficeId", c => c.Long());
            AddColumn("dbo.Phases", "OfficeId", c => c.Long());
            CreateIndex("dbo.Stages", "OfficeId");
            CreateIndex("dbo.Tasks", "OfficeId");
            CreateIndex("dbo.Phases", "OfficeId");
            AddForeignKey("dbo.Tasks", "OfficeId", "dbo.Offices", "Id");
            AddForeignKey("dbo.Phases", "OfficeId", "dbo.Offices", "Id");
            AddForeignKey("dbo.Stages", "OfficeId", "dbo.Offices", "Id");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Stages", "OfficeId", "dbo.Offices");
            DropForeignKey("dbo.Phases", "OfficeId", "dbo.Offices");
            DropForeignKey("dbo.Tasks", "OfficeId", "dbo.Offices");
            DropIndex("dbo.Phases", new[] { "OfficeId" });
            DropIndex("dbo.Tasks", new[] { "OfficeId" });
            DropIndex("dbo.Stages", new[] { "OfficeId" });
            DropColumn("dbo.Phases", "OfficeId");
            DropColumn("dbo.Tasks", "OfficeId");
            DropColumn("dbo.Stages", "OfficeId");
        }
    }
}
