namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class AddedNotificationJobRunsTable : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddedNotificationJobRunsTable));
        
        string IMigrationMetadata.Id
        {
            get { return "201712280105311_AddedNotificationJobRunsTable"; }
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
            CreateTable(
                "dbo.NotificationJobRuns",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Text = c.String(),
                        Updated = c.DateTime(nullable: false),
                        LastRunSuccessful = c.Boolean(nullable: false),
                        LastRunLog = c.String(),
                        LastRunStart = c.String(),
                        LastRunEnd = c.DateTime(nullable: false),
                        LastRunMessage = c.String(),
                        Attempted = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        public override void Down()
        {
            DropTable("dbo.NotificationJobRuns");
        }
    }
}
