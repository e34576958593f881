/*
 * Adds nullable ParentEntityType and ParentEntityId string columns, each capped at 256 characters,
 * to the Notifications table and gives each its own named index; Down undoes these steps in
 * reverse order.
 */
using System;
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class AddedParentEntityFieldsToNotification : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Notifications", "ParentEntityType", c => c.String(maxLength: 256));
            AddColumn("dbo.Notifications", "ParentEntityId", c => c.String(maxLength: 256));
            CreateIndex("dbo.Notifications", "ParentEntityType", name: "IX_Notification_ParentEntityType");
            CreateIndex("dbo.Notifications", "ParentEntityId", name: "IX_Notification_ParentEntityId");
        }
        
        public override void Down()
        {
            // Indexes are dropped before their columns because SQL Server refuses to drop a column
            // that an index still uses.
            DropIndex("dbo.Notifications", "IX_Notification_ParentEntityId");
            DropIndex("dbo.Notifications", "IX_Notification_ParentEntityType");
            DropColumn("dbo.Notifications", "ParentEntityId");
            DropColumn("dbo.Notifications", "ParentEntityType");
        }
    }
}
