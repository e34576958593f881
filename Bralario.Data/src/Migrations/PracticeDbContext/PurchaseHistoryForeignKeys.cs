/*
 * Links PurchaseHistories.SubscriptionId to Subscriptions.Id with a foreign key. Up fails if an
 * existing row points at a subscription Id that does not exist.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class PurchaseHistoryForeignKeys : DbMigration
    {
        public override void Up()
        {
            AddForeignKey("dbo.PurchaseHistories", "SubscriptionId", "dbo.Subscriptions", "Id");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.PurchaseHistories", "SubscriptionId", "dbo.Subscriptions");
        }
    }
}
