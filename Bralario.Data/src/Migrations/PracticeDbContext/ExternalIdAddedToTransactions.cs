/*
 * Adds a nullable ExternalId string column of at most 50 characters to dbo.Transactions; existing
 * rows hold null there, and Down drops the column with its data.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class ExternalIdAddedToTransactions : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Transactions", "ExternalId", c => c.String(maxLength: 50));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Transactions", "ExternalId");
        }
    }
}
