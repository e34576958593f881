/*
 * Adds three nullable Chartmogul UUID text columns, one each on Subscriptions,
 * SubscriptionPaymentLines and SubscriptionPayments. Down removes them in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class ChartmogulAddSubscriptionFields : DbMigration
    {
        public override void Up()
        {
            // Each column is capped at 100 characters and stays null on existing rows until it is
            // filled.
            AddColumn("dbo.Subscriptions", "ChartmogulCustomerUuid", c => c.String(maxLength: 100));
            AddColumn("dbo.SubscriptionPaymentLines", "ChartmogulInvoiceLineUuid", c => c.String(maxLength: 100));
            AddColumn("dbo.SubscriptionPayments", "ChartmogulInvoiceUuid", c => c.String(maxLength: 100));
        }
        
        public override void Down()
        {
            DropColumn("dbo.SubscriptionPayments", "ChartmogulInvoiceUuid");
            DropColumn("dbo.SubscriptionPaymentLines", "ChartmogulInvoiceLineUuid");
            DropColumn("dbo.Subscriptions", "ChartmogulCustomerUuid");
        }
    }
}
