namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class AddedRequiredConstraintsToNotificationFields : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddedRequiredConstraintsToNotificationFields));
        
        string IMigrationMetadata.Id
        {
            get { return "201712280053112_AddedRequiredConstraintsToNotificationFields"; }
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
            AlterColumn("dbo.Notifications", "Text", c => c.String(nullable: false));
            AlterColumn("dbo.Notifications", "NotificationType", c => c.String(nullable: false));
            AlterColumn("dbo.NotificationStopLists", "NotificationType", c => c.String(nullable: false));
        }
        
        public override void Down()
        {
            AlterColumn("dbo.NotificationStopLists", "NotificationType", c => c.String());
            AlterColumn("dbo.Notifications", "NotificationType", c => c.String());
            AlterColumn("dbo.Notifications", "Text", c => c.String());
        }
    }
}
