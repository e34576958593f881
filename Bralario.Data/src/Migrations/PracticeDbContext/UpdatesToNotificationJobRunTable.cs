namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class UpdatesToNotificationJobRunTable : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(UpdatesToNotificationJobRunTable));
        
        string IMigrationMetadata.Id
        {
            get { return "201712280138163_UpdatesToNotificationJobRunTable"; }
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
            AddColumn("dbo.NotificationJobRuns", "Status", c => c.String(maxLength: 100));
            DropColumn("dbo.NotificationJobRuns", "LastRunSuccessful");
            DropColumn("dbo.NotificationJobRuns", "LastRunLog");
        }
        
        public override void Down()
        {
            AddColumn("dbo.NotificationJobRuns", "LastRunLog", c => c.String());
            AddColumn("dbo.NotificationJobRuns", "LastRunSuccessful", c => c.Boolean(nullable: false));
            DropColumn("dbo.NotificationJobRuns", "Status");
        }
    }
}
