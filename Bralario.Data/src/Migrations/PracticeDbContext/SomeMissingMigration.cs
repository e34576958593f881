/*
 * Creates single-column indexes on PurchaseHistories.SubscriptionId and
 * PurchaseHistories.SubscriptionPaymentId, and drops them in reverse order on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class SomeMissingMigration : DbMigration
    {
        public override void Up()
        {
            CreateIndex("dbo.PurchaseHistories", "SubscriptionId");
            CreateIndex("dbo.PurchaseHistories", "SubscriptionPaymentId");
        }
        
        public override void Down()
        {
            // DropIndex finds each index from its column list, so that list must match the columns
            // indexed in Up.
            DropIndex("dbo.PurchaseHistories", new[] { "SubscriptionPaymentId" });
            DropIndex("dbo.PurchaseHistories", new[] { "SubscriptionId" });
        }
    }
}
