namespace Bralario.Data.Migrations.PracticeDbContext {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class BillingCurrency_AddAccountFields : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.BillingCurrencies", "XeroProfessionalSalesAccount", c => c.String(maxLength: 100));
            AddColumn("dbo.BillingCurrencies", "XeroBusinessSalesAccount", c => c.String(maxLength: 100));
            AddColumn("dbo.BillingCurrencies", "XeroEnterpriseSalesAccount", c => c.String(maxLength: 100));
            DropColumn("dbo.BillingCurrencies", "XeroSalesAccount");
        }
        
        public override void Down()
        {
            AddColumn("dbo.BillingCurrencies", "XeroSalesAccount", c => c.String(maxLength: 100));
            DropColumn("dbo.BillingCurrencies", "XeroEnterpriseSalesAccount");
            DropColumn("dbo.BillingCurrencies", "XeroBusinessSalesAccount");
            DropColumn("dbo.BillingCurrencies", "XeroProfessionalSalesAccount");
        }
    }
}
