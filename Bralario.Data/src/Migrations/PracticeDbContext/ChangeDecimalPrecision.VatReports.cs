/*
 * Narrows every decimal column in the VAT reserve, VAT report cell, adjustment,
 * difference-statement and manual VAT reserve tables from four decimal places to two, keeping
 * precision 18 and the non-null rule, and Down widens them back to four. Entity Framework's
 * migrator calls Up when the database moves forward past this step and Down when it moves back
 * below it. It identifies the step by the Id "20180519125534_ChangeDecimalPrecision", which the
 * designer half of this partial class supplies along with the Source and Target model snapshots.
 * Each AlterColumn call only records a schema operation, and the SQL is generated and run after
 * the method returns, in call order. Up and Down cover the same fifty-nine columns, and Down lists
 * them in reverse.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ChangeDecimalPrecision : DbMigration
    {
        /// <summary>
        /// Precision 18 at scale 2 leaves 16 digits before the decimal point, up from 14 at scale
        /// 4, so the integer range grows while fractional detail shrinks. A stored value such as
        /// 1234.5678 cannot be held at scale 2, so the database converts it when the column is
        /// altered. Its third and fourth decimals are then gone, and Down cannot bring them back
        /// because it only widens the type again. Every call passes nullable: false, so each
        /// altered column still rejects nulls.
        /// </summary>
        public override void Up()
        {
            // ReportValue is the only column changed in VatReportCells, so any cell value stored
            // with more than two decimals is reduced to two when this runs.
            AlterColumn("dbo.VatReportCells", "ReportValue", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // The VatReserves group covers twenty-four columns, from VatReserveAmountGross through
            // SackedEmployeesTax, and all get the same decimal(18,2) type. Any expression mixing
            // these columns in SQL therefore works on a single common scale.
            AlterColumn("dbo.VatReserves", "VatReserveAmountGross", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "VatReserveAmountNet", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "SalesTaxableSupplies", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "SalesOwnConsumption", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "SalesNonTaxableFreeOfCharge", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "SalesReceivables", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "SalesOperationsNotDocumented", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "PurchaseTaxable", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "PurchaseNonTaxable", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "PurchaseOwnConsumptionServices", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "FixedAssetsTotalCost", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // This column gets the same scale of 2 as the columns around it, so a stored value
            // like 20.125 can no longer be kept exactly and is converted to two decimal places.
            AlterColumn("dbo.VatReserves", "FixedAssetsPurchaseVatPercentage", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "PurchasePayablesTotalAmount", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "PurchaseOperationsNotDocumented", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "TotalPayablesVat", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "ReceivablesClosingBalance", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "ReceivablesOpeningBalance", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "ReceivableFactoring", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "TotalReceivablesVat", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "VatPayment", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "VatReturns", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "VatOwnConsumptionGoods", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "RefundFromNapOfPreviousMonth", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.VatReserves", "SackedEmployeesTax", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // The AdjustmentVatReports group has twenty-two columns. Names with numeric suffixes,
            // such as ProvisionVatBalanceChange2, ProvisionVatBalanceChange3 and
            // ReceivablesChange2, are separate columns that each need their own call. A column
            // left out would stay at scale 4 while the others in the table move to 2.
            AlterColumn("dbo.AdjustmentVatReports", "TotalAdjustmentVatChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "VatTaxOfficeTurnoverChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "TaxableSuppliesChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "ProvisionVatBalanceChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "OwnConsumptionGoodChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "VatOwnConsumptionGoodChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "NonTaxableSupplyChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "FreeOfChargeSuppliesChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "ReceivablesChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "ReceivedInvoiceChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "ReceivedVatChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "VatOnFixedAssetChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "PayablesChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "OutstandingPaymentsChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "ReceivableFactoringChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "SalesOperationsNotDocumentedChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "PurchasesOperationsNoteDocumentedChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // ProvisionVatBalanceChange2 is a column distinct from ProvisionVatBalanceChange
            // above, and Down restores it on its own.
            AlterColumn("dbo.AdjustmentVatReports", "ProvisionVatBalanceChange2", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "PaymentChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "ProvisionVatBalanceChange3", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "ReceivablesChange2", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.AdjustmentVatReports", "TaxDepartmentTurnoverChange", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // The DifferenceStatementVatReports group has ten columns, ChargeTotal through
            // VatProvisionBalanceFromPreviousReport, each narrowed the same way.
            AlterColumn("dbo.DifferenceStatementVatReports", "ChargeTotal", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.DifferenceStatementVatReports", "ChargeTaxableTransactions", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.DifferenceStatementVatReports", "ChargeFreeOfChargeTransactions", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.DifferenceStatementVatReports", "ChargeNonTaxableTransactions", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.DifferenceStatementVatReports", "ChargeOwnConsumptionGoods", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.DifferenceStatementVatReports", "VatNoteDocumented", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.DifferenceStatementVatReports", "VatDebitPayable", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.DifferenceStatementVatReports", "VatCreditReceivableForFt", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.DifferenceStatementVatReports", "VatCreditReceivableNotForFt", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.DifferenceStatementVatReports", "VatProvisionBalanceFromPreviousReport", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // ManualDataVatReserves has two columns with the same names as two VatReserves
            // columns, and both are altered here too. Each pair of same-named columns therefore
            // ends up with the same decimal(18,2) type.
            AlterColumn("dbo.ManualDataVatReserves", "FixedAssetsTotalCost", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.ManualDataVatReserves", "FixedAssetsPurchaseVatPercentage", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
        
        /// <summary>
        /// Restores scale 4 at precision 18, which leaves only 14 digits before the decimal point
        /// instead of 16. A value written after Up with 15 integer digits, for example
        /// 123456789012345.00, no longer fits, so that alteration fails and the rollback stops
        /// there. Values that do fit just gain two trailing zero decimals, while digits that Up
        /// removed stay lost.
        /// </summary>
        public override void Down()
        {
            // Columns are listed in the reverse of Up's order, so each Down call pairs with the Up
            // call in the mirrored position. When a column is added to or removed from one list,
            // the same change must be made at the mirrored spot in the other, or that column keeps
            // the wrong scale after a round trip.
            AlterColumn("dbo.ManualDataVatReserves", "FixedAssetsPurchaseVatPercentage", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.ManualDataVatReserves", "FixedAssetsTotalCost", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // The ten DifferenceStatementVatReports columns go back to scale 4, last-altered
            // first, ending with ChargeTotal.
            AlterColumn("dbo.DifferenceStatementVatReports", "VatProvisionBalanceFromPreviousReport", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.DifferenceStatementVatReports", "VatCreditReceivableNotForFt", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.DifferenceStatementVatReports", "VatCreditReceivableForFt", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.DifferenceStatementVatReports", "VatDebitPayable", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.DifferenceStatementVatReports", "VatNoteDocumented", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.DifferenceStatementVatReports", "ChargeOwnConsumptionGoods", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.DifferenceStatementVatReports", "ChargeNonTaxableTransactions", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.DifferenceStatementVatReports", "ChargeFreeOfChargeTransactions", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.DifferenceStatementVatReports", "ChargeTaxableTransactions", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.DifferenceStatementVatReports", "ChargeTotal", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // The twenty-two AdjustmentVatReports columns, including the suffixed ones, are
            // widened here in reverse order. Each one needs the same 14-integer-digit check on its
            // data as every other column in Down.
            AlterColumn("dbo.AdjustmentVatReports", "TaxDepartmentTurnoverChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "ReceivablesChange2", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "ProvisionVatBalanceChange3", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "PaymentChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "ProvisionVatBalanceChange2", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "PurchasesOperationsNoteDocumentedChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "SalesOperationsNotDocumentedChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "ReceivableFactoringChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "OutstandingPaymentsChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "PayablesChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "VatOnFixedAssetChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "ReceivedVatChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "ReceivedInvoiceChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "ReceivablesChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "FreeOfChargeSuppliesChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "NonTaxableSupplyChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "VatOwnConsumptionGoodChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "OwnConsumptionGoodChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "ProvisionVatBalanceChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "TaxableSuppliesChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "VatTaxOfficeTurnoverChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.AdjustmentVatReports", "TotalAdjustmentVatChange", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // The twenty-four VatReserves columns return to decimal(18,4), starting with
            // SackedEmployeesTax, which was the last of this group altered by Up.
            AlterColumn("dbo.VatReserves", "SackedEmployeesTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "RefundFromNapOfPreviousMonth", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "VatOwnConsumptionGoods", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "VatReturns", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "VatPayment", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "TotalReceivablesVat", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "ReceivableFactoring", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "ReceivablesOpeningBalance", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "ReceivablesClosingBalance", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "TotalPayablesVat", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "PurchaseOperationsNotDocumented", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "PurchasePayablesTotalAmount", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // FixedAssetsPurchaseVatPercentage and FixedAssetsTotalCost appear both here and at
            // the top of Down for ManualDataVatReserves. The same names in different tables need
            // separate calls.
            AlterColumn("dbo.VatReserves", "FixedAssetsPurchaseVatPercentage", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "FixedAssetsTotalCost", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "PurchaseOwnConsumptionServices", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "PurchaseNonTaxable", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "PurchaseTaxable", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "SalesOperationsNotDocumented", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "SalesReceivables", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "SalesNonTaxableFreeOfCharge", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "SalesOwnConsumption", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "SalesTaxableSupplies", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "VatReserveAmountNet", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.VatReserves", "VatReserveAmountGross", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // ReportValue comes last because Up altered it first, and this call completes the
            // return of every listed column to scale 4.
            AlterColumn("dbo.VatReportCells", "ReportValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
    }
}
