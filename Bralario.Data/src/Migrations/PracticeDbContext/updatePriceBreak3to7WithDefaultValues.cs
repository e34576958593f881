/*
 * For products 500 and 550 billed in AUD, fills breaks 3 to 7 with fixed values: thresholds 150,
 * 200, 300, 3000, 3000 at prices 30, 25, 20, 20, 20.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class updatePriceBreak3to7WithDefaultValues : DbMigration
    {
        public override void Up()
        {
            // Rows in other currencies are handled by updatePriceBreak3to7ForNonAu; a currency
            // whose Currency value is null matches neither filter, so its rows keep whatever the
            // columns held.
            Sql(@"update PriceLines set StaffPriceBreak3At = 150, 
					  StaffPriceBreak3 = 30, 
					  StaffPriceBreak4At = 200, 
					  StaffPriceBreak4 = 25, 
					  StaffPriceBreak5At = 300, 
					  StaffPriceBreak5 = 20, 
					  StaffPriceBreak6At = 3000, 
					  StaffPriceBreak6 = 20, 
					  StaffPriceBreak7At = 3000, 
					  StaffPriceBreak7 = 20
		          where BillingCurrencyId in (select Id from BillingCurrencies where Currency = 'AUD') and ProductId in (500, 550);");
        }
        
        public override void Down()
        {
        }
    }
}
