/*
 * Supplies Entity Framework with prebuilt mapping views for the store-side entity sets of payment
 * types, transactions, bill items, bills, expense types, rates, staff rates, tasks and milestones,
 * as part of a DbMappingViewCache subclass. Each numbered method builds one DbMappingView from an
 * Entity SQL string. That string reads a PracticeDbContext entity set, renames every column with
 * an entity prefix in an inner query, and passes those columns to the matching
 * CodeFirstDatabaseSchema type constructor. Most views copy columns one to one from a single set,
 * but the Task view also left-joins two association sets to fill its Rate and Contact key columns.
 * The methods share no state and can be called in any order.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Infrastructure.MappingViews;

    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Builds the PaymentType view. The inner query reads every row of
        /// PracticeDbContext.PaymentTypes with no filter, so the store set gets one row per
        /// PaymentType entity. It also renames each column with a PaymentType_ prefix so the outer
        /// constructor call can refer to each one unambiguously.
        /// </summary>
        private static DbMappingView GetView41()
        {
            // The outer SELECT VALUE passes arguments to the CodeFirstDatabaseSchema.PaymentType
            // constructor by position, not by name, so this order (Id, OrganisationId,
            // Description, through UpdatedDate) must match the property order of that store type.
            // Adding, removing or reordering a model column means changing the inner list and this
            // argument list together. The text is a verbatim string, so the C# compiler does not
            // check it, and mistakes only show up when Entity Framework parses the view.
            return new DbMappingView(
@"
    SELECT VALUE -- Constructing PaymentType
        [CodeFirstDatabaseSchema.PaymentType](T1.PaymentType_Id, T1.PaymentType_OrganisationId, T1.PaymentType_Description, T1.PaymentType_IsActive, T1.PaymentType_IsDefault, T1.PaymentType_CreatedBy, T1.PaymentType_CreatedDate, T1.PaymentType_UpdatedBy, T1.PaymentType_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS PaymentType_Id, 
            T.OrganisationId AS PaymentType_OrganisationId, 
            T.Description AS PaymentType_Description, 
            T.IsActive AS PaymentType_IsActive, 
            T.IsDefault AS PaymentType_IsDefault, 
            T.CreatedBy AS PaymentType_CreatedBy, 
            T.CreatedDate AS PaymentType_CreatedDate, 
            T.UpdatedBy AS PaymentType_UpdatedBy, 
            T.UpdatedDate AS PaymentType_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.PaymentTypes AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the Transaction view, the widest in this class: more than a hundred columns are
        /// copied one for one from PracticeDbContext.Transactions with no joins or filters. Foreign
        /// key values such as ProjectId, InvoiceId, BillId and BillItemId travel as ordinary scalar
        /// columns here, unlike the Task view's Rate and Contact keys, which come from association
        /// sets.
        /// </summary>
        private static DbMappingView GetView42()
        {
            // The inner column list and the constructor argument list hold the same columns in the
            // same order, and the constructor binds by position. A column added to one list but
            // not the other would shift every later value into the wrong property. Value is
            // written as T.[Value] because VALUE is an Entity SQL keyword, as in SELECT VALUE, and
            // would not parse unescaped; any column whose name collides with a keyword needs the
            // same brackets.
            return new DbMappingView(
@"
    SELECT VALUE -- Constructing Transaction
        [CodeFirstDatabaseSchema.Transaction](T1.Transaction_Id, T1.Transaction_ExternalId, T1.Transaction_OrganisationId, T1.Transaction_ProjectId, T1.Transaction_OfficeId, T1.Transaction_StaffOfficeId, T1.Transaction_TransactionTypeId, T1.Transaction_GroupId, T1.Transaction_StaffId, T1.Transaction_ContactId, T1.Transaction_StatusId, T1.Transaction_Status, T1.Transaction_PhaseId, T1.Transaction_StageId, T1.Transaction_MilestoneId, T1.Transaction_TaskId, T1.Transaction_ExpenseTypeId, T1.Transaction_Date, T1.Transaction_StartTime, T1.Transaction_EndTime, T1.Transaction_TaxRuleId, T1.Transaction_EnteredTaxRuleId, T1.Transaction_OvertimeId, T1.Transaction_RateId, T1.Transaction_RateVariationId, T1.Transaction_CostRateId, T1.Transaction_CostRateVariationId, T1.Transaction_InvoiceRateId, T1.Transaction_InvoiceRateVariationId, T1.Transaction_RateDate, T1.Transaction_CostDate, T1.Transaction_Note, T1.Transaction_Description, T1.Transaction_CostIncTax, T1.Transaction_Cost, T1.Transaction_OverheadCost, T1.Transaction_ActualCost, T1.Transaction_StandardCost, T1.Transaction_CostTotal, T1.Transaction_ActualCostTotal, T1.Transaction_StandardCostTotal, T1.Transaction_Charge, T1.Transaction_TargetCharge, T1.Transaction_Markup, T1.Transaction_ChargeTotal, T1.Transaction_TargetChargeTotal, T1.Transaction_Units, T1.Transaction_TotalExTax, T1.Transaction_RateValue, T1.Transaction_Value, T1.Transaction_ValueTotal, T1.Transaction_WipValue, T1.Transaction_WipValueTotal, T1.Transaction_PotentialValue, T1.Transaction_PotentialValueTotal, T1.Transaction_OverheadFactor, T1.Transaction_OverheadAdjustment, T1.Transaction_TargetProfit, T1.Transaction_IsUtilised, T1.Transaction_IsApprovalRequired, T1.Transaction_IsApprovalResubmitted, T1.Transaction_ApprovalNote, T1.Transaction_ApprovedBy, T1.Transaction_ApprovedDate, T1.Transaction_InvoiceId, T1.Transaction_InvoiceStageId, T1.Transaction_DraftInvoiceNumber, T1.Transaction_DraftInvoiceDate, T1.Transaction_DraftInvoiceCharge, T1.Transaction_DraftInvoiceRateValue, T1.Transaction_DraftInvoiceValue, T1.Transaction_DraftInvoiceValueTotal, T1.Transaction_DraftInvoiceOriginalValue, T1.Transaction_DraftInvoiceOriginalValueTotal, T1.Transaction_DraftInvoiceMarkup, T1.Transaction_DraftInvoiceMarkupTotal, T1.Transaction_DraftInvoiceUnits, T1.Transaction_DraftInvoiceTotalExTax, T1.Transaction_DraftRevenueTotalExTax, T1.Transaction_DraftInvoiceLocked, T1.Transaction_RevenueMarkupExTax, T1.Transaction_NetInvoiceExTax, T1.Transaction_NetInvoiceTotalExTax, T1.Transaction_RevenueExTax, T1.Transaction_RevenueTotalExTax, T1.Transaction_InvoiceNumber, T1.Transaction_InvoiceDate, T1.Transaction_InvoiceCharge, T1.Transaction_InvoiceRateValue, T1.Transaction_InvoiceValue, T1.Transaction_InvoiceValueTotal, T1.Transaction_InvoiceOriginalValue, T1.Transaction_InvoiceOriginalValueTotal, T1.Transaction_InvoiceMarkup, T1.Transaction_InvoiceUnits, T1.Transaction_InvoiceTotalExTax, T1.Transaction_OriginalInvoiceCharge, T1.Transaction_InvoiceLocked, T1.Transaction_ReasonCodeId, T1.Transaction_ReasonComment, T1.Transaction_WriteOffStaffId, T1.Transaction_BillId, T1.Transaction_BillTotal, T1.Transaction_BillItemId, T1.Transaction_IsActive, T1.Transaction_CreatedBy, T1.Transaction_CreatedDate, T1.Transaction_UpdatedBy, T1.Transaction_UpdatedDate, T1.Transaction_SourceApplication, T1.Transaction_SubmittedByStaffId, T1.Transaction_TimerIds, T1.Transaction_UnearnedIncomeValue, T1.Transaction_PreBillOffset, T1.Transaction_ProRataRatio)
    FROM (
        SELECT 
            T.Id AS Transaction_Id, 
            T.ExternalId AS Transaction_ExternalId, 
            T.OrganisationId AS Transaction_OrganisationId, 
            T.ProjectId AS Transaction_ProjectId, 
            T.OfficeId AS Transaction_OfficeId, 
            T.StaffOfficeId AS Transaction_StaffOfficeId, 
            T.TransactionTypeId AS Transaction_TransactionTypeId, 
            T.GroupId AS Transaction_GroupId, 
            T.StaffId AS Transaction_StaffId, 
            T.ContactId AS Transaction_ContactId, 
            T.StatusId AS Transaction_StatusId, 
            T.Status AS Transaction_Status, 
            T.PhaseId AS Transaction_PhaseId, 
            T.StageId AS Transaction_StageId, 
            T.MilestoneId AS Transaction_MilestoneId, 
            T.TaskId AS Transaction_TaskId, 
            T.ExpenseTypeId AS Transaction_ExpenseTypeId, 
            T.Date AS Transaction_Date, 
            T.StartTime AS Transaction_StartTime, 
            T.EndTime AS Transaction_EndTime, 
            T.TaxRuleId AS Transaction_TaxRuleId, 
            T.EnteredTaxRuleId AS Transaction_EnteredTaxRuleId, 
            T.OvertimeId AS Transaction_OvertimeId, 
            T.RateId AS Transaction_RateId, 
            T.RateVariationId AS Transaction_RateVariationId, 
            T.CostRateId AS Transaction_CostRateId, 
            T.CostRateVariationId AS Transaction_CostRateVariationId, 
            T.InvoiceRateId AS Transaction_InvoiceRateId, 
            T.InvoiceRateVariationId AS Transaction_InvoiceRateVariationId, 
            T.RateDate AS Transaction_RateDate, 
            T.CostDate AS Transaction_CostDate, 
            T.Note AS Transaction_Note, 
            T.Description AS Transaction_Description, 
            T.CostIncTax AS Transaction_CostIncTax, 
            T.Cost AS Transaction_Cost, 
            T.OverheadCost AS Transaction_OverheadCost, 
            T.ActualCost AS Transaction_ActualCost, 
            T.StandardCost AS Transaction_StandardCost, 
            T.CostTotal AS Transaction_CostTotal, 
            T.ActualCostTotal AS Transaction_ActualCostTotal, 
            T.StandardCostTotal AS Transaction_StandardCostTotal, 
            T.Charge AS Transaction_Charge, 
            T.TargetCharge AS Transaction_TargetCharge, 
            T.Markup AS Transaction_Markup, 
            T.ChargeTotal AS Transaction_ChargeTotal, 
            T.TargetChargeTotal AS Transaction_TargetChargeTotal, 
            T.Units AS Transaction_Units, 
            T.TotalExTax AS Transaction_TotalExTax, 
            T.RateValue AS Transaction_RateValue, 
            T.[Value] AS Transaction_Value, 
            T.ValueTotal AS Transaction_ValueTotal, 
            T.WipValue AS Transaction_WipValue, 
            T.WipValueTotal AS Transaction_WipValueTotal, 
            T.PotentialValue AS Transaction_PotentialValue, 
            T.PotentialValueTotal AS Transaction_PotentialValueTotal, 
            T.OverheadFactor AS Transaction_OverheadFactor, 
            T.OverheadAdjustment AS Transaction_OverheadAdjustment, 
            T.TargetProfit AS Transaction_TargetProfit, 
            T.IsUtilised AS Transaction_IsUtilised, 
            T.IsApprovalRequired AS Transaction_IsApprovalRequired, 
            T.IsApprovalResubmitted AS Transaction_IsApprovalResubmitted, 
            T.ApprovalNote AS Transaction_ApprovalNote, 
            T.ApprovedBy AS Transaction_ApprovedBy, 
            T.ApprovedDate AS Transaction_ApprovedDate, 
            T.InvoiceId AS Transaction_InvoiceId, 
            T.InvoiceStageId AS Transaction_InvoiceStageId, 
            T.DraftInvoiceNumber AS Transaction_DraftInvoiceNumber, 
            T.DraftInvoiceDate AS Transaction_DraftInvoiceDate, 
            T.DraftInvoiceCharge AS Transaction_DraftInvoiceCharge, 
            T.DraftInvoiceRateValue AS Transaction_DraftInvoiceRateValue, 
            T.DraftInvoiceValue AS Transaction_DraftInvoiceValue, 
            T.DraftInvoiceValueTotal AS Transaction_DraftInvoiceValueTotal, 
            T.DraftInvoiceOriginalValue AS Transaction_DraftInvoiceOriginalValue, 
            T.DraftInvoiceOriginalValueTotal AS Transaction_DraftInvoiceOriginalValueTotal, 
            T.DraftInvoiceMarkup AS Transaction_DraftInvoiceMarkup, 
            T.DraftInvoiceMarkupTotal AS Transaction_DraftInvoiceMarkupTotal, 
            T.DraftInvoiceUnits AS Transaction_DraftInvoiceUnits, 
            T.DraftInvoiceTotalExTax AS Transaction_DraftInvoiceTotalExTax, 
            T.DraftRevenueTotalExTax AS Transaction_DraftRevenueTotalExTax, 
            T.DraftInvoiceLocked AS Transaction_DraftInvoiceLocked, 
            T.RevenueMarkupExTax AS Transaction_RevenueMarkupExTax, 
            T.NetInvoiceExTax AS Transaction_NetInvoiceExTax, 
            T.NetInvoiceTotalExTax AS Transaction_NetInvoiceTotalExTax, 
            T.RevenueExTax AS Transaction_RevenueExTax, 
            T.RevenueTotalExTax AS Transaction_RevenueTotalExTax, 
            T.InvoiceNumber AS Transaction_InvoiceNumber, 
            T.InvoiceDate AS Transaction_InvoiceDate, 
            T.InvoiceCharge AS Transaction_InvoiceCharge, 
            T.InvoiceRateValue AS Transaction_InvoiceRateValue, 
            T.InvoiceValue AS Transaction_InvoiceValue, 
            T.InvoiceValueTotal AS Transaction_InvoiceValueTotal, 
            T.InvoiceOriginalValue AS Transaction_InvoiceOriginalValue, 
            T.InvoiceOriginalValueTotal AS Transaction_InvoiceOriginalValueTotal, 
            T.InvoiceMarkup AS Transaction_InvoiceMarkup, 
            T.InvoiceUnits AS Transaction_InvoiceUnits, 
            T.InvoiceTotalExTax AS Transaction_InvoiceTotalExTax, 
            T.OriginalInvoiceCharge AS Transaction_OriginalInvoiceCharge, 
            T.InvoiceLocked AS Transaction_InvoiceLocked, 
            T.ReasonCodeId AS Transaction_ReasonCodeId, 
            T.ReasonComment AS Transaction_ReasonComment, 
            T.WriteOffStaffId AS Transaction_WriteOffStaffId, 
            T.BillId AS Transaction_BillId, 
            T.BillTotal AS Transaction_BillTotal, 
            T.BillItemId AS Transaction_BillItemId, 
            T.IsActive AS Transaction_IsActive, 
            T.CreatedBy AS Transaction_CreatedBy, 
            T.CreatedDate AS Transaction_CreatedDate, 
            T.UpdatedBy AS Transaction_UpdatedBy, 
            T.UpdatedDate AS Transaction_UpdatedDate, 
            T.SourceApplication AS Transaction_SourceApplication, 
            T.SubmittedByStaffId AS Transaction_SubmittedByStaffId, 
            T.TimerIds AS Transaction_TimerIds, 
            T.UnearnedIncomeValue AS Transaction_UnearnedIncomeValue, 
            T.PreBillOffset AS Transaction_PreBillOffset, 
            T.ProRataRatio AS Transaction_ProRataRatio, 
            True AS _from0
        FROM PracticeDbContext.Transactions AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the BillItem view as a straight projection of PracticeDbContext.BillItems.
        /// BillId, TransactionId, PurchaseOrderItemId and the other id columns are copied as plain
        /// values, so the view makes no join to the Bill or Transaction rows they name.
        /// </summary>
        private static DbMappingView GetView43()
        {
            // Every inner query ends with the constant True AS _from0, which tags each row as
            // coming from the one source set. In single-source views like this one, the outer
            // constructor call never reads that flag, so it shapes nothing in the result.
            // Constructor arguments are positional, so ExpenseTypeId, which comes last here after
            // the audit columns, must stay last for as long as it is last on the store type.
            return new DbMappingView(
@"
    SELECT VALUE -- Constructing BillItem
        [CodeFirstDatabaseSchema.BillItem](T1.BillItem_Id, T1.BillItem_OrganisationId, T1.BillItem_BillId, T1.BillItem_Notes, T1.BillItem_PONumber, T1.BillItem_Units, T1.BillItem_UnitAmount, T1.BillItem_TaxRuleId, T1.BillItem_TaxAmount, T1.BillItem_AmountIncTax, T1.BillItem_AmountExTax, T1.BillItem_ProjectId, T1.BillItem_Group1Id, T1.BillItem_Tran1Id, T1.BillItem_BillOptionId, T1.BillItem_BillRateId, T1.BillItem_PurchaseOrderItemId, T1.BillItem_TransactionId, T1.BillItem_CreatedBy, T1.BillItem_CreatedDate, T1.BillItem_UpdatedBy, T1.BillItem_UpdatedDate, T1.BillItem_ExpenseTypeId)
    FROM (
        SELECT 
            T.Id AS BillItem_Id, 
            T.OrganisationId AS BillItem_OrganisationId, 
            T.BillId AS BillItem_BillId, 
            T.Notes AS BillItem_Notes, 
            T.PONumber AS BillItem_PONumber, 
            T.Units AS BillItem_Units, 
            T.UnitAmount AS BillItem_UnitAmount, 
            T.TaxRuleId AS BillItem_TaxRuleId, 
            T.TaxAmount AS BillItem_TaxAmount, 
            T.AmountIncTax AS BillItem_AmountIncTax, 
            T.AmountExTax AS BillItem_AmountExTax, 
            T.ProjectId AS BillItem_ProjectId, 
            T.Group1Id AS BillItem_Group1Id, 
            T.Tran1Id AS BillItem_Tran1Id, 
            T.BillOptionId AS BillItem_BillOptionId, 
            T.BillRateId AS BillItem_BillRateId, 
            T.PurchaseOrderItemId AS BillItem_PurchaseOrderItemId, 
            T.TransactionId AS BillItem_TransactionId, 
            T.CreatedBy AS BillItem_CreatedBy, 
            T.CreatedDate AS BillItem_CreatedDate, 
            T.UpdatedBy AS BillItem_UpdatedBy, 
            T.UpdatedDate AS BillItem_UpdatedDate, 
            T.ExpenseTypeId AS BillItem_ExpenseTypeId, 
            True AS _from0
        FROM PracticeDbContext.BillItems AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the Bill view from PracticeDbContext.Bills, one store row per Bill entity. Money
        /// columns (SubTotal, Tax, TotalIncTax) and flags (IsLocked, IsPaid) pass through
        /// unchanged. The view computes no totals, so any relation between SubTotal, Tax and
        /// TotalIncTax comes only from whatever values the Bill entities hold.
        /// </summary>
        private static DbMappingView GetView44()
        {
            // The Bill_ prefix on each alias keeps the inner query's names distinct from the bare
            // columns of T. The outer call lists those names in the Bill store type's property
            // order, 24 arguments from Id to CostCentreId. Notes, PaidNotes and the other columns
            // are passed as they are, nulls included.
            return new DbMappingView(
@"
    SELECT VALUE -- Constructing Bill
        [CodeFirstDatabaseSchema.Bill](T1.Bill_Id, T1.Bill_OrganisationId, T1.Bill_TransactionId, T1.Bill_BillNumber, T1.Bill_ContactId, T1.Bill_Date, T1.Bill_DueDate, T1.Bill_StatusId, T1.Bill_Notes, T1.Bill_SubTotal, T1.Bill_Tax, T1.Bill_TotalIncTax, T1.Bill_ExportToConnect, T1.Bill_CreatedBy, T1.Bill_CreatedDate, T1.Bill_UpdatedBy, T1.Bill_UpdatedDate, T1.Bill_IsLocked, T1.Bill_IsPaid, T1.Bill_PaidDate, T1.Bill_PaidBy, T1.Bill_PaidNotes, T1.Bill_DisciplineId, T1.Bill_CostCentreId)
    FROM (
        SELECT 
            T.Id AS Bill_Id, 
            T.OrganisationId AS Bill_OrganisationId, 
            T.TransactionId AS Bill_TransactionId, 
            T.BillNumber AS Bill_BillNumber, 
            T.ContactId AS Bill_ContactId, 
            T.Date AS Bill_Date, 
            T.DueDate AS Bill_DueDate, 
            T.StatusId AS Bill_StatusId, 
            T.Notes AS Bill_Notes, 
            T.SubTotal AS Bill_SubTotal, 
            T.Tax AS Bill_Tax, 
            T.TotalIncTax AS Bill_TotalIncTax, 
            T.ExportToConnect AS Bill_ExportToConnect, 
            T.CreatedBy AS Bill_CreatedBy, 
            T.CreatedDate AS Bill_CreatedDate, 
            T.UpdatedBy AS Bill_UpdatedBy, 
            T.UpdatedDate AS Bill_UpdatedDate, 
            T.IsLocked AS Bill_IsLocked, 
            T.IsPaid AS Bill_IsPaid, 
            T.PaidDate AS Bill_PaidDate, 
            T.PaidBy AS Bill_PaidBy, 
            T.PaidNotes AS Bill_PaidNotes, 
            T.DisciplineId AS Bill_DisciplineId, 
            T.CostCentreId AS Bill_CostCentreId, 
            True AS _from0
        FROM PracticeDbContext.Bills AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the ExpenseType view from PracticeDbContext.ExpenseTypes. Its active flag is
        /// named Active, not IsActive as on most other entities in this class, so an edit made
        /// across several views must use each entity's own column name.
        /// </summary>
        private static DbMappingView GetView45()
        {
            // Nine columns feed nine constructor arguments, matched by position: Id,
            // OrganisationId, Name, AccountCode, Active and the four audit columns.
            return new DbMappingView(
@"
    SELECT VALUE -- Constructing ExpenseType
        [CodeFirstDatabaseSchema.ExpenseType](T1.ExpenseType_Id, T1.ExpenseType_OrganisationId, T1.ExpenseType_Name, T1.ExpenseType_AccountCode, T1.ExpenseType_Active, T1.ExpenseType_CreatedBy, T1.ExpenseType_CreatedDate, T1.ExpenseType_UpdatedBy, T1.ExpenseType_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ExpenseType_Id, 
            T.OrganisationId AS ExpenseType_OrganisationId, 
            T.Name AS ExpenseType_Name, 
            T.AccountCode AS ExpenseType_AccountCode, 
            T.Active AS ExpenseType_Active, 
            T.CreatedBy AS ExpenseType_CreatedBy, 
            T.CreatedDate AS ExpenseType_CreatedDate, 
            T.UpdatedBy AS ExpenseType_UpdatedBy, 
            T.UpdatedDate AS ExpenseType_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.ExpenseTypes AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the Rate view from PracticeDbContext.Rates. Rates appear as the source end of the
        /// Rate_Tasks association read by the Task view, but this view reads no association, so a
        /// Rate store row carries only the columns of its own set.
        /// </summary>
        private static DbMappingView GetView46()
        {
            // Twelve columns are passed by position. ColorAslong is sixth, after Sort, and keeps
            // the same name it has on the entity in both the inner alias and the constructor call.
            return new DbMappingView(
@"
    SELECT VALUE -- Constructing Rate
        [CodeFirstDatabaseSchema.Rate](T1.Rate_Id, T1.Rate_OrganisationId, T1.Rate_TypeId, T1.Rate_Name, T1.Rate_Sort, T1.Rate_ColorAslong, T1.Rate_IsActive, T1.Rate_IsSyncToConnect, T1.Rate_CreatedBy, T1.Rate_CreatedDate, T1.Rate_UpdatedBy, T1.Rate_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Rate_Id, 
            T.OrganisationId AS Rate_OrganisationId, 
            T.TypeId AS Rate_TypeId, 
            T.Name AS Rate_Name, 
            T.Sort AS Rate_Sort, 
            T.ColorAslong AS Rate_ColorAslong, 
            T.IsActive AS Rate_IsActive, 
            T.IsSyncToConnect AS Rate_IsSyncToConnect, 
            T.CreatedBy AS Rate_CreatedBy, 
            T.CreatedDate AS Rate_CreatedDate, 
            T.UpdatedBy AS Rate_UpdatedBy, 
            T.UpdatedDate AS Rate_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.Rates AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the StaffRate view from PracticeDbContext.StaffRates, where each row pairs a
        /// ContactId with a RateId and an IsDefault flag. The view applies no condition on
        /// IsDefault, so every row per contact passes through, however many carry the flag.
        /// </summary>
        private static DbMappingView GetView47()
        {
            // Same shape as the other single-set views: the inner query renames each column with a
            // StaffRate_ prefix, and the outer call constructs the store type from nine positional
            // arguments.
            return new DbMappingView(
@"
    SELECT VALUE -- Constructing StaffRate
        [CodeFirstDatabaseSchema.StaffRate](T1.StaffRate_Id, T1.StaffRate_OrganisationId, T1.StaffRate_ContactId, T1.StaffRate_RateId, T1.StaffRate_IsDefault, T1.StaffRate_CreatedBy, T1.StaffRate_CreatedDate, T1.StaffRate_UpdatedBy, T1.StaffRate_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS StaffRate_Id, 
            T.OrganisationId AS StaffRate_OrganisationId, 
            T.ContactId AS StaffRate_ContactId, 
            T.RateId AS StaffRate_RateId, 
            T.IsDefault AS StaffRate_IsDefault, 
            T.CreatedBy AS StaffRate_CreatedBy, 
            T.CreatedDate AS StaffRate_CreatedDate, 
            T.UpdatedBy AS StaffRate_UpdatedBy, 
            T.UpdatedDate AS StaffRate_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.StaffRates AS T
    ) AS T1");
        }
        /// <summary>
        /// Builds the Task view, the only one here that combines several sources. The Tasks set
        /// supplies the scalar columns, while the store type's Rate and Contact key columns come
        /// from the Rate_Tasks and Contact_Tasks association sets. This is because the Task_ column
        /// list holds no scalar property for either link.
        /// </summary>
        private static DbMappingView GetView48()
        {
            // Both LEFT OUTER JOINs keep every task, linked or not. In each association row the
            // Target end is the task and the Source end is the rate or contact, so Target's Id
            // joins to Task_Id and Source's Id becomes the bracketed dotted column. With no
            // Rate_Tasks row, T2 gives nulls: [Task.Rate_Id] is null, and _from1 is null AND
            // false, which is false, not null. With a match it is true AND true. _from2 works the
            // same way. The outer call reads only the 33 columns, ending with the two association
            // keys.
            return new DbMappingView(
@"
    SELECT VALUE -- Constructing Task
        [CodeFirstDatabaseSchema.Task](T4.Task_Id, T4.Task_OrganisationId, T4.Task_ProjectId, T4.Task_OfficeId, T4.Task_Sort, T4.Task_Position, T4.Task_StageId, T4.Task_MilestoneId, T4.Task_TimesheetTaskId, T4.Task_ExpenseTypeId, T4.Task_Name, T4.Task_Note, T4.Task_Color, T4.Task_CompletePercent, T4.Task_StartDate, T4.Task_EndDate, T4.Task_DueDate, T4.Task_CompletedDate, T4.Task_BlockAllDays, T4.Task_IsActive, T4.Task_IsUtilised, T4.Task_ExcludeFromUtilisation, T4.Task_MigrationBudgetCreatedTask, T4.Task_BudgetEstimate, T4.Task_List, T4.Task_CreatedBy, T4.Task_CreatedDate, T4.Task_UpdatedBy, T4.Task_UpdatedDate, T4.Task_IsTemplate, T4.Task_Type, T4.[Task.Rate_Id], T4.[Task.Contact_Id])
    FROM (
        SELECT T1.Task_Id, T1.Task_OrganisationId, T1.Task_ProjectId, T1.Task_OfficeId, T1.Task_Sort, T1.Task_Position, T1.Task_StageId, T1.Task_MilestoneId, T1.Task_TimesheetTaskId, T1.Task_ExpenseTypeId, T1.Task_Name, T1.Task_Note, T1.Task_Color, T1.Task_CompletePercent, T1.Task_StartDate, T1.Task_EndDate, T1.Task_DueDate, T1.Task_CompletedDate, T1.Task_BlockAllDays, T1.Task_IsActive, T1.Task_IsUtilised, T1.Task_ExcludeFromUtilisation, T1.Task_MigrationBudgetCreatedTask, T1.Task_BudgetEstimate, T1.Task_List, T1.Task_CreatedBy, T1.Task_CreatedDate, T1.Task_UpdatedBy, T1.Task_UpdatedDate, T1.Task_IsTemplate, T1.Task_Type, T2.[Task.Rate_Id], T3.[Task.Contact_Id], T1._from0, (T2._from1 AND T2._from1 IS NOT NULL) AS _from1, (T3._from2 AND T3._from2 IS NOT NULL) AS _from2
        FROM  (
            SELECT 
                T.Id AS Task_Id, 
                T.OrganisationId AS Task_OrganisationId, 
                T.ProjectId AS Task_ProjectId, 
                T.OfficeId AS Task_OfficeId, 
                T.Sort AS Task_Sort, 
                T.Position AS Task_Position, 
                T.StageId AS Task_StageId, 
                T.MilestoneId AS Task_MilestoneId, 
                T.TimesheetTaskId AS Task_TimesheetTaskId, 
                T.ExpenseTypeId AS Task_ExpenseTypeId, 
                T.Name AS Task_Name, 
                T.Note AS Task_Note, 
                T.Color AS Task_Color, 
                T.CompletePercent AS Task_CompletePercent, 
                T.StartDate AS Task_StartDate, 
                T.EndDate AS Task_EndDate, 
                T.DueDate AS Task_DueDate, 
                T.CompletedDate AS Task_CompletedDate, 
                T.BlockAllDays AS Task_BlockAllDays, 
                T.IsActive AS Task_IsActive, 
                T.IsUtilised AS Task_IsUtilised, 
                T.ExcludeFromUtilisation AS Task_ExcludeFromUtilisation, 
                T.MigrationBudgetCreatedTask AS Task_MigrationBudgetCreatedTask, 
                T.BudgetEstimate AS Task_BudgetEstimate, 
                T.List AS Task_List, 
                T.CreatedBy AS Task_CreatedBy, 
                T.CreatedDate AS Task_CreatedDate, 
                T.UpdatedBy AS Task_UpdatedBy, 
                T.UpdatedDate AS Task_UpdatedDate, 
                T.IsTemplate AS Task_IsTemplate, 
                T.Type AS Task_Type, 
                True AS _from0
            FROM PracticeDbContext.Tasks AS T) AS T1
            LEFT OUTER JOIN (
            SELECT 
                Key(T.Rate_Tasks_Target).Id AS Task_Id, 
                Key(T.Rate_Tasks_Source).Id AS [Task.Rate_Id], 
                True AS _from1
            FROM PracticeDbContext.Rate_Tasks AS T) AS T2
            ON T1.Task_Id = T2.Task_Id
            LEFT OUTER JOIN (
            SELECT 
                Key(T.Contact_Tasks_Target).Id AS Task_Id, 
                Key(T.Contact_Tasks_Source).Id AS [Task.Contact_Id], 
                True AS _from2
            FROM PracticeDbContext.Contact_Tasks AS T) AS T3
            ON T1.Task_Id = T3.Task_Id
    ) AS T4");
        }
        /// <summary>
        /// Builds the Milestone view from PracticeDbContext.Milestones. Tasks and transactions hold
        /// a MilestoneId column, but this view makes no join, so every milestone appears whether or
        /// not any row points to it.
        /// </summary>
        private static DbMappingView GetView49()
        {
            // Eleven columns are passed by position to the Milestone store constructor. The view
            // nests the renaming query as T1 inside an outer SELECT VALUE, like the other
            // single-set views, so the same editing pattern applies to all of them.
            return new DbMappingView(
@"
    SELECT VALUE -- Constructing Milestone
        [CodeFirstDatabaseSchema.Milestone](T1.Milestone_Id, T1.Milestone_OrganisationId, T1.Milestone_ProjectId, T1.Milestone_Name, T1.Milestone_Note, T1.Milestone_Color, T1.Milestone_IsActive, T1.Milestone_CreatedBy, T1.Milestone_CreatedDate, T1.Milestone_UpdatedBy, T1.Milestone_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Milestone_Id, 
            T.OrganisationId AS Milestone_OrganisationId, 
            T.ProjectId AS Milestone_ProjectId, 
            T.Name AS Milestone_Name, 
            T.Note AS Milestone_Note, 
            T.Color AS Milestone_Color, 
            T.IsActive AS Milestone_IsActive, 
            T.CreatedBy AS Milestone_CreatedBy, 
            T.CreatedDate AS Milestone_CreatedDate, 
            T.UpdatedBy AS Milestone_UpdatedBy, 
            T.UpdatedDate AS Milestone_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.Milestones AS T
    ) AS T1");
        }
    }
}
