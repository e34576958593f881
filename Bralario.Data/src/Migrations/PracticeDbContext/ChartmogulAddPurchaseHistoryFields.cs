/*
 * Adds ChartMogul tracking columns to Organisations, PurchaseHistories and SubscriptionPayments.
 * Down drops the same seven columns in reverse order, so running Up and then Down leaves the
 * schema as it was.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class ChartmogulAddPurchaseHistoryFields : DbMigration
    {
        public override void Up()
        {
            // DateTime columns here are nullable, so existing rows hold null until a value is
            // written.
            AddColumn("dbo.Organisations", "ChartMogulLastRunTimeStamp", c => c.DateTime());
            // These two id columns are non-nullable and have no explicit default, unlike the
            // nullable DateTime and string columns.
            AddColumn("dbo.PurchaseHistories", "SubscriptionPaymentId", c => c.Long(nullable: false));
            AddColumn("dbo.PurchaseHistories", "SubscriptionStatusId", c => c.Int(nullable: false));
            // A maxLength of 50 limits both string columns to 50 characters.
            AddColumn("dbo.PurchaseHistories", "SubscriptionStatus", c => c.String(maxLength: 50));
            AddColumn("dbo.PurchaseHistories", "UserName", c => c.String(maxLength: 50));
            AddColumn("dbo.PurchaseHistories", "ChartMogulProcessedDateTime", c => c.DateTime());
            AddColumn("dbo.SubscriptionPayments", "ChartMogulTimeStamp", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("dbo.SubscriptionPayments", "ChartMogulTimeStamp");
            DropColumn("dbo.PurchaseHistories", "ChartMogulProcessedDateTime");
            DropColumn("dbo.PurchaseHistories", "UserName");
            DropColumn("dbo.PurchaseHistories", "SubscriptionStatus");
            DropColumn("dbo.PurchaseHistories", "SubscriptionStatusId");
            DropColumn("dbo.PurchaseHistories", "SubscriptionPaymentId");
            DropColumn("dbo.Organisations", "ChartMogulLastRunTimeStamp");
        }
    }
}
