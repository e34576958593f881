/*
 * Creates a composite index on dbo.Contacts over IsStaff, ReportsToId and IsActive in that order;
 * Down must drop it by the same explicit name, since a column list would derive a different one.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class MissingContactsIndex : DbMigration
    {
        public override void Up()
        {
            CreateIndex("dbo.Contacts", new[] { "IsStaff", "ReportsToId", "IsActive" }, name: "IX_ISStaffReportsToIsActive");
        }
        
        public override void Down()
        {
            DropIndex("dbo.Contacts", "IX_ISStaffReportsToIsActive");
        }
    }
}
