/*
 * For products 500 and 550 billed in any currency other than AUD, sets breaks 3 to 7 to threshold
 * 3000 at the row's StaffPriceBreak2 price; a row with StaffPriceBreak2 = 12.5 ends with five
 * breaks of 3000 at 12.5.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class updatePriceBreak3to7ForNonAu : DbMigration
    {
        public override void Up()
        {
            Sql(@"update PriceLines set StaffPriceBreak3At = 3000,
					StaffPriceBreak3 = StaffPriceBreak2, 
					StaffPriceBreak4At = 3000, 
					StaffPriceBreak4 = StaffPriceBreak2, 
					StaffPriceBreak5At = 3000, 
					StaffPriceBreak5 = StaffPriceBreak2, 
					StaffPriceBreak6At = 3000, 
					StaffPriceBreak6 = StaffPriceBreak2, 
					StaffPriceBreak7At = 3000, 
					StaffPriceBreak7 = StaffPriceBreak2 
		          where BillingCurrencyId in (select Id from BillingCurrencies where Currency <> 'AUD') and ProductId in (500, 550);");
        }
        
        /// <summary>
        /// Empty, so rolling back keeps the copied values until the columns themselves are dropped.
        /// </summary>
        public override void Down()
        {
        }
    }
}
