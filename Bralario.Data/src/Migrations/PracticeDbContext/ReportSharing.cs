/*
 * Migration that adds a nullable SecurityLevelId to dbo.ReportShares, makes ContactId nullable,
 * and rebuilds IX_ReportShare_2 to cover the new column.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public sealed partial class ReportSharing : DbMigration
    {
        public override void Up()
        {
            // The index is dropped first because SQL Server will not alter a column that an index
            // still uses.
            DropIndex("dbo.ReportShares", "IX_ReportShare_2");
            AddColumn("dbo.ReportShares", "SecurityLevelId", c => c.Long());
            AlterColumn("dbo.ReportShares", "ContactId", c => c.Long());
            CreateIndex("dbo.ReportShares", new[] { "OrganisationId", "ReportId", "ContactId", "SecurityLevelId" }, name: "IX_ReportShare_2");
        }
        
        public override void Down()
        {
            DropIndex("dbo.ReportShares", "IX_ReportShare_2");
            // Restoring NOT NULL fails if any row still has a null ContactId at rollback time.
            AlterColumn("dbo.ReportShares", "ContactId", c => c.Long(nullable: false));
            DropColumn("dbo.ReportShares", "SecurityLevelId");
            CreateIndex("dbo.ReportShares", new[] { "OrganisationId", "ReportId", "ContactId" }, name: "IX_ReportShare_2");
        }
    }
}
