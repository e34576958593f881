/*
 * Seeds PriceLines rows for the enterprise product (500) and its evaluation product (550) in seven
 * billing currencies, each looked up by name, and deletes rows for those two products on rollback.
 * Up runs one T-SQL batch that inserts nothing if any row for either product already has an
 * EffectiveDate at or after its cutoff, so running it again adds no duplicates. Down removes rows
 * by the same product and date filter, not by the rows Up added. The two methods stay in step only
 * while that filter matches Up's guard.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class PriceLineUpdateEnterprise : DbMigration
    {
        /// <summary>
        /// For each currency it finds, Up writes two rows: first the evaluation row, then the paid
        /// enterprise row. The evaluation row has every price and free-storage value at zero but
        /// keeps the break thresholds of 50 and 100 staff. Both rows carry the same effective date,
        /// IsActive = 1, and System as creator and updater with one fixed timestamp. Seven
        /// currencies give at most fourteen rows. A currency name with no match in
        /// BillingCurrencies leaves its variable NULL, so its IF block is skipped and that currency
        /// gets no prices, without failing the migration.
        /// </summary>
        public override void Up()
        {
            // The NOT EXISTS test covers both products together, so a single existing row for
            // either one blocks every insert, even for currencies that have no rows. If a name
            // matches several BillingCurrencies rows, the SELECT assignment keeps only one id. As
            // an example, the Australian Dollar enterprise row stores Staff 45.00, then 40 from
            // the first break at 50 and 35 from the second at 100, storage prices 5.00, 25.00 and
            // 100.0, and 10 free storage per user. New Zealand Dollar and Canadian Dollar copy
            // those figures. British Pound and Non EU Europe use 25.00, 22.5, 20 with storage
            // 5.00, 15.00, 60.0. Euro uses 35.00, 32.5, 30, and United States Dollar uses 40.00,
            // 35, 30, both with storage 5.00, 20.00, 80.0.
            Sql(@"
if NOT EXISTS (select * from pricelines where productid in (500,550) and EffectiveDate >= '2017-01-01')
	BEGIN
		declare @audid integer
		declare @nzdid integer
		declare @usdid integer
		declare @gbpid integer
		declare @eurid integer
		declare @noneurid integer
		declare @cddid integer

		declare @effectiveDate datetime = CAST(N'2017-01-01T00:00:00.000' AS DateTime)
		declare @updateDate datetime = CAST(N'2018-01-23T00:00:00.000' AS DateTime)

		declare @enterprise integer = 500
		declare @enterprise_eval integer = 550

		select @audid=id from BillingCurrencies where name = 'Australian Dollar'
		select @nzdid=id from BillingCurrencies where name = 'New Zealand Dollar'
		select @usdid=id from BillingCurrencies where name = 'United States Dollar'
		select @gbpid=id from BillingCurrencies where name = 'British Pound'
		select @eurid=id from BillingCurrencies where name = 'Euro'
		select @noneurid=id from BillingCurrencies where name = 'Non EU Europe'
		select @cddid=id from BillingCurrencies where name = 'Canadian Dollar'

		/*Enterprise*/

		IF @audid IS NOT NULL
		BEGIN
			INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
										(@audid, 
										@enterprise_eval, 
										/*staff cost*/0, 
										/*staff price break 1 at */50,
										/*staff price break 1*/0,
										/*staff price break 2 at */100,
										/*staff price break 2*/0,
										/*Storage costs*/0,0,0, 
										/*Free storage*/0, 
										1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)

		
			INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
										(@audid, 
										@enterprise, 
										/*staff cost*/45.00, 
										/*staff price break 1 at */50,
										/*staff price break 1*/40,
										/*staff price break 2 at */100,
										/*staff price break 2*/35,
										/*Storage costs*/5.00,25.00,100.0, 
										/*Free storage*/10, 
										1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
		END


		IF @nzdid IS NOT NULL
		BEGIN
			INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
										(@nzdid, 
										@enterprise_eval, 
										/*staff cost*/0, 
										/*staff price break 1 at */50,
										/*staff price break 1*/0,
										/*staff price break 2 at */100,
										/*staff price break 2*/0,
										/*Storage costs*/0,0,0, 
										/*Free storage*/0, 
										1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)

		
			INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
										(@nzdid, 
										@enterprise, 
										/*staff cost*/45.00, 
										/*staff price break 1 at */50,
										/*staff price break 1*/40,
										/*staff price break 2 at */100,
										/*staff price break 2*/35,
										/*Storage costs*/5.00,25.00,100.0,
										/*Free storage*/10, 
										1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
		END

		IF @gbpid IS NOT NULL
		BEGIN
			INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
										(@gbpid, 
										@enterprise_eval, 
										/*staff cost*/0, 
										/*staff price break 1 at */50,
										/*staff price break 1*/0,
										/*staff price break 2 at */100,
										/*staff price break 2*/0,
										/*Storage costs*/0,0,0, 
										/*Free storage*/0, 
										1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)

			INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
										(@gbpid, 
										@enterprise, 
										/*staff cost*/25.00, 
										/*staff price break 1 at */50,
										/*staff price break 1*/22.5,
										/*staff price break 2 at */100,
										/*staff price break 2*/20,
										/*Storage costs*/5.00,15.00,60.0,
										/*Free storage*/10, 
										1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
		END

		IF @eurid IS NOT NULL
		BEGIN
			INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
										(@eurid, 
										@enterprise_eval, 
										/*staff cost*/0, 
										/*staff price break 1 at */50,
										/*staff price break 1*/0,
										/*staff price break 2 at */100,
										/*staff price break 2*/0,
										/*Storage costs*/0,0,0, 
										/*Free storage*/0, 
										1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)

			INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
										(@eurid, 
										@enterprise, 
										/*staff cost*/35.00, 
										/*staff price break 1 at */50,
										/*staff price break 1*/32.5,
										/*staff price break 2 at */100,
										/*staff price break 2*/30,
										/*Storage costs*/5.00,20.00,80.0,
										/*Free storage*/10, 
										1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
		END

		IF @noneurid IS NOT NULL
		BEGIN
			INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
										(@noneurid, 
										@enterprise_eval, 
										/*staff cost*/0, 
										/*staff price break 1 at */50,
										/*staff price break 1*/0,
										/*staff price break 2 at */100,
										/*staff price break 2*/0,
										/*Storage costs*/0,0,0, 
										/*Free storage*/0, 
										1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)

			INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
										(@noneurid, 
										@enterprise, 
										/*staff cost*/25.00, 
										/*staff price break 1 at */50,
										/*staff price break 1*/22.5,
										/*staff price break 2 at */100,
										/*staff price break 2*/20,
										/*Storage costs*/5.00,15.00,60.0,
										/*Free storage*/10, 
										1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
		END

		IF @usdid IS NOT NULL
		BEGIN
			INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
										(@usdid, 
										@enterprise_eval, 
										/*staff cost*/0, 
										/*staff price break 1 at */50,
										/*staff price break 1*/0,
										/*staff price break 2 at */100,
										/*staff price break 2*/0,
										/*Storage costs*/0,0,0, 
										/*Free storage*/0, 
										1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)

			INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
										(@usdid, 
										@enterprise, 
										/*staff cost*/40.00, 
										/*staff price break 1 at */50,
										/*staff price break 1*/35,
										/*staff price break 2 at */100,
										/*staff price break 2*/30,
										/*Storage costs*/5.00,20.00,80.0,
										/*Free storage*/10, 
										1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
		END

		IF @cddid IS NOT NULL
		BEGIN
			INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
										(@cddid, 
										@enterprise_eval, 
										/*staff cost*/0, 
										/*staff price break 1 at */50,
										/*staff price break 1*/0,
										/*staff price break 2 at */100,
										/*staff price break 2*/0,
										/*Storage costs*/0,0,0, 
										/*Free storage*/0, 
										1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)

			INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
										(@cddid, 
										@enterprise, 
										/*staff cost*/45.00, 
										/*staff price break 1 at */50,
										/*staff price break 1*/40,
										/*staff price break 2 at */100,
										/*staff price break 2*/35,
										/*Storage costs*/5.00,25.00,100.0,
										/*Free storage*/10, 
										1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
		END
	END
	");
        }
        
        /// <summary>
        /// Rollback deletes every PriceLines row for products 500 and 550 whose EffectiveDate is at
        /// or after the cutoff that Up checks, in any currency. It does not filter on CreatedBy or
        /// on the update timestamp, so rows for those products and dates added by hand or by other
        /// migrations are removed as well. After Down runs, Up's NOT EXISTS guard holds again, so
        /// reapplying Up inserts the full set of up to fourteen rows.
        /// </summary>
        public override void Down()
        {
            	// This uses the same two product ids and the same cutoff literal as Up's NOT
            	// EXISTS guard, so Down removes exactly the set that guard looks for. If one of
            	// them is changed without the other, a rerun of Up could either skip inserts
            	// because leftover rows remain, or delete rows it never wrote.
            	Sql(@"
                delete from PriceLines where EffectiveDate >= '2017-01-01' and productid in (500,550)
            ");
        }
    }
}
