/*
 * Creates one nonclustered index on Transactions through raw T-SQL, keyed on OrganisationId,
 * TransactionTypeId, StaffId and Date in that order. The key order suits equality filters on the
 * first three columns followed by a range on Date. The long INCLUDE list lets transaction reads on
 * those keys be served from the index without touching the table.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class ProjectStatusChange : DbMigration
    {
        public override void Up()
        {
            // Fails if an index of this name already exists on Transactions, since the statement
            // has no existence check.
            Sql(@"
                CREATE NONCLUSTERED INDEX [IX_Transactions_1A65A7D91B2FAAFE4661F7FF2BB165D2] ON [dbo].[Transactions]([OrganisationId], [TransactionTypeId], [StaffId], [Date]) INCLUDE([ActualCost], [ActualCostTotal], [ApprovalNote], [ApprovedBy], [ApprovedDate], [BillId], [BillItemId], [BillTotal], [Charge],
                    [ChargeTotal], [ContactId], [Cost], [CostDate], [CostIncTax], [CostRateId], [CostRateVariationId], [CostTotal], [CreatedBy], [CreatedDate], [Description], [EndTime], [EnteredTaxRuleId], [ExpenseTypeId], [GroupId], [InvoiceCharge], [InvoiceDate], [InvoiceId], [InvoiceLocked], [InvoiceMarkup],
                    [InvoiceNumber], [InvoiceOriginalValue], [InvoiceOriginalValueTotal], [InvoiceRateId], [InvoiceRateValue], [InvoiceRateVariationId], [InvoiceStageId], [InvoiceTotalExTax], [InvoiceUnits], [InvoiceValue], [InvoiceValueTotal], [IsActive], [IsApprovalRequired], [IsApprovalResubmitted], [IsUtilised],
                    [Markup], [MilestoneId], [Note], [OriginalInvoiceCharge], [OverheadAdjustment], [OverheadCost], [OverheadFactor], [OvertimeId], [PhaseId], [PotentialValue], [PotentialValueTotal], [ProjectId], [RateDate], [RateId], [RateValue], [RateVariationId], [ReasonCodeId], [ReasonComment], [StageId],
                    [StandardCost], [StandardCostTotal], [StartTime], [Status], [StatusId], [TargetCharge], [TargetChargeTotal], [TargetProfit], [TaskId], [TaxRuleId], [TimerIds], [TotalExTax], [Units], [UpdatedBy], [UpdatedDate], [Value], [ValueTotal], [WipValue], [WipValueTotal])
            ");
        }
        
        /// <summary>
        /// Makes no change, so rolling back past this migration leaves the Transactions index in
        /// place.
        /// </summary>
        public override void Down()
        {
        }
    }
}
