/*
 * Entity Framework 6 migration that adds two announcement tables to the database and removes them
 * on rollback. Up creates dbo.AnnouncementRecipients, linked to dbo.Announcements through
 * AnnouncementId, and then creates dbo.Announcements itself. Down undoes this in reverse
 * dependency order. Both tables have export and import username and time columns, and both time
 * columns are required.
 */
using System;
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public sealed partial class AddAnnouncementsTables : DbMigration
    {
        public override void Up()
        {
            // Each recipient row ties one announcement to a username of at most 256 characters.
            // Both columns are indexed, and the username index has an explicit name that Down must
            // repeat. The viewed and dismissed dates are nullable, even though their flags are
            // required.
            CreateTable(
                "dbo.AnnouncementRecipients",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        AnnouncementId = c.Long(nullable: false),
                        Username = c.String(maxLength: 256),
                        Viewed = c.Boolean(nullable: false),
                        ViewedDate = c.DateTime(),
                        Dismissed = c.Boolean(nullable: false),
                        DismissedDate = c.DateTime(),
                        ExportUsername = c.String(),
                        ExportTime = c.DateTime(nullable: false),
                        ImportUsername = c.String(),
                        ImportTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Announcements", t => t.AnnouncementId)
                .Index(t => t.AnnouncementId)
                .Index(t => t.Username, name: "IX_Announcement_Recipient_Username");
            
            CreateTable(
                "dbo.Announcements",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        SenderUsername = c.String(),
                        TitleCultureKey = c.String(),
                        BodyCultureKey = c.String(),
                        Date = c.DateTime(),
                        ExpiryDate = c.DateTime(),
                        OnlyForPatients = c.Boolean(nullable: false),
                        IsACentralRecord = c.Boolean(nullable: false),
                        IsGlobalEdit = c.Boolean(nullable: false),
                        Editor = c.String(),
                        ExportUsername = c.String(),
                        ExportTime = c.DateTime(nullable: false),
                        ImportUsername = c.String(),
                        ImportTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        public override void Down()
        {
            // The foreign key is dropped first, because dbo.Announcements cannot be dropped while
            // dbo.AnnouncementRecipients still references it.
            DropForeignKey("dbo.AnnouncementRecipients", "AnnouncementId", "dbo.Announcements");
            DropIndex("dbo.AnnouncementRecipients", "IX_Announcement_Recipient_Username");
            // This index was created without a name, so it is found by its column.
            DropIndex("dbo.AnnouncementRecipients", new[] { "AnnouncementId" });
            DropTable("dbo.Announcements");
            DropTable("dbo.AnnouncementRecipients");
        }
    }
}
