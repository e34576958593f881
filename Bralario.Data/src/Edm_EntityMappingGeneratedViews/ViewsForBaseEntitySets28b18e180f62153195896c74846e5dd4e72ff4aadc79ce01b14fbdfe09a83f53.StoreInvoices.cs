/*
 * Supplies Entity Framework with mapping views for six invoice-related store types and one office
 * type, each as an Entity SQL string wrapped in a DbMappingView. Every view follows the same
 * two-step pattern. An inner SELECT reads one entity set of PracticeDbContext and renames each
 * property to a TypeName_Property alias. An outer SELECT VALUE then passes those aliases by
 * position into the constructor of the matching CodeFirstDatabaseSchema type. The static methods
 * share no state, can be called in any order and build a new view object on each call; only the
 * InvoiceContact view joins an association set to recover a foreign key column.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System.CodeDom.Compiler;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Infrastructure.MappingViews;
    
    
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Returns the mapping view for extent 'CodeFirstDatabaseSchema.InvoiceStage'
        /// </summary>
        private static DbMappingView GetView34()
        {
            // Copies every InvoiceStage property one to one, so the store view has exactly one row
            // per row of PracticeDbContext.InvoiceStages, with no join or filter. The constructor
            // binds its arguments by position, not by alias name, so a new column must go at the
            // same index in the inner select, in the argument list and in the store type. The
            // money groups are not ordered alike: RevenueTotal and AdjustedAmount run ExTax, Tax,
            // IncTax, while the others run ExTax, IncTax, Tax. Swapping one pair in only one list
            // would exchange two values without error whenever their types agree.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing InvoiceStage
        [CodeFirstDatabaseSchema.InvoiceStage](T1.InvoiceStage_Id, T1.InvoiceStage_OrganisationId, T1.InvoiceStage_InvoiceId, T1.InvoiceStage_StageId, T1.InvoiceStage_Name, T1.InvoiceStage_Phase, T1.InvoiceStage_PhaseDescription, T1.InvoiceStage_Sort, T1.InvoiceStage_ManagerId, T1.InvoiceStage_StatusId, T1.InvoiceStage_OfficeId, T1.InvoiceStage_FeeTypeId, T1.InvoiceStage_AgreedFee, T1.InvoiceStage_Percent, T1.InvoiceStage_Cap, T1.InvoiceStage_Budget, T1.InvoiceStage_PreviouslyInvoiced, T1.InvoiceStage_InvoicedThisMonth, T1.InvoiceStage_Residual, T1.InvoiceStage_ForecastThisMonth, T1.InvoiceStage_AutoInvoicedPercent, T1.InvoiceStage_InvoicedPercent, T1.InvoiceStage_AdjustmentPercent, T1.InvoiceStage_AdjustmentAmount, T1.InvoiceStage_AmountExTax, T1.InvoiceStage_AmountIncTax, T1.InvoiceStage_AmountTax, T1.InvoiceStage_AmountAdjustment, T1.InvoiceStage_AmountInvoicedPercent, T1.InvoiceStage_AmountTransactionBalance, T1.InvoiceStage_CreditsExTax, T1.InvoiceStage_CreditsIncTax, T1.InvoiceStage_CreditsTax, T1.InvoiceStage_InvoiceTotalExTax, T1.InvoiceStage_InvoiceTotalIncTax, T1.InvoiceStage_InvoiceTotalTax, T1.InvoiceStage_CreditReturningFeeTotalExTax, T1.InvoiceStage_CreditReturningFeeTotalIncTax, T1.InvoiceStage_CreditReturningFeeTotalTax, T1.InvoiceStage_NetInvoiceTotalExTax, T1.InvoiceStage_NetInvoiceTotalIncTax, T1.InvoiceStage_NetInvoiceTotalTax, T1.InvoiceStage_CreditTotalExTax, T1.InvoiceStage_CreditTotalIncTax, T1.InvoiceStage_CreditTotalTax, T1.InvoiceStage_RevenueTotalExTax, T1.InvoiceStage_RevenueTotalTax, T1.InvoiceStage_RevenueTotalIncTax, T1.InvoiceStage_InvoiceWriteOffExTax, T1.InvoiceStage_InvoiceWriteOffIncTax, T1.InvoiceStage_InvoiceWriteOffTax, T1.InvoiceStage_AdjustedAmountExTax, T1.InvoiceStage_AdjustedAmountTax, T1.InvoiceStage_AdjustedAmountIncTax, T1.InvoiceStage_CreditsPercent, T1.InvoiceStage_TotalExTax, T1.InvoiceStage_TotalIncTax, T1.InvoiceStage_TotalTax, T1.InvoiceStage_TaxRuleId, T1.InvoiceStage_DisciplineId, T1.InvoiceStage_CostCentreId, T1.InvoiceStage_CreatedBy, T1.InvoiceStage_CreatedDate, T1.InvoiceStage_UpdatedBy, T1.InvoiceStage_UpdatedDate, T1.InvoiceStage_EstimatedProgress, T1.InvoiceStage_PrebillingOption)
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
        FROM PracticeDbContext.InvoiceStages AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the mapping view for extent 'CodeFirstDatabaseSchema.Invoice'
        /// </summary>
        private static DbMappingView GetView35()
        {
            // Copies each Invoice property straight into the store type, giving one row per row of
            // PracticeDbContext.Invoices with no join or filter. The From property is written
            // T.[From] because FROM is a keyword of the query language and would otherwise be
            // parsed as that keyword. The alias Invoice_From needs no brackets, and To is read
            // unescaped. The constructor binds by position here as well. AmountExTax, AmountIncTax
            // and AmountTax follow one order, while RevenueTotal and AdjustedAmount list Tax
            // before IncTax. Any edit must therefore keep the select list, the argument list and
            // the store type in step, index for index.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Invoice
        [CodeFirstDatabaseSchema.Invoice](T1.Invoice_Id, T1.Invoice_OrganisationId, T1.Invoice_ProjectId, T1.Invoice_OfficeId, T1.Invoice_InvoiceNumber, T1.Invoice_NumberingId, T1.Invoice_Prefix, T1.Invoice_Number, T1.Invoice_InvoiceType, T1.Invoice_ABN, T1.Invoice_ParentInvoiceId, T1.Invoice_ReversedCreditId, T1.Invoice_ReverseType, T1.Invoice_Status, T1.Invoice_IsPaid, T1.Invoice_ContactId, T1.Invoice_AddressId, T1.Invoice_AttentionId, T1.Invoice_Date, T1.Invoice_From, T1.Invoice_To, T1.Invoice_DueDate, T1.Invoice_InvoiceTermId, T1.Invoice_AmountExTax, T1.Invoice_AmountIncTax, T1.Invoice_AmountTax, T1.Invoice_AmountAdjustment, T1.Invoice_CreditsExTax, T1.Invoice_CreditsIncTax, T1.Invoice_CreditsTax, T1.Invoice_WriteOffExTax, T1.Invoice_WriteOffIncTax, T1.Invoice_WriteOffTax, T1.Invoice_TotalExTax, T1.Invoice_TotalIncTax, T1.Invoice_TotalTax, T1.Invoice_PaymentsIncTax, T1.Invoice_OwingIncTax, T1.Invoice_InvoiceTotalExTax, T1.Invoice_InvoiceTotalIncTax, T1.Invoice_InvoiceTotalTax, T1.Invoice_CreditReturningFeeTotalExTax, T1.Invoice_CreditReturningFeeTotalIncTax, T1.Invoice_CreditReturningFeeTotalTax, T1.Invoice_NetInvoiceTotalExTax, T1.Invoice_NetInvoiceTotalIncTax, T1.Invoice_NetInvoiceTotalTax, T1.Invoice_CreditTotalExTax, T1.Invoice_CreditTotalIncTax, T1.Invoice_CreditTotalTax, T1.Invoice_RevenueTotalExTax, T1.Invoice_RevenueTotalTax, T1.Invoice_RevenueTotalIncTax, T1.Invoice_InvoiceWriteOffExTax, T1.Invoice_InvoiceWriteOffIncTax, T1.Invoice_InvoiceWriteOffTax, T1.Invoice_AdjustedAmountExTax, T1.Invoice_AdjustedAmountTax, T1.Invoice_AdjustedAmountIncTax, T1.Invoice_CurrencyId, T1.Invoice_ExchangeRate, T1.Invoice_Text, T1.Invoice_WordTemplateId, T1.Invoice_DocumentId, T1.Invoice_PDFDocumentId, T1.Invoice_WordRateDates, T1.Invoice_WordRateDetails, T1.Invoice_WordRateSort, T1.Invoice_WordDateDisplay, T1.Invoice_WordShowZeroValues, T1.Invoice_WordTemplateDetail, T1.Invoice_WordTemplateGroupSuppliers, T1.Invoice_IsWordPrinted, T1.Invoice_IsPDFPrinted, T1.Invoice_PaymentDays, T1.Invoice_IsLocked, T1.Invoice_IsSent, T1.Invoice_LockNote, T1.Invoice_CreatedBy, T1.Invoice_CreatedDate, T1.Invoice_UpdatedBy, T1.Invoice_UpdatedDate, T1.Invoice_IsUserInitialised, T1.Invoice_RevisionNumber)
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
        FROM PracticeDbContext.Invoices AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the mapping view for extent 'CodeFirstDatabaseSchema.InvoiceContact'
        /// </summary>
        private static DbMappingView GetView36()
        {
            // This view needs two sources because the store column InvoiceContact.Contact_Id is
            // not an InvoiceContact property; it comes from the association set
            // Contact_InvoiceContacts. T2 reads each association row, taking the InvoiceContact id
            // from the Target end's key and the Contact id from the Source end's key. T1 is then
            // joined to T2 on the InvoiceContact id. The LEFT OUTER JOIN keeps invoice contacts
            // with no association row: for these, every T2 column is null, so Contact_Id is null
            // and _from1 is false. An inner join would drop such rows. An id appearing as Target
            // in two association rows would yield two rows. The dotted alias needs brackets.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing InvoiceContact
        [CodeFirstDatabaseSchema.InvoiceContact](T3.InvoiceContact_Id, T3.InvoiceContact_OrganisationId, T3.InvoiceContact_InvoiceId, T3.InvoiceContact_ContactId, T3.InvoiceContact_AttentionContactId, T3.InvoiceContact_AddressId, T3.InvoiceContact_InvoicePercentage, T3.InvoiceContact_CreatedBy, T3.InvoiceContact_CreatedDate, T3.InvoiceContact_UpdatedBy, T3.InvoiceContact_UpdatedDate, T3.[InvoiceContact.Contact_Id])
    FROM (
        SELECT T1.InvoiceContact_Id, T1.InvoiceContact_OrganisationId, T1.InvoiceContact_InvoiceId, T1.InvoiceContact_ContactId, T1.InvoiceContact_AttentionContactId, T1.InvoiceContact_AddressId, T1.InvoiceContact_InvoicePercentage, T1.InvoiceContact_CreatedBy, T1.InvoiceContact_CreatedDate, T1.InvoiceContact_UpdatedBy, T1.InvoiceContact_UpdatedDate, T2.[InvoiceContact.Contact_Id], T1._from0, (T2._from1 AND T2._from1 IS NOT NULL) AS _from1
        FROM  (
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
                True AS _from0
            FROM PracticeDbContext.InvoiceContacts AS T) AS T1
            LEFT OUTER JOIN (
            SELECT 
                Key(T.Contact_InvoiceContacts_Target).Id AS InvoiceContact_Id, 
                Key(T.Contact_InvoiceContacts_Source).Id AS [InvoiceContact.Contact_Id], 
                True AS _from1
            FROM PracticeDbContext.Contact_InvoiceContacts AS T) AS T2
            ON T1.InvoiceContact_Id = T2.InvoiceContact_Id
    ) AS T3");
        }
        /// <summary>
        /// Returns the mapping view for extent 'CodeFirstDatabaseSchema.InvoiceSharing'
        /// </summary>
        private static DbMappingView GetView37()
        {
            // Copies PracticeDbContext.InvoiceSharings into the store type one to one, with no
            // join or filter. The thirteen columns appear in the same order in the inner select
            // and in the constructor call. The DownloadedOn, SharedOn and SentOn values sit
            // between EmailOption and the four audit columns. Because the constructor binds by
            // position, a new column must be inserted at the matching index in both lists and in
            // the store type. Otherwise every later value lands in the wrong property, or the
            // query fails to type-check where the types differ.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing InvoiceSharing
        [CodeFirstDatabaseSchema.InvoiceSharing](T1.InvoiceSharing_Id, T1.InvoiceSharing_OrganisationId, T1.InvoiceSharing_InvoiceId, T1.InvoiceSharing_ContactId, T1.InvoiceSharing_SharedOnPortal, T1.InvoiceSharing_EmailOption, T1.InvoiceSharing_DownloadedOn, T1.InvoiceSharing_SharedOn, T1.InvoiceSharing_SentOn, T1.InvoiceSharing_CreatedBy, T1.InvoiceSharing_CreatedDate, T1.InvoiceSharing_UpdatedBy, T1.InvoiceSharing_UpdatedDate)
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
        FROM PracticeDbContext.InvoiceSharings AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the mapping view for extent 'CodeFirstDatabaseSchema.InvoiceTerm'
        /// </summary>
        private static DbMappingView GetView38()
        {
            // Copies the ten InvoiceTerm columns from PracticeDbContext.InvoiceTerms unchanged,
            // one store row per entity row. There is no filter, so inactive terms, with IsActive
            // false, and every IsDefault flag appear in the store view exactly as held in the
            // entity set. A rule such as allowing one default per organisation is not applied by
            // this view. As in the other views, the aliases only make the inner select readable;
            // the constructor still matches its ten arguments to the store type's properties by
            // position.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing InvoiceTerm
        [CodeFirstDatabaseSchema.InvoiceTerm](T1.InvoiceTerm_Id, T1.InvoiceTerm_OrganisationId, T1.InvoiceTerm_Term, T1.InvoiceTerm_Description, T1.InvoiceTerm_IsActive, T1.InvoiceTerm_IsDefault, T1.InvoiceTerm_CreatedBy, T1.InvoiceTerm_CreatedDate, T1.InvoiceTerm_UpdatedBy, T1.InvoiceTerm_UpdatedDate)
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
        FROM PracticeDbContext.InvoiceTerms AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the mapping view for extent 'CodeFirstDatabaseSchema.Office'
        /// </summary>
        private static DbMappingView GetView39()
        {
            // The ten columns from Office_Mobile to Office_LinkedIn are not top-level properties.
            // They are read through the Phones complex property, for example T.Phones.Mobile or
            // T.Phones.Phone6, and flattened into separate store columns. Renaming or adding a
            // member of that complex type therefore means changing the dotted path in the inner
            // select and the constructor argument together. Every other Office column is copied
            // directly. Unlike the invoice views, OrganisationId sits near the end of the list,
            // after CreditNumberingId, and it must keep that position because arguments bind by
            // index.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Office
        [CodeFirstDatabaseSchema.Office](T1.Office_Id, T1.Office_Name, T1.Office_Comment, T1.Office_AddressId, T1.Office_ABN, T1.Office_ACN, T1.Office_Mobile, T1.Office_Phone, T1.Office_Phone2, T1.Office_Phone3, T1.Office_Phone4, T1.Office_Phone5, T1.Office_Phone6, T1.Office_SkypeName, T1.Office_Twitter, T1.Office_LinkedIn, T1.Office_Website, T1.Office_Email, T1.Office_IsDefault, T1.Office_IsActive, T1.Office_ProjectNumberingId, T1.Office_InvoiceNumberingId, T1.Office_CreditNumberingId, T1.Office_OrganisationId, T1.Office_LastReportedSync, T1.Office_LastReportedSyncServer)
    FROM (
        SELECT 
            T.Id AS Office_Id, 
            T.Name AS Office_Name, 
            T.Comment AS Office_Comment, 
            T.AddressId AS Office_AddressId, 
            T.ABN AS Office_ABN, 
            T.ACN AS Office_ACN, 
            T.Phones.Mobile AS Office_Mobile, 
            T.Phones.Phone AS Office_Phone, 
            T.Phones.Phone2 AS Office_Phone2, 
            T.Phones.Phone3 AS Office_Phone3, 
            T.Phones.Phone4 AS Office_Phone4, 
            T.Phones.Phone5 AS Office_Phone5, 
            T.Phones.Phone6 AS Office_Phone6, 
            T.Phones.SkypeName AS Office_SkypeName, 
            T.Phones.Twitter AS Office_Twitter, 
            T.Phones.LinkedIn AS Office_LinkedIn, 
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
        FROM PracticeDbContext.Offices AS T
    ) AS T1");
        }
        /// <summary>
        /// Returns the mapping view for extent 'CodeFirstDatabaseSchema.InvoicePayment'
        /// </summary>
        private static DbMappingView GetView40()
        {
            // Copies the seventeen InvoicePayment columns from PracticeDbContext.InvoicePayments
            // with no join or filter, one store row per entity row. The amount values are not
            // grouped: AmountIncTax is fifth, SourceAmountIncTax is eleventh and
            // ForeignAmountIncTax is last, after the audit columns. A maintainer adding a column
            // must not assume the amounts sit together. Because the constructor matches by
            // position, listing these amounts in a different order in only one of the two lists
            // would put one amount into another's property, with no type error when their types
            // agree.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing InvoicePayment
        [CodeFirstDatabaseSchema.InvoicePayment](T1.InvoicePayment_Id, T1.InvoicePayment_OrganisationId, T1.InvoicePayment_InvoiceId, T1.InvoicePayment_Date, T1.InvoicePayment_AmountIncTax, T1.InvoicePayment_PaymentTypeId, T1.InvoicePayment_Note, T1.InvoicePayment_Source, T1.InvoicePayment_SourceId, T1.InvoicePayment_SourceReference, T1.InvoicePayment_SourceAmountIncTax, T1.InvoicePayment_SourceDate, T1.InvoicePayment_CreatedBy, T1.InvoicePayment_CreatedDate, T1.InvoicePayment_UpdatedBy, T1.InvoicePayment_UpdatedDate, T1.InvoicePayment_ForeignAmountIncTax)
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
        FROM PracticeDbContext.InvoicePayments AS T
    ) AS T1");
        }
    }
}
