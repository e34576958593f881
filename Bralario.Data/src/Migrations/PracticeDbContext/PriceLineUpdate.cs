/*
 * Seeds a new set of price lines, one row per billing currency and product, and can roll them
 * back. Up runs a single T-SQL batch guarded by an existence check on PriceLines, so its work is
 * done at most once per database. The batch resets the tax percentage of seven named billing
 * currencies and looks up each currency's id by name. It then inserts one row for the product held
 * in @professional and another for @business for every currency it found. Down deletes by the same
 * effective-date cutoff that the guard tests, which covers every row Up inserts.
 */
using System;
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class PriceLineUpdate : DbMigration
    {
        public override void Up()
        {
            // Each currency id is read by exact name, and a missing name leaves its variable NULL
            // so its IF IS NOT NULL blocks skip both inserts; a database with five of the seven
            // currencies gets 10 rows. The storage triple is 5/25/100 for the Australian, New
            // Zealand and Canadian dollars, 5/15/60 for British Pound and Non EU Europe, and
            // 5/20/80 for Euro and United States Dollar. Staff cost is 10.00 for @professional and
            // 25, 15 or 20 for @business in those groups. Price breaks are zero, free storage is 2
            // or 5, and every row is active and stamped with @updateDate.
            Sql(@"
if NOT EXISTS (select * from pricelines where EffectiveDate >= '2017-01-01')
BEGIN
declare @audid integer
declare @nzdid integer
declare @usdid integer
declare @gbpid integer
declare @eurid integer
declare @noneurid integer
declare @cddid integer
declare @effectiveDate datetime
select @effectiveDate = CAST(N'2017-01-01T00:00:00.000' AS DateTime)

declare @updateDate datetime
select @updateDate = CAST(N'2017-08-15T00:00:00.000' AS DateTime)


declare @professional integer
declare @professional_eval integer
declare @business integer
declare @business_eval integer

set @professional = 300
set @professional_eval = 350
set @business = 400
set @business_eval = 450


update BillingCurrencies set TaxRatePercentage = 10 where name = 'Australian Dollar'
update BillingCurrencies set TaxRatePercentage = 0 where name = 'New Zealand Dollar'
update BillingCurrencies set TaxRatePercentage = 0 where name = 'United States Dollar'
update BillingCurrencies set TaxRatePercentage = 20 where name = 'British Pound'
update BillingCurrencies set TaxRatePercentage = 0 where name = 'Euro'
update BillingCurrencies set TaxRatePercentage = 0 where name = 'Non EU Europe'
update BillingCurrencies set TaxRatePercentage = 0 where name = 'Canadian Dollar'

select @audid=id from BillingCurrencies where name = 'Australian Dollar'
select @nzdid=id from BillingCurrencies where name = 'New Zealand Dollar'
select @usdid=id from BillingCurrencies where name = 'United States Dollar'
select @gbpid=id from BillingCurrencies where name = 'British Pound'
select @eurid=id from BillingCurrencies where name = 'Euro'
select @noneurid=id from BillingCurrencies where name = 'Non EU Europe'
select @cddid=id from BillingCurrencies where name = 'Canadian Dollar'

/*professional*/
IF @audid IS NOT NULL
BEGIN
INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
							(@audid, 
							@professional, 
							/*staff cost*/10.00, 
							0,0,0,0,
							/*Storage costs*/5.00,25.00,100.0, 
							/*Free storage*/2, 
							1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
END

IF @nzdid IS NOT NULL
BEGIN
INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
							(@nzdid, 
							@professional, 
							/*staff cost*/10.00, 
							0,0,0,0,
							/*Storage costs*/5.00,25.00,100.0,
							/*Free storage*/2, 
							1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
END

IF @gbpid IS NOT NULL
BEGIN
INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
							(@gbpid, 
							@professional, 
							/*staff cost*/10.00, 
							0,0,0,0,
							/*Storage costs*/5.00,15.00,60.0,
							/*Free storage*/2, 
							1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
END


IF @eurid IS NOT NULL
BEGIN
INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
							(@eurid, 
							@professional, 
							/*staff cost*/10.00, 
							0,0,0,0,
							/*Storage costs*/5.00,20.00,80.0,
							/*Free storage*/2, 
							1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
END


IF @noneurid IS NOT NULL
BEGIN
INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
							(@noneurid, 
							@professional, 
							/*staff cost*/10.00, 
							0,0,0,0,
							/*Storage costs*/5.00,15.00,60.0,
							/*Free storage*/2, 
							1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
END

IF @usdid IS NOT NULL
BEGIN
INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
							(@usdid, 
							@professional, 
							/*staff cost*/10.00, 
							0,0,0,0,
							/*Storage costs*/5.00,20.00,80.0,
							/*Free storage*/2, 
							1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
END


IF @cddid IS NOT NULL
BEGIN
INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
							(@cddid, 
							@professional, 
							/*staff cost*/10.00, 
							0,0,0,0,
							/*Storage costs*/5.00,25.00,100.0,
							/*Free storage*/2, 
							1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
END


/*Business*/

IF @audid IS NOT NULL
BEGIN
INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
							(@audid, 
							@business, 
							/*staff cost*/25.00, 
							0,0,0,0,
							/*Storage costs*/5.00,25.00,100.0, 
							/*Free storage*/5, 
							1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
END


IF @nzdid IS NOT NULL
BEGIN
INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
							(@nzdid, 
							@business, 
							/*staff cost*/25.00, 
							0,0,0,0,
							/*Storage costs*/5.00,25.00,100.0,
							/*Free storage*/5, 
							1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
END

IF @gbpid IS NOT NULL
BEGIN
INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
							(@gbpid, 
							@business, 
							/*staff cost*/15.00, 
							0,0,0,0,
							/*Storage costs*/5.00,15.00,60.0,
							/*Free storage*/5, 
							1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
END

IF @eurid IS NOT NULL
BEGIN
INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
							(@eurid, 
							@business, 
							/*staff cost*/20.00, 
							0,0,0,0,
							/*Storage costs*/5.00,20.00,80.0,
							/*Free storage*/5, 
							1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
END

IF @noneurid IS NOT NULL
BEGIN
INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
							(@noneurid, 
							@business, 
							/*staff cost*/15.00, 
							0,0,0,0,
							/*Storage costs*/5.00,15.00,60.0,
							/*Free storage*/5, 
							1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
END

IF @usdid IS NOT NULL
BEGIN
INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
							(@usdid, 
							@business, 
							/*staff cost*/20.00, 
							0,0,0,0,
							/*Storage costs*/5.00,20.00,80.0,
							/*Free storage*/5, 
							1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
END

IF @cddid IS NOT NULL
BEGIN
INSERT [dbo].[PriceLines] ([BillingCurrencyId], [ProductId], [Staff], StaffPriceBreak1At, StaffPriceBreak1, StaffPriceBreak2At, StaffPriceBreak2, [Storage],Storage100Gig,Storage1TB, [FreeStoragePerUser], [IsActive], [EffectiveDate], [CreatedBy], [CreatedDate], [UpdatedBy], [UpdatedDate]) VALUES 
							(@cddid, 
							@business, 
							/*staff cost*/25.00, 
							0,0,0,0,
							/*Storage costs*/5.00,25.00,100.0,
							/*Free storage*/5, 
							1, @effectiveDate, N'System', @updateDate, N'System', @updateDate)
END
END
");
        }
        
        /// <summary>
        /// Reverses Up by date rather than by id, so it removes every price line whose effective
        /// date is on or after the cutoff, including any such row that Up did not insert. The tax
        /// percentages that Up wrote to BillingCurrencies are left as they are, and so are price
        /// lines dated before the cutoff. Running Down and then Up again therefore restores the
        /// same rows, while the tax values stay at what Up set.
        /// </summary>
        public override void Down()
        {
            // Uses the same literal cutoff as the guard in Up, so after this runs the guard finds
            // no matching row and a following Up inserts the full set again, e.g. up to 14 rows.
            // If the cutoff were changed here and not in Up, or the other way round, Up could
            // insert a second set beside the first or leave rows that this delete no longer
            // reaches.
            Sql(@"
                delete from PriceLines where EffectiveDate >= '2017-01-01'
            ");
        }
    }
}
