/*
 * Adds the same pair of required storage columns, PurchasedStorageGB and FreeStorageGB, to
 * Subscriptions, SubscriptionPayments and PurchaseHistories; Down removes all six.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class PurchasedStorageSpace : DbMigration
    {
        public override void Up()
        {
            // Each column is a 64-bit integer marked non-nullable, so every row must carry a
            // value.
            AddColumn("dbo.Subscriptions", "PurchasedStorageGB", c => c.Long(nullable: false));
            AddColumn("dbo.Subscriptions", "FreeStorageGB", c => c.Long(nullable: false));
            AddColumn("dbo.SubscriptionPayments", "PurchasedStorageGB", c => c.Long(nullable: false));
            AddColumn("dbo.SubscriptionPayments", "FreeStorageGB", c => c.Long(nullable: false));
            AddColumn("dbo.PurchaseHistories", "PurchasedStorageGB", c => c.Long(nullable: false));
            AddColumn("dbo.PurchaseHistories", "FreeStorageGB", c => c.Long(nullable: false));
        }
        
        /// <summary>
        /// Drops in the exact reverse of Up's order; the drops do not depend on each other.
        /// </summary>
        public override void Down()
        {
            DropColumn("dbo.PurchaseHistories", "FreeStorageGB");
            DropColumn("dbo.PurchaseHistories", "PurchasedStorageGB");
            DropColumn("dbo.SubscriptionPayments", "FreeStorageGB");
            DropColumn("dbo.SubscriptionPayments", "PurchasedStorageGB");
            DropColumn("dbo.Subscriptions", "FreeStorageGB");
            DropColumn("dbo.Subscriptions", "PurchasedStorageGB");
        }
    }
}
