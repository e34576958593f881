namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class archiveLocationforProject : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(archiveLocationforProject));
        
        string IMigrationMetadata.Id
        {
            get { return "201803262336450_archiveLocationforProject"; }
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
            AddColumn("dbo.Projects", "ArchiveLocation", c => c.String(maxLength: 250));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Projects", "ArchiveLocation");
        }
    }
}
