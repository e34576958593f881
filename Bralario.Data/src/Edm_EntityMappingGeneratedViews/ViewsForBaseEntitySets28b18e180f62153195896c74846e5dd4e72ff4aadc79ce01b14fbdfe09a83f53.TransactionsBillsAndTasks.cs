/*
 * Supplies Entity Framework with precomputed mapping views. Each view is an Entity SQL string that
 * tells the runtime how to build one entity set of the conceptual model from one table in the
 * store container CodeFirstDatabase. Each GetView method wraps one such string in a new
 * DbMappingView and touches no fields, so the methods share no state and can be called in any
 * order and any number of times. Every view has the same shape: an inner SELECT renames each store
 * column with an entity prefix, and the outer SELECT VALUE passes those renamed columns in order
 * to the entity's type constructor. The Task view also rebuilds two associations from foreign key
 * columns.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System.Data.Entity.Infrastructure.MappingViews;

    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Builds the view for the InvoicePayments set from the InvoicePayment table, with a fresh
        /// DbMappingView on each call. Arguments to the Entity SQL type constructor are positional,
        /// so the third argument, InvoicePayment_InvoiceId, fills the entity's third declared
        /// property whatever its alias says. Adding, removing or reordering a property on the
        /// entity therefore needs the same change at the same position in this list; otherwise the
        /// view fails validation, or columns of the same type silently land in each other's
        /// properties.
        /// </summary>
        private static DbMappingView GetView198()
        {
            // The verbatim string keeps the query's line breaks. The text after "--" is an Entity
            // SQL comment, so "Constructing InvoicePayments" is ignored by the parser and only
            // labels the view. Any double quote added inside the query would have to be doubled to
            // stay within this C# literal.
            return
                new DbMappingView(
                    @"
    SELECT VALUE -- Constructing InvoicePayments
        [Bralario.Data.Concrete.InvoicePayment](T1.InvoicePayment_Id, T1.InvoicePayment_OrganisationId, T1.InvoicePayment_InvoiceId, T1.InvoicePayment_Date, T1.InvoicePayment_AmountIncTax, T1.InvoicePayment_PaymentTypeId, T1.InvoicePayment_Note, T1.InvoicePayment_Source, T1.InvoicePayment_SourceId, T1.InvoicePayment_SourceReference, T1.InvoicePayment_SourceAmountIncTax, T1.InvoicePayment_SourceDate, T1.InvoicePayment_CreatedBy, T1.InvoicePayment_CreatedDate, T1.InvoicePayment_UpdatedBy, T1.InvoicePayment_UpdatedDate, T1.InvoicePayment_ForeignAmountIncTax)
    FROM (
        SELECT 
            T.Id AS InvoicePayment_Id, 
            T.OrganisationId AS InvoicePayment_OrganisationId, 
            T.InvoiceId AS InvoicePayment_InvoiceId, 
            T.Date AS InvoicePayment_Date, 
            T.AmountIncTax AS InvoicePayment_AmountIncTax, 
            T.PaymentTypeId AS InvoicePayment_PaymentTypeId, 
            T.Note AS InvoicePayment_Note, 
            T.Source AS InvoicePayment_Source, 
            T.SourceId AS InvoicePayment_SourceId, 
            T.SourceReference AS InvoicePayment_SourceReference, 
            T.SourceAmountIncTax AS InvoicePayment_SourceAmountIncTax, 
            T.SourceDate AS InvoicePayment_SourceDate, 
            T.CreatedBy AS InvoicePayment_CreatedBy, 
            T.CreatedDate AS InvoicePayment_CreatedDate, 
            T.UpdatedBy AS InvoicePayment_UpdatedBy, 
            T.UpdatedDate AS InvoicePayment_UpdatedDate, 
            T.ForeignAmountIncTax AS InvoicePayment_ForeignAmountIncTax, 
            True AS _from0
        FROM CodeFirstDatabase.InvoicePayment AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds the view for the PaymentTypes set from the PaymentType table. There is no WHERE
        /// clause, so every row in the table, active or not, becomes a PaymentType entity; IsActive
        /// and IsDefault are passed through as plain values for callers to test.
        /// </summary>
        private static DbMappingView GetView199()
        {
            // The outer constructor refers to columns only by their aliases (for example
            // T1.PaymentType_Description), so each alias in the inner SELECT must match its outer
            // reference character for character. Renaming one side alone leaves an unresolved name
            // and the view will not parse.
            return
                new DbMappingView(
                    @"
    SELECT VALUE -- Constructing PaymentTypes
        [Bralario.Data.Concrete.PaymentType](T1.PaymentType_Id, T1.PaymentType_OrganisationId, T1.PaymentType_Description, T1.PaymentType_IsActive, T1.PaymentType_IsDefault, T1.PaymentType_CreatedBy, T1.PaymentType_CreatedDate, T1.PaymentType_UpdatedBy, T1.PaymentType_UpdatedDate)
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
        FROM CodeFirstDatabase.PaymentType AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds the view for the Transactions set from the Transaction table. This is by far the
        /// widest view, and it is the easiest one to put out of step with the entity. The
        /// constructor list and the inner SELECT must stay in the same order as the entity's
        /// declared properties. For example, the many decimal amount columns (Cost, Charge, Value,
        /// the DraftInvoice and Invoice figures) could be swapped by a misplaced edit without any
        /// type error. Like the other views it reads every row with no filter on OrganisationId,
        /// IsActive or Status.
        /// </summary>
        private static DbMappingView GetView200()
        {
            // In the inner SELECT, the Value column is written as T.[Value] because VALUE is an
            // Entity SQL keyword, the same one used in SELECT VALUE. Left unbracketed it would be
            // parsed as the keyword rather than as the column, so any other column whose name is a
            // keyword needs the same brackets.
            return
                new DbMappingView(
                    @"
    SELECT VALUE -- Constructing Transactions
        [Bralario.Data.Concrete.Transaction](T1.Transaction_Id, T1.Transaction_ExternalId, T1.Transaction_OrganisationId, T1.Transaction_ProjectId, T1.Transaction_OfficeId, T1.Transaction_StaffOfficeId, T1.Transaction_TransactionTypeId, T1.Transaction_GroupId, T1.Transaction_StaffId, T1.Transaction_ContactId, T1.Transaction_StatusId, T1.Transaction_Status, T1.Transaction_PhaseId, T1.Transaction_StageId, T1.Transaction_MilestoneId, T1.Transaction_TaskId, T1.Transaction_ExpenseTypeId, T1.Transaction_Date, T1.Transaction_StartTime, T1.Transaction_EndTime, T1.Transaction_TaxRuleId, T1.Transaction_EnteredTaxRuleId, T1.Transaction_OvertimeId, T1.Transaction_RateId, T1.Transaction_RateVariationId, T1.Transaction_CostRateId, T1.Transaction_CostRateVariationId, T1.Transaction_InvoiceRateId, T1.Transaction_InvoiceRateVariationId, T1.Transaction_RateDate, T1.Transaction_CostDate, T1.Transaction_Note, T1.Transaction_Description, T1.Transaction_CostIncTax, T1.Transaction_Cost, T1.Transaction_OverheadCost, T1.Transaction_ActualCost, T1.Transaction_StandardCost, T1.Transaction_CostTotal, T1.Transaction_ActualCostTotal, T1.Transaction_StandardCostTotal, T1.Transaction_Charge, T1.Transaction_TargetCharge, T1.Transaction_Markup, T1.Transaction_ChargeTotal, T1.Transaction_TargetChargeTotal, T1.Transaction_Units, T1.Transaction_TotalExTax, T1.Transaction_RateValue, T1.Transaction_Value, T1.Transaction_ValueTotal, T1.Transaction_WipValue, T1.Transaction_WipValueTotal, T1.Transaction_PotentialValue, T1.Transaction_PotentialValueTotal, T1.Transaction_OverheadFactor, T1.Transaction_OverheadAdjustment, T1.Transaction_TargetProfit, T1.Transaction_IsUtilised, T1.Transaction_IsApprovalRequired, T1.Transaction_IsApprovalResubmitted, T1.Transaction_ApprovalNote, T1.Transaction_ApprovedBy, T1.Transaction_ApprovedDate, T1.Transaction_InvoiceId, T1.Transaction_InvoiceStageId, T1.Transaction_DraftInvoiceNumber, T1.Transaction_DraftInvoiceDate, T1.Transaction_DraftInvoiceCharge, T1.Transaction_DraftInvoiceRateValue, T1.Transaction_DraftInvoiceValue, T1.Transaction_DraftInvoiceValueTotal, T1.Transaction_DraftInvoiceOriginalValue, T1.Transaction_DraftInvoiceOriginalValueTotal, T1.Transaction_DraftInvoiceMarkup, T1.Transaction_DraftInvoiceMarkupTotal, T1.Transaction_DraftInvoiceUnits, T1.Transaction_DraftInvoiceTotalExTax, T1.Transaction_DraftRevenueTotalExTax, T1.Transaction_DraftInvoiceLocked, T1.Transaction_RevenueMarkupExTax, T1.Transaction_NetInvoiceExTax, T1.Transaction_NetInvoiceTotalExTax, T1.Transaction_RevenueExTax, T1.Transaction_RevenueTotalExTax, T1.Transaction_InvoiceNumber, T1.Transaction_InvoiceDate, T1.Transaction_InvoiceCharge, T1.Transaction_InvoiceRateValue, T1.Transaction_InvoiceValue, T1.Transaction_InvoiceValueTotal, T1.Transaction_InvoiceOriginalValue, T1.Transaction_InvoiceOriginalValueTotal, T1.Transaction_InvoiceMarkup, T1.Transaction_InvoiceUnits, T1.Transaction_InvoiceTotalExTax, T1.Transaction_OriginalInvoiceCharge, T1.Transaction_InvoiceLocked, T1.Transaction_ReasonCodeId, T1.Transaction_ReasonComment, T1.Transaction_WriteOffStaffId, T1.Transaction_BillId, T1.Transaction_BillTotal, T1.Transaction_BillItemId, T1.Transaction_IsActive, T1.Transaction_CreatedBy, T1.Transaction_CreatedDate, T1.Transaction_UpdatedBy, T1.Transaction_UpdatedDate, T1.Transaction_SourceApplication, T1.Transaction_SubmittedByStaffId, T1.Transaction_TimerIds, T1.Transaction_UnearnedIncomeValue, T1.Transaction_PreBillOffset, T1.Transaction_ProRataRatio)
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
        FROM CodeFirstDatabase.Transaction AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds the view for the BillItems set from the BillItem table. BillId, TransactionId,
        /// Tran1Id, Group1Id and the other Id columns arrive only as scalar constructor arguments.
        /// This view has no WITH RELATIONSHIP clause, so none of them produces an association
        /// reference. Any link to a Bill or a Transaction is carried as an ordinary property value.
        /// </summary>
        private static DbMappingView GetView201()
        {
            // The FROM clause reads the whole BillItem table with no WHERE, so the entity set
            // holds one entity per stored row, across all OrganisationId values. Tax and amount
            // columns are copied as stored. Nothing here recomputes AmountIncTax from AmountExTax
            // and TaxAmount or checks that they agree.
            return
                new DbMappingView(
                    @"
    SELECT VALUE -- Constructing BillItems
        [Bralario.Data.Concrete.BillItem](T1.BillItem_Id, T1.BillItem_OrganisationId, T1.BillItem_BillId, T1.BillItem_Notes, T1.BillItem_PONumber, T1.BillItem_Units, T1.BillItem_UnitAmount, T1.BillItem_TaxRuleId, T1.BillItem_TaxAmount, T1.BillItem_AmountIncTax, T1.BillItem_AmountExTax, T1.BillItem_ProjectId, T1.BillItem_Group1Id, T1.BillItem_Tran1Id, T1.BillItem_BillOptionId, T1.BillItem_BillRateId, T1.BillItem_PurchaseOrderItemId, T1.BillItem_TransactionId, T1.BillItem_CreatedBy, T1.BillItem_CreatedDate, T1.BillItem_UpdatedBy, T1.BillItem_UpdatedDate, T1.BillItem_ExpenseTypeId)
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
        FROM CodeFirstDatabase.BillItem AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds the view for the Bills set from the Bill table. Bill carries a TransactionId
        /// column, and the Transaction view carries BillId, BillTotal and BillItemId. Both sides
        /// are plain scalar mappings, so neither view ties the two together or checks that they
        /// point at each other.
        /// </summary>
        private static DbMappingView GetView202()
        {
            // Payment state comes straight from the IsPaid, PaidDate, PaidBy and PaidNotes
            // columns, and lock state from IsLocked. The view derives nothing, so a row with
            // IsPaid true and a null PaidDate reaches the entity exactly as stored. Any such rule
            // must be kept by code that writes the table.
            return
                new DbMappingView(
                    @"
    SELECT VALUE -- Constructing Bills
        [Bralario.Data.Concrete.Bill](T1.Bill_Id, T1.Bill_OrganisationId, T1.Bill_TransactionId, T1.Bill_BillNumber, T1.Bill_ContactId, T1.Bill_Date, T1.Bill_DueDate, T1.Bill_StatusId, T1.Bill_Notes, T1.Bill_SubTotal, T1.Bill_Tax, T1.Bill_TotalIncTax, T1.Bill_ExportToConnect, T1.Bill_CreatedBy, T1.Bill_CreatedDate, T1.Bill_UpdatedBy, T1.Bill_UpdatedDate, T1.Bill_IsLocked, T1.Bill_IsPaid, T1.Bill_PaidDate, T1.Bill_PaidBy, T1.Bill_PaidNotes, T1.Bill_DisciplineId, T1.Bill_CostCentreId)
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
        FROM CodeFirstDatabase.Bill AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds the view for the ExpenseTypes set from the ExpenseType table. The view reads the
        /// whole table with no filter, so inactive types are included and their state is carried
        /// only by the Active property.
        /// </summary>
        private static DbMappingView GetView203()
        {
            // The alias ExpenseType_Active is only a label within this query. Which entity
            // property receives the value is decided by its fifth position in the constructor
            // list, not by the alias. Renaming the entity property needs no change here, but
            // moving it in the entity's declared order does.
            return
                new DbMappingView(
                    @"
    SELECT VALUE -- Constructing ExpenseTypes
        [Bralario.Data.Concrete.ExpenseType](T1.ExpenseType_Id, T1.ExpenseType_OrganisationId, T1.ExpenseType_Name, T1.ExpenseType_AccountCode, T1.ExpenseType_Active, T1.ExpenseType_CreatedBy, T1.ExpenseType_CreatedDate, T1.ExpenseType_UpdatedBy, T1.ExpenseType_UpdatedDate)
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
        FROM CodeFirstDatabase.ExpenseType AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds the view for the Rates set from the Rate table, and ColorAslong is passed through
        /// under its stored name. Rate's key, Id, is the value that the Task view's CREATEREF wraps
        /// in ROW(...) to point a task at its rate. If Rate's key gained another column or changed
        /// type, that Task view would have to change with it.
        /// </summary>
        private static DbMappingView GetView204()
        {
            // Sort is passed through as a stored value, and the view itself imposes no ordering,
            // because SELECT VALUE over a table returns rows in no guaranteed order. Callers that
            // need rates in Sort order must order by that property in their own queries.
            return
                new DbMappingView(
                    @"
    SELECT VALUE -- Constructing Rates
        [Bralario.Data.Concrete.Rate](T1.Rate_Id, T1.Rate_OrganisationId, T1.Rate_TypeId, T1.Rate_Name, T1.Rate_Sort, T1.Rate_ColorAslong, T1.Rate_IsActive, T1.Rate_IsSyncToConnect, T1.Rate_CreatedBy, T1.Rate_CreatedDate, T1.Rate_UpdatedBy, T1.Rate_UpdatedDate)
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
        FROM CodeFirstDatabase.Rate AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds the view for the StaffRates set from the StaffRate table. ContactId and RateId
        /// are mapped as scalar properties, not as association references. Pairing a contact with a
        /// rate through this entity therefore exposes the ids only, and IsDefault is copied as
        /// stored with nothing here limiting it to one row per contact.
        /// </summary>
        private static DbMappingView GetView205()
        {
            // As in every view here, the column _from0 is the constant True. The outer constructor
            // reads only the prefixed entity columns, so adding or removing columns in the inner
            // SELECT changes the entity only if the constructor list is updated to match.
            return
                new DbMappingView(
                    @"
    SELECT VALUE -- Constructing StaffRates
        [Bralario.Data.Concrete.StaffRate](T1.StaffRate_Id, T1.StaffRate_OrganisationId, T1.StaffRate_ContactId, T1.StaffRate_RateId, T1.StaffRate_IsDefault, T1.StaffRate_CreatedBy, T1.StaffRate_CreatedDate, T1.StaffRate_UpdatedBy, T1.StaffRate_UpdatedDate)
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
        FROM CodeFirstDatabase.StaffRate AS T
    ) AS T1");
        }

        /// <summary>
        /// Builds the view for the Tasks set from the Task table. Besides the constructor, the WITH
        /// clause adds two RELATIONSHIP entries. Each one turns a foreign key column on the Task
        /// row into a reference to another entity, so the Rate_Tasks and Contact_Tasks associations
        /// are populated when a Task loads. The Task entity has no scalar RateId or ContactId
        /// property, so these associations are the only route from a task to its rate or contact.
        /// </summary>
        private static DbMappingView GetView206()
        {
            // Each CREATEREF builds a reference into an entity set of PracticeDbContext, Rates or
            // Contacts, from a ROW holding that entity's key, here the Task table's Rate_Id or
            // Contact_Id column. The next two names give the association type and the ends: the
            // task fills the _Target end and the referenced entity the _Source end. The inner
            // aliases contain dots, so they must be bracketed both where they are defined and
            // where they are read; unbracketed, the dots would parse as member access.
            return
                new DbMappingView(
                    @"
    SELECT VALUE -- Constructing Tasks
        [Bralario.Data.Concrete.Task](T1.Task_Id, T1.Task_OrganisationId, T1.Task_ProjectId, T1.Task_OfficeId, T1.Task_Sort, T1.Task_Position, T1.Task_StageId, T1.Task_MilestoneId, T1.Task_TimesheetTaskId, T1.Task_ExpenseTypeId, T1.Task_Name, T1.Task_Note, T1.Task_Color, T1.Task_CompletePercent, T1.Task_StartDate, T1.Task_EndDate, T1.Task_DueDate, T1.Task_CompletedDate, T1.Task_BlockAllDays, T1.Task_IsActive, T1.Task_IsUtilised, T1.Task_ExcludeFromUtilisation, T1.Task_MigrationBudgetCreatedTask, T1.Task_BudgetEstimate, T1.Task_List, T1.Task_CreatedBy, T1.Task_CreatedDate, T1.Task_UpdatedBy, T1.Task_UpdatedDate, T1.Task_IsTemplate, T1.Task_Type) WITH 
        RELATIONSHIP(CREATEREF(PracticeDbContext.Rates, ROW(T1.[Rate_Tasks.Rate_Tasks_Source.Id]),[Bralario.Data.Concrete.Rate]),[Bralario.Data.Concrete.Rate_Tasks],Rate_Tasks_Target,Rate_Tasks_Source) 
        RELATIONSHIP(CREATEREF(PracticeDbContext.Contacts, ROW(T1.[Contact_Tasks.Contact_Tasks_Source.Id]),[Bralario.Data.Concrete.Contact]),[Bralario.Data.Concrete.Contact_Tasks],Contact_Tasks_Target,Contact_Tasks_Source) 
    FROM (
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
            True AS _from0, 
            T.Rate_Id AS [Rate_Tasks.Rate_Tasks_Source.Id], 
            T.Contact_Id AS [Contact_Tasks.Contact_Tasks_Source.Id]
        FROM CodeFirstDatabase.Task AS T
    ) AS T1");
        }

    }
}
