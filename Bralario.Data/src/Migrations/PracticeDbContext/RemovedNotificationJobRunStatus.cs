/*
 * Drops the dbo.NotificationJobRuns table. Down recreates it with its earlier columns and an
 * identity primary key, but it cannot restore the rows that Up removed.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class RemovedNotificationJobRunStatus : DbMigration
    {
        public override void Up()
        {
            DropTable("dbo.NotificationJobRuns");
        }
        
        public override void Down()
        {
            // Id is an identity column, so the database generates keys for new rows. CreatedBy is
            // the only column with a length limit, 100 characters.
            CreateTable(
                "dbo.NotificationJobRuns",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        NotificationType = c.String(),
                        CreatedAt = c.DateTime(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        ModifiedBy = c.String(),
                        LastRunAt = c.DateTime(nullable: false),
                        LastRunBy = c.String(),
                        NextRunAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
        }
    }
}
