/*
 * Supplies Entity Framework 6 with prebuilt mapping views for three entity sets, as part of a
 * partial class deriving from DbMappingViewCache. Each private static method holds one Entity SQL
 * query as a constant string and wraps it in a new DbMappingView. Every query reads all rows of a
 * set in the PracticeDbContext container. It renames each property in an inner SELECT and then
 * builds an instance of the matching CodeFirstDatabaseSchema type from those renamed columns. The
 * methods share no state and need no call order, and because they are private they can only be
 * reached from inside this class.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Infrastructure.MappingViews;

    #region Views for extent 'BaseEntitySets'

    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Returns the view that turns each row of PracticeDbContext.Projects into a
        /// CodeFirstDatabaseSchema.Project. The query text is fixed at compile time, and every call
        /// allocates a new DbMappingView around that same constant. Any change to the Project
        /// properties on either side needs the inner alias list and the outer constructor argument
        /// list changed together.
        /// </summary>
        private static DbMappingView GetView27()
        {
            // The outer type constructor takes its arguments by position, not by name, so their
            // order must follow the member order of CodeFirstDatabaseSchema.Project. In the inner
            // SELECT, each property T.X gets the alias Project_X, and the outer list reads it back
            // as T1.Project_X. For example, T.Number becomes T1.Project_Number, the eighth
            // argument. There is no WHERE clause, so rows with IsActive, IsTemplate or IsLegacy
            // set either way all pass through. SELECT VALUE yields the constructed objects
            // themselves rather than rows that wrap them. The square brackets escape the qualified
            // type name, and the text after -- is an Entity SQL comment that is ignored when the
            // query is parsed.
            const string eSqlViewDefinition = @"
    SELECT VALUE -- Constructing Project
        [CodeFirstDatabaseSchema.Project](T1.Project_Id, T1.Project_OrganisationId, T1.Project_OfficeId, T1.Project_IsOfficeProject, T1.Project_IsDefault, T1.Project_EnablePhases, T1.Project_IsFlat, T1.Project_Number, T1.Project_NumberingId, T1.Project_Prefix, T1.Project_PrefixNumber, T1.Project_NumberFormatted, T1.Project_Suffix, T1.Project_Name, T1.Project_ReferenceName, T1.Project_ClientRefNumber, T1.Project_Scope, T1.Project_StatusTypeId, T1.Project_StatusId, T1.Project_ProjectTypeId, T1.Project_CurrencyId, T1.Project_AddressId, T1.Project_DefaultRateGroupId, T1.Project_RateDate, T1.Project_StartDate, T1.Project_EndDate, T1.Project_LastViewed, T1.Project_LastActivityDate, T1.Project_ActiveTasksCount, T1.Project_ActiveStagesCount, T1.Project_ProjectContactCount, T1.Project_Documents, T1.Project_Images, T1.Project_TransactionCount, T1.Project_OfficeExpensesCount, T1.Project_MinWipDate, T1.Project_TaskCompletePercent, T1.Project_StatisticsUpdatedDate, T1.Project_Invoices, T1.Project_DraftInvoices, T1.Project_OwingInvoices, T1.Project_InvoiceTotalExTax, T1.Project_InvoiceTotalIncTax, T1.Project_NetInvoiceTotalExTax, T1.Project_NetInvoiceTotalIncTax, T1.Project_InvoiceWriteOffExTax, T1.Project_InvoiceWriteOffIncTax, T1.Project_CreditTotalExTax, T1.Project_CreditTotalIncTax, T1.Project_CreditReturningFeeTotalExTax, T1.Project_CreditReturningFeeTotalIncTax, T1.Project_PaymentTotalIncTax, T1.Project_OwingTotalIncTax, T1.Project_InvoicePaymentDays, T1.Project_MinOwingInvoiceDate, T1.Project_MinOwingDueDate, T1.Project_MaxUnpaidInvoiceDate, T1.Project_MaxUnpaidInvoiceDueDate, T1.Project_InvoiceAndWip, T1.Project_RevenueAndWip, T1.Project_RevenueTotalExTax, T1.Project_RevenueTotalIncTax, T1.Project_AdjustedAmountExTax, T1.Project_AdjustedAmountIncTax, T1.Project_LastInvoiceExTax, T1.Project_LastInvoiceDate, T1.Project_Fee, T1.Project_Cap, T1.Project_AgreedFeeAndCap, T1.Project_FeeAndCap, T1.Project_AgreedFee, T1.Project_Budget, T1.Project_BudgetUsed, T1.Project_PercentBudgetUsed, T1.Project_BudgetRemaining, T1.Project_PercentBudgetRemaining, T1.Project_Residual, T1.Project_NetResidual, T1.Project_NetResidualWIP, T1.Project_ChargeInvoiced, T1.Project_ChargeWIP, T1.Project_InvoiceWip, T1.Project_InvoicedAndWIP, T1.Project_WriteUpRatio, T1.Project_TransactionValue, T1.Project_TransactionOriginalValue, T1.Project_TransactionNonCommittedValue, T1.Project_TransactionWipValue, T1.Project_TransactionWipExDraftInvoiceValue, T1.Project_TransactionDraftInvoiceValue, T1.Project_TransactionInvoicedValue, T1.Project_TransactionWipAndInvoicedValue, T1.Project_TransactionWrittenOffValue, T1.Project_TransactionInvoiceMarkupValue, T1.Project_TransactionRevenueMarkupExTax, T1.Project_TransactionBudgetCost, T1.Project_TransactionBudgetNonCommittedCost, T1.Project_TransactionBudgetWipCost, T1.Project_TransactionBudgetInvoiceCost, T1.Project_TransactionActualCost, T1.Project_TransactionActualNonCommittedCost, T1.Project_TransactionActualWipCost, T1.Project_TransactionActualInvoiceCost, T1.Project_ProfitBudget, T1.Project_ProfitBudgetNonCommitted, T1.Project_ProfitBudgetEstimated, T1.Project_ProfitBudgetInvoiced, T1.Project_ProfitPercentBudget, T1.Project_ProfitPercentBudgetNonCommitted, T1.Project_ProfitPercentBudgetEstimated, T1.Project_ProfitPercentBudgetInvoiced, T1.Project_MarkupPercentBudget, T1.Project_MarkupPercentBudgetNonCommitted, T1.Project_MarkupPercentBudgetEstimated, T1.Project_MarkupPercentBudgetInvoiced, T1.Project_ProfitActual, T1.Project_ProfitActualNonCommitted, T1.Project_ProfitActualEstimated, T1.Project_ProfitActualInvoiced, T1.Project_ProfitPercentActual, T1.Project_ProfitPercentActualNonCommitted, T1.Project_ProfitPercentActualEstimated, T1.Project_ProfitPercentActualInvoiced, T1.Project_MarkupPercentActual, T1.Project_MarkupPercentActualNonCommitted, T1.Project_MarkupPercentActualEstimated, T1.Project_MarkupPercentActualInvoiced, T1.Project_ConstructionTotalValue, T1.Project_ConstructionTotalVariations, T1.Project_ConstructionPercent, T1.Project_ConstructionFee, T1.Project_ConstructionFeeAllocateToCompleteStages, T1.Project_IsActive, T1.Project_ArchiveLocation, T1.Project_DefaultCostCentreId, T1.Project_DefaultDisciplineId, T1.Project_DefaultFeeTypeId, T1.Project_DefaultStatusId, T1.Project_IsTemplate, T1.Project_IsDefaultTemplate, T1.Project_IsActiveTemplate, T1.Project_ExchangeRateType, T1.Project_ExchangeRate, T1.Project_IsLegacy, T1.Project_SelvefenProjectFolderCreatedBy, T1.Project_SelvefenProjectId, T1.Project_CreatedBy, T1.Project_CreatedDate, T1.Project_UpdatedBy, T1.Project_UpdatedDate, T1.Project_BudgetAtCompletion, T1.Project_ActualCost, T1.Project_ActualCostPercentage, T1.Project_EstimatedValue, T1.Project_EstimatedValuePercentage, T1.Project_PlannedValue, T1.Project_PlannedValuePercentage, T1.Project_CPI, T1.Project_SPI, T1.Project_CostVariance, T1.Project_CostVariancePercentage, T1.Project_ScheduleVariance, T1.Project_ScheduleVariancePercentage, T1.Project_EstimatedCostAtCompletion, T1.Project_EstimatedCostToComplete, T1.Project_InvoicedValuePercentage, T1.Project_CostRecovery, T1.Project_CostRecoveryPercentage, T1.Project_PlannedDuration, T1.Project_EstimatedDuration, T1.Project_EstimatedCompletionDate, T1.Project_EstimatedDurationVariance, T1.Project_EarnedSchedule, T1.Project_ActualTime, T1.Project_ActualTimePercentage, T1.Project_EarnedScheduleVariance, T1.Project_EarnedScheduledVariancePercentage, T1.Project_Rating, T1.Project_EVMUpdateDate, T1.Project_NetEarnedValue, T1.Project_NetEarnedValuePercentage, T1.Project_NetPlannedValue, T1.Project_NetPlannedValuePercentage, T1.Project_IPI)
    FROM (
        SELECT 
            T.Id AS Project_Id, 
            T.OrganisationId AS Project_OrganisationId, 
            T.OfficeId AS Project_OfficeId, 
            T.IsOfficeProject AS Project_IsOfficeProject, 
            T.IsDefault AS Project_IsDefault, 
            T.EnablePhases AS Project_EnablePhases, 
            T.IsFlat AS Project_IsFlat, 
            T.Number AS Project_Number, 
            T.NumberingId AS Project_NumberingId, 
            T.Prefix AS Project_Prefix, 
            T.PrefixNumber AS Project_PrefixNumber, 
            T.NumberFormatted AS Project_NumberFormatted, 
            T.Suffix AS Project_Suffix, 
            T.Name AS Project_Name, 
            T.ReferenceName AS Project_ReferenceName, 
            T.ClientRefNumber AS Project_ClientRefNumber, 
            T.Scope AS Project_Scope, 
            T.StatusTypeId AS Project_StatusTypeId, 
            T.StatusId AS Project_StatusId, 
            T.ProjectTypeId AS Project_ProjectTypeId, 
            T.CurrencyId AS Project_CurrencyId, 
            T.AddressId AS Project_AddressId, 
            T.DefaultRateGroupId AS Project_DefaultRateGroupId, 
            T.RateDate AS Project_RateDate, 
            T.StartDate AS Project_StartDate, 
            T.EndDate AS Project_EndDate, 
            T.LastViewed AS Project_LastViewed, 
            T.LastActivityDate AS Project_LastActivityDate, 
            T.ActiveTasksCount AS Project_ActiveTasksCount, 
            T.ActiveStagesCount AS Project_ActiveStagesCount, 
            T.ProjectContactCount AS Project_ProjectContactCount, 
            T.Documents AS Project_Documents, 
            T.Images AS Project_Images, 
            T.TransactionCount AS Project_TransactionCount, 
            T.OfficeExpensesCount AS Project_OfficeExpensesCount, 
            T.MinWipDate AS Project_MinWipDate, 
            T.TaskCompletePercent AS Project_TaskCompletePercent, 
            T.StatisticsUpdatedDate AS Project_StatisticsUpdatedDate, 
            T.Invoices AS Project_Invoices, 
            T.DraftInvoices AS Project_DraftInvoices, 
            T.OwingInvoices AS Project_OwingInvoices, 
            T.InvoiceTotalExTax AS Project_InvoiceTotalExTax, 
            T.InvoiceTotalIncTax AS Project_InvoiceTotalIncTax, 
            T.NetInvoiceTotalExTax AS Project_NetInvoiceTotalExTax, 
            T.NetInvoiceTotalIncTax AS Project_NetInvoiceTotalIncTax, 
            T.InvoiceWriteOffExTax AS Project_InvoiceWriteOffExTax, 
            T.InvoiceWriteOffIncTax AS Project_InvoiceWriteOffIncTax, 
            T.CreditTotalExTax AS Project_CreditTotalExTax, 
            T.CreditTotalIncTax AS Project_CreditTotalIncTax, 
            T.CreditReturningFeeTotalExTax AS Project_CreditReturningFeeTotalExTax, 
            T.CreditReturningFeeTotalIncTax AS Project_CreditReturningFeeTotalIncTax, 
            T.PaymentTotalIncTax AS Project_PaymentTotalIncTax, 
            T.OwingTotalIncTax AS Project_OwingTotalIncTax, 
            T.InvoicePaymentDays AS Project_InvoicePaymentDays, 
            T.MinOwingInvoiceDate AS Project_MinOwingInvoiceDate, 
            T.MinOwingDueDate AS Project_MinOwingDueDate, 
            T.MaxUnpaidInvoiceDate AS Project_MaxUnpaidInvoiceDate, 
            T.MaxUnpaidInvoiceDueDate AS Project_MaxUnpaidInvoiceDueDate, 
            T.InvoiceAndWip AS Project_InvoiceAndWip, 
            T.RevenueAndWip AS Project_RevenueAndWip, 
            T.RevenueTotalExTax AS Project_RevenueTotalExTax, 
            T.RevenueTotalIncTax AS Project_RevenueTotalIncTax, 
            T.AdjustedAmountExTax AS Project_AdjustedAmountExTax, 
            T.AdjustedAmountIncTax AS Project_AdjustedAmountIncTax, 
            T.LastInvoiceExTax AS Project_LastInvoiceExTax, 
            T.LastInvoiceDate AS Project_LastInvoiceDate, 
            T.Fee AS Project_Fee, 
            T.Cap AS Project_Cap, 
            T.AgreedFeeAndCap AS Project_AgreedFeeAndCap, 
            T.FeeAndCap AS Project_FeeAndCap, 
            T.AgreedFee AS Project_AgreedFee, 
            T.Budget AS Project_Budget, 
            T.BudgetUsed AS Project_BudgetUsed, 
            T.PercentBudgetUsed AS Project_PercentBudgetUsed, 
            T.BudgetRemaining AS Project_BudgetRemaining, 
            T.PercentBudgetRemaining AS Project_PercentBudgetRemaining, 
            T.Residual AS Project_Residual, 
            T.NetResidual AS Project_NetResidual, 
            T.NetResidualWIP AS Project_NetResidualWIP, 
            T.ChargeInvoiced AS Project_ChargeInvoiced, 
            T.ChargeWIP AS Project_ChargeWIP, 
            T.InvoiceWip AS Project_InvoiceWip, 
            T.InvoicedAndWIP AS Project_InvoicedAndWIP, 
            T.WriteUpRatio AS Project_WriteUpRatio, 
            T.TransactionValue AS Project_TransactionValue, 
            T.TransactionOriginalValue AS Project_TransactionOriginalValue, 
            T.TransactionNonCommittedValue AS Project_TransactionNonCommittedValue, 
            T.TransactionWipValue AS Project_TransactionWipValue, 
            T.TransactionWipExDraftInvoiceValue AS Project_TransactionWipExDraftInvoiceValue, 
            T.TransactionDraftInvoiceValue AS Project_TransactionDraftInvoiceValue, 
            T.TransactionInvoicedValue AS Project_TransactionInvoicedValue, 
            T.TransactionWipAndInvoicedValue AS Project_TransactionWipAndInvoicedValue, 
            T.TransactionWrittenOffValue AS Project_TransactionWrittenOffValue, 
            T.TransactionInvoiceMarkupValue AS Project_TransactionInvoiceMarkupValue, 
            T.TransactionRevenueMarkupExTax AS Project_TransactionRevenueMarkupExTax, 
            T.TransactionBudgetCost AS Project_TransactionBudgetCost, 
            T.TransactionBudgetNonCommittedCost AS Project_TransactionBudgetNonCommittedCost, 
            T.TransactionBudgetWipCost AS Project_TransactionBudgetWipCost, 
            T.TransactionBudgetInvoiceCost AS Project_TransactionBudgetInvoiceCost, 
            T.TransactionActualCost AS Project_TransactionActualCost, 
            T.TransactionActualNonCommittedCost AS Project_TransactionActualNonCommittedCost, 
            T.TransactionActualWipCost AS Project_TransactionActualWipCost, 
            T.TransactionActualInvoiceCost AS Project_TransactionActualInvoiceCost, 
            T.ProfitBudget AS Project_ProfitBudget, 
            T.ProfitBudgetNonCommitted AS Project_ProfitBudgetNonCommitted, 
            T.ProfitBudgetEstimated AS Project_ProfitBudgetEstimated, 
            T.ProfitBudgetInvoiced AS Project_ProfitBudgetInvoiced, 
            T.ProfitPercentBudget AS Project_ProfitPercentBudget, 
            T.ProfitPercentBudgetNonCommitted AS Project_ProfitPercentBudgetNonCommitted, 
            T.ProfitPercentBudgetEstimated AS Project_ProfitPercentBudgetEstimated, 
            T.ProfitPercentBudgetInvoiced AS Project_ProfitPercentBudgetInvoiced, 
            T.MarkupPercentBudget AS Project_MarkupPercentBudget, 
            T.MarkupPercentBudgetNonCommitted AS Project_MarkupPercentBudgetNonCommitted, 
            T.MarkupPercentBudgetEstimated AS Project_MarkupPercentBudgetEstimated, 
            T.MarkupPercentBudgetInvoiced AS Project_MarkupPercentBudgetInvoiced, 
            T.ProfitActual AS Project_ProfitActual, 
            T.ProfitActualNonCommitted AS Project_ProfitActualNonCommitted, 
            T.ProfitActualEstimated AS Project_ProfitActualEstimated, 
            T.ProfitActualInvoiced AS Project_ProfitActualInvoiced, 
            T.ProfitPercentActual AS Project_ProfitPercentActual, 
            T.ProfitPercentActualNonCommitted AS Project_ProfitPercentActualNonCommitted, 
            T.ProfitPercentActualEstimated AS Project_ProfitPercentActualEstimated, 
            T.ProfitPercentActualInvoiced AS Project_ProfitPercentActualInvoiced, 
            T.MarkupPercentActual AS Project_MarkupPercentActual, 
            T.MarkupPercentActualNonCommitted AS Project_MarkupPercentActualNonCommitted, 
            T.MarkupPercentActualEstimated AS Project_MarkupPercentActualEstimated, 
            T.MarkupPercentActualInvoiced AS Project_MarkupPercentActualInvoiced, 
            T.ConstructionTotalValue AS Project_ConstructionTotalValue, 
            T.ConstructionTotalVariations AS Project_ConstructionTotalVariations, 
            T.ConstructionPercent AS Project_ConstructionPercent, 
            T.ConstructionFee AS Project_ConstructionFee, 
            T.ConstructionFeeAllocateToCompleteStages AS Project_ConstructionFeeAllocateToCompleteStages, 
            T.IsActive AS Project_IsActive, 
            T.ArchiveLocation AS Project_ArchiveLocation, 
            T.DefaultCostCentreId AS Project_DefaultCostCentreId, 
            T.DefaultDisciplineId AS Project_DefaultDisciplineId, 
            T.DefaultFeeTypeId AS Project_DefaultFeeTypeId, 
            T.DefaultStatusId AS Project_DefaultStatusId, 
            T.IsTemplate AS Project_IsTemplate, 
            T.IsDefaultTemplate AS Project_IsDefaultTemplate, 
            T.IsActiveTemplate AS Project_IsActiveTemplate, 
            T.ExchangeRateType AS Project_ExchangeRateType, 
            T.ExchangeRate AS Project_ExchangeRate, 
            T.IsLegacy AS Project_IsLegacy, 
            T.SelvefenProjectFolderCreatedBy AS Project_SelvefenProjectFolderCreatedBy, 
            T.SelvefenProjectId AS Project_SelvefenProjectId, 
            T.CreatedBy AS Project_CreatedBy, 
            T.CreatedDate AS Project_CreatedDate, 
            T.UpdatedBy AS Project_UpdatedBy, 
            T.UpdatedDate AS Project_UpdatedDate, 
            T.BudgetAtCompletion AS Project_BudgetAtCompletion, 
            T.ActualCost AS Project_ActualCost, 
            T.ActualCostPercentage AS Project_ActualCostPercentage, 
            T.EstimatedValue AS Project_EstimatedValue, 
            T.EstimatedValuePercentage AS Project_EstimatedValuePercentage, 
            T.PlannedValue AS Project_PlannedValue, 
            T.PlannedValuePercentage AS Project_PlannedValuePercentage, 
            T.CPI AS Project_CPI, 
            T.SPI AS Project_SPI, 
            T.CostVariance AS Project_CostVariance, 
            T.CostVariancePercentage AS Project_CostVariancePercentage, 
            T.ScheduleVariance AS Project_ScheduleVariance, 
            T.ScheduleVariancePercentage AS Project_ScheduleVariancePercentage, 
            T.EstimatedCostAtCompletion AS Project_EstimatedCostAtCompletion, 
            T.EstimatedCostToComplete AS Project_EstimatedCostToComplete, 
            T.InvoicedValuePercentage AS Project_InvoicedValuePercentage, 
            T.CostRecovery AS Project_CostRecovery, 
            T.CostRecoveryPercentage AS Project_CostRecoveryPercentage, 
            T.PlannedDuration AS Project_PlannedDuration, 
            T.EstimatedDuration AS Project_EstimatedDuration, 
            T.EstimatedCompletionDate AS Project_EstimatedCompletionDate, 
            T.EstimatedDurationVariance AS Project_EstimatedDurationVariance, 
            T.EarnedSchedule AS Project_EarnedSchedule, 
            T.ActualTime AS Project_ActualTime, 
            T.ActualTimePercentage AS Project_ActualTimePercentage, 
            T.EarnedScheduleVariance AS Project_EarnedScheduleVariance, 
            T.EarnedScheduledVariancePercentage AS Project_EarnedScheduledVariancePercentage, 
            T.Rating AS Project_Rating, 
            T.EVMUpdateDate AS Project_EVMUpdateDate, 
            T.NetEarnedValue AS Project_NetEarnedValue, 
            T.NetEarnedValuePercentage AS Project_NetEarnedValuePercentage, 
            T.NetPlannedValue AS Project_NetPlannedValue, 
            T.NetPlannedValuePercentage AS Project_NetPlannedValuePercentage, 
            T.IPI AS Project_IPI, 
            True AS _from0
        FROM PracticeDbContext.Projects AS T
    ) AS T1";

            // DbMappingView only stores the Entity SQL text here, so a typo in a column or set
            // name is not caught by this line. It shows up only when Entity Framework parses the
            // view while it loads the mapping.
            return new DbMappingView(eSqlViewDefinition);
        }
        /// <summary>
        /// Returns the view for the Currency set, built the same way as the Project view but over
        /// twelve columns. It holds no state and does not depend on the other two view methods, so
        /// the three can be edited on their own.
        /// </summary>
        private static DbMappingView GetView28()
        {
            // The argument list runs Id, OrganisationId, Code, Description, Symbol, Rate,
            // IsDefault, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, which is twelve
            // positions. Each position must line up with the same member of
            // CodeFirstDatabaseSchema.Currency, so T1.Currency_Code in third place feeds the
            // type's third member. The FROM clause names the extent PracticeDbContext.Currency,
            // while the other two views read Projects and Forecasts. Because the name is matched
            // literally, it must be written exactly as it stands. As in the other views, there is
            // no filter, so inactive and non-default currencies are included.
            const string eSqlViewDefinition = @"
    SELECT VALUE -- Constructing Currency
        [CodeFirstDatabaseSchema.Currency](T1.Currency_Id, T1.Currency_OrganisationId, T1.Currency_Code, T1.Currency_Description, T1.Currency_Symbol, T1.Currency_Rate, T1.Currency_IsDefault, T1.Currency_IsActive, T1.Currency_CreatedBy, T1.Currency_CreatedDate, T1.Currency_UpdatedBy, T1.Currency_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Currency_Id, 
            T.OrganisationId AS Currency_OrganisationId, 
            T.Code AS Currency_Code, 
            T.Description AS Currency_Description, 
            T.Symbol AS Currency_Symbol, 
            T.Rate AS Currency_Rate, 
            T.IsDefault AS Currency_IsDefault, 
            T.IsActive AS Currency_IsActive, 
            T.CreatedBy AS Currency_CreatedBy, 
            T.CreatedDate AS Currency_CreatedDate, 
            T.UpdatedBy AS Currency_UpdatedBy, 
            T.UpdatedDate AS Currency_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.Currency AS T
    ) AS T1";

            // Wraps the constant Currency query text in a new DbMappingView on every call. The
            // text is not parsed here, so any errors in it surface only when Entity Framework
            // loads the mapping views.
            return new DbMappingView(eSqlViewDefinition);
        }
        /// <summary>
        /// Returns the view for the Forecasts set, with eleven columns. It follows the same
        /// two-level shape as the Project and Currency views: an inner projection that aliases each
        /// property, and an outer constructor that reads those aliases.
        /// </summary>
        private static DbMappingView GetView29()
        {
            // The argument order is not grouped by meaning: Amount and Date come tenth and
            // eleventh, after the audit columns CreatedBy to UpdatedDate. That order must match
            // the member order of CodeFirstDatabaseSchema.Forecast. Moving Amount up next to
            // ProjectId, for example, would feed each value to the wrong member. Both ProjectId
            // and StageId are copied straight across as plain columns; the query joins no other
            // set. Each Forecasts row therefore yields exactly one Forecast, with no filtering on
            // IsActive.
            const string eSqlViewDefinition = @"
    SELECT VALUE -- Constructing Forecast
        [CodeFirstDatabaseSchema.Forecast](T1.Forecast_Id, T1.Forecast_OrganisationId, T1.Forecast_ProjectId, T1.Forecast_StageId, T1.Forecast_IsActive, T1.Forecast_CreatedBy, T1.Forecast_CreatedDate, T1.Forecast_UpdatedBy, T1.Forecast_UpdatedDate, T1.Forecast_Amount, T1.Forecast_Date)
    FROM (
        SELECT 
            T.Id AS Forecast_Id, 
            T.OrganisationId AS Forecast_OrganisationId, 
            T.ProjectId AS Forecast_ProjectId, 
            T.StageId AS Forecast_StageId, 
            T.IsActive AS Forecast_IsActive, 
            T.CreatedBy AS Forecast_CreatedBy, 
            T.CreatedDate AS Forecast_CreatedDate, 
            T.UpdatedBy AS Forecast_UpdatedBy, 
            T.UpdatedDate AS Forecast_UpdatedDate, 
            T.Amount AS Forecast_Amount, 
            T.Date AS Forecast_Date, 
            True AS _from0
        FROM PracticeDbContext.Forecasts AS T
    ) AS T1";

            // Like the other two methods, this returns a fresh DbMappingView around the constant
            // text. All three return values carry only their query string, and the methods read no
            // fields of the class, so there is nothing here to keep in sync between calls.
            return new DbMappingView(eSqlViewDefinition);
        }
    }
    #endregion
}
