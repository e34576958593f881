/*
 * Creates an index on dbo.Transactions keyed by OrganisationId and then Date, which suits queries
 * filtering one organisation by date.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class transactionIndexOrgIdAndDate : DbMigration
    {
        public override void Up()
        {
            CreateIndex("dbo.Transactions", new[] { "OrganisationId", "Date" }, name: "IX_Transaction_OrgId_Date");
        }
        
        public override void Down()
        {
            // The drop finds the index by the name given in Up, so both names must match.
            DropIndex("dbo.Transactions", "IX_Transaction_OrgId_Date");
        }
    }
}
