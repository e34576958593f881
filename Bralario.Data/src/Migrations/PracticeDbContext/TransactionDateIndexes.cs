/*
 * Rebuilds the OrganisationId, Date index on Transactions and adds a second index on
 * OrganisationId and UpdatedDate; Down removes the second index and rebuilds the first.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class TransactionDateIndexes : DbMigration
    {
        public override void Up()
        {
            // The existing index is dropped first because the new index reuses its name, and index
            // names must be unique per table.
            DropIndex("dbo.Transactions", "IX_Transaction_OrgId_Date");
            CreateIndex("dbo.Transactions", new[] {"OrganisationId", "Date"}, name: "IX_Transaction_OrgId_Date");
            CreateIndex("dbo.Transactions", new[] {"OrganisationId", "UpdatedDate"}, name: "IX_Transaction_OrgId_UpdatedDate");
        }
        
        public override void Down()
        {
            // When Down finishes, only the OrganisationId, Date index remains, which is how the
            // table looked before Up ran.
            DropIndex("dbo.Transactions", "IX_Transaction_OrgId_UpdatedDate");
            DropIndex("dbo.Transactions", "IX_Transaction_OrgId_Date");
            CreateIndex("dbo.Transactions", new[] {"OrganisationId", "Date"}, name: "IX_Transaction_OrgId_Date");
        }
    }
}
