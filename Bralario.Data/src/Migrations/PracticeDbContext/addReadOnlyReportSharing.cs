/*
 * Adds a required IsReadOnly flag to the ReportShares table on upgrade, and Down removes that same
 * column so the two steps mirror each other.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Migrations;
    
    public partial class addReadOnlyReportSharing : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.ReportShares", "IsReadOnly", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.ReportShares", "IsReadOnly");
        }
    }
}
