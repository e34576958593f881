namespace Bralario.Data.Migrations.PracticeDbContext {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class BillingCurrencyChanges : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.BillingCurrencies", "XeroPrivateApplicationKey", c => c.String(maxLength: 100));
            AddColumn("dbo.BillingCurrencies", "XeroPrivateApplicationSecret", c => c.String(maxLength: 100));
            AddColumn("dbo.BillingCurrencies", "XeroSalesAccount", c => c.String(maxLength: 100));
            AddColumn("dbo.BillingCurrencies", "XeroTaxCode", c => c.String(maxLength: 100));
            AddColumn("dbo.BillingCurrencies", "XeroTaxFreeCode", c => c.String(maxLength: 100));
            AddColumn("dbo.SubscriptionPayments", "ConvertedAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.SubscriptionPayments", "XeroInvoiceId", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.SubscriptionPayments", "XeroInvoiceId");
            DropColumn("dbo.SubscriptionPayments", "ConvertedAmount");
            DropColumn("dbo.BillingCurrencies", "XeroTaxFreeCode");
            DropColumn("dbo.BillingCurrencies", "XeroTaxCode");
            DropColumn("dbo.BillingCurrencies", "XeroSalesAccount");
            DropColumn("dbo.BillingCurrencies", "XeroPrivateApplicationSecret");
            DropColumn("dbo.BillingCurrencies", "XeroPrivateApplicationKey");
        }
    }
}
