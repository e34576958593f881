/*
 * Widens a set of numeric columns in the dispatch, risk, review-setting and statistics tables from
 * whole-number int to decimal(18,4), so they can hold fractional values with four digits after the
 * point. Up changes each column with its own AlterColumn call. Down sets every one of those
 * columns back to int, and makes the threshold columns of three settings tables nullable again.
 * The class is partial; its other part implements IMigrationMetadata. That part supplies the
 * identifier under which Entity Framework records this migration as applied, and reads the model
 * snapshot from the Target resource. Entity Framework calls Up when migrating forward past that
 * identifier and Down when rolling back below it.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ChangeDecimalPrecision : DbMigration
    {
        /// <summary>
        /// Every AlterColumn here targets decimal with nullable: false, precision 18 and scale 4,
        /// which allows up to 14 digits before the point and 4 after. Converting existing int data
        /// loses nothing: the largest int, 2147483647, has 10 digits and fits as 2147483647.0000,
        /// and a stored 35 becomes 35.0000. Each call is one ALTER COLUMN statement on its own
        /// column, so a column added to this list needs a matching line in Down to be reverted on
        /// rollback.
        /// </summary>
        public override void Up()
        {
            // RiskLevelSetting.Value was already non-nullable int, as its Down line shows, so only
            // the type changes here; a stored 3 reads back as 3.0000 and the column can afterwards
            // hold 3.25.
            AlterColumn("dbo.RiskLevelSetting", "Value", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // The three TimelinessRiskFactorSetting thresholds were nullable int before this
            // migration, as their c.Int() lines in Down show, and they become NOT NULL here. SQL
            // Server refuses to make a column NOT NULL while any row still holds NULL in it, and
            // AlterColumn supplies no default. Any such rows must therefore get values before Up
            // runs, or this statement fails.
            AlterColumn("dbo.TimelinessRiskFactorSetting", "BaseThreshold", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.TimelinessRiskFactorSetting", "WarningMinThreshold", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.TimelinessRiskFactorSetting", "WarningMaxThreshold", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // All twelve ReadyReviewModeSetting thresholds, paired as Min and Max for each check,
            // go from nullable int to NOT NULL in the same way as the timeliness thresholds, so
            // the same precondition on NULL rows applies to every pair.
            AlterColumn("dbo.ReadyReviewModeSetting", "StructureCheckMinThreshold", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ReadyReviewModeSetting", "StructureCheckMaxThreshold", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ReadyReviewModeSetting", "ToneDomesticCheckMinThreshold", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ReadyReviewModeSetting", "ToneDomesticCheckMaxThreshold", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ReadyReviewModeSetting", "ToneInternationalCheckMinThreshold", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ReadyReviewModeSetting", "ToneInternationalCheckMaxThreshold", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ReadyReviewModeSetting", "ReviewQualityMinThreshold", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ReadyReviewModeSetting", "ReviewQualityMaxThreshold", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ReadyReviewModeSetting", "FormAccuracyCheckMinThreshold", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ReadyReviewModeSetting", "FormAccuracyCheckMaxThreshold", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ReadyReviewModeSetting", "AmendmentsCheckMinThreshold", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ReadyReviewModeSetting", "AmendmentsCheckMaxThreshold", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // The MarketRiskFactorSetting columns, MarketChangeMaxDays included, were non-nullable
            // int, so only the precision changes; a day count such as 30 is kept as 30.0000.
            AlterColumn("dbo.MarketRiskFactorSetting", "InSpecSensitivity", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.MarketRiskFactorSetting", "OutOfSpecSensitivity", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.MarketRiskFactorSetting", "ThresholdMarketChangeInTimeframe", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.MarketRiskFactorSetting", "MarketChangeMaxDays", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // DailyCount keeps its non-null rule; after this change it can store a fractional
            // figure such as 2.5, which int could not represent.
            AlterColumn("dbo.TelesalesDispatchMethodSetting", "DailyCount", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // The three percentage limits of TelesalesPerformanceLevelRankSetting gain four
            // decimal places, so a bound of 12.5 percent is stored as 12.5000 instead of being
            // limited to whole percents.
            AlterColumn("dbo.TelesalesPerformanceLevelRankSetting", "SelectionRatioPercentMin", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.TelesalesPerformanceLevelRankSetting", "SelectionRatioPercentMax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.TelesalesPerformanceLevelRankSetting", "OverdueRatioPercentMax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // RedispatchThreshold is the third table whose bounds were nullable int and become NOT
            // NULL, so any NULL bounds in its four columns must be filled first, as for the
            // settings tables above.
            AlterColumn("dbo.RedispatchThreshold", "TimelinessRiskFactorMin", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RedispatchThreshold", "TimelinessRiskFactorMax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RedispatchThreshold", "RemainingDaysMin", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RedispatchThreshold", "RemainingDaysMax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // The three ReviewHistory scores were already NOT NULL; changing only the type lets a
            // total such as 7.3333 be stored instead of a whole number.
            AlterColumn("dbo.ReviewHistory", "TotalRiskScore", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ReviewHistory", "TimelinessRiskFactor", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ReviewHistory", "MarketRiskFactor", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // The two ratio columns here and the same-named pair of
            // StatisticsReferenceObjectNamePropertySetting_Backup in the next lines receive
            // identical definitions, so both tables keep matching types for these percentages.
            AlterColumn("dbo.DailyStatisticsTelesalesReception", "SelectionRatioPercent", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.DailyStatisticsTelesalesReception", "OverdueRatioPercent", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.StatisticsReferenceObjectNamePropertySetting_Backup", "SelectionRatioPercent", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.StatisticsReferenceObjectNamePropertySetting_Backup", "OverdueRatioPercent", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // RequestDispatchRatePercent has 24 columns altered, from DispatchRatePercent to
            // ArrivalAirportTrainStation. Every one becomes decimal(18,4) NOT NULL, whether its
            // name reads as a rate, a date or a flag, because the type only governs what the
            // column can store. Each existing int value, for example 1, carries over as 1.0000.
            AlterColumn("dbo.RequestDispatchRatePercent", "DispatchRatePercent", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "TimelinessRisk", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "MarketChangeRisk", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "RemainingDays", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "OnlineActionDate", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "WhenToPassOnToAgency", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "SettlementGetter", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "InjectionDate", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "SettlementGetterOptional", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "ConfirmationRequestReception", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "BankAccountExpirationDate", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "ReGamingRequiredFlag", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "ImportanceLevelSelect", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "HotelApartment", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "NumberOfNights", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "CheckInDateCheckOutDate", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "CustomerGradeSetting", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "RedispatchFlagSetting", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "ReviewQuality", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "GoingDate", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "TransportationAirplaneTrain", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "FlightNumberTrainNumberSetting", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "DepartureAirportTrainStation", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.RequestDispatchRatePercent", "ArrivalAirportTrainStation", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // ConciergeTgmWorkerStats gets the same treatment for its 23 columns. The ones ending
            // in BooleanValue now store decimals too, so an earlier 0 or 1 reads back as 0.0000 or
            // 1.0000 and still compares equal to the same integer in SQL.
            AlterColumn("dbo.ConciergeTgmWorkerStats", "TimelinessRisk", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "MarketChangeRisk", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "RemainingDays", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "OnlineActionDateBooleanValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "WhenToPassOnToAgencyBooleanValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "SettlementGetterBooleanValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "InjectionDateBooleanValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "SettlementGetterOptional", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "ConfirmationRequestReception", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "BankAccountExpirationDateBooleanValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "ReGamingRequired", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "PresenceOfImportanceHighFlag", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "HotelApartmentBooleanValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "NumberOfNights", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "CheckInDateCheckOutDate", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "CustomerGradeBooleanValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "RedispatchFlagBooleanValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "ReviewQuality", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "GoingDate", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "TransportationAirplaneTrainBooleanValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "FlightNumberTrainNumberBooleanValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "DepartureAirportTrainStationBooleanValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "ArrivalAirportTrainStationBooleanValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        /// <summary>
        /// Reverses Up by setting each column back to int, in the reverse order of Up. SQL Server
        /// converts the decimal data by dropping the fraction, so 12.7500 becomes 12 and -0.5000
        /// becomes 0. Digits past the point are lost and are not recovered by running Up again,
        /// which brings 12 back only as 12.0000. A value beyond the int range, such as
        /// 3000000000.0000, cannot be converted and makes its statement fail.
        /// </summary>
        public override void Down()
        {
            // Every ConciergeTgmWorkerStats column returns to non-nullable int, matching the NOT
            // NULL rule Up had kept, so no row changes with respect to NULL.
            AlterColumn("dbo.ConciergeTgmWorkerStats", "ArrivalAirportTrainStationBooleanValue", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "DepartureAirportTrainStationBooleanValue", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "FlightNumberTrainNumberBooleanValue", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "TransportationAirplaneTrainBooleanValue", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "GoingDate", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "ReviewQuality", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "RedispatchFlagBooleanValue", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "CustomerGradeBooleanValue", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "CheckInDateCheckOutDate", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "NumberOfNights", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "HotelApartmentBooleanValue", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "PresenceOfImportanceHighFlag", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "ReGamingRequired", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "BankAccountExpirationDateBooleanValue", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "ConfirmationRequestReception", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "SettlementGetterOptional", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "InjectionDateBooleanValue", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "SettlementGetterBooleanValue", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "WhenToPassOnToAgencyBooleanValue", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "OnlineActionDateBooleanValue", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "RemainingDays", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "MarketChangeRisk", c => c.Int(nullable: false));
            AlterColumn("dbo.ConciergeTgmWorkerStats", "TimelinessRisk", c => c.Int(nullable: false));
            // All 24 RequestDispatchRatePercent columns likewise return to non-nullable int; a
            // stored rate of 33.3333 comes back as 33.
            AlterColumn("dbo.RequestDispatchRatePercent", "ArrivalAirportTrainStation", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "DepartureAirportTrainStation", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "FlightNumberTrainNumberSetting", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "TransportationAirplaneTrain", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "GoingDate", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "ReviewQuality", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "RedispatchFlagSetting", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "CustomerGradeSetting", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "CheckInDateCheckOutDate", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "NumberOfNights", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "HotelApartment", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "ImportanceLevelSelect", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "ReGamingRequiredFlag", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "BankAccountExpirationDate", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "ConfirmationRequestReception", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "SettlementGetterOptional", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "InjectionDate", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "SettlementGetter", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "WhenToPassOnToAgency", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "OnlineActionDate", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "RemainingDays", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "MarketChangeRisk", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "TimelinessRisk", c => c.Int(nullable: false));
            AlterColumn("dbo.RequestDispatchRatePercent", "DispatchRatePercent", c => c.Int(nullable: false));
            // The backup-table ratios and, in the next lines, the
            // DailyStatisticsTelesalesReception ratios revert together, so the two tables still
            // share one type for these columns after a rollback.
            AlterColumn("dbo.StatisticsReferenceObjectNamePropertySetting_Backup", "OverdueRatioPercent", c => c.Int(nullable: false));
            AlterColumn("dbo.StatisticsReferenceObjectNamePropertySetting_Backup", "SelectionRatioPercent", c => c.Int(nullable: false));
            AlterColumn("dbo.DailyStatisticsTelesalesReception", "OverdueRatioPercent", c => c.Int(nullable: false));
            AlterColumn("dbo.DailyStatisticsTelesalesReception", "SelectionRatioPercent", c => c.Int(nullable: false));
            // ReviewHistory scores are truncated on the way back rather than rounded, so a
            // TotalRiskScore of 7.9000 is kept as 7, not 8.
            AlterColumn("dbo.ReviewHistory", "MarketRiskFactor", c => c.Int(nullable: false));
            AlterColumn("dbo.ReviewHistory", "TimelinessRiskFactor", c => c.Int(nullable: false));
            AlterColumn("dbo.ReviewHistory", "TotalRiskScore", c => c.Int(nullable: false));
            // c.Int() without nullable: false gives a column that allows NULL, so the four
            // RedispatchThreshold bounds become nullable again. The values Up required stay as
            // they are, truncated to whole numbers, and later rows may leave these bounds empty.
            AlterColumn("dbo.RedispatchThreshold", "RemainingDaysMax", c => c.Int());
            AlterColumn("dbo.RedispatchThreshold", "RemainingDaysMin", c => c.Int());
            AlterColumn("dbo.RedispatchThreshold", "TimelinessRiskFactorMax", c => c.Int());
            AlterColumn("dbo.RedispatchThreshold", "TimelinessRiskFactorMin", c => c.Int());
            // The telesales rank limits return to NOT NULL int; a limit stored as 12.5000 percent
            // becomes 12.
            AlterColumn("dbo.TelesalesPerformanceLevelRankSetting", "OverdueRatioPercentMax", c => c.Int(nullable: false));
            AlterColumn("dbo.TelesalesPerformanceLevelRankSetting", "SelectionRatioPercentMax", c => c.Int(nullable: false));
            AlterColumn("dbo.TelesalesPerformanceLevelRankSetting", "SelectionRatioPercentMin", c => c.Int(nullable: false));
            // DailyCount stays non-nullable, and a stored 2.5000 comes back as 2.
            AlterColumn("dbo.TelesalesDispatchMethodSetting", "DailyCount", c => c.Int(nullable: false));
            // MarketRiskFactorSetting sensitivities and day limits return to NOT NULL int, so a
            // sensitivity of 0.7500 becomes 0 and a limit of 30.0000 becomes 30.
            AlterColumn("dbo.MarketRiskFactorSetting", "MarketChangeMaxDays", c => c.Int(nullable: false));
            AlterColumn("dbo.MarketRiskFactorSetting", "ThresholdMarketChangeInTimeframe", c => c.Int(nullable: false));
            AlterColumn("dbo.MarketRiskFactorSetting", "OutOfSpecSensitivity", c => c.Int(nullable: false));
            AlterColumn("dbo.MarketRiskFactorSetting", "InSpecSensitivity", c => c.Int(nullable: false));
            // The twelve ReadyReviewModeSetting thresholds regain NULL support through c.Int().
            // Truncation can collapse a pair: a Min of 0.2500 and a Max of 0.7500 both become 0,
            // leaving a range with the same lower and upper bound.
            AlterColumn("dbo.ReadyReviewModeSetting", "AmendmentsCheckMaxThreshold", c => c.Int());
            AlterColumn("dbo.ReadyReviewModeSetting", "AmendmentsCheckMinThreshold", c => c.Int());
            AlterColumn("dbo.ReadyReviewModeSetting", "FormAccuracyCheckMaxThreshold", c => c.Int());
            AlterColumn("dbo.ReadyReviewModeSetting", "FormAccuracyCheckMinThreshold", c => c.Int());
            AlterColumn("dbo.ReadyReviewModeSetting", "ReviewQualityMaxThreshold", c => c.Int());
            AlterColumn("dbo.ReadyReviewModeSetting", "ReviewQualityMinThreshold", c => c.Int());
            AlterColumn("dbo.ReadyReviewModeSetting", "ToneInternationalCheckMaxThreshold", c => c.Int());
            AlterColumn("dbo.ReadyReviewModeSetting", "ToneInternationalCheckMinThreshold", c => c.Int());
            AlterColumn("dbo.ReadyReviewModeSetting", "ToneDomesticCheckMaxThreshold", c => c.Int());
            AlterColumn("dbo.ReadyReviewModeSetting", "ToneDomesticCheckMinThreshold", c => c.Int());
            AlterColumn("dbo.ReadyReviewModeSetting", "StructureCheckMaxThreshold", c => c.Int());
            AlterColumn("dbo.ReadyReviewModeSetting", "StructureCheckMinThreshold", c => c.Int());
            // The TimelinessRiskFactorSetting thresholds likewise become nullable int again, with
            // any fractional part dropped.
            AlterColumn("dbo.TimelinessRiskFactorSetting", "WarningMaxThreshold", c => c.Int());
            AlterColumn("dbo.TimelinessRiskFactorSetting", "WarningMinThreshold", c => c.Int());
            AlterColumn("dbo.TimelinessRiskFactorSetting", "BaseThreshold", c => c.Int());
            // RiskLevelSetting.Value is reverted last, mirroring its place as the first column Up
            // changed, and stays non-nullable.
            AlterColumn("dbo.RiskLevelSetting", "Value", c => c.Int(nullable: false));
        }
    }
}
