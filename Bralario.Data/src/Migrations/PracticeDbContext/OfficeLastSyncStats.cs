/*
 * Adds two nullable columns to Offices, one for the last reported sync time and one for the server
 * that reported it, and drops them in reverse order on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class OfficeLastSyncStats : DbMigration
    {
        public override void Up()
        {
            // Both columns are nullable, so an office that has never reported keeps null in each.
            AddColumn("dbo.Offices", "LastReportedSync", c => c.DateTime());
            AddColumn("dbo.Offices", "LastReportedSyncServer", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Offices", "LastReportedSyncServer");
            DropColumn("dbo.Offices", "LastReportedSync");
        }
    }
}
