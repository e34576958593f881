/*
 * Supplies Entity Framework mapping views as Entity SQL text. Each private static method wraps one
 * query in a DbMappingView, and the class derives from DbMappingViewCache, the Entity Framework
 * base type through which such views are handed to the runtime rather than derived from the model.
 * Every query here reads one entity set of the PracticeDbContext container and builds instances of
 * the matching CodeFirstDatabaseSchema store type, so each describes how store rows are formed
 * from model entities. The methods share no state, can be called in any order, and build a fresh
 * view object on every call. All queries have one shape: an inner SELECT copies each property of T
 * under an alias prefixed with the entity name, and an outer SELECT VALUE passes those aliases in
 * order to the store type's constructor.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Infrastructure.MappingViews;
    
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        
        /// <summary>
        /// Builds the view that turns the Stages entity set into instances of the store-side Stage
        /// type. It takes no input and reads no fields, so calling it twice gives two equal but
        /// separate DbMappingView objects around the same constant text. Nothing in the method
        /// depends on the number in its name. Adding, removing or renaming a Stage property means
        /// editing the query in three places kept in step: the T.X source, its Stage_X alias, and
        /// the matching T1.Stage_X argument in the constructor list.
        /// </summary>
        private static DbMappingView GetView30()
        {
            // Every column is a straight copy with no expression, filter or join, so each entity
            // in Stages yields exactly one Stage instance with the same values. Totals, ratios,
            // percentages and earned-value figures are carried over as stored and are not
            // recalculated here. The constructor arguments are matched to the Stage type's
            // properties by position, not by alias, so the list must follow the type's property
            // order. For example, swapping T1.Stage_Fee and T1.Stage_AgreedFee would write each
            // value into the other's column when their types agree, and fail to resolve when they
            // do not.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Stage
        [CodeFirstDatabaseSchema.Stage](T1.Stage_Id, T1.Stage_OrganisationId, T1.Stage_ProjectId, T1.Stage_Sort, T1.Stage_Position, T1.Stage_IsTemplate, T1.Stage_PhaseId, T1.Stage_OfficeId, T1.Stage_Name, T1.Stage_ClientNumber, T1.Stage_Folder, T1.Stage_Note, T1.Stage_Color, T1.Stage_StatusId, T1.Stage_StatusTypeId, T1.Stage_SuccessFactor, T1.Stage_CostCentreId, T1.Stage_DisciplineId, T1.Stage_DocumentPrefixId, T1.Stage_RateGroupId, T1.Stage_SpecificRatesOnly, T1.Stage_RatesForDate, T1.Stage_FeeTypeId, T1.Stage_ContractAmount, T1.Stage_ContractPercent, T1.Stage_IsProjectContractAmount, T1.Stage_Fee, T1.Stage_AgreedFee, T1.Stage_CapValue, T1.Stage_AgreedFeeAndCap, T1.Stage_FeeAndCap, T1.Stage_StartDate, T1.Stage_EndDate, T1.Stage_SpecificTasksOnly, T1.Stage_DefaultIsUtilised, T1.Stage_DefaultExcludeFromUtilisation, T1.Stage_Charge, T1.Stage_Total, T1.Stage_RevenueForecast, T1.Stage_ForecastDuration, T1.Stage_CustomForecastWarning, T1.Stage_TaxRuleId, T1.Stage_InvoiceTotalExTax, T1.Stage_InvoiceTotalIncTax, T1.Stage_NetInvoiceTotalExTax, T1.Stage_NetInvoiceTotalIncTax, T1.Stage_InvoiceWriteOffExTax, T1.Stage_InvoiceWriteOffIncTax, T1.Stage_CreditTotalExTax, T1.Stage_CreditTotalIncTax, T1.Stage_CreditReturningFeeTotalExTax, T1.Stage_CreditReturningFeeTotalIncTax, T1.Stage_InvoiceWriteUpExTax, T1.Stage_InvoiceWriteUpIncTax, T1.Stage_TargetChargeTotal, T1.Stage_BudgetVariance, T1.Stage_BudgetPercentComplete, T1.Stage_NetResidual, T1.Stage_WriteUpRatio, T1.Stage_CapUsedPercent, T1.Stage_CapAvailablePercent, T1.Stage_InvoiceWip, T1.Stage_InvoicedAndWIP, T1.Stage_InvoiceRatio, T1.Stage_InvoiceRatioPercent, T1.Stage_ChargeInvoiced, T1.Stage_ChargeWIP, T1.Stage_FeeLessMargin, T1.Stage_BudgetAtCost, T1.Stage_WrittenOffCost, T1.Stage_TotalCost, T1.Stage_InvoiceAndWip, T1.Stage_RevenueAndWip, T1.Stage_RevenueTotalExTax, T1.Stage_RevenueTotalIncTax, T1.Stage_AdjustedAmountExTax, T1.Stage_AdjustedAmountIncTax, T1.Stage_LastInvoiceExTax, T1.Stage_LastInvoiceDate, T1.Stage_BudgetEstimate, T1.Stage_Budget, T1.Stage_BudgetUsed, T1.Stage_PercentBudgetUsed, T1.Stage_BudgetRemaining, T1.Stage_PercentBudgetRemaining, T1.Stage_Residual, T1.Stage_PercentComplete, T1.Stage_PercentToDate, T1.Stage_EstimatedProgress, T1.Stage_TransactionValue, T1.Stage_TransactionOriginalValue, T1.Stage_TransactionNonCommittedValue, T1.Stage_TransactionWipValue, T1.Stage_TransactionInvoicedValue, T1.Stage_TransactionDraftInvoicedValue, T1.Stage_TransactionWipAndInvoicedValue, T1.Stage_TransactionWrittenOffValue, T1.Stage_TransactionWipExDraftInvoiceValue, T1.Stage_TransactionInvoiceMarkupValue, T1.Stage_TransactionRevenueMarkupExTax, T1.Stage_TransactionBudgetCost, T1.Stage_TransactionBudgetNonCommittedCost, T1.Stage_TransactionBudgetWipCost, T1.Stage_TransactionBudgetInvoiceCost, T1.Stage_TransactionBudgetWrittenOffCost, T1.Stage_BudgetDate, T1.Stage_TransactionActualCost, T1.Stage_TransactionActualNonCommittedCost, T1.Stage_TransactionActualWipCost, T1.Stage_TransactionActualInvoiceCost, T1.Stage_TransactionActualWrittenOffCost, T1.Stage_ProfitBudget, T1.Stage_ProfitBudgetWIP, T1.Stage_ProfitBudgetNonCommitted, T1.Stage_ProfitBudgetEstimated, T1.Stage_ProfitBudgetInvoiced, T1.Stage_ProfitPercentBudget, T1.Stage_ProfitPercentBudgetNonCommitted, T1.Stage_ProfitPercentBudgetEstimated, T1.Stage_ProfitPercentBudgetInvoiced, T1.Stage_MarkupPercentBudget, T1.Stage_MarkupPercentBudgetNonCommitted, T1.Stage_MarkupPercentBudgetEstimated, T1.Stage_MarkupPercentBudgetInvoiced, T1.Stage_ProfitActual, T1.Stage_ProfitActualWIP, T1.Stage_ProfitActualNonCommitted, T1.Stage_ProfitActualEstimated, T1.Stage_ProfitActualInvoiced, T1.Stage_ProfitPercentActual, T1.Stage_ProfitPercentActualNonCommitted, T1.Stage_ProfitPercentActualEstimated, T1.Stage_ProfitPercentActualInvoiced, T1.Stage_MarkupPercentActual, T1.Stage_MarkupPercentActualNonCommitted, T1.Stage_MarkupPercentActualEstimated, T1.Stage_MarkupPercentActualInvoiced, T1.Stage_ConstructionFeeInclude, T1.Stage_ConstructionFeePercent, T1.Stage_ConstructionFeeValue, T1.Stage_IsActive, T1.Stage_CreatedBy, T1.Stage_CreatedDate, T1.Stage_UpdatedBy, T1.Stage_UpdatedDate, T1.Stage_IsBudgetAutoGenerated, T1.Stage_CalculateResourcingFromBudget, T1.Stage_ForecastDistributionTypeId, T1.Stage_IsLeave, T1.Stage_CompletedDate, T1.Stage_BudgetAtCompletion, T1.Stage_ActualCost, T1.Stage_ActualCostPercentage, T1.Stage_EstimatedValue, T1.Stage_EstimatedValuePercentage, T1.Stage_PlannedValue, T1.Stage_PlannedValuePercentage, T1.Stage_CPI, T1.Stage_SPI, T1.Stage_CostVariance, T1.Stage_CostVariancePercentage, T1.Stage_ScheduleVariance, T1.Stage_ScheduleVariancePercentage, T1.Stage_EstimatedCostAtCompletion, T1.Stage_EstimatedCostToComplete, T1.Stage_InvoicedValuePercentage, T1.Stage_CostRecovery, T1.Stage_CostRecoveryPercentage, T1.Stage_PlannedDuration, T1.Stage_EstimatedDuration, T1.Stage_EstimatedCompletionDate, T1.Stage_EstimatedDurationVariance, T1.Stage_EarnedSchedule, T1.Stage_ActualTime, T1.Stage_ActualTimePercentage, T1.Stage_EarnedScheduleVariance, T1.Stage_EarnedScheduledVariancePercentage, T1.Stage_EVMUpdateDate, T1.Stage_NetEarnedValue, T1.Stage_NetEarnedValuePercentage, T1.Stage_NetPlannedValue, T1.Stage_NetPlannedValuePercentage, T1.Stage_ForceEVMRecalculation, T1.Stage_UnearnedIncome, T1.Stage_PreviousUnearnedIncome)
    FROM (
        SELECT 
            T.Id AS Stage_Id, 
            T.OrganisationId AS Stage_OrganisationId, 
            T.ProjectId AS Stage_ProjectId, 
            T.Sort AS Stage_Sort, 
            T.Position AS Stage_Position, 
            T.IsTemplate AS Stage_IsTemplate, 
            T.PhaseId AS Stage_PhaseId, 
            T.OfficeId AS Stage_OfficeId, 
            T.Name AS Stage_Name, 
            T.ClientNumber AS Stage_ClientNumber, 
            T.Folder AS Stage_Folder, 
            T.Note AS Stage_Note, 
            T.Color AS Stage_Color, 
            T.StatusId AS Stage_StatusId, 
            T.StatusTypeId AS Stage_StatusTypeId, 
            T.SuccessFactor AS Stage_SuccessFactor, 
            T.CostCentreId AS Stage_CostCentreId, 
            T.DisciplineId AS Stage_DisciplineId, 
            T.DocumentPrefixId AS Stage_DocumentPrefixId, 
            T.RateGroupId AS Stage_RateGroupId, 
            T.SpecificRatesOnly AS Stage_SpecificRatesOnly, 
            T.RatesForDate AS Stage_RatesForDate, 
            T.FeeTypeId AS Stage_FeeTypeId, 
            T.ContractAmount AS Stage_ContractAmount, 
            T.ContractPercent AS Stage_ContractPercent, 
            T.IsProjectContractAmount AS Stage_IsProjectContractAmount, 
            T.Fee AS Stage_Fee, 
            T.AgreedFee AS Stage_AgreedFee, 
            T.CapValue AS Stage_CapValue, 
            T.AgreedFeeAndCap AS Stage_AgreedFeeAndCap, 
            T.FeeAndCap AS Stage_FeeAndCap, 
            T.StartDate AS Stage_StartDate, 
            T.EndDate AS Stage_EndDate, 
            T.SpecificTasksOnly AS Stage_SpecificTasksOnly, 
            T.DefaultIsUtilised AS Stage_DefaultIsUtilised, 
            T.DefaultExcludeFromUtilisation AS Stage_DefaultExcludeFromUtilisation, 
            T.Charge AS Stage_Charge, 
            T.Total AS Stage_Total, 
            T.RevenueForecast AS Stage_RevenueForecast, 
            T.ForecastDuration AS Stage_ForecastDuration, 
            T.CustomForecastWarning AS Stage_CustomForecastWarning, 
            T.TaxRuleId AS Stage_TaxRuleId, 
            T.InvoiceTotalExTax AS Stage_InvoiceTotalExTax, 
            T.InvoiceTotalIncTax AS Stage_InvoiceTotalIncTax, 
            T.NetInvoiceTotalExTax AS Stage_NetInvoiceTotalExTax, 
            T.NetInvoiceTotalIncTax AS Stage_NetInvoiceTotalIncTax, 
            T.InvoiceWriteOffExTax AS Stage_InvoiceWriteOffExTax, 
            T.InvoiceWriteOffIncTax AS Stage_InvoiceWriteOffIncTax, 
            T.CreditTotalExTax AS Stage_CreditTotalExTax, 
            T.CreditTotalIncTax AS Stage_CreditTotalIncTax, 
            T.CreditReturningFeeTotalExTax AS Stage_CreditReturningFeeTotalExTax, 
            T.CreditReturningFeeTotalIncTax AS Stage_CreditReturningFeeTotalIncTax, 
            T.InvoiceWriteUpExTax AS Stage_InvoiceWriteUpExTax, 
            T.InvoiceWriteUpIncTax AS Stage_InvoiceWriteUpIncTax, 
            T.TargetChargeTotal AS Stage_TargetChargeTotal, 
            T.BudgetVariance AS Stage_BudgetVariance, 
            T.BudgetPercentComplete AS Stage_BudgetPercentComplete, 
            T.NetResidual AS Stage_NetResidual, 
            T.WriteUpRatio AS Stage_WriteUpRatio, 
            T.CapUsedPercent AS Stage_CapUsedPercent, 
            T.CapAvailablePercent AS Stage_CapAvailablePercent, 
            T.InvoiceWip AS Stage_InvoiceWip, 
            T.InvoicedAndWIP AS Stage_InvoicedAndWIP, 
            T.InvoiceRatio AS Stage_InvoiceRatio, 
            T.InvoiceRatioPercent AS Stage_InvoiceRatioPercent, 
            T.ChargeInvoiced AS Stage_ChargeInvoiced, 
            T.ChargeWIP AS Stage_ChargeWIP, 
            T.FeeLessMargin AS Stage_FeeLessMargin, 
            T.BudgetAtCost AS Stage_BudgetAtCost, 
            T.WrittenOffCost AS Stage_WrittenOffCost, 
            T.TotalCost AS Stage_TotalCost, 
            T.InvoiceAndWip AS Stage_InvoiceAndWip, 
            T.RevenueAndWip AS Stage_RevenueAndWip, 
            T.RevenueTotalExTax AS Stage_RevenueTotalExTax, 
            T.RevenueTotalIncTax AS Stage_RevenueTotalIncTax, 
            T.AdjustedAmountExTax AS Stage_AdjustedAmountExTax, 
            T.AdjustedAmountIncTax AS Stage_AdjustedAmountIncTax, 
            T.LastInvoiceExTax AS Stage_LastInvoiceExTax, 
            T.LastInvoiceDate AS Stage_LastInvoiceDate, 
            T.BudgetEstimate AS Stage_BudgetEstimate, 
            T.Budget AS Stage_Budget, 
            T.BudgetUsed AS Stage_BudgetUsed, 
            T.PercentBudgetUsed AS Stage_PercentBudgetUsed, 
            T.BudgetRemaining AS Stage_BudgetRemaining, 
            T.PercentBudgetRemaining AS Stage_PercentBudgetRemaining, 
            T.Residual AS Stage_Residual, 
            T.PercentComplete AS Stage_PercentComplete, 
            T.PercentToDate AS Stage_PercentToDate, 
            T.EstimatedProgress AS Stage_EstimatedProgress, 
            T.TransactionValue AS Stage_TransactionValue, 
            T.TransactionOriginalValue AS Stage_TransactionOriginalValue, 
            T.TransactionNonCommittedValue AS Stage_TransactionNonCommittedValue, 
            T.TransactionWipValue AS Stage_TransactionWipValue, 
            T.TransactionInvoicedValue AS Stage_TransactionInvoicedValue, 
            T.TransactionDraftInvoicedValue AS Stage_TransactionDraftInvoicedValue, 
            T.TransactionWipAndInvoicedValue AS Stage_TransactionWipAndInvoicedValue, 
            T.TransactionWrittenOffValue AS Stage_TransactionWrittenOffValue, 
            T.TransactionWipExDraftInvoiceValue AS Stage_TransactionWipExDraftInvoiceValue, 
            T.TransactionInvoiceMarkupValue AS Stage_TransactionInvoiceMarkupValue, 
            T.TransactionRevenueMarkupExTax AS Stage_TransactionRevenueMarkupExTax, 
            T.TransactionBudgetCost AS Stage_TransactionBudgetCost, 
            T.TransactionBudgetNonCommittedCost AS Stage_TransactionBudgetNonCommittedCost, 
            T.TransactionBudgetWipCost AS Stage_TransactionBudgetWipCost, 
            T.TransactionBudgetInvoiceCost AS Stage_TransactionBudgetInvoiceCost, 
            T.TransactionBudgetWrittenOffCost AS Stage_TransactionBudgetWrittenOffCost, 
            T.BudgetDate AS Stage_BudgetDate, 
            T.TransactionActualCost AS Stage_TransactionActualCost, 
            T.TransactionActualNonCommittedCost AS Stage_TransactionActualNonCommittedCost, 
            T.TransactionActualWipCost AS Stage_TransactionActualWipCost, 
            T.TransactionActualInvoiceCost AS Stage_TransactionActualInvoiceCost, 
            T.TransactionActualWrittenOffCost AS Stage_TransactionActualWrittenOffCost, 
            T.ProfitBudget AS Stage_ProfitBudget, 
            T.ProfitBudgetWIP AS Stage_ProfitBudgetWIP, 
            T.ProfitBudgetNonCommitted AS Stage_ProfitBudgetNonCommitted, 
            T.ProfitBudgetEstimated AS Stage_ProfitBudgetEstimated, 
            T.ProfitBudgetInvoiced AS Stage_ProfitBudgetInvoiced, 
            T.ProfitPercentBudget AS Stage_ProfitPercentBudget, 
            T.ProfitPercentBudgetNonCommitted AS Stage_ProfitPercentBudgetNonCommitted, 
            T.ProfitPercentBudgetEstimated AS Stage_ProfitPercentBudgetEstimated, 
            T.ProfitPercentBudgetInvoiced AS Stage_ProfitPercentBudgetInvoiced, 
            T.MarkupPercentBudget AS Stage_MarkupPercentBudget, 
            T.MarkupPercentBudgetNonCommitted AS Stage_MarkupPercentBudgetNonCommitted, 
            T.MarkupPercentBudgetEstimated AS Stage_MarkupPercentBudgetEstimated, 
            T.MarkupPercentBudgetInvoiced AS Stage_MarkupPercentBudgetInvoiced, 
            T.ProfitActual AS Stage_ProfitActual, 
            T.ProfitActualWIP AS Stage_ProfitActualWIP, 
            T.ProfitActualNonCommitted AS Stage_ProfitActualNonCommitted, 
            T.ProfitActualEstimated AS Stage_ProfitActualEstimated, 
            T.ProfitActualInvoiced AS Stage_ProfitActualInvoiced, 
            T.ProfitPercentActual AS Stage_ProfitPercentActual, 
            T.ProfitPercentActualNonCommitted AS Stage_ProfitPercentActualNonCommitted, 
            T.ProfitPercentActualEstimated AS Stage_ProfitPercentActualEstimated, 
            T.ProfitPercentActualInvoiced AS Stage_ProfitPercentActualInvoiced, 
            T.MarkupPercentActual AS Stage_MarkupPercentActual, 
            T.MarkupPercentActualNonCommitted AS Stage_MarkupPercentActualNonCommitted, 
            T.MarkupPercentActualEstimated AS Stage_MarkupPercentActualEstimated, 
            T.MarkupPercentActualInvoiced AS Stage_MarkupPercentActualInvoiced, 
            T.ConstructionFeeInclude AS Stage_ConstructionFeeInclude, 
            T.ConstructionFeePercent AS Stage_ConstructionFeePercent, 
            T.ConstructionFeeValue AS Stage_ConstructionFeeValue, 
            T.IsActive AS Stage_IsActive, 
            T.CreatedBy AS Stage_CreatedBy, 
            T.CreatedDate AS Stage_CreatedDate, 
            T.UpdatedBy AS Stage_UpdatedBy, 
            T.UpdatedDate AS Stage_UpdatedDate, 
            T.IsBudgetAutoGenerated AS Stage_IsBudgetAutoGenerated, 
            T.CalculateResourcingFromBudget AS Stage_CalculateResourcingFromBudget, 
            T.ForecastDistributionTypeId AS Stage_ForecastDistributionTypeId, 
            T.IsLeave AS Stage_IsLeave, 
            T.CompletedDate AS Stage_CompletedDate, 
            T.BudgetAtCompletion AS Stage_BudgetAtCompletion, 
            T.ActualCost AS Stage_ActualCost, 
            T.ActualCostPercentage AS Stage_ActualCostPercentage, 
            T.EstimatedValue AS Stage_EstimatedValue, 
            T.EstimatedValuePercentage AS Stage_EstimatedValuePercentage, 
            T.PlannedValue AS Stage_PlannedValue, 
            T.PlannedValuePercentage AS Stage_PlannedValuePercentage, 
            T.CPI AS Stage_CPI, 
            T.SPI AS Stage_SPI, 
            T.CostVariance AS Stage_CostVariance, 
            T.CostVariancePercentage AS Stage_CostVariancePercentage, 
            T.ScheduleVariance AS Stage_ScheduleVariance, 
            T.ScheduleVariancePercentage AS Stage_ScheduleVariancePercentage, 
            T.EstimatedCostAtCompletion AS Stage_EstimatedCostAtCompletion, 
            T.EstimatedCostToComplete AS Stage_EstimatedCostToComplete, 
            T.InvoicedValuePercentage AS Stage_InvoicedValuePercentage, 
            T.CostRecovery AS Stage_CostRecovery, 
            T.CostRecoveryPercentage AS Stage_CostRecoveryPercentage, 
            T.PlannedDuration AS Stage_PlannedDuration, 
            T.EstimatedDuration AS Stage_EstimatedDuration, 
            T.EstimatedCompletionDate AS Stage_EstimatedCompletionDate, 
            T.EstimatedDurationVariance AS Stage_EstimatedDurationVariance, 
            T.EarnedSchedule AS Stage_EarnedSchedule, 
            T.ActualTime AS Stage_ActualTime, 
            T.ActualTimePercentage AS Stage_ActualTimePercentage, 
            T.EarnedScheduleVariance AS Stage_EarnedScheduleVariance, 
            T.EarnedScheduledVariancePercentage AS Stage_EarnedScheduledVariancePercentage, 
            T.EVMUpdateDate AS Stage_EVMUpdateDate, 
            T.NetEarnedValue AS Stage_NetEarnedValue, 
            T.NetEarnedValuePercentage AS Stage_NetEarnedValuePercentage, 
            T.NetPlannedValue AS Stage_NetPlannedValue, 
            T.NetPlannedValuePercentage AS Stage_NetPlannedValuePercentage, 
            T.ForceEVMRecalculation AS Stage_ForceEVMRecalculation, 
            T.UnearnedIncome AS Stage_UnearnedIncome, 
            T.PreviousUnearnedIncome AS Stage_PreviousUnearnedIncome, 
            True AS _from0
        FROM PracticeDbContext.Stages AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view that turns the CostCentres entity set into store-side CostCentre
        /// instances. Like the other methods in this class, it holds no state and returns a new
        /// object each time. Its column set matches the Discipline view below name for name, but
        /// the source set and the constructed type differ, so an edit made to one of these two
        /// views is not picked up by the other.
        /// </summary>
        private static DbMappingView GetView31()
        {
            // The query copies each CostCentre property under a CostCentre_ alias and then calls
            // the CostCentre constructor with those aliases in property order. The text is parsed
            // as Entity SQL only at run time, so a misspelt property or set name still builds and
            // fails only when this view is loaded. The FROM clause names the container and set as
            // PracticeDbContext.CostCentres; renaming either in the model leaves this string
            // pointing at a name that no longer exists.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing CostCentre
        [CodeFirstDatabaseSchema.CostCentre](T1.CostCentre_Id, T1.CostCentre_OrganisationId, T1.CostCentre_Code, T1.CostCentre_Name, T1.CostCentre_AccountCode, T1.CostCentre_Active, T1.CostCentre_IsDefault, T1.CostCentre_CreatedBy, T1.CostCentre_CreatedDate, T1.CostCentre_UpdatedBy, T1.CostCentre_UpdatedDate, T1.CostCentre_LiabilityAccountCode)
    FROM (
        SELECT 
            T.Id AS CostCentre_Id, 
            T.OrganisationId AS CostCentre_OrganisationId, 
            T.Code AS CostCentre_Code, 
            T.Name AS CostCentre_Name, 
            T.AccountCode AS CostCentre_AccountCode, 
            T.Active AS CostCentre_Active, 
            T.IsDefault AS CostCentre_IsDefault, 
            T.CreatedBy AS CostCentre_CreatedBy, 
            T.CreatedDate AS CostCentre_CreatedDate, 
            T.UpdatedBy AS CostCentre_UpdatedBy, 
            T.UpdatedDate AS CostCentre_UpdatedDate, 
            T.LiabilityAccountCode AS CostCentre_LiabilityAccountCode, 
            True AS _from0
        FROM PracticeDbContext.CostCentres AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view that turns the Disciplines entity set into store-side Discipline
        /// instances. It uses the same twelve columns as the CostCentre view, from Id and
        /// OrganisationId through the audit fields to LiabilityAccountCode, with its own
        /// Discipline_ aliases. Because of that prefix, the inner aliases of the two queries never
        /// share a name, even though their source property names are identical.
        /// </summary>
        private static DbMappingView GetView32()
        {
            // Each entity in Disciplines gives one Discipline instance whose values match it
            // column for column, with no filtering. So a row marked inactive or not default is
            // mapped like any other, and Active and IsDefault pass through unchanged. The order of
            // the T1.Discipline_ arguments has to match the Discipline type's property order. For
            // example, putting Discipline_Name before Discipline_Code would load the name into the
            // code column and the code into the name column, since both are passed by position.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Discipline
        [CodeFirstDatabaseSchema.Discipline](T1.Discipline_Id, T1.Discipline_OrganisationId, T1.Discipline_Code, T1.Discipline_Name, T1.Discipline_AccountCode, T1.Discipline_Active, T1.Discipline_IsDefault, T1.Discipline_CreatedBy, T1.Discipline_CreatedDate, T1.Discipline_UpdatedBy, T1.Discipline_UpdatedDate, T1.Discipline_LiabilityAccountCode)
    FROM (
        SELECT 
            T.Id AS Discipline_Id, 
            T.OrganisationId AS Discipline_OrganisationId, 
            T.Code AS Discipline_Code, 
            T.Name AS Discipline_Name, 
            T.AccountCode AS Discipline_AccountCode, 
            T.Active AS Discipline_Active, 
            T.IsDefault AS Discipline_IsDefault, 
            T.CreatedBy AS Discipline_CreatedBy, 
            T.CreatedDate AS Discipline_CreatedDate, 
            T.UpdatedBy AS Discipline_UpdatedBy, 
            T.UpdatedDate AS Discipline_UpdatedDate, 
            T.LiabilityAccountCode AS Discipline_LiabilityAccountCode, 
            True AS _from0
        FROM PracticeDbContext.Disciplines AS T
    ) AS T1");
        }
        
        /// <summary>
        /// Builds the view that turns the DocumentPrefixes entity set into store-side
        /// DocumentPrefix instances. This type has fewer columns than the other three. It has
        /// Prefix and Description in place of Code and Name, no account codes, and IsActive rather
        /// than the Active flag used by CostCentre and Discipline. So copying columns from one of
        /// those views into this one means renaming them to match this type's properties.
        /// </summary>
        private static DbMappingView GetView33()
        {
            // The inner SELECT renames each property of T with a DocumentPrefix_ alias, and the
            // outer SELECT VALUE returns the constructed DocumentPrefix objects directly rather
            // than rows that contain them. The query keeps the same positional rule as the others:
            // the arguments run Id, OrganisationId, Prefix, Description, IsActive, then the four
            // audit fields. Any reordering of the DocumentPrefix type's properties has to be
            // mirrored here. Because the string is verbatim, any double quote added inside it has
            // to be written twice.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing DocumentPrefix
        [CodeFirstDatabaseSchema.DocumentPrefix](T1.DocumentPrefix_Id, T1.DocumentPrefix_OrganisationId, T1.DocumentPrefix_Prefix, T1.DocumentPrefix_Description, T1.DocumentPrefix_IsActive, T1.DocumentPrefix_CreatedBy, T1.DocumentPrefix_CreatedDate, T1.DocumentPrefix_UpdatedBy, T1.DocumentPrefix_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS DocumentPrefix_Id, 
            T.OrganisationId AS DocumentPrefix_OrganisationId, 
            T.Prefix AS DocumentPrefix_Prefix, 
            T.Description AS DocumentPrefix_Description, 
            T.IsActive AS DocumentPrefix_IsActive, 
            T.CreatedBy AS DocumentPrefix_CreatedBy, 
            T.CreatedDate AS DocumentPrefix_CreatedDate, 
            T.UpdatedBy AS DocumentPrefix_UpdatedBy, 
            T.UpdatedDate AS DocumentPrefix_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.DocumentPrefixes AS T
    ) AS T1");
        }
    }
}
