/*
 * Creates one four-column index on dbo.Documents, keyed by EmailHeader, EmailId, IsActive and
 * ProjectId in that order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class MissingIndexes1 : DbMigration
    {
        public override void Up()
        {
            CreateIndex("dbo.Documents", new[] { "EmailHeader", "EmailId", "IsActive", "ProjectId" }, name: "IX_EmailHeader_EmailId_IsActive_ProjectId");
        }
        
        public override void Down()
        {
            // The column list derives IX_EmailHeader_EmailId_IsActive_ProjectId, exactly the
            // explicit name used in Up, so this drop finds that index.
            DropIndex("dbo.Documents", new[] { "EmailHeader", "EmailId", "IsActive", "ProjectId" });
        }
    }
}
