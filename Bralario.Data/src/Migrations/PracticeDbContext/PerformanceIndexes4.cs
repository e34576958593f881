/*
 * Creates a nonclustered index on Transactions.StaffId through raw SQL and drops it by name, so
 * both names must stay identical.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class PerformanceIndexes4 : DbMigration
    {
        public override void Up()
        {
             Sql("CREATE NONCLUSTERED INDEX[IX_Transactions_StaffId] ON [dbo].[Transactions] ([StaffId] ASC)");
        }
        
        public override void Down()
        {
            DropIndex("[dbo].[Transactions]", "IX_Transactions_StaffId");
        }
    }
}
