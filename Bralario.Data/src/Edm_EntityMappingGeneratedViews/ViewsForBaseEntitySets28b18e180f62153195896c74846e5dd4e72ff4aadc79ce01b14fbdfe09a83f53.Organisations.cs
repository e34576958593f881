/*
 * Supplies Entity Framework 6 with ready-made Entity SQL mapping views for four entity sets:
 * organisations, their financial controls, industries and organisation terms acceptances. Each
 * private static method returns a new DbMappingView wrapping a verbatim Entity SQL string, so the
 * query text is fixed here and is not built from the model while the program runs. Every query
 * reads one table of the CodeFirstDatabase store container, renames each column to a Type_Property
 * alias, then feeds those aliases positionally into the entity type's constructor. The methods
 * share no state and can be called in any order. Any change to an entity class or its table must
 * be matched here, or the strings stop agreeing with the model.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Infrastructure.MappingViews;
    using System.Data.Entity.Infrastructure;
    using System.CodeDom.Compiler;
    
    
    #region Entity Views
    
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
    
        /// <summary>
        /// Builds the organisation view in three nested levels: T aliases the store columns, T1
        /// folds the ten flattened contact columns into one Phones value, and T2 passes everything
        /// to the Organisation constructor. Unlike the other views, this one needs the extra middle
        /// level because Phones is a complex value with its own constructor rather than a scalar
        /// column. There is no WHERE clause, so every Organisation row becomes an entity, including
        /// rows whose IsDeleted or DeletedStatus column is set; any filtering has to happen in the
        /// queries that run over this set.
        /// </summary>
        private static DbMappingView GetView161()
        {
            // Entity SQL type constructors take their arguments by position, not by name, so the
            // order of the T2 list must follow the member order of the Organisation type exactly.
            // For example, T.Phone2 is aliased Organisation_Phones_Phone2, becomes the third
            // argument of the Phones constructor in T1, and that Phones value is the twenty-first
            // argument of Organisation, right after Organisation_MigrationError. The
            // AllowedSecurityOptions column is the only one cast, turning the stored value into
            // the AllowedSecurity enum type. The _from0 column is projected but never read by the
            // outer constructor. Inserting or dropping a column anywhere shifts every later
            // position.
            return new DbMappingView(
@"
    SELECT VALUE -- Constructing Organisations
        [Bralario.Data.Concrete.Organisation](T2.Organisation_Id, T2.Organisation_SubscriptionId, T2.Organisation_AddressId, T2.Organisation_Name, T2.Organisation_Slug, T2.Organisation_TradingAs, T2.Organisation_IntercomStatUpdatedTime, T2.Organisation_Description, T2.Organisation_ABN, T2.Organisation_ACN, T2.Organisation_TimeZoneId, T2.Organisation_CultureId, T2.Organisation_LanguageId, T2.Organisation_IndustryId, T2.Organisation_OrganisationSize, T2.Organisation_Email, T2.Organisation_Website, T2.Organisation_LegacyOfficeId, T2.Organisation_LegacyMultiOfficeIds, T2.Organisation_MigrationError, T2.Organisation_Phones, T2.Organisation_OrganisationLogo, T2.Organisation_HasLogo, T2.Organisation_ReportLogo, T2.Organisation_UseDoubleSpacing, T2.Organisation_ShowTownOnSepearteLine, T2.Organisation_AddCommaAfterSuburbTown, T2.Organisation_IsPublic, T2.Organisation_XeroIntegration, T2.Organisation_MYOBIntegration, T2.Organisation_QBOIntegration, T2.Organisation_ResetGettingStartedWizard, T2.Organisation_DefaultExternalNameFromTitle, T2.Organisation_OutboundCommunicationResponseRequiredByDays, T2.Organisation_InboundCommunicationResponseRequiredByDays, T2.Organisation_AllowPortalAccess, T2.Organisation_IsActive, T2.Organisation_ZendeskUpdate, T2.Organisation_IntercomUpdate, T2.Organisation_TransactionLockDate, T2.Organisation_AgedWipTo1, T2.Organisation_AgedWipTo2, T2.Organisation_AgedWipTo3, T2.Organisation_AgedWipTo4, T2.Organisation_AgedWipColorTo1, T2.Organisation_AgedWipColorTo2, T2.Organisation_AgedWipColorTo3, T2.Organisation_AgedWipColorTo4, T2.Organisation_AgedWipColorGreaterThan, T2.Organisation_AgedDebtorTo1, T2.Organisation_AgedDebtorTo2, T2.Organisation_AgedDebtorTo3, T2.Organisation_AgedDebtorTo4, T2.Organisation_AgedDebtorColor1, T2.Organisation_AgedDebtorColor2, T2.Organisation_AgedDebtorColor3, T2.Organisation_AgedDebtorColor4, T2.Organisation_AgedDebtorColorGreaterThan, T2.Organisation_AgedDebtorDueDate, T2.Organisation_CardIdPadding, T2.Organisation_CardIdPaddingLength, T2.Organisation_CardIdPrefix, T2.Organisation_CardIdStart, T2.Organisation_CardIdAutoAssign, T2.Organisation_StaffIdPadding, T2.Organisation_StaffIdPaddingLength, T2.Organisation_StaffIdPrefix, T2.Organisation_StaffIdStart, T2.Organisation_StaffIdAutoAssign, T2.Organisation_StatisticsUpdatedDate, T2.Organisation_ActiveBillableProjects, T2.Organisation_ActiveNonBillableProjects, T2.Organisation_ActiveContacts, T2.Organisation_ActiveStaff, T2.Organisation_DraftInvoices, T2.Organisation_UnpaidInvoices, T2.Organisation_MaxUnpaidInvoiceDate, T2.Organisation_MaxUnpaidInvoiceDueDate, T2.Organisation_ResourceRecalcStatus, T2.Organisation_UnearnedIncomeOpeningBalanceStatus, T2.Organisation_CreatedBy, T2.Organisation_CreatedDate, T2.Organisation_UpdatedBy, T2.Organisation_UpdatedDate, T2.Organisation_ImportStaffsJobId, T2.Organisation_ImportStaffsJobStatus, T2.Organisation_ImportStaffsJobError, T2.Organisation_ImportContactJobId, T2.Organisation_ImportContactJobStatus, T2.Organisation_ImportContactJobError, T2.Organisation_ImportProjectsJobId, T2.Organisation_ImportProjectsJobStatus, T2.Organisation_ImportProjectsJobError, T2.Organisation_ImportProjectsJobLog, T2.Organisation_ImportFinancialsJobId, T2.Organisation_ImportFinancialsJobStatus, T2.Organisation_ImportFinancialsJobError, T2.Organisation_ImportPaymentsJobId, T2.Organisation_ImportPaymentsJobStatus, T2.Organisation_ImportPaymentsJobError, T2.Organisation_ExportStatus, T2.Organisation_ScenarioImported, T2.Organisation_OnBoardingStatus, T2.Organisation_MasterDatabaseUpdatedDate, T2.Organisation_MasterDatabaseReconcileUpdatedDate, T2.Organisation_RequestProjectFinancialsRecalculation, T2.Organisation_ChartMogulLastRunTimeStamp, T2.Organisation_ChargeVAT, T2.Organisation_Version, T2.Organisation_IgnoreForMasterDatabaseSync, T2.Organisation_RecalculateForecastingLastRunTimeStamp, T2.Organisation_AvailabilityApprovals, T2.Organisation_IsDeleted, T2.Organisation_DeletedStatus, T2.Organisation_EVMProgressReportingDays, T2.Organisation_EnableEarnedValueLiability, T2.Organisation_EEVTransactionDate, T2.Organisation_EnableDirectorySync, T2.Organisation_EnableFileSync, T2.Organisation_PerOfficeFileSync, T2.Organisation_DirectorySyncFolderNameStructure, T2.Organisation_LastReportedSync, T2.Organisation_LastReportedSyncServer, T2.Organisation_AllowedSecurityOptions, T2.Organisation_OfficeIntegrationTenantId, T2.Organisation_SharepointBasePath, T2.Organisation_siteName, T2.Organisation_EnableSharepointSync, T2.Organisation_EnableSharepointFileSync)
    FROM (
        SELECT -- Constructing Phones
            T1.Organisation_Id, 
            T1.Organisation_SubscriptionId, 
            T1.Organisation_AddressId, 
            T1.Organisation_Name, 
            T1.Organisation_Slug, 
            T1.Organisation_TradingAs, 
            T1.Organisation_IntercomStatUpdatedTime, 
            T1.Organisation_Description, 
            T1.Organisation_ABN, 
            T1.Organisation_ACN, 
            T1.Organisation_TimeZoneId, 
            T1.Organisation_CultureId, 
            T1.Organisation_LanguageId, 
            T1.Organisation_IndustryId, 
            T1.Organisation_OrganisationSize, 
            T1.Organisation_Email, 
            T1.Organisation_Website, 
            T1.Organisation_LegacyOfficeId, 
            T1.Organisation_LegacyMultiOfficeIds, 
            T1.Organisation_MigrationError, 
            [Bralario.Data.Concrete.Phones](T1.Organisation_Phones_Mobile, T1.Organisation_Phones_Phone, T1.Organisation_Phones_Phone2, T1.Organisation_Phones_Phone3, T1.Organisation_Phones_Phone4, T1.Organisation_Phones_Phone5, T1.Organisation_Phones_Phone6, T1.Organisation_Phones_SkypeName, T1.Organisation_Phones_Twitter, T1.Organisation_Phones_LinkedIn) AS Organisation_Phones, 
            T1.Organisation_OrganisationLogo, 
            T1.Organisation_HasLogo, 
            T1.Organisation_ReportLogo, 
            T1.Organisation_UseDoubleSpacing, 
            T1.Organisation_ShowTownOnSepearteLine, 
            T1.Organisation_AddCommaAfterSuburbTown, 
            T1.Organisation_IsPublic, 
            T1.Organisation_XeroIntegration, 
            T1.Organisation_MYOBIntegration, 
            T1.Organisation_QBOIntegration, 
            T1.Organisation_ResetGettingStartedWizard, 
            T1.Organisation_DefaultExternalNameFromTitle, 
            T1.Organisation_OutboundCommunicationResponseRequiredByDays, 
            T1.Organisation_InboundCommunicationResponseRequiredByDays, 
            T1.Organisation_AllowPortalAccess, 
            T1.Organisation_IsActive, 
            T1.Organisation_ZendeskUpdate, 
            T1.Organisation_IntercomUpdate, 
            T1.Organisation_TransactionLockDate, 
            T1.Organisation_AgedWipTo1, 
            T1.Organisation_AgedWipTo2, 
            T1.Organisation_AgedWipTo3, 
            T1.Organisation_AgedWipTo4, 
            T1.Organisation_AgedWipColorTo1, 
            T1.Organisation_AgedWipColorTo2, 
            T1.Organisation_AgedWipColorTo3, 
            T1.Organisation_AgedWipColorTo4, 
            T1.Organisation_AgedWipColorGreaterThan, 
            T1.Organisation_AgedDebtorTo1, 
            T1.Organisation_AgedDebtorTo2, 
            T1.Organisation_AgedDebtorTo3, 
            T1.Organisation_AgedDebtorTo4, 
            T1.Organisation_AgedDebtorColor1, 
            T1.Organisation_AgedDebtorColor2, 
            T1.Organisation_AgedDebtorColor3, 
            T1.Organisation_AgedDebtorColor4, 
            T1.Organisation_AgedDebtorColorGreaterThan, 
            T1.Organisation_AgedDebtorDueDate, 
            T1.Organisation_CardIdPadding, 
            T1.Organisation_CardIdPaddingLength, 
            T1.Organisation_CardIdPrefix, 
            T1.Organisation_CardIdStart, 
            T1.Organisation_CardIdAutoAssign, 
            T1.Organisation_StaffIdPadding, 
            T1.Organisation_StaffIdPaddingLength, 
            T1.Organisation_StaffIdPrefix, 
            T1.Organisation_StaffIdStart, 
            T1.Organisation_StaffIdAutoAssign, 
            T1.Organisation_StatisticsUpdatedDate, 
            T1.Organisation_ActiveBillableProjects, 
            T1.Organisation_ActiveNonBillableProjects, 
            T1.Organisation_ActiveContacts, 
            T1.Organisation_ActiveStaff, 
            T1.Organisation_DraftInvoices, 
            T1.Organisation_UnpaidInvoices, 
            T1.Organisation_MaxUnpaidInvoiceDate, 
            T1.Organisation_MaxUnpaidInvoiceDueDate, 
            T1.Organisation_ResourceRecalcStatus, 
            T1.Organisation_UnearnedIncomeOpeningBalanceStatus, 
            T1.Organisation_CreatedBy, 
            T1.Organisation_CreatedDate, 
            T1.Organisation_UpdatedBy, 
            T1.Organisation_UpdatedDate, 
            T1.Organisation_ImportStaffsJobId, 
            T1.Organisation_ImportStaffsJobStatus, 
            T1.Organisation_ImportStaffsJobError, 
            T1.Organisation_ImportContactJobId, 
            T1.Organisation_ImportContactJobStatus, 
            T1.Organisation_ImportContactJobError, 
            T1.Organisation_ImportProjectsJobId, 
            T1.Organisation_ImportProjectsJobStatus, 
            T1.Organisation_ImportProjectsJobError, 
            T1.Organisation_ImportProjectsJobLog, 
            T1.Organisation_ImportFinancialsJobId, 
            T1.Organisation_ImportFinancialsJobStatus, 
            T1.Organisation_ImportFinancialsJobError, 
            T1.Organisation_ImportPaymentsJobId, 
            T1.Organisation_ImportPaymentsJobStatus, 
            T1.Organisation_ImportPaymentsJobError, 
            T1.Organisation_ExportStatus, 
            T1.Organisation_ScenarioImported, 
            T1.Organisation_OnBoardingStatus, 
            T1.Organisation_MasterDatabaseUpdatedDate, 
            T1.Organisation_MasterDatabaseReconcileUpdatedDate, 
            T1.Organisation_RequestProjectFinancialsRecalculation, 
            T1.Organisation_ChartMogulLastRunTimeStamp, 
            T1.Organisation_ChargeVAT, 
            T1.Organisation_Version, 
            T1.Organisation_IgnoreForMasterDatabaseSync, 
            T1.Organisation_RecalculateForecastingLastRunTimeStamp, 
            T1.Organisation_AvailabilityApprovals, 
            T1.Organisation_IsDeleted, 
            T1.Organisation_DeletedStatus, 
            T1.Organisation_EVMProgressReportingDays, 
            T1.Organisation_EnableEarnedValueLiability, 
            T1.Organisation_EEVTransactionDate, 
            T1.Organisation_EnableDirectorySync, 
            T1.Organisation_EnableFileSync, 
            T1.Organisation_PerOfficeFileSync, 
            T1.Organisation_DirectorySyncFolderNameStructure, 
            T1.Organisation_LastReportedSync, 
            T1.Organisation_LastReportedSyncServer, 
            T1.Organisation_AllowedSecurityOptions, 
            T1.Organisation_OfficeIntegrationTenantId, 
            T1.Organisation_SharepointBasePath, 
            T1.Organisation_siteName, 
            T1.Organisation_EnableSharepointSync, 
            T1.Organisation_EnableSharepointFileSync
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
                T.Mobile AS Organisation_Phones_Mobile, 
                T.Phone AS Organisation_Phones_Phone, 
                T.Phone2 AS Organisation_Phones_Phone2, 
                T.Phone3 AS Organisation_Phones_Phone3, 
                T.Phone4 AS Organisation_Phones_Phone4, 
                T.Phone5 AS Organisation_Phones_Phone5, 
                T.Phone6 AS Organisation_Phones_Phone6, 
                T.SkypeName AS Organisation_Phones_SkypeName, 
                T.Twitter AS Organisation_Phones_Twitter, 
                T.LinkedIn AS Organisation_Phones_LinkedIn, 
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
                CAST(T.AllowedSecurityOptions AS [Bralario.Data.Concrete.AllowedSecurity]) AS Organisation_AllowedSecurityOptions, 
                T.OfficeIntegrationTenantId AS Organisation_OfficeIntegrationTenantId, 
                T.SharepointBasePath AS Organisation_SharepointBasePath, 
                T.siteName AS Organisation_siteName, 
                T.EnableSharepointSync AS Organisation_EnableSharepointSync, 
                T.EnableSharepointFileSync AS Organisation_EnableSharepointFileSync, 
                True AS _from0
            FROM CodeFirstDatabase.Organisation AS T
        ) AS T1
    ) AS T2");
        }

        /// <summary>
        /// Returns the financial control view, which maps the FinancialControl table row for row
        /// with no join, filter or computed column. Each row carries an OrganisationId, but this
        /// view only copies it as a plain scalar. No organisation data is read here, and any link
        /// between a financial control and its organisation comes from the model rather than from
        /// this query. Values such as OverheadFactor, TotalWeeks or AvailableWeeks are read exactly
        /// as stored; nothing in this view derives one from another, so keeping them consistent is
        /// left to whatever code writes the table.
        /// </summary>
        private static DbMappingView GetView162()
        {
            // The inner SELECT renames each of the 24 columns with a FinancialControl_ prefix, and
            // the outer SELECT VALUE passes those 24 aliases, in the same order, to the
            // FinancialControl constructor. Because the arguments are positional, the order of the
            // inner list does not matter, but the argument list must match the entity's member
            // order. For example, T.HoursPerWeek becomes FinancialControl_HoursPerWeek and is the
            // tenth constructor argument, after UtilisationFactor. As in the other views, _from0
            // is always True and is not passed to the entity.
            return new DbMappingView(
@"
    SELECT VALUE -- Constructing FinancialControls
        [Bralario.Data.Concrete.FinancialControl](T1.FinancialControl_Id, T1.FinancialControl_OrganisationId, T1.FinancialControl_Start, T1.FinancialControl_OverheadFactor, T1.FinancialControl_Super, T1.FinancialControl_Insurance, T1.FinancialControl_TargetProfit, T1.FinancialControl_AvailabilityFactor, T1.FinancialControl_UtilisationFactor, T1.FinancialControl_HoursPerWeek, T1.FinancialControl_HolidayWeeks, T1.FinancialControl_HolidayLoading, T1.FinancialControl_PublicHolidayWeeks, T1.FinancialControl_SickLeaveWeeks, T1.FinancialControl_LongServiceWeeks, T1.FinancialControl_TotalWeeks, T1.FinancialControl_AvailableWeeks, T1.FinancialControl_AnnualPracticeCost, T1.FinancialControl_AnnualStaffSalaries, T1.FinancialControl_AnnualCasualStaffAllowance, T1.FinancialControl_CreatedBy, T1.FinancialControl_CreatedDate, T1.FinancialControl_UpdatedBy, T1.FinancialControl_UpdatedDate)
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
        FROM CodeFirstDatabase.FinancialControl AS T
    ) AS T1");
        }

        /// <summary>
        /// Returns the industry view, the smallest lookup shape of the four, with an identifier,
        /// name, description, active flag and the four audit columns. The query has no filter, so
        /// rows whose IsActive is false are still materialised, and callers that want only active
        /// industries must filter on that property. The audit columns CreatedBy, CreatedDate,
        /// UpdatedBy and UpdatedDate appear in the same trailing position here as in the financial
        /// control view.
        /// </summary>
        private static DbMappingView GetView163()
        {
            // The eight Industry_ aliases go to the Industry constructor in the order Id, Name,
            // Description, IsActive, then the four audit columns. Any property added to the
            // Industry type needs both a new alias in the inner SELECT and a new argument at the
            // matching position in the constructor call. The inner select's True AS _from0 column
            // is unused by the outer constructor, so removing or renaming it would not change the
            // entities produced.
            return new DbMappingView(
@"
    SELECT VALUE -- Constructing Industries
        [Bralario.Data.Concrete.Industry](T1.Industry_Id, T1.Industry_Name, T1.Industry_Description, T1.Industry_IsActive, T1.Industry_CreatedBy, T1.Industry_CreatedDate, T1.Industry_UpdatedBy, T1.Industry_UpdatedDate)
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
        FROM CodeFirstDatabase.Industry AS T
    ) AS T1");
        }

        /// <summary>
        /// Returns the view for organisation terms acceptances: one entity per row of the
        /// OrganisationTermsAcceptance table, holding the owning organisation's id, an owner email,
        /// an approval flag and an approval date. The view neither checks that the approval date is
        /// present when IsApproved is true nor collapses several rows for the same organisation.
        /// Duplicate acceptances for one organisation therefore all surface as separate entities,
        /// each keyed by its own Id.
        /// </summary>
        private static DbMappingView GetView164()
        {
            // The outer SELECT VALUE takes the five aliases in the order Id, OrganisationId,
            // OwnerEmail, IsApproved, ApprovedDate and hands them positionally to the
            // OrganisationTermsAcceptance constructor. That order must match the entity's member
            // order. The _from0 flag from the inner select is left out of the constructor call, as
            // in every other view here.
            return new DbMappingView(
@"
    SELECT VALUE -- Constructing OrganisationTermsAcceptances
        [Bralario.Data.Concrete.OrganisationTermsAcceptance](T1.OrganisationTermsAcceptance_Id, T1.OrganisationTermsAcceptance_OrganisationId, T1.OrganisationTermsAcceptance_OwnerEmail, T1.OrganisationTermsAcceptance_IsApproved, T1.OrganisationTermsAcceptance_ApprovedDate)
    FROM (
        SELECT 
            T.Id AS OrganisationTermsAcceptance_Id, 
            T.OrganisationId AS OrganisationTermsAcceptance_OrganisationId, 
            T.OwnerEmail AS OrganisationTermsAcceptance_OwnerEmail, 
            T.IsApproved AS OrganisationTermsAcceptance_IsApproved, 
            T.ApprovedDate AS OrganisationTermsAcceptance_ApprovedDate, 
            True AS _from0
        FROM CodeFirstDatabase.OrganisationTermsAcceptance AS T
    ) AS T1");
        }
    }
    #endregion
}
