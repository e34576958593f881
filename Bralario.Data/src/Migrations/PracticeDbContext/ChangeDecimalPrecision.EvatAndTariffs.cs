/*
 * Widens the money, VAT, tariff, discount and contract-report decimal columns to decimal(18,2) and
 * lets one report year column hold NULL. Entity Framework 6 runs Up when the database moves
 * forward past this migration and Down when it is rolled back. Down repeats the same columns in
 * reverse order and restores their previous narrower definitions. Scale stays 2 in both
 * directions, so only the number of digits before the decimal point changes.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ChangeDecimalPrecision : DbMigration
    {
        /// <summary>
        /// Each AlterColumn changes only the column definition; rows keep their values, because any
        /// value that fits decimal(3,2) or decimal(10,2) also fits decimal(18,2).
        /// </summary>
        public override void Up()
        {
            // Precision 18 with scale 2 leaves 16 integer digits, so a VAT value such as 125.50,
            // which decimal(3,2) cannot store (its maximum is 9.99), now fits.
            AlterColumn("dbo.InvoiceItems", "VatValue", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.InvoiceItems", "ReceiptVatValue", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.InvoiceItems", "EvatVatValue", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.EvatDocuments", "Sum", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.EvatDocuments", "AmountOfVat", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.EvatDocuments", "TotalAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.EvatDocuments", "VatRate", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.EvatDocumentItems", "Sum", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.EvatDocumentItems", "AmountOfVat", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.EvatDocumentItems", "TotalAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // ContractForm grows from decimal(10,2), whose maximum is 99999999.99, rather than
            // from decimal(3,2) like the other columns.
            AlterColumn("dbo.DogovorOfSales", "ContractForm", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // A discount percent like 15.00 needs two integer digits, which the earlier
            // decimal(3,2) definition could not hold.
            AlterColumn("dbo.DiscountPolicies", "DiscountPercent", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.BankAccountPayments", "PaymentSum", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdvancePayments", "Sum", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.TariffPrices", "HourValue", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.TariffPrices", "DayValue", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.TariffPrices", "MonthValue", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.TariffPrices", "WeekValue", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.TariffPrices", "HalfYearValue", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.TariffPrices", "BaseConditionPrice", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.TariffPrices", "TrimesterValue", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.TariffPrices", "YearValue", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.InvoicePartialPays", "Sum", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.ContractReports", "TotalPaymentAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.ContractReports", "Expense", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.ContractReports", "RemainingAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.ContractReports", "DiffAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.ContractReports", "AdvancePayment", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.ContractReports", "TotalAmountToBePaid", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // With no store type given, Entity Framework maps a string of maxLength 10 to
            // nvarchar(10) on SQL Server.
            AlterColumn("dbo.ContractReports", "ActPaidMonth", c => c.String(maxLength: 10));
            // Making ActPaidYear nullable lets report rows leave the year empty.
            AlterColumn("dbo.ContractReports", "ActPaidYear", c => c.Int(nullable: true));
            AlterColumn("dbo.ContractReports", "TotalTimeMinutes", c => c.Int(nullable: false));
        }
        
        /// <summary>
        /// Down narrows the columns again. SQL Server refuses any ALTER whose existing data does
        /// not fit, so a rollback fails once a row holds a value that no longer fits.
        /// </summary>
        public override void Down()
        {
            AlterColumn("dbo.ContractReports", "TotalTimeMinutes", c => c.Int(nullable: false));
            // Turning ActPaidYear back to NOT NULL fails while any row still holds NULL in it.
            AlterColumn("dbo.ContractReports", "ActPaidYear", c => c.Int(nullable: false));
            // The store type is named explicitly here, but the column is nvarchar(10) in both
            // directions.
            AlterColumn("dbo.ContractReports", "ActPaidMonth", c => c.String(maxLength: 10, storeType: "nvarchar"));
            // decimal(3,2) allows at most 9.99, so a stored total of 10.00 or more makes this
            // ALTER raise an arithmetic overflow and stop the rollback.
            AlterColumn("dbo.ContractReports", "TotalAmountToBePaid", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.ContractReports", "AdvancePayment", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.ContractReports", "DiffAmount", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.ContractReports", "RemainingAmount", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.ContractReports", "Expense", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.ContractReports", "TotalPaymentAmount", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.InvoicePartialPays", "Sum", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.TariffPrices", "YearValue", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.TariffPrices", "TrimesterValue", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.TariffPrices", "BaseConditionPrice", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.TariffPrices", "HalfYearValue", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.TariffPrices", "WeekValue", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.TariffPrices", "MonthValue", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.TariffPrices", "DayValue", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.TariffPrices", "HourValue", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.AdvancePayments", "Sum", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.BankAccountPayments", "PaymentSum", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.DiscountPolicies", "DiscountPercent", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            // This column alone goes back to decimal(10,2), matching the definition it had before
            // Up.
            AlterColumn("dbo.DogovorOfSales", "ContractForm", c => c.Decimal(nullable: false, precision: 10, scale: 2));
            AlterColumn("dbo.EvatDocumentItems", "TotalAmount", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.EvatDocumentItems", "AmountOfVat", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.EvatDocumentItems", "Sum", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.EvatDocuments", "VatRate", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.EvatDocuments", "TotalAmount", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.EvatDocuments", "AmountOfVat", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.EvatDocuments", "Sum", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.InvoiceItems", "EvatVatValue", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.InvoiceItems", "ReceiptVatValue", c => c.Decimal(nullable: false, precision: 3, scale: 2));
            AlterColumn("dbo.InvoiceItems", "VatValue", c => c.Decimal(nullable: false, precision: 3, scale: 2));
        }
    }
}
