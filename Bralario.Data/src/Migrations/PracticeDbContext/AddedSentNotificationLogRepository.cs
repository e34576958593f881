namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class AddedSentNotificationLogRepository : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddedSentNotificationLogRepository));
        
        string IMigrationMetadata.Id
        {
            get { return "201801230040211_AddedSentNotificationLogRepository"; }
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
                "dbo.SentNotificationLogs",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Username = c.String(maxLength: 256),
                        NotificationId = c.Long(),
                        AnnouncementId = c.Long(),
                        SentOn = c.DateTime(),
                        LongResult = c.String(),
                        CreatedOnUtc = c.DateTime(nullable: false),
                        CreatedBy = c.String(),
                        ModifiedOnUtc = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Announcements", t => t.AnnouncementId)
                .ForeignKey("dbo.Notifications", t => t.NotificationId)
                .Index(t => t.Username, name: "IX_SentNotificationLog_Username")
                .Index(t => t.NotificationId)
                .Index(t => t.AnnouncementId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.SentNotificationLogs", "NotificationId", "dbo.Notifications");
            DropForeignKey("dbo.SentNotificationLogs", "AnnouncementId", "dbo.Announcements");
            DropIndex("dbo.SentNotificationLogs", new[] { "AnnouncementId" });
            DropIndex("dbo.SentNotificationLogs", new[] { "NotificationId" });
            DropIndex("dbo.SentNotificationLogs", "IX_SentNotificationLog_Username");
            DropTable("dbo.SentNotificationLogs");
        }
    }
}
