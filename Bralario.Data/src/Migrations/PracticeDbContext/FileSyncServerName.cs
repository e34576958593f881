/*
 * Adds a required LastReportedSync timestamp and an unbounded, nullable LastReportedSyncServer
 * string to Organisations. Down drops them in the reverse order of adding.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;

    public partial class FileSyncServerName : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "LastReportedSync", c => c.DateTime(nullable: false));
            AddColumn("dbo.Organisations", "LastReportedSyncServer", c => c.String());
        }

        public override void Down()
        {
            DropColumn("dbo.Organisations", "LastReportedSyncServer");
            DropColumn("dbo.Organisations", "LastReportedSync");
        }
    }
}
