/*
 * Drops the OrganisationId, Date index on Transactions and recreates it under the same name; Down
 * runs the same two steps, so either direction ends with that single index.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class transactionAddIndexUpdatedDate : DbMigration
    {
        public override void Up()
        {
            // The drop has to come before the create, because both steps use the name
            // IX_Transaction_OrgId_Date.
            DropIndex("dbo.Transactions", "IX_Transaction_OrgId_Date");
            CreateIndex("dbo.Transactions", new[] {"OrganisationId", "Date"}, name: "IX_Transaction_OrgId_Date");
        }
        
        public override void Down()
        {
            DropIndex("dbo.Transactions", "IX_Transaction_OrgId_Date");
            CreateIndex("dbo.Transactions", new[] {"OrganisationId", "Date"}, name: "IX_Transaction_OrgId_Date");
        }
    }
}
