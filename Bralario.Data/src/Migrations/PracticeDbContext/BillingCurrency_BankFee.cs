/*
 * Up adds three nullable string columns of at most 100 characters to BillingCurrencies; Down drops
 * the same three in reverse order, discarding anything stored in them.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class BillingCurrency_BankFee : DbMigration
    {
        public override void Up()
        {
            // No default is given, so every existing row starts with NULL in all three new
            // columns.
            AddColumn("dbo.BillingCurrencies", "XeroBankFeeAccount", c => c.String(maxLength: 100));
            AddColumn("dbo.BillingCurrencies", "XeroBankFeeTaxCode", c => c.String(maxLength: 100));
            AddColumn("dbo.BillingCurrencies", "XeroBankFeeTaxFreeCode", c => c.String(maxLength: 100));
        }
        
        public override void Down()
        {
            DropColumn("dbo.BillingCurrencies", "XeroBankFeeTaxFreeCode");
            DropColumn("dbo.BillingCurrencies", "XeroBankFeeTaxCode");
            DropColumn("dbo.BillingCurrencies", "XeroBankFeeAccount");
        }
    }
}
