/*
 * Builds Entity Framework query views as Entity SQL text for the invoice-related entity sets and
 * the Office set, one private static method per view, each returning a new DbMappingView over a
 * CodeFirstDatabase store table. Every view has the same shape: an inner SELECT renames store
 * columns to Type_Property aliases, and an outer SELECT VALUE passes those aliases positionally to
 * a type constructor in Bralario.Data.Concrete. Two views cover the Contact_InvoiceContacts
 * association: one attaches it to InvoiceContact entities and one lists its pairs. The Office view
 * also builds a nested Phones value. The methods share no state and can be called in any order.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Infrastructure.MappingViews;
    
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// InvoiceStage view with a one-to-one column mapping. Constructor arguments are
        /// positional: the nth argument fills the nth declared property of InvoiceStage. So adding,
        /// removing or reordering a property means editing the alias list and the argument list
        /// together, in the same order. A renamed store column only changes the left-hand T.Column
        /// side, because the outer query refers to aliases alone. There is no WHERE clause, so
        /// every InvoiceStage row yields exactly one entity. Example: T.Percent becomes
        /// InvoiceStage_Percent and is the 14th argument, right after AgreedFee (13th) and before
        /// Cap (15th).
        /// </summary>
        private static DbMappingView GetView191() { return new DbMappingView(@"
    SELECT VALUE -- Constructing InvoiceStages
        [Bralario.Data.Concrete.InvoiceStage](T1.InvoiceStage_Id, T1.InvoiceStage_OrganisationId, T1.InvoiceStage_InvoiceId, T1.InvoiceStage_StageId, T1.InvoiceStage_Name, T1.InvoiceStage_Phase, T1.InvoiceStage_PhaseDescription, T1.InvoiceStage_Sort, T1.InvoiceStage_ManagerId, T1.InvoiceStage_StatusId, T1.InvoiceStage_OfficeId, T1.InvoiceStage_FeeTypeId, T1.InvoiceStage_AgreedFee, T1.InvoiceStage_Percent, T1.InvoiceStage_Cap, T1.InvoiceStage_Budget, T1.InvoiceStage_PreviouslyInvoiced, T1.InvoiceStage_InvoicedThisMonth, T1.InvoiceStage_Residual, T1.InvoiceStage_ForecastThisMonth, T1.InvoiceStage_AutoInvoicedPercent, T1.InvoiceStage_InvoicedPercent, T1.InvoiceStage_AdjustmentPercent, T1.InvoiceStage_AdjustmentAmount, T1.InvoiceStage_AmountExTax, T1.InvoiceStage_AmountIncTax, T1.InvoiceStage_AmountTax, T1.InvoiceStage_AmountAdjustment, T1.InvoiceStage_AmountInvoicedPercent, T1.InvoiceStage_AmountTransactionBalance, T1.InvoiceStage_CreditsExTax, T1.InvoiceStage_CreditsIncTax, T1.InvoiceStage_CreditsTax, T1.InvoiceStage_InvoiceTotalExTax, T1.InvoiceStage_InvoiceTotalIncTax, T1.InvoiceStage_InvoiceTotalTax, T1.InvoiceStage_CreditReturningFeeTotalExTax, T1.InvoiceStage_CreditReturningFeeTotalIncTax, T1.InvoiceStage_CreditReturningFeeTotalTax, T1.InvoiceStage_NetInvoiceTotalExTax, T1.InvoiceStage_NetInvoiceTotalIncTax, T1.InvoiceStage_NetInvoiceTotalTax, T1.InvoiceStage_CreditTotalExTax, T1.InvoiceStage_CreditTotalIncTax, T1.InvoiceStage_CreditTotalTax, T1.InvoiceStage_RevenueTotalExTax, T1.InvoiceStage_RevenueTotalTax, T1.InvoiceStage_RevenueTotalIncTax, T1.InvoiceStage_InvoiceWriteOffExTax, T1.InvoiceStage_InvoiceWriteOffIncTax, T1.InvoiceStage_InvoiceWriteOffTax, T1.InvoiceStage_AdjustedAmountExTax, T1.InvoiceStage_AdjustedAmountTax, T1.InvoiceStage_AdjustedAmountIncTax, T1.InvoiceStage_CreditsPercent, T1.InvoiceStage_TotalExTax, T1.InvoiceStage_TotalIncTax, T1.InvoiceStage_TotalTax, T1.InvoiceStage_TaxRuleId, T1.InvoiceStage_DisciplineId, T1.InvoiceStage_CostCentreId, T1.InvoiceStage_CreatedBy, T1.InvoiceStage_CreatedDate, T1.InvoiceStage_UpdatedBy, T1.InvoiceStage_UpdatedDate, T1.InvoiceStage_EstimatedProgress, T1.InvoiceStage_PrebillingOption)
    FROM (
        SELECT 
            T.Id AS InvoiceStage_Id, 
            T.OrganisationId AS InvoiceStage_OrganisationId, 
            T.InvoiceId AS InvoiceStage_InvoiceId, 
            T.StageId AS InvoiceStage_StageId, 
            T.Name AS InvoiceStage_Name, 
            T.Phase AS InvoiceStage_Phase, 
            T.PhaseDescription AS InvoiceStage_PhaseDescription, 
            T.Sort AS InvoiceStage_Sort, 
            T.ManagerId AS InvoiceStage_ManagerId, 
            T.StatusId AS InvoiceStage_StatusId, 
            T.OfficeId AS InvoiceStage_OfficeId, 
            T.FeeTypeId AS InvoiceStage_FeeTypeId, 
            T.AgreedFee AS InvoiceStage_AgreedFee, 
            T.Percent AS InvoiceStage_Percent, 
            T.Cap AS InvoiceStage_Cap, 
            T.Budget AS InvoiceStage_Budget, 
            T.PreviouslyInvoiced AS InvoiceStage_PreviouslyInvoiced, 
            T.InvoicedThisMonth AS InvoiceStage_InvoicedThisMonth, 
            T.Residual AS InvoiceStage_Residual, 
            T.ForecastThisMonth AS InvoiceStage_ForecastThisMonth, 
            T.AutoInvoicedPercent AS InvoiceStage_AutoInvoicedPercent, 
            T.InvoicedPercent AS InvoiceStage_InvoicedPercent, 
            T.AdjustmentPercent AS InvoiceStage_AdjustmentPercent, 
            T.AdjustmentAmount AS InvoiceStage_AdjustmentAmount, 
            T.AmountExTax AS InvoiceStage_AmountExTax, 
            T.AmountIncTax AS InvoiceStage_AmountIncTax, 
            T.AmountTax AS InvoiceStage_AmountTax, 
            T.AmountAdjustment AS InvoiceStage_AmountAdjustment, 
            T.AmountInvoicedPercent AS InvoiceStage_AmountInvoicedPercent, 
            T.AmountTransactionBalance AS InvoiceStage_AmountTransactionBalance, 
            T.CreditsExTax AS InvoiceStage_CreditsExTax, 
            T.CreditsIncTax AS InvoiceStage_CreditsIncTax, 
            T.CreditsTax AS InvoiceStage_CreditsTax, 
            T.InvoiceTotalExTax AS InvoiceStage_InvoiceTotalExTax, 
            T.InvoiceTotalIncTax AS InvoiceStage_InvoiceTotalIncTax, 
            T.InvoiceTotalTax AS InvoiceStage_InvoiceTotalTax, 
            T.CreditReturningFeeTotalExTax AS InvoiceStage_CreditReturningFeeTotalExTax, 
            T.CreditReturningFeeTotalIncTax AS InvoiceStage_CreditReturningFeeTotalIncTax, 
            T.CreditReturningFeeTotalTax AS InvoiceStage_CreditReturningFeeTotalTax, 
            T.NetInvoiceTotalExTax AS InvoiceStage_NetInvoiceTotalExTax, 
            T.NetInvoiceTotalIncTax AS InvoiceStage_NetInvoiceTotalIncTax, 
            T.NetInvoiceTotalTax AS InvoiceStage_NetInvoiceTotalTax, 
            T.CreditTotalExTax AS InvoiceStage_CreditTotalExTax, 
            T.CreditTotalIncTax AS InvoiceStage_CreditTotalIncTax, 
            T.CreditTotalTax AS InvoiceStage_CreditTotalTax, 
            T.RevenueTotalExTax AS InvoiceStage_RevenueTotalExTax, 
            T.RevenueTotalTax AS InvoiceStage_RevenueTotalTax, 
            T.RevenueTotalIncTax AS InvoiceStage_RevenueTotalIncTax, 
            T.InvoiceWriteOffExTax AS InvoiceStage_InvoiceWriteOffExTax, 
            T.InvoiceWriteOffIncTax AS InvoiceStage_InvoiceWriteOffIncTax, 
            T.InvoiceWriteOffTax AS InvoiceStage_InvoiceWriteOffTax, 
            T.AdjustedAmountExTax AS InvoiceStage_AdjustedAmountExTax, 
            T.AdjustedAmountTax AS InvoiceStage_AdjustedAmountTax, 
            T.AdjustedAmountIncTax AS InvoiceStage_AdjustedAmountIncTax, 
            T.CreditsPercent AS InvoiceStage_CreditsPercent, 
            T.TotalExTax AS InvoiceStage_TotalExTax, 
            T.TotalIncTax AS InvoiceStage_TotalIncTax, 
            T.TotalTax AS InvoiceStage_TotalTax, 
            T.TaxRuleId AS InvoiceStage_TaxRuleId, 
            T.DisciplineId AS InvoiceStage_DisciplineId, 
            T.CostCentreId AS InvoiceStage_CostCentreId, 
            T.CreatedBy AS InvoiceStage_CreatedBy, 
            T.CreatedDate AS InvoiceStage_CreatedDate, 
            T.UpdatedBy AS InvoiceStage_UpdatedBy, 
            T.UpdatedDate AS InvoiceStage_UpdatedDate, 
            T.EstimatedProgress AS InvoiceStage_EstimatedProgress, 
            T.PrebillingOption AS InvoiceStage_PrebillingOption, 
            True AS _from0
        FROM CodeFirstDatabase.InvoiceStage AS T
    ) AS T1"); }
        /// <summary>
        /// Invoice view, same flat pattern as InvoiceStage. The column From is written as T.[From]
        /// because FROM is an Entity SQL keyword and would otherwise be read as the start of a FROM
        /// clause. Its alias Invoice_From needs no escaping because of the prefix. ParentInvoiceId
        /// and ReversedCreditId come through as plain scalar values, with no WITH RELATIONSHIP
        /// clause, so this view builds no navigation between invoices. Example: T.[From] becomes
        /// Invoice_From, the 20th argument, between Date (19th) and To (21st). Keep that position
        /// if Invoice properties are reordered.
        /// </summary>
        private static DbMappingView GetView192() { return new DbMappingView(@"
    SELECT VALUE -- Constructing Invoices
        [Bralario.Data.Concrete.Invoice](T1.Invoice_Id, T1.Invoice_OrganisationId, T1.Invoice_ProjectId, T1.Invoice_OfficeId, T1.Invoice_InvoiceNumber, T1.Invoice_NumberingId, T1.Invoice_Prefix, T1.Invoice_Number, T1.Invoice_InvoiceType, T1.Invoice_ABN, T1.Invoice_ParentInvoiceId, T1.Invoice_ReversedCreditId, T1.Invoice_ReverseType, T1.Invoice_Status, T1.Invoice_IsPaid, T1.Invoice_ContactId, T1.Invoice_AddressId, T1.Invoice_AttentionId, T1.Invoice_Date, T1.Invoice_From, T1.Invoice_To, T1.Invoice_DueDate, T1.Invoice_InvoiceTermId, T1.Invoice_AmountExTax, T1.Invoice_AmountIncTax, T1.Invoice_AmountTax, T1.Invoice_AmountAdjustment, T1.Invoice_CreditsExTax, T1.Invoice_CreditsIncTax, T1.Invoice_CreditsTax, T1.Invoice_WriteOffExTax, T1.Invoice_WriteOffIncTax, T1.Invoice_WriteOffTax, T1.Invoice_TotalExTax, T1.Invoice_TotalIncTax, T1.Invoice_TotalTax, T1.Invoice_PaymentsIncTax, T1.Invoice_OwingIncTax, T1.Invoice_InvoiceTotalExTax, T1.Invoice_InvoiceTotalIncTax, T1.Invoice_InvoiceTotalTax, T1.Invoice_CreditReturningFeeTotalExTax, T1.Invoice_CreditReturningFeeTotalIncTax, T1.Invoice_CreditReturningFeeTotalTax, T1.Invoice_NetInvoiceTotalExTax, T1.Invoice_NetInvoiceTotalIncTax, T1.Invoice_NetInvoiceTotalTax, T1.Invoice_CreditTotalExTax, T1.Invoice_CreditTotalIncTax, T1.Invoice_CreditTotalTax, T1.Invoice_RevenueTotalExTax, T1.Invoice_RevenueTotalTax, T1.Invoice_RevenueTotalIncTax, T1.Invoice_InvoiceWriteOffExTax, T1.Invoice_InvoiceWriteOffIncTax, T1.Invoice_InvoiceWriteOffTax, T1.Invoice_AdjustedAmountExTax, T1.Invoice_AdjustedAmountTax, T1.Invoice_AdjustedAmountIncTax, T1.Invoice_CurrencyId, T1.Invoice_ExchangeRate, T1.Invoice_Text, T1.Invoice_WordTemplateId, T1.Invoice_DocumentId, T1.Invoice_PDFDocumentId, T1.Invoice_WordRateDates, T1.Invoice_WordRateDetails, T1.Invoice_WordRateSort, T1.Invoice_WordDateDisplay, T1.Invoice_WordShowZeroValues, T1.Invoice_WordTemplateDetail, T1.Invoice_WordTemplateGroupSuppliers, T1.Invoice_IsWordPrinted, T1.Invoice_IsPDFPrinted, T1.Invoice_PaymentDays, T1.Invoice_IsLocked, T1.Invoice_IsSent, T1.Invoice_LockNote, T1.Invoice_CreatedBy, T1.Invoice_CreatedDate, T1.Invoice_UpdatedBy, T1.Invoice_UpdatedDate, T1.Invoice_IsUserInitialised, T1.Invoice_RevisionNumber)
    FROM (
        SELECT 
            T.Id AS Invoice_Id, 
            T.OrganisationId AS Invoice_OrganisationId, 
            T.ProjectId AS Invoice_ProjectId, 
            T.OfficeId AS Invoice_OfficeId, 
            T.InvoiceNumber AS Invoice_InvoiceNumber, 
            T.NumberingId AS Invoice_NumberingId, 
            T.Prefix AS Invoice_Prefix, 
            T.Number AS Invoice_Number, 
            T.InvoiceType AS Invoice_InvoiceType, 
            T.ABN AS Invoice_ABN, 
            T.ParentInvoiceId AS Invoice_ParentInvoiceId, 
            T.ReversedCreditId AS Invoice_ReversedCreditId, 
            T.ReverseType AS Invoice_ReverseType, 
            T.Status AS Invoice_Status, 
            T.IsPaid AS Invoice_IsPaid, 
            T.ContactId AS Invoice_ContactId, 
            T.AddressId AS Invoice_AddressId, 
            T.AttentionId AS Invoice_AttentionId, 
            T.Date AS Invoice_Date, 
            T.[From] AS Invoice_From, 
            T.To AS Invoice_To, 
            T.DueDate AS Invoice_DueDate, 
            T.InvoiceTermId AS Invoice_InvoiceTermId, 
            T.AmountExTax AS Invoice_AmountExTax, 
            T.AmountIncTax AS Invoice_AmountIncTax, 
            T.AmountTax AS Invoice_AmountTax, 
            T.AmountAdjustment AS Invoice_AmountAdjustment, 
            T.CreditsExTax AS Invoice_CreditsExTax, 
            T.CreditsIncTax AS Invoice_CreditsIncTax, 
            T.CreditsTax AS Invoice_CreditsTax, 
            T.WriteOffExTax AS Invoice_WriteOffExTax, 
            T.WriteOffIncTax AS Invoice_WriteOffIncTax, 
            T.WriteOffTax AS Invoice_WriteOffTax, 
            T.TotalExTax AS Invoice_TotalExTax, 
            T.TotalIncTax AS Invoice_TotalIncTax, 
            T.TotalTax AS Invoice_TotalTax, 
            T.PaymentsIncTax AS Invoice_PaymentsIncTax, 
            T.OwingIncTax AS Invoice_OwingIncTax, 
            T.InvoiceTotalExTax AS Invoice_InvoiceTotalExTax, 
            T.InvoiceTotalIncTax AS Invoice_InvoiceTotalIncTax, 
            T.InvoiceTotalTax AS Invoice_InvoiceTotalTax, 
            T.CreditReturningFeeTotalExTax AS Invoice_CreditReturningFeeTotalExTax, 
            T.CreditReturningFeeTotalIncTax AS Invoice_CreditReturningFeeTotalIncTax, 
            T.CreditReturningFeeTotalTax AS Invoice_CreditReturningFeeTotalTax, 
            T.NetInvoiceTotalExTax AS Invoice_NetInvoiceTotalExTax, 
            T.NetInvoiceTotalIncTax AS Invoice_NetInvoiceTotalIncTax, 
            T.NetInvoiceTotalTax AS Invoice_NetInvoiceTotalTax, 
            T.CreditTotalExTax AS Invoice_CreditTotalExTax, 
            T.CreditTotalIncTax AS Invoice_CreditTotalIncTax, 
            T.CreditTotalTax AS Invoice_CreditTotalTax, 
            T.RevenueTotalExTax AS Invoice_RevenueTotalExTax, 
            T.RevenueTotalTax AS Invoice_RevenueTotalTax, 
            T.RevenueTotalIncTax AS Invoice_RevenueTotalIncTax, 
            T.InvoiceWriteOffExTax AS Invoice_InvoiceWriteOffExTax, 
            T.InvoiceWriteOffIncTax AS Invoice_InvoiceWriteOffIncTax, 
            T.InvoiceWriteOffTax AS Invoice_InvoiceWriteOffTax, 
            T.AdjustedAmountExTax AS Invoice_AdjustedAmountExTax, 
            T.AdjustedAmountTax AS Invoice_AdjustedAmountTax, 
            T.AdjustedAmountIncTax AS Invoice_AdjustedAmountIncTax, 
            T.CurrencyId AS Invoice_CurrencyId, 
            T.ExchangeRate AS Invoice_ExchangeRate, 
            T.Text AS Invoice_Text, 
            T.WordTemplateId AS Invoice_WordTemplateId, 
            T.DocumentId AS Invoice_DocumentId, 
            T.PDFDocumentId AS Invoice_PDFDocumentId, 
            T.WordRateDates AS Invoice_WordRateDates, 
            T.WordRateDetails AS Invoice_WordRateDetails, 
            T.WordRateSort AS Invoice_WordRateSort, 
            T.WordDateDisplay AS Invoice_WordDateDisplay, 
            T.WordShowZeroValues AS Invoice_WordShowZeroValues, 
            T.WordTemplateDetail AS Invoice_WordTemplateDetail, 
            T.WordTemplateGroupSuppliers AS Invoice_WordTemplateGroupSuppliers, 
            T.IsWordPrinted AS Invoice_IsWordPrinted, 
            T.IsPDFPrinted AS Invoice_IsPDFPrinted, 
            T.PaymentDays AS Invoice_PaymentDays, 
            T.IsLocked AS Invoice_IsLocked, 
            T.IsSent AS Invoice_IsSent, 
            T.LockNote AS Invoice_LockNote, 
            T.CreatedBy AS Invoice_CreatedBy, 
            T.CreatedDate AS Invoice_CreatedDate, 
            T.UpdatedBy AS Invoice_UpdatedBy, 
            T.UpdatedDate AS Invoice_UpdatedDate, 
            T.IsUserInitialised AS Invoice_IsUserInitialised, 
            T.RevisionNumber AS Invoice_RevisionNumber, 
            True AS _from0
        FROM CodeFirstDatabase.Invoice AS T
    ) AS T1"); }
        /// <summary>
        /// InvoiceContact view. Besides the scalar properties, the WITH RELATIONSHIP clause gives
        /// each entity a reference to its Contact end of Contact_InvoiceContacts. The reference is
        /// built by CREATEREF over PracticeDbContext.Contacts from the Contact_Id column. The
        /// InvoiceContact plays the Contact_InvoiceContacts_Target role and the Contact plays
        /// Contact_InvoiceContacts_Source. The reference key comes from Contact_Id, while the
        /// ContactId property is read from the separate ContactId column, and the two are not tied
        /// together here. Example: a row with Id 7, ContactId 3 and Contact_Id 5 yields
        /// InvoiceContact 7 whose ContactId is 3 and whose relationship reference points to Contact
        /// 5.
        /// </summary>
        private static DbMappingView GetView193() { return new DbMappingView(@"
    SELECT VALUE -- Constructing InvoiceContacts
        [Bralario.Data.Concrete.InvoiceContact](T1.InvoiceContact_Id, T1.InvoiceContact_OrganisationId, T1.InvoiceContact_InvoiceId, T1.InvoiceContact_ContactId, T1.InvoiceContact_AttentionContactId, T1.InvoiceContact_AddressId, T1.InvoiceContact_InvoicePercentage, T1.InvoiceContact_CreatedBy, T1.InvoiceContact_CreatedDate, T1.InvoiceContact_UpdatedBy, T1.InvoiceContact_UpdatedDate) WITH 
        RELATIONSHIP(CREATEREF(PracticeDbContext.Contacts, ROW(T1.[Contact_InvoiceContacts.Contact_InvoiceContacts_Source.Id]),[Bralario.Data.Concrete.Contact]),[Bralario.Data.Concrete.Contact_InvoiceContacts],Contact_InvoiceContacts_Target,Contact_InvoiceContacts_Source) 
    FROM (
        SELECT 
            T.Id AS InvoiceContact_Id, 
            T.OrganisationId AS InvoiceContact_OrganisationId, 
            T.InvoiceId AS InvoiceContact_InvoiceId, 
            T.ContactId AS InvoiceContact_ContactId, 
            T.AttentionContactId AS InvoiceContact_AttentionContactId, 
            T.AddressId AS InvoiceContact_AddressId, 
            T.InvoicePercentage AS InvoiceContact_InvoicePercentage, 
            T.CreatedBy AS InvoiceContact_CreatedBy, 
            T.CreatedDate AS InvoiceContact_CreatedDate, 
            T.UpdatedBy AS InvoiceContact_UpdatedBy, 
            T.UpdatedDate AS InvoiceContact_UpdatedDate, 
            True AS _from0, 
            T.Contact_Id AS [Contact_InvoiceContacts.Contact_InvoiceContacts_Source.Id]
        FROM CodeFirstDatabase.InvoiceContact AS T
    ) AS T1"); }
        /// <summary>
        /// Association set view for Contact_InvoiceContacts, listing one pair per InvoiceContact
        /// row whose Contact_Id is not null. The innermost SELECT takes Contact_Id as the source
        /// key and Id as the target key. The T2 level turns the target key into a reference into
        /// PracticeDbContext.InvoiceContacts. The T3 level turns the source key into a reference
        /// into PracticeDbContext.Contacts. The outer SELECT VALUE builds the pair in (source,
        /// target) order. It reads the same Contact_Id column as the InvoiceContact view, so both
        /// views agree on each link. Example: rows (Id 7, Contact_Id 5) and (Id 8, Contact_Id null)
        /// yield the single pair (Contact 5, InvoiceContact 7); row 8 is filtered out.
        /// </summary>
        private static DbMappingView GetView194() { return new DbMappingView(@"
    SELECT VALUE -- Constructing Contact_InvoiceContacts
        [Bralario.Data.Concrete.Contact_InvoiceContacts](T3.[Contact_InvoiceContacts.Contact_InvoiceContacts_Source], T3.[Contact_InvoiceContacts.Contact_InvoiceContacts_Target])
    FROM (
        SELECT -- Constructing Contact_InvoiceContacts_Source
            CreateRef(PracticeDbContext.Contacts, row(T2.[Contact_InvoiceContacts.Contact_InvoiceContacts_Source.Id]), [Bralario.Data.Concrete.Contact]) AS [Contact_InvoiceContacts.Contact_InvoiceContacts_Source], 
            T2.[Contact_InvoiceContacts.Contact_InvoiceContacts_Target]
        FROM (
            SELECT -- Constructing Contact_InvoiceContacts_Target
                T1.[Contact_InvoiceContacts.Contact_InvoiceContacts_Source.Id], 
                CreateRef(PracticeDbContext.InvoiceContacts, row(T1.[Contact_InvoiceContacts.Contact_InvoiceContacts_Target.Id]), [Bralario.Data.Concrete.InvoiceContact]) AS [Contact_InvoiceContacts.Contact_InvoiceContacts_Target]
            FROM (
                SELECT 
                    T.Contact_Id AS [Contact_InvoiceContacts.Contact_InvoiceContacts_Source.Id], 
                    T.Id AS [Contact_InvoiceContacts.Contact_InvoiceContacts_Target.Id], 
                    True AS _from0
                FROM CodeFirstDatabase.InvoiceContact AS T
                WHERE T.Contact_Id IS NOT NULL
            ) AS T1
        ) AS T2
    ) AS T3"); }
        /// <summary>
        /// InvoiceSharing view, flat and with no filter, so every InvoiceSharing row yields one
        /// entity. InvoiceId and ContactId come through as plain scalar values with no WITH
        /// RELATIONSHIP clause, so this view builds no navigation to Invoice or Contact. The outer
        /// argument list must follow InvoiceSharing's property order: Id, OrganisationId,
        /// InvoiceId, ContactId, SharedOnPortal, EmailOption, then the three timestamp-like
        /// columns. Example: T.SentOn becomes InvoiceSharing_SentOn and is the 9th argument, after
        /// DownloadedOn (7th) and SharedOn (8th), then come the audit columns.
        /// </summary>
        private static DbMappingView GetView195() { return new DbMappingView(@"
    SELECT VALUE -- Constructing InvoiceSharings
        [Bralario.Data.Concrete.InvoiceSharing](T1.InvoiceSharing_Id, T1.InvoiceSharing_OrganisationId, T1.InvoiceSharing_InvoiceId, T1.InvoiceSharing_ContactId, T1.InvoiceSharing_SharedOnPortal, T1.InvoiceSharing_EmailOption, T1.InvoiceSharing_DownloadedOn, T1.InvoiceSharing_SharedOn, T1.InvoiceSharing_SentOn, T1.InvoiceSharing_CreatedBy, T1.InvoiceSharing_CreatedDate, T1.InvoiceSharing_UpdatedBy, T1.InvoiceSharing_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS InvoiceSharing_Id, 
            T.OrganisationId AS InvoiceSharing_OrganisationId, 
            T.InvoiceId AS InvoiceSharing_InvoiceId, 
            T.ContactId AS InvoiceSharing_ContactId, 
            T.SharedOnPortal AS InvoiceSharing_SharedOnPortal, 
            T.EmailOption AS InvoiceSharing_EmailOption, 
            T.DownloadedOn AS InvoiceSharing_DownloadedOn, 
            T.SharedOn AS InvoiceSharing_SharedOn, 
            T.SentOn AS InvoiceSharing_SentOn, 
            T.CreatedBy AS InvoiceSharing_CreatedBy, 
            T.CreatedDate AS InvoiceSharing_CreatedDate, 
            T.UpdatedBy AS InvoiceSharing_UpdatedBy, 
            T.UpdatedDate AS InvoiceSharing_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.InvoiceSharing AS T
    ) AS T1"); }
        /// <summary>
        /// InvoiceTerm view, flat and with no WHERE clause. Rows with IsActive or IsDefault false
        /// are returned like any other row, and several rows may carry IsDefault true. Any choice
        /// of an active or default term therefore happens in queries built on this set, not in the
        /// view itself. As in the other views, arguments are positional against InvoiceTerm's
        /// properties. Example: T.Description becomes InvoiceTerm_Description, the 4th argument
        /// after Id, OrganisationId and Term.
        /// </summary>
        private static DbMappingView GetView196() { return new DbMappingView(@"
    SELECT VALUE -- Constructing InvoiceTerms
        [Bralario.Data.Concrete.InvoiceTerm](T1.InvoiceTerm_Id, T1.InvoiceTerm_OrganisationId, T1.InvoiceTerm_Term, T1.InvoiceTerm_Description, T1.InvoiceTerm_IsActive, T1.InvoiceTerm_IsDefault, T1.InvoiceTerm_CreatedBy, T1.InvoiceTerm_CreatedDate, T1.InvoiceTerm_UpdatedBy, T1.InvoiceTerm_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS InvoiceTerm_Id, 
            T.OrganisationId AS InvoiceTerm_OrganisationId, 
            T.Term AS InvoiceTerm_Term, 
            T.Description AS InvoiceTerm_Description, 
            T.IsActive AS InvoiceTerm_IsActive, 
            T.IsDefault AS InvoiceTerm_IsDefault, 
            T.CreatedBy AS InvoiceTerm_CreatedBy, 
            T.CreatedDate AS InvoiceTerm_CreatedDate, 
            T.UpdatedBy AS InvoiceTerm_UpdatedBy, 
            T.UpdatedDate AS InvoiceTerm_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.InvoiceTerm AS T
    ) AS T1"); }
        /// <summary>
        /// Office view in three levels. The innermost SELECT reads CodeFirstDatabase.Office and
        /// gives the ten contact columns an Office_Phones_ prefix. The middle SELECT builds a
        /// Phones value by passing those ten aliases positionally to
        /// [Bralario.Data.Concrete.Phones], exposed as Office_Phones. The outer SELECT VALUE
        /// constructs Office with that value as its 7th argument. Here OrganisationId is the 15th
        /// argument, not the 2nd as in the invoice views. Example: T.Phone3 becomes
        /// Office_Phones_Phone3, the 4th Phones argument after Mobile, Phone and Phone2, and ends
        /// up as Office.Phones.Phone3.
        /// </summary>
        private static DbMappingView GetView197() { return new DbMappingView(@"
    SELECT VALUE -- Constructing Offices
        [Bralario.Data.Concrete.Office](T2.Office_Id, T2.Office_Name, T2.Office_Comment, T2.Office_AddressId, T2.Office_ABN, T2.Office_ACN, T2.Office_Phones, T2.Office_Website, T2.Office_Email, T2.Office_IsDefault, T2.Office_IsActive, T2.Office_ProjectNumberingId, T2.Office_InvoiceNumberingId, T2.Office_CreditNumberingId, T2.Office_OrganisationId, T2.Office_LastReportedSync, T2.Office_LastReportedSyncServer)
    FROM (
        SELECT -- Constructing Phones
            T1.Office_Id, 
            T1.Office_Name, 
            T1.Office_Comment, 
            T1.Office_AddressId, 
            T1.Office_ABN, 
            T1.Office_ACN, 
            [Bralario.Data.Concrete.Phones](T1.Office_Phones_Mobile, T1.Office_Phones_Phone, T1.Office_Phones_Phone2, T1.Office_Phones_Phone3, T1.Office_Phones_Phone4, T1.Office_Phones_Phone5, T1.Office_Phones_Phone6, T1.Office_Phones_SkypeName, T1.Office_Phones_Twitter, T1.Office_Phones_LinkedIn) AS Office_Phones, 
            T1.Office_Website, 
            T1.Office_Email, 
            T1.Office_IsDefault, 
            T1.Office_IsActive, 
            T1.Office_ProjectNumberingId, 
            T1.Office_InvoiceNumberingId, 
            T1.Office_CreditNumberingId, 
            T1.Office_OrganisationId, 
            T1.Office_LastReportedSync, 
            T1.Office_LastReportedSyncServer
        FROM (
            SELECT 
                T.Id AS Office_Id, 
                T.Name AS Office_Name, 
                T.Comment AS Office_Comment, 
                T.AddressId AS Office_AddressId, 
                T.ABN AS Office_ABN, 
                T.ACN AS Office_ACN, 
                T.Mobile AS Office_Phones_Mobile, 
                T.Phone AS Office_Phones_Phone, 
                T.Phone2 AS Office_Phones_Phone2, 
                T.Phone3 AS Office_Phones_Phone3, 
                T.Phone4 AS Office_Phones_Phone4, 
                T.Phone5 AS Office_Phones_Phone5, 
                T.Phone6 AS Office_Phones_Phone6, 
                T.SkypeName AS Office_Phones_SkypeName, 
                T.Twitter AS Office_Phones_Twitter, 
                T.LinkedIn AS Office_Phones_LinkedIn, 
                T.Website AS Office_Website, 
                T.Email AS Office_Email, 
                T.IsDefault AS Office_IsDefault, 
                T.IsActive AS Office_IsActive, 
                T.ProjectNumberingId AS Office_ProjectNumberingId, 
                T.InvoiceNumberingId AS Office_InvoiceNumberingId, 
                T.CreditNumberingId AS Office_CreditNumberingId, 
                T.OrganisationId AS Office_OrganisationId, 
                T.LastReportedSync AS Office_LastReportedSync, 
                T.LastReportedSyncServer AS Office_LastReportedSyncServer, 
                True AS _from0
            FROM CodeFirstDatabase.Office AS T
        ) AS T1
    ) AS T2"); }
    }
}
