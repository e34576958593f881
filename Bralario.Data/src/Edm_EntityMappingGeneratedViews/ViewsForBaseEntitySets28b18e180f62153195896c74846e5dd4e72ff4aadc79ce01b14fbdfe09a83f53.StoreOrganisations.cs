/*
 * Supplies five constant Entity SQL views, each wrapped in a DbMappingView, that express a
 * database-schema entity type as a projection over one entity set of PracticeDbContext:
 * organisations, financial controls, industries, terms acceptances and subscriptions. The class
 * derives from DbMappingViewCache, the Entity Framework hook that hands ready-made views to the
 * runtime so it need not derive them from the mapping itself. Every method has the same two-level
 * shape. An inner SELECT reads each property of the context entity and renames it with a
 * type-prefixed alias. The outer SELECT VALUE then feeds those aliases, in order, into the store
 * type's constructor. The methods share no state, can run in any order, and each call builds a new
 * view object from a fixed string.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Infrastructure.MappingViews;
    using System.Data.Entity.Core.Mapping;

    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        /// <summary>
        /// Describes the store-side Organisation row in terms of the
        /// PracticeDbContext.Organisations set. It is the only view here whose source has nesting
        /// and a type conversion. The Phones properties (Mobile, Phone through Phone6, SkypeName,
        /// Twitter, LinkedIn) are read through the T.Phones path and flattened into top-level
        /// columns. AllowedSecurityOptions is cast to Edm.Int32 so the store constructor receives a
        /// plain 32-bit integer. Every other property is copied one-to-one, so a change to the
        /// Organisation entity normally touches both the inner alias list and the outer argument
        /// list below.
        /// </summary>
        private static DbMappingView GetView5()
        {
            // The bracketed constructor takes its arguments by position, so their order must match
            // the property order of CodeFirstDatabaseSchema.Organisation, not the order a reader
            // might expect. As an example, T.Phones.Mobile becomes Organisation_Mobile in the
            // inner query, and that alias sits in the 21st slot of the constructor, after
            // Organisation_MigrationError. Inserting or moving an alias in one list without doing
            // the same in the other would hand a value to the wrong property. The _from0 column is
            // produced by the inner query but is never passed to the constructor.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Organisation
        [CodeFirstDatabaseSchema.Organisation](T1.Organisation_Id, T1.Organisation_SubscriptionId, T1.Organisation_AddressId, T1.Organisation_Name, T1.Organisation_Slug, T1.Organisation_TradingAs, T1.Organisation_IntercomStatUpdatedTime, T1.Organisation_Description, T1.Organisation_ABN, T1.Organisation_ACN, T1.Organisation_TimeZoneId, T1.Organisation_CultureId, T1.Organisation_LanguageId, T1.Organisation_IndustryId, T1.Organisation_OrganisationSize, T1.Organisation_Email, T1.Organisation_Website, T1.Organisation_LegacyOfficeId, T1.Organisation_LegacyMultiOfficeIds, T1.Organisation_MigrationError, T1.Organisation_Mobile, T1.Organisation_Phone, T1.Organisation_Phone2, T1.Organisation_Phone3, T1.Organisation_Phone4, T1.Organisation_Phone5, T1.Organisation_Phone6, T1.Organisation_SkypeName, T1.Organisation_Twitter, T1.Organisation_LinkedIn, T1.Organisation_OrganisationLogo, T1.Organisation_HasLogo, T1.Organisation_ReportLogo, T1.Organisation_UseDoubleSpacing, T1.Organisation_ShowTownOnSepearteLine, T1.Organisation_AddCommaAfterSuburbTown, T1.Organisation_IsPublic, T1.Organisation_XeroIntegration, T1.Organisation_MYOBIntegration, T1.Organisation_QBOIntegration, T1.Organisation_ResetGettingStartedWizard, T1.Organisation_DefaultExternalNameFromTitle, T1.Organisation_OutboundCommunicationResponseRequiredByDays, T1.Organisation_InboundCommunicationResponseRequiredByDays, T1.Organisation_AllowPortalAccess, T1.Organisation_IsActive, T1.Organisation_ZendeskUpdate, T1.Organisation_IntercomUpdate, T1.Organisation_TransactionLockDate, T1.Organisation_AgedWipTo1, T1.Organisation_AgedWipTo2, T1.Organisation_AgedWipTo3, T1.Organisation_AgedWipTo4, T1.Organisation_AgedWipColorTo1, T1.Organisation_AgedWipColorTo2, T1.Organisation_AgedWipColorTo3, T1.Organisation_AgedWipColorTo4, T1.Organisation_AgedWipColorGreaterThan, T1.Organisation_AgedDebtorTo1, T1.Organisation_AgedDebtorTo2, T1.Organisation_AgedDebtorTo3, T1.Organisation_AgedDebtorTo4, T1.Organisation_AgedDebtorColor1, T1.Organisation_AgedDebtorColor2, T1.Organisation_AgedDebtorColor3, T1.Organisation_AgedDebtorColor4, T1.Organisation_AgedDebtorColorGreaterThan, T1.Organisation_AgedDebtorDueDate, T1.Organisation_CardIdPadding, T1.Organisation_CardIdPaddingLength, T1.Organisation_CardIdPrefix, T1.Organisation_CardIdStart, T1.Organisation_CardIdAutoAssign, T1.Organisation_StaffIdPadding, T1.Organisation_StaffIdPaddingLength, T1.Organisation_StaffIdPrefix, T1.Organisation_StaffIdStart, T1.Organisation_StaffIdAutoAssign, T1.Organisation_StatisticsUpdatedDate, T1.Organisation_ActiveBillableProjects, T1.Organisation_ActiveNonBillableProjects, T1.Organisation_ActiveContacts, T1.Organisation_ActiveStaff, T1.Organisation_DraftInvoices, T1.Organisation_UnpaidInvoices, T1.Organisation_MaxUnpaidInvoiceDate, T1.Organisation_MaxUnpaidInvoiceDueDate, T1.Organisation_ResourceRecalcStatus, T1.Organisation_UnearnedIncomeOpeningBalanceStatus, T1.Organisation_CreatedBy, T1.Organisation_CreatedDate, T1.Organisation_UpdatedBy, T1.Organisation_UpdatedDate, T1.Organisation_ImportStaffsJobId, T1.Organisation_ImportStaffsJobStatus, T1.Organisation_ImportStaffsJobError, T1.Organisation_ImportContactJobId, T1.Organisation_ImportContactJobStatus, T1.Organisation_ImportContactJobError, T1.Organisation_ImportProjectsJobId, T1.Organisation_ImportProjectsJobStatus, T1.Organisation_ImportProjectsJobError, T1.Organisation_ImportProjectsJobLog, T1.Organisation_ImportFinancialsJobId, T1.Organisation_ImportFinancialsJobStatus, T1.Organisation_ImportFinancialsJobError, T1.Organisation_ImportPaymentsJobId, T1.Organisation_ImportPaymentsJobStatus, T1.Organisation_ImportPaymentsJobError, T1.Organisation_ExportStatus, T1.Organisation_ScenarioImported, T1.Organisation_OnBoardingStatus, T1.Organisation_MasterDatabaseUpdatedDate, T1.Organisation_MasterDatabaseReconcileUpdatedDate, T1.Organisation_RequestProjectFinancialsRecalculation, T1.Organisation_ChartMogulLastRunTimeStamp, T1.Organisation_ChargeVAT, T1.Organisation_Version, T1.Organisation_IgnoreForMasterDatabaseSync, T1.Organisation_RecalculateForecastingLastRunTimeStamp, T1.Organisation_AvailabilityApprovals, T1.Organisation_IsDeleted, T1.Organisation_DeletedStatus, T1.Organisation_EVMProgressReportingDays, T1.Organisation_EnableEarnedValueLiability, T1.Organisation_EEVTransactionDate, T1.Organisation_EnableDirectorySync, T1.Organisation_EnableFileSync, T1.Organisation_PerOfficeFileSync, T1.Organisation_DirectorySyncFolderNameStructure, T1.Organisation_LastReportedSync, T1.Organisation_LastReportedSyncServer, T1.Organisation_AllowedSecurityOptions, T1.Organisation_OfficeIntegrationTenantId, T1.Organisation_SharepointBasePath, T1.Organisation_siteName, T1.Organisation_EnableSharepointSync, T1.Organisation_EnableSharepointFileSync)
    FROM (
        SELECT 
            T.Id AS Organisation_Id, 
            T.SubscriptionId AS Organisation_SubscriptionId, 
            T.AddressId AS Organisation_AddressId, 
            T.Name AS Organisation_Name, 
            T.Slug AS Organisation_Slug, 
            T.TradingAs AS Organisation_TradingAs, 
            T.IntercomStatUpdatedTime AS Organisation_IntercomStatUpdatedTime, 
            T.Description AS Organisation_Description, 
            T.ABN AS Organisation_ABN, 
            T.ACN AS Organisation_ACN, 
            T.TimeZoneId AS Organisation_TimeZoneId, 
            T.CultureId AS Organisation_CultureId, 
            T.LanguageId AS Organisation_LanguageId, 
            T.IndustryId AS Organisation_IndustryId, 
            T.OrganisationSize AS Organisation_OrganisationSize, 
            T.Email AS Organisation_Email, 
            T.Website AS Organisation_Website, 
            T.LegacyOfficeId AS Organisation_LegacyOfficeId, 
            T.LegacyMultiOfficeIds AS Organisation_LegacyMultiOfficeIds, 
            T.MigrationError AS Organisation_MigrationError, 
            T.Phones.Mobile AS Organisation_Mobile, 
            T.Phones.Phone AS Organisation_Phone, 
            T.Phones.Phone2 AS Organisation_Phone2, 
            T.Phones.Phone3 AS Organisation_Phone3, 
            T.Phones.Phone4 AS Organisation_Phone4, 
            T.Phones.Phone5 AS Organisation_Phone5, 
            T.Phones.Phone6 AS Organisation_Phone6, 
            T.Phones.SkypeName AS Organisation_SkypeName, 
            T.Phones.Twitter AS Organisation_Twitter, 
            T.Phones.LinkedIn AS Organisation_LinkedIn, 
            T.OrganisationLogo AS Organisation_OrganisationLogo, 
            T.HasLogo AS Organisation_HasLogo, 
            T.ReportLogo AS Organisation_ReportLogo, 
            T.UseDoubleSpacing AS Organisation_UseDoubleSpacing, 
            T.ShowTownOnSepearteLine AS Organisation_ShowTownOnSepearteLine, 
            T.AddCommaAfterSuburbTown AS Organisation_AddCommaAfterSuburbTown, 
            T.IsPublic AS Organisation_IsPublic, 
            T.XeroIntegration AS Organisation_XeroIntegration, 
            T.MYOBIntegration AS Organisation_MYOBIntegration, 
            T.QBOIntegration AS Organisation_QBOIntegration, 
            T.ResetGettingStartedWizard AS Organisation_ResetGettingStartedWizard, 
            T.DefaultExternalNameFromTitle AS Organisation_DefaultExternalNameFromTitle, 
            T.OutboundCommunicationResponseRequiredByDays AS Organisation_OutboundCommunicationResponseRequiredByDays, 
            T.InboundCommunicationResponseRequiredByDays AS Organisation_InboundCommunicationResponseRequiredByDays, 
            T.AllowPortalAccess AS Organisation_AllowPortalAccess, 
            T.IsActive AS Organisation_IsActive, 
            T.ZendeskUpdate AS Organisation_ZendeskUpdate, 
            T.IntercomUpdate AS Organisation_IntercomUpdate, 
            T.TransactionLockDate AS Organisation_TransactionLockDate, 
            T.AgedWipTo1 AS Organisation_AgedWipTo1, 
            T.AgedWipTo2 AS Organisation_AgedWipTo2, 
            T.AgedWipTo3 AS Organisation_AgedWipTo3, 
            T.AgedWipTo4 AS Organisation_AgedWipTo4, 
            T.AgedWipColorTo1 AS Organisation_AgedWipColorTo1, 
            T.AgedWipColorTo2 AS Organisation_AgedWipColorTo2, 
            T.AgedWipColorTo3 AS Organisation_AgedWipColorTo3, 
            T.AgedWipColorTo4 AS Organisation_AgedWipColorTo4, 
            T.AgedWipColorGreaterThan AS Organisation_AgedWipColorGreaterThan, 
            T.AgedDebtorTo1 AS Organisation_AgedDebtorTo1, 
            T.AgedDebtorTo2 AS Organisation_AgedDebtorTo2, 
            T.AgedDebtorTo3 AS Organisation_AgedDebtorTo3, 
            T.AgedDebtorTo4 AS Organisation_AgedDebtorTo4, 
            T.AgedDebtorColor1 AS Organisation_AgedDebtorColor1, 
            T.AgedDebtorColor2 AS Organisation_AgedDebtorColor2, 
            T.AgedDebtorColor3 AS Organisation_AgedDebtorColor3, 
            T.AgedDebtorColor4 AS Organisation_AgedDebtorColor4, 
            T.AgedDebtorColorGreaterThan AS Organisation_AgedDebtorColorGreaterThan, 
            T.AgedDebtorDueDate AS Organisation_AgedDebtorDueDate, 
            T.CardIdPadding AS Organisation_CardIdPadding, 
            T.CardIdPaddingLength AS Organisation_CardIdPaddingLength, 
            T.CardIdPrefix AS Organisation_CardIdPrefix, 
            T.CardIdStart AS Organisation_CardIdStart, 
            T.CardIdAutoAssign AS Organisation_CardIdAutoAssign, 
            T.StaffIdPadding AS Organisation_StaffIdPadding, 
            T.StaffIdPaddingLength AS Organisation_StaffIdPaddingLength, 
            T.StaffIdPrefix AS Organisation_StaffIdPrefix, 
            T.StaffIdStart AS Organisation_StaffIdStart, 
            T.StaffIdAutoAssign AS Organisation_StaffIdAutoAssign, 
            T.StatisticsUpdatedDate AS Organisation_StatisticsUpdatedDate, 
            T.ActiveBillableProjects AS Organisation_ActiveBillableProjects, 
            T.ActiveNonBillableProjects AS Organisation_ActiveNonBillableProjects, 
            T.ActiveContacts AS Organisation_ActiveContacts, 
            T.ActiveStaff AS Organisation_ActiveStaff, 
            T.DraftInvoices AS Organisation_DraftInvoices, 
            T.UnpaidInvoices AS Organisation_UnpaidInvoices, 
            T.MaxUnpaidInvoiceDate AS Organisation_MaxUnpaidInvoiceDate, 
            T.MaxUnpaidInvoiceDueDate AS Organisation_MaxUnpaidInvoiceDueDate, 
            T.ResourceRecalcStatus AS Organisation_ResourceRecalcStatus, 
            T.UnearnedIncomeOpeningBalanceStatus AS Organisation_UnearnedIncomeOpeningBalanceStatus, 
            T.CreatedBy AS Organisation_CreatedBy, 
            T.CreatedDate AS Organisation_CreatedDate, 
            T.UpdatedBy AS Organisation_UpdatedBy, 
            T.UpdatedDate AS Organisation_UpdatedDate, 
            T.ImportStaffsJobId AS Organisation_ImportStaffsJobId, 
            T.ImportStaffsJobStatus AS Organisation_ImportStaffsJobStatus, 
            T.ImportStaffsJobError AS Organisation_ImportStaffsJobError, 
            T.ImportContactJobId AS Organisation_ImportContactJobId, 
            T.ImportContactJobStatus AS Organisation_ImportContactJobStatus, 
            T.ImportContactJobError AS Organisation_ImportContactJobError, 
            T.ImportProjectsJobId AS Organisation_ImportProjectsJobId, 
            T.ImportProjectsJobStatus AS Organisation_ImportProjectsJobStatus, 
            T.ImportProjectsJobError AS Organisation_ImportProjectsJobError, 
            T.ImportProjectsJobLog AS Organisation_ImportProjectsJobLog, 
            T.ImportFinancialsJobId AS Organisation_ImportFinancialsJobId, 
            T.ImportFinancialsJobStatus AS Organisation_ImportFinancialsJobStatus, 
            T.ImportFinancialsJobError AS Organisation_ImportFinancialsJobError, 
            T.ImportPaymentsJobId AS Organisation_ImportPaymentsJobId, 
            T.ImportPaymentsJobStatus AS Organisation_ImportPaymentsJobStatus, 
            T.ImportPaymentsJobError AS Organisation_ImportPaymentsJobError, 
            T.ExportStatus AS Organisation_ExportStatus, 
            T.ScenarioImported AS Organisation_ScenarioImported, 
            T.OnBoardingStatus AS Organisation_OnBoardingStatus, 
            T.MasterDatabaseUpdatedDate AS Organisation_MasterDatabaseUpdatedDate, 
            T.MasterDatabaseReconcileUpdatedDate AS Organisation_MasterDatabaseReconcileUpdatedDate, 
            T.RequestProjectFinancialsRecalculation AS Organisation_RequestProjectFinancialsRecalculation, 
            T.ChartMogulLastRunTimeStamp AS Organisation_ChartMogulLastRunTimeStamp, 
            T.ChargeVAT AS Organisation_ChargeVAT, 
            T.Version AS Organisation_Version, 
            T.IgnoreForMasterDatabaseSync AS Organisation_IgnoreForMasterDatabaseSync, 
            T.RecalculateForecastingLastRunTimeStamp AS Organisation_RecalculateForecastingLastRunTimeStamp, 
            T.AvailabilityApprovals AS Organisation_AvailabilityApprovals, 
            T.IsDeleted AS Organisation_IsDeleted, 
            T.DeletedStatus AS Organisation_DeletedStatus, 
            T.EVMProgressReportingDays AS Organisation_EVMProgressReportingDays, 
            T.EnableEarnedValueLiability AS Organisation_EnableEarnedValueLiability, 
            T.EEVTransactionDate AS Organisation_EEVTransactionDate, 
            T.EnableDirectorySync AS Organisation_EnableDirectorySync, 
            T.EnableFileSync AS Organisation_EnableFileSync, 
            T.PerOfficeFileSync AS Organisation_PerOfficeFileSync, 
            T.DirectorySyncFolderNameStructure AS Organisation_DirectorySyncFolderNameStructure, 
            T.LastReportedSync AS Organisation_LastReportedSync, 
            T.LastReportedSyncServer AS Organisation_LastReportedSyncServer, 
            CAST(T.AllowedSecurityOptions AS [Edm.Int32]) AS Organisation_AllowedSecurityOptions, 
            T.OfficeIntegrationTenantId AS Organisation_OfficeIntegrationTenantId, 
            T.SharepointBasePath AS Organisation_SharepointBasePath, 
            T.siteName AS Organisation_siteName, 
            T.EnableSharepointSync AS Organisation_EnableSharepointSync, 
            T.EnableSharepointFileSync AS Organisation_EnableSharepointFileSync, 
            True AS _from0
        FROM PracticeDbContext.Organisations AS T
    ) AS T1");
        }
        /// <summary>
        /// Maps PracticeDbContext.FinancialControls to the store FinancialControl type as a
        /// straight copy. It has no complex-type paths and no casts. The constructor receives 24
        /// arguments, from Id and OrganisationId through the four audit fields CreatedBy,
        /// CreatedDate, UpdatedBy and UpdatedDate. Any value computed from other fields, such as
        /// TotalWeeks or AvailableWeeks, is passed through exactly as stored on the entity. This
        /// view does not calculate it.
        /// </summary>
        private static DbMappingView GetView6()
        {
            // Each value passes through two names. T.OverheadFactor is renamed
            // FinancialControl_OverheadFactor in the inner SELECT, and the outer list reads it
            // back as T1.FinancialControl_OverheadFactor, the 4th constructor argument after Id,
            // OrganisationId and Start. Renaming an alias in only one of the two places leaves the
            // outer reference unresolved, and the view text then no longer parses.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing FinancialControl
        [CodeFirstDatabaseSchema.FinancialControl](T1.FinancialControl_Id, T1.FinancialControl_OrganisationId, T1.FinancialControl_Start, T1.FinancialControl_OverheadFactor, T1.FinancialControl_Super, T1.FinancialControl_Insurance, T1.FinancialControl_TargetProfit, T1.FinancialControl_AvailabilityFactor, T1.FinancialControl_UtilisationFactor, T1.FinancialControl_HoursPerWeek, T1.FinancialControl_HolidayWeeks, T1.FinancialControl_HolidayLoading, T1.FinancialControl_PublicHolidayWeeks, T1.FinancialControl_SickLeaveWeeks, T1.FinancialControl_LongServiceWeeks, T1.FinancialControl_TotalWeeks, T1.FinancialControl_AvailableWeeks, T1.FinancialControl_AnnualPracticeCost, T1.FinancialControl_AnnualStaffSalaries, T1.FinancialControl_AnnualCasualStaffAllowance, T1.FinancialControl_CreatedBy, T1.FinancialControl_CreatedDate, T1.FinancialControl_UpdatedBy, T1.FinancialControl_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS FinancialControl_Id, 
            T.OrganisationId AS FinancialControl_OrganisationId, 
            T.Start AS FinancialControl_Start, 
            T.OverheadFactor AS FinancialControl_OverheadFactor, 
            T.Super AS FinancialControl_Super, 
            T.Insurance AS FinancialControl_Insurance, 
            T.TargetProfit AS FinancialControl_TargetProfit, 
            T.AvailabilityFactor AS FinancialControl_AvailabilityFactor, 
            T.UtilisationFactor AS FinancialControl_UtilisationFactor, 
            T.HoursPerWeek AS FinancialControl_HoursPerWeek, 
            T.HolidayWeeks AS FinancialControl_HolidayWeeks, 
            T.HolidayLoading AS FinancialControl_HolidayLoading, 
            T.PublicHolidayWeeks AS FinancialControl_PublicHolidayWeeks, 
            T.SickLeaveWeeks AS FinancialControl_SickLeaveWeeks, 
            T.LongServiceWeeks AS FinancialControl_LongServiceWeeks, 
            T.TotalWeeks AS FinancialControl_TotalWeeks, 
            T.AvailableWeeks AS FinancialControl_AvailableWeeks, 
            T.AnnualPracticeCost AS FinancialControl_AnnualPracticeCost, 
            T.AnnualStaffSalaries AS FinancialControl_AnnualStaffSalaries, 
            T.AnnualCasualStaffAllowance AS FinancialControl_AnnualCasualStaffAllowance, 
            T.CreatedBy AS FinancialControl_CreatedBy, 
            T.CreatedDate AS FinancialControl_CreatedDate, 
            T.UpdatedBy AS FinancialControl_UpdatedBy, 
            T.UpdatedDate AS FinancialControl_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.FinancialControls AS T
    ) AS T1");
        }
        /// <summary>
        /// Maps PracticeDbContext.Industries to the store Industry type with eight arguments: Id,
        /// Name, Description, IsActive and the four audit fields. Like FinancialControl, the audit
        /// fields come last here. This follows from the property order of this particular type and
        /// is not a rule the views share. The Subscription view below places further columns after
        /// its audit fields.
        /// </summary>
        private static DbMappingView GetView7()
        {
            // The inner query adds the constant column True AS _from0 next to the real properties,
            // but the outer SELECT VALUE never references it. The eight constructed values
            // therefore come entirely from the Industries entity's own properties. An empty
            // Industries set yields an empty view result rather than an error, because the
            // projection has no filter or join that could fail.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Industry
        [CodeFirstDatabaseSchema.Industry](T1.Industry_Id, T1.Industry_Name, T1.Industry_Description, T1.Industry_IsActive, T1.Industry_CreatedBy, T1.Industry_CreatedDate, T1.Industry_UpdatedBy, T1.Industry_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Industry_Id, 
            T.Name AS Industry_Name, 
            T.Description AS Industry_Description, 
            T.IsActive AS Industry_IsActive, 
            T.CreatedBy AS Industry_CreatedBy, 
            T.CreatedDate AS Industry_CreatedDate, 
            T.UpdatedBy AS Industry_UpdatedBy, 
            T.UpdatedDate AS Industry_UpdatedDate, 
            True AS _from0
        FROM PracticeDbContext.Industries AS T
    ) AS T1");
        }
        /// <summary>
        /// Maps PracticeDbContext.OrganisationTermsAcceptances to the store
        /// OrganisationTermsAcceptance type with five arguments. OrganisationId is copied as a
        /// scalar value. The view neither follows nor checks any relationship to an organisation,
        /// so the link between the two rows depends on that value alone.
        /// </summary>
        private static DbMappingView GetView8()
        {
            // The text after the double dash on the SELECT VALUE line is an Entity SQL line
            // comment that runs to the end of its line. The verbatim string keeps the original
            // line breaks, and that is what ends the comment before the constructor starts. If
            // this query were collapsed onto a single line, the comment would swallow the
            // constructor call and the FROM clause, and the view would be invalid.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing OrganisationTermsAcceptance
        [CodeFirstDatabaseSchema.OrganisationTermsAcceptance](T1.OrganisationTermsAcceptance_Id, T1.OrganisationTermsAcceptance_OrganisationId, T1.OrganisationTermsAcceptance_OwnerEmail, T1.OrganisationTermsAcceptance_IsApproved, T1.OrganisationTermsAcceptance_ApprovedDate)
    FROM (
        SELECT 
            T.Id AS OrganisationTermsAcceptance_Id, 
            T.OrganisationId AS OrganisationTermsAcceptance_OrganisationId, 
            T.OwnerEmail AS OrganisationTermsAcceptance_OwnerEmail, 
            T.IsApproved AS OrganisationTermsAcceptance_IsApproved, 
            T.ApprovedDate AS OrganisationTermsAcceptance_ApprovedDate, 
            True AS _from0
        FROM PracticeDbContext.OrganisationTermsAcceptances AS T
    ) AS T1");
        }
        /// <summary>
        /// Maps PracticeDbContext.Subscriptions to the store Subscription type with 48 positional
        /// arguments, all copied directly with no casts or nested paths. The audit fields CreatedBy
        /// through UpdatedDate occupy slots 34 to 37, and eleven more properties follow them, from
        /// TrialToActiveDate to MigrationStartedCount. A property added to the end of the
        /// Subscription type therefore belongs at the end of both lists here, not next to the audit
        /// fields.
        /// </summary>
        private static DbMappingView GetView9()
        {
            // To trace one value, T.MigrationStartedCount is aliased
            // Subscription_MigrationStartedCount and becomes the 48th and final constructor
            // argument. Because the arguments are positional, the outer list must contain exactly
            // as many entries as the store type has properties, and each value must suit the
            // property in its slot. For example, dropping Subscription_Name would move
            // Subscription_OwnerEmail into the Name slot and leave the last slot empty. The
            // constructor would then no longer match the type.
            return new DbMappingView(@"
    SELECT VALUE -- Constructing Subscription
        [CodeFirstDatabaseSchema.Subscription](T1.Subscription_Id, T1.Subscription_Name, T1.Subscription_OwnerEmail, T1.Subscription_ManagerEmail, T1.Subscription_BillingCurrencyId, T1.Subscription_ProductTypeId, T1.Subscription_LastRenewalDate, T1.Subscription_Expiry, T1.Subscription_CreditCardExpires, T1.Subscription_CreditCardExpiryEmailSent, T1.Subscription_TrialEmailEndingSent, T1.Subscription_EWayGatewayId, T1.Subscription_StripeGatewayId, T1.Subscription_SaveForFuturePayment, T1.Subscription_PaymentRetry, T1.Subscription_LastPaymentError, T1.Subscription_PriceLineId, T1.Subscription_LegacyId, T1.Subscription_IsMigrated, T1.Subscription_IsMigrating, T1.Subscription_MigrationStatus, T1.Subscription_CanMigrate, T1.Subscription_RequestMigrate, T1.Subscription_MigrationError, T1.Subscription_MigratingOrganisationId, T1.Subscription_MigrationFromDate, T1.Subscription_IsActive, T1.Subscription_StorageUsedBytes, T1.Subscription_LastStorageCalculation, T1.Subscription_Staff, T1.Subscription_StorageSpace, T1.Subscription_PurchasedStorageGB, T1.Subscription_FreeStorageGB, T1.Subscription_CreatedBy, T1.Subscription_CreatedDate, T1.Subscription_UpdatedBy, T1.Subscription_UpdatedDate, T1.Subscription_TrialToActiveDate, T1.Subscription_PlannedTrialExpiry, T1.Subscription_StorageSpaceLimitEmailSent, T1.Subscription_ChartmogulCustomerUuid, T1.Subscription_CreditRemaining, T1.Subscription_OwnerRequiresTAndCAcceptance, T1.Subscription_LastPaymentErrorDate, T1.Subscription_StartMigrationDateTime, T1.Subscription_EndMigrationDateTime, T1.Subscription_MigrationComputeDurationMS, T1.Subscription_MigrationStartedCount)
    FROM (
        SELECT 
            T.Id AS Subscription_Id, 
            T.Name AS Subscription_Name, 
            T.OwnerEmail AS Subscription_OwnerEmail, 
            T.ManagerEmail AS Subscription_ManagerEmail, 
            T.BillingCurrencyId AS Subscription_BillingCurrencyId, 
            T.ProductTypeId AS Subscription_ProductTypeId, 
            T.LastRenewalDate AS Subscription_LastRenewalDate, 
            T.Expiry AS Subscription_Expiry, 
            T.CreditCardExpires AS Subscription_CreditCardExpires, 
            T.CreditCardExpiryEmailSent AS Subscription_CreditCardExpiryEmailSent, 
            T.TrialEmailEndingSent AS Subscription_TrialEmailEndingSent, 
            T.EWayGatewayId AS Subscription_EWayGatewayId, 
            T.StripeGatewayId AS Subscription_StripeGatewayId, 
            T.SaveForFuturePayment AS Subscription_SaveForFuturePayment, 
            T.PaymentRetry AS Subscription_PaymentRetry, 
            T.LastPaymentError AS Subscription_LastPaymentError, 
            T.PriceLineId AS Subscription_PriceLineId, 
            T.LegacyId AS Subscription_LegacyId, 
            T.IsMigrated AS Subscription_IsMigrated, 
            T.IsMigrating AS Subscription_IsMigrating, 
            T.MigrationStatus AS Subscription_MigrationStatus, 
            T.CanMigrate AS Subscription_CanMigrate, 
            T.RequestMigrate AS Subscription_RequestMigrate, 
            T.MigrationError AS Subscription_MigrationError, 
            T.MigratingOrganisationId AS Subscription_MigratingOrganisationId, 
            T.MigrationFromDate AS Subscription_MigrationFromDate, 
            T.IsActive AS Subscription_IsActive, 
            T.StorageUsedBytes AS Subscription_StorageUsedBytes, 
            T.LastStorageCalculation AS Subscription_LastStorageCalculation, 
            T.Staff AS Subscription_Staff, 
            T.StorageSpace AS Subscription_StorageSpace, 
            T.PurchasedStorageGB AS Subscription_PurchasedStorageGB, 
            T.FreeStorageGB AS Subscription_FreeStorageGB, 
            T.CreatedBy AS Subscription_CreatedBy, 
            T.CreatedDate AS Subscription_CreatedDate, 
            T.UpdatedBy AS Subscription_UpdatedBy, 
            T.UpdatedDate AS Subscription_UpdatedDate, 
            T.TrialToActiveDate AS Subscription_TrialToActiveDate, 
            T.PlannedTrialExpiry AS Subscription_PlannedTrialExpiry, 
            T.StorageSpaceLimitEmailSent AS Subscription_StorageSpaceLimitEmailSent, 
            T.ChartmogulCustomerUuid AS Subscription_ChartmogulCustomerUuid, 
            T.CreditRemaining AS Subscription_CreditRemaining, 
            T.OwnerRequiresTAndCAcceptance AS Subscription_OwnerRequiresTAndCAcceptance, 
            T.LastPaymentErrorDate AS Subscription_LastPaymentErrorDate, 
            T.StartMigrationDateTime AS Subscription_StartMigrationDateTime, 
            T.EndMigrationDateTime AS Subscription_EndMigrationDateTime, 
            T.MigrationComputeDurationMS AS Subscription_MigrationComputeDurationMS, 
            T.MigrationStartedCount AS Subscription_MigrationStartedCount, 
            True AS _from0
        FROM PracticeDbContext.Subscriptions AS T
    ) AS T1");
        }
    }
}
