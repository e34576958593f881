/*
 * Sets a set of decimal columns across the practice database's tables to a single definition,
 * decimal(18,2) NOT NULL. Entity Framework Code First migrations run this step when the database
 * is moved back to a target before ChangeDecimalPrecision. Down only queues one AlterColumn
 * operation per column. The migrator turns that queue into ALTER TABLE statements and runs them
 * after Down returns, so any change to stored values happens inside the database, not in this
 * code. Every call passes the same definition, so the calls differ only in table and column name.
 */
using System;
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public sealed partial class ChangeDecimalPrecision : DbMigration
    {
        /// <summary>
        /// Called by the migrator when rolling back, not by application code; it takes no input and
        /// returns nothing, and its whole effect is the list of operations it adds. Removing a line
        /// leaves that column with whatever definition it had before the rollback.
        /// </summary>
        public override void Down()
        {
            // The lambda receives a column builder and returns the whole column definition. ALTER
            // COLUMN restates the type in full, so each call gives precision, scale and
            // nullability together. Precision 18 with scale 2 leaves 16 digits before the point,
            // so the largest value is 9999999999999999.99.
            this.AlterColumn("dbo.WorkbreakdownStageTemplates", "CapValue", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.WorkbreakdownStageTemplates", "Fee", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // BudgetUnits takes the same two-place scale as the amounts around it; a value such as
            // 2.375 units needs three fractional digits and cannot be kept exactly at scale 2.
            this.AlterColumn("dbo.WorkbreakdownTaskTemplates", "BudgetUnits", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // All eight SubscriptionPayments columns, amounts and percentages alike, get identical
            // definitions; a percentage such as 1.525 needs three places and has no exact
            // decimal(18,2) form, while 1.5 or 10.25 fit unchanged.
            this.AlterColumn("dbo.SubscriptionPayments", "ConvertedAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.SubscriptionPayments", "TotalForCreditCard", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.SubscriptionPayments", "CreditCardSurchargeAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.SubscriptionPayments", "CreditCardSurchargePercentage", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.SubscriptionPayments", "Total", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.SubscriptionPayments", "TaxAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.SubscriptionPayments", "TaxPercentage", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.SubscriptionPayments", "SubTotal", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // nullable: false makes the generated statement declare the column NOT NULL, so the
            // rollback stops with a database error if any row holds NULL in that column when it
            // runs.
            this.AlterColumn("dbo.SubscriptionPaymentLines", "Amount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.SubscriptionPaymentLines", "UnitPrice", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // The column name InitalPercent is used exactly as written; AlterColumn matches
            // columns by name, so a different spelling would target a column that does not exist.
            this.AlterColumn("dbo.RateGroups", "InitalPercent", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // The column here is literally named Decimal; that string is a column name and has no
            // link to the c.Decimal builder call on the same line.
            this.AlterColumn("dbo.ProposalSuccessFactors", "Decimal", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // The six PriceLines columns are reset together; a value like 12.99 keeps its exact
            // form, while a price stored with more than two fractional digits cannot.
            this.AlterColumn("dbo.PriceLines", "Storage1TB", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.PriceLines", "Storage100Gig", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.PriceLines", "Storage", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.PriceLines", "StaffPriceBreak2", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.PriceLines", "StaffPriceBreak1", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.PriceLines", "Staff", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // FinancialControls holds both money totals and ratios such as factors and week
            // counts, and all seventeen columns get scale 2. A factor like 0.875 or 1.125 needs
            // three places and cannot be kept exactly, whereas 0.85 fits.
            this.AlterColumn("dbo.FinancialControls", "AnnualCasualStaffAllowance", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "AnnualStaffSalaries", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "AnnualPracticeCost", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "AvailableWeeks", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "TotalWeeks", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "LongServiceWeeks", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "SickLeaveWeeks", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "PublicHolidayWeeks", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "HolidayLoading", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "HolidayWeeks", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "HoursPerWeek", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "UtilisationFactor", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "AvailabilityFactor", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "TargetProfit", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "Insurance", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "Super", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.FinancialControls", "OverheadFactor", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // StaffCosts Utilisation and Availability take two fractional places, so 0.8 fits but
            // 0.825 does not; an AnnualHours value such as 1716.5 fits exactly.
            this.AlterColumn("dbo.StaffCosts", "Utilisation", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.StaffCosts", "Availability", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.StaffCosts", "AnnualHours", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.StaffCosts", "InsuranceTotal", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.StaffCosts", "InsuranceRate", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // Both progress tables and the Tasks columns that follow get the same definition; a
            // progress of 33.333 would need three fractional digits, while 33.33 fits.
            this.AlterColumn("dbo.TaskResourceEstimatedProgresses", "Progress", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.TaskEstimatedProgresses", "Progress", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Tasks", "BudgetEstimate", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Tasks", "CompletePercent", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // Bills and BillItems totals, tax and unit amounts are all reset to two places; a
            // UnitAmount of 19.995 needs three places and cannot be kept exactly at scale 2.
            this.AlterColumn("dbo.Bills", "TotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Bills", "Tax", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Bills", "SubTotal", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.BillItems", "AmountExTax", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.BillItems", "AmountIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.BillItems", "TaxAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.BillItems", "UnitAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.BillItems", "Units", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // Seven Transactions columns follow. OverheadFactor here and OverheadFactor in
            // FinancialControls are separate columns in separate tables, each altered by its own
            // call.
            this.AlterColumn("dbo.Transactions", "InvoiceUnits", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Transactions", "OverheadAdjustment", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Transactions", "OverheadFactor", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Transactions", "PotentialValueTotal", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Transactions", "PotentialValue", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Transactions", "Units", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Transactions", "TargetChargeTotal", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // Four TaskRateStaffs columns, mixing a progress value, a total and budget figures,
            // are reset under one definition.
            this.AlterColumn("dbo.TaskRateStaffs", "EstimatedProgress", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.TaskRateStaffs", "Total", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.TaskRateStaffs", "BudgetUnits", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.TaskRateStaffs", "BudgetAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // DefaultJVPercentage is used as named; a share such as 33.33 fits, 33.333 does not.
            this.AlterColumn("dbo.ProjectContacts", "DefaultJVPercentage", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.StageEstimatedProgresses", "Progress", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // Stages has the longest run here, seventeen columns. Percentages, ratios, durations
            // and fee values all get scale 2, so a ratio such as 1.125 cannot be kept exactly.
            this.AlterColumn("dbo.Stages", "ConstructionFeeValue", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "ConstructionFeePercent", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "ProfitPercentActualEstimated", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "ProfitActualWIP", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "EstimatedProgress", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "PercentToDate", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "PercentComplete", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "BudgetEstimate", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "FeeLessMargin", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "InvoiceRatioPercent", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "InvoiceRatio", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "WriteUpRatio", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "ForecastDuration", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "FeeAndCap", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "AgreedFeeAndCap", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "ContractPercent", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Stages", "SuccessFactor", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // Ten Projects columns follow. A value such as ConstructionTotalValue may use up to 16
            // integer digits; anything larger does not fit decimal(18,2) and cannot be converted.
            this.AlterColumn("dbo.Projects", "ConstructionFee", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Projects", "ConstructionPercent", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Projects", "ConstructionTotalVariations", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Projects", "ConstructionTotalValue", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Projects", "WriteUpRatio", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Projects", "NetResidual", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Projects", "FeeAndCap", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Projects", "AgreedFeeAndCap", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Projects", "Cap", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Projects", "TaskCompletePercent", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // Currencies Rate is limited to two fractional places by this definition; an exchange
            // rate such as 0.6543 needs four and cannot be kept exactly, while 1.25 fits.
            this.AlterColumn("dbo.Currencies", "Rate", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.InvoiceContacts", "InvoicePercentage", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Documents", "Progress", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // RoundingPrecision and RoundingUnit are themselves stored at scale 2, so a unit of
            // 0.05 fits but 0.005 does not.
            this.AlterColumn("dbo.TaxRules", "RoundingPrecision", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.TaxRules", "RoundingUnit", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // A TaxRatePercentage of 10 or 12.5 and a surcharge of 1.5 fit; anything finer than
            // hundredths cannot.
            this.AlterColumn("dbo.BillingCurrencies", "TaxRatePercentage", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.BillingCurrencies", "CreditCardSurCharge", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // The seven ContactCalendars weekday columns are listed from Sunday back to Monday;
            // values like 7.6 or 7.25 fit, 7.125 does not.
            this.AlterColumn("dbo.ContactCalendars", "Sunday", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.ContactCalendars", "Saturday", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.ContactCalendars", "Friday", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.ContactCalendars", "Thursday", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.ContactCalendars", "Wednesday", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.ContactCalendars", "Tuesday", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.ContactCalendars", "Monday", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // Contacts is the last table, with eight columns; these are the final operations Down
            // queues, so the migrator's work for this rollback ends with them.
            this.AlterColumn("dbo.Contacts", "ActualCost", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Contacts", "HoursPerWeek", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Contacts", "CostPerHour", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Contacts", "DefaultRate", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Contacts", "Utilisation", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Contacts", "TravelThisWeek", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Contacts", "CashThisWeek", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            this.AlterColumn("dbo.Contacts", "HoursThisWeek", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
    }
}
