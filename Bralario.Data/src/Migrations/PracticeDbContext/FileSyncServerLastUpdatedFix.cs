/*
 * Makes Organisations.LastReportedSync nullable. Rolling back restores NOT NULL, which fails if
 * any row holds null by then.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;

    public partial class FileSyncServerLastUpdatedFix : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.Organisations", "LastReportedSync", c => c.DateTime());
        }

        public override void Down()
        {
            AlterColumn("dbo.Organisations", "LastReportedSync", c => c.DateTime(nullable: false));
        }
    }
}
