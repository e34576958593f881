/*
 * Adds NotificationFamily and a required ProjectId, linked by foreign key to dbo.Projects, to
 * dbo.Notifications, and caps NotificationType at 255 characters. Down reverses each step in the
 * opposite order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedFieldsToNotification : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Notifications", "NotificationFamily", c => c.String(maxLength: 255));
            AddColumn("dbo.Notifications", "ProjectId", c => c.Long(nullable: false));
            // Existing rows with values longer than 255 characters will not fit the narrowed
            // column.
            AlterColumn("dbo.Notifications", "NotificationType", c => c.String(nullable: false, maxLength: 255));
            CreateIndex("dbo.Notifications", "ProjectId");
            AddForeignKey("dbo.Notifications", "ProjectId", "dbo.Projects", "Id");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Notifications", "ProjectId", "dbo.Projects");
            DropIndex("dbo.Notifications", new[] { "ProjectId" });
            // Restores NotificationType to a required string with no length limit.
            AlterColumn("dbo.Notifications", "NotificationType", c => c.String(nullable: false));
            DropColumn("dbo.Notifications", "ProjectId");
            DropColumn("dbo.Notifications", "NotificationFamily");
        }
    }
}
