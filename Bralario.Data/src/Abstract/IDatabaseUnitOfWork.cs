/*
 * Declares the unit-of-work contract: one disposable object that exposes the Entity Framework
 * Database, the save calls, a set of read-write switches, methods that queue recalculations and
 * API posts, and a get-only property for each repository. Because all of these hang off the same
 * instance, code that is handed one unit reaches every repository and switch through it. Whoever
 * creates the unit owns its disposal. The save overloads are the commit points the other members
 * are arranged around: PostApiTaskAfterSave is named to follow a save, while PostApiTaskImmediate
 * has no save in its name.
 */
using Bralario.Data.Abstract.Announcements;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Threading.Tasks;
using static Bralario.Infrastructure.WellKnownConstants;
using Task = System.Threading.Tasks.Task;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// IDisposable as the base means every implementation must provide Dispose, so a using block
    /// around the unit releases whatever it holds when the block ends.
    /// </summary>
    public interface IDatabaseUnitOfWork : IDisposable
    {
        ICurrentUser CurrentUser { get; }
        /// <summary>
        /// Exposes the System.Data.Entity.Database of the underlying context, which gives callers
        /// Entity Framework's raw SQL and transaction calls outside the repositories.
        /// </summary>
        Database Database { get; }
        void SaveChanges();
        /// <summary>
        /// Async save overloads: the second accepts a CancellationToken so a long save can be
        /// cancelled, and both hand back the int the implementation reports for the save.
        /// </summary>
        Task<int> SaveChangesAsync();
        Task<int> SaveChangesAsync(System.Threading.CancellationToken cancel);
        /// <summary>
        /// No-argument reset of the unit; DisableResets, declared below, is the matching read-write
        /// flag on the same instance.
        /// </summary>
        void Reset();
        /// <summary>
        /// Both take a plain object rather than a generic entity type, so an entity of any type can
        /// be passed.
        /// </summary>
        void DetachEntity(object entity);
        void MarkEntityAsUnmodified(object entity);
        /// <summary>
        /// Project-level financial recalculation request keyed by both organisation and project id,
        /// with no flag or source argument, unlike the stage-level methods that follow.
        /// </summary>
        void QueueProjectFinancialsReCalculation(long organisationId, long projectId);
        /// <summary>
        /// Stage-level forms take a list of stage ids, so one call can cover several stages.
        /// includeProjectFinancialsRecalc asks for the project-level financial pass as well, and
        /// only the resourcing form also records a ResourcingRecalculationSource.
        /// </summary>
        void QueueStageResourcingRecalculation(long organisationId, List<long> stageIds, bool includeProjectFinancialsRecalc, ResourcingRecalculationSource source);
        void QueueStageForecastRecalculation(long organisationId, List<long> stageIds, bool includeProjectFinancialsRecalc);
        /// <summary>
        /// Project-id forms of the two stage queues. Both default includeProjectFinancialsRecalc to
        /// false, and the resourcing form defaults source to UnknownListUpdate. A caller that
        /// passes only the organisation and project ids therefore requests no financial pass and an
        /// UnknownListUpdate source.
        /// </summary>
        void QueueStageResourcingRecalculationByProjectId(long organisationId, long projectId, bool includeProjectFinancialsRecalc = false, ResourcingRecalculationSource source = ResourcingRecalculationSource.UnknownListUpdate);
        void QueueStageForecastRecalculationByProjectId(long organisationId, long projectId, bool includeProjectFinancialsRecalc = false);

        /// <summary>
        /// Read-write switches held on the unit-of-work instance rather than passed into each call,
        /// so every holder of the same instance reads and sets the same values.
        /// </summary>
        bool SuppressTimestampUpdate { get; set; }
        bool ForceAllowAllOrganisations { get; set; }
        bool SuppressAPITasks { get; set; }

        bool DisableResets { get; set; }

        /// <summary>
        /// One-way switch: this interface offers a call to turn the legacy-import access
        /// restrictions off and a getter to read the state, but no call to turn them back on.
        /// </summary>
        void LegacyImportSwitchOffAccessRestrictions();

        bool GetLegacyImportSwitchOffAccessRestrictions();

        /// <summary>
        /// Accepts one organisation id per call; ForceAllowAllOrganisations, declared above, is the
        /// broader read-write switch.
        /// </summary>
        void SetAllowedAdditionalOrganisation(long organisationID);
        void SkipYodaMemoryCheck();
        /// <summary>
        /// Two ways to address an API post: a full url, or an organisation id plus an endpoint.
        /// Both default jobQueueType to ApiPost, so callers pass a queue type only when they want a
        /// different JobQueueType.
        /// </summary>
        void PostApiTaskAfterSave(string url, object content, JobQueueType jobQueueType = JobQueueType.ApiPost);
        void PostApiTaskAfterSave(long organisationId, string endpoint, object content, JobQueueType jobQueueType = JobQueueType.ApiPost);
        /// <summary>
        /// The immediate form takes an organisation and an endpoint but no JobQueueType, unlike
        /// both after-save overloads.
        /// </summary>
        void PostApiTaskImmediate(long organisationId, string endpoint, object content);

        /// <summary>
        /// Runs caller-supplied SQL with a name-to-value parameter dictionary and returns a
        /// List&lt;T&gt;. The new() constraint means T needs a public parameterless constructor, so
        /// result rows can be built into freshly constructed instances.
        /// </summary>
        List<T> QueryToEntityWithoutTracking<T>(string sql, Dictionary<string, object> parameters ) where T : new();

        void RunMaintenance();
        /// <summary>
        /// Two independent read-write flags; the WithInvoicing variant is a separate property
        /// rather than a parameter on the first.
        /// </summary>
        bool AsyncProjectFinancialCalculations { get; set; }
        bool AsyncProjectFinancialCalculationsWithInvoicing { get; set; }
        /// <summary>
        /// No-argument call, and this interface declares no call that switches back.
        /// </summary>
        void UseSecondaryConnection();

        /// <summary>
        /// The timeout is given in whole seconds as an int.
        /// </summary>
        void ChangeTimeout(int timeoutInSeconds);
        /// <summary>
        /// Get-only repository accessors: callers reach each repository through this one instance
        /// and cannot replace any of them through the interface. IDocumentAuditRepository and
        /// IDemonstrationRepository are declared in the same namespace but are not among these
        /// properties.
        /// </summary>
        IFinancialControlsRepository FinancialControls { get; }
        IIndustriesRepository Industries { get; }
        ISubscriptionsRepository Subscriptions { get; }
        ISubscriptionAddonRepository SubscriptionAddons { get; }
        ISubscriptionAddonTypeRepository SubscriptionAddonTypes { get; }
        IOrganisationRepository Organisations { get; }
        IDeleteOrganisationRepository DeleteOrganisation { get; }
        INumberingRepository Numberings { get; }
        IProjectsRepository Projects { get; }
        IProjectContactRepository ProjectContacts { get; }
        IOfficeRepository Offices { get; }
        IStaffOfficeRepository StaffOffices { get; }
        IWorkBreakdownRepository WorkBreakdown { get; }
        IPhaseRepository Phases { get; }
        IStageRepository Stages { get; }
        ITaskRepository Tasks { get; }
        ITaskRateStaffRepository TaskRateStaff { get; }
        IWorkbreakdownTemplateRepository WorkbreakdownTemplates { get; }
        ITransactionRepository Transactions { get; }
        ITransactionNoteRepository TransactionNotes { get; }
        IContactsRepository Contacts { get; }
        IContactStatusRepository ContactStatus { get; }
        IPersonnelHistoryRepository PersonnelHistory { get; }
        IStaffRepository Staff { get; }
        IStaffCostRepository StaffCosts { get; }
        IRolesRepository Roles { get; }
        IUserDashboardRepository UserDashboard { get; }
        IInvoiceTermRepository InvoiceTerms { get; }
        IRateRepository Rates { get; }
        IRateGroupRepository RateGroups { get; }
        IRateTypeRepository RateTypes { get; }
        IContactAddressTypeRepository ContactAddressTypes { get; }
        IAddressTypeRepository AddressTypes { get; }
        IRateVariationRepository RateVariations { get; }
        ISalutationsRepository Salutations { get; }
        IFeeTypesRepository FeeTypes { get; }
        IProductsRepository Products { get; }
        IUserProfileRepository UserProfiles { get; }
        IPortalRepository Portals { get; }
        IProjectStatusRepository ProjectStatus { get; }
        IProjectStatusChangeRepository ProjectStatusChange { get; }
        IStageStatusChangeRepository StageStatusChange { get; }
        ICostCentreRepository CostCentres { get; }
        IDisciplineRepository Disciplines { get; }
        INotesRepository Notes { get; }
        INoteCommentRepository NoteComments { get; }
        INoteLikesRepository NoteLikes { get; }
        INoteNotificationsRepository NoteNotifications { get; }
        INoteDocumentsRepository NoteDocuments { get; }
        IRemindersRepository Reminders { get; }
        INoteLinksRepository NoteLinks { get; }
        IToDosRepository ToDos { get; }
        IToDoLinksRepository ToDoLinks { get; }
        IToDoNotificationsRepository ToDoNotifications { get; }
        IToDoRepliesRepository ToDoReplies { get; }
        IBillRepository Bills { get; }
        IBillItemRepository BillItems { get; }
        IPurchaseOrderRepository PurchaseOrders { get; }
        IPurchaseOrderItemRepository PurchaseOrderItems { get; }
        IPriceLineRepository PriceLines { get; }
        ICurrencyRepository Currency { get; }
        ITransactionQueryStatusRepository TransactionQueryStatus { get; }
        IExpenseTypesRepository ExpenseTypes { get; }
        IProjectTypesRepository ProjectTypes { get; }
        IPurchaseHistoryRepository PurchaseHistory { get; }
        ISubscriptionPaymentRepository SubscriptionPayments { get; }
        IPaymentCardAuditsRepository PaymentCardAudits { get; }
        ITagRepository Tags { get; }
        IOvertimeRepository Overtimes { get; }
        IEmailTemplateRepository EmailTemplates { get; }
        ITimesheetTaskRepository TimesheetTasks { get; }
        IContactCalendarRepository ContactCalendars { get; }
        IConnectSettingsRepository ConnectSettings { get; }
        IConnectSessionDetailsRepository ConnectSessionDetails { get; }
        IConnectHistoryRepository ConnectHistory { get; }
        IConnectOptionsRepository ConnectOptions { get; }
        IConnectSkippedRecordsRepository ConnectSkippedRecords { get; }
        IConnectSynchronisedRecordsRepository ConnectSynchronisedRecords { get; }
        /// <summary>
        /// Unlike its neighbours, this property keeps the Repository suffix in its name, so code
        /// must refer to it as ConnectImportContactMappingsRepository.
        /// </summary>
        IConnectImportContactMappingsRepository ConnectImportContactMappingsRepository { get; }
        ITaxRuleRepository TaxRules { get; }
        ITaxLineRepository TaxLines { get; }
        ICommunicationStatusRepository CommunicationStatus { get; }
        ICommunicationCategoryRepository CommunicationCategory { get; }
        ICommunicationRepository Communication { get; }
        IBillingCurrencyRepository BillingCurrencies { get; }
        ISecurityLevelRepository SecurityLevels { get; }
        IBillStatusRepository BillStatuses { get; }
        IBillOptionRepository BillOptions { get; }
        IInvoiceStatusRepository InvoiceStatuses { get; }
        IDocumentsRepository Documents { get; }
        IDocumentTypeRepository DocumentTypes { get; }
        IDocumentSharesRepository DocumentShares { get; }
        IDocumentVersionsRepository DocumentVersions { get; }
        IDocumentExternalLinksRepository DocumentExternalLinks { get; }
        IFolderRepository Folders { get; }
        IDocumentFileTypeRepository DocumentFileTypes { get; }
        IDocumentPrefixRepository DocumentPrefixes { get; }
        IDocumentScaleRepository DocumentScales { get; }
        IDocumentSizeRepository DocumentSizes { get; }
        IDocumentDownloadRepository DocumentDownloads { get; }
        ITransmittalMethodRepository TransmittalMethods { get; }
        ITransmittalReasonRepository TransmittalReasons { get; }
        IShareSetRepository ShareSets { get; }
        IAddressRepository Addresses { get; }
        IWordTemplateRepository WordTemplates { get; }
        IReasonCodeRepository ReasonCodes { get; }
        IPaymentTypeRepository PaymentTypes { get; }
        IProposalSuccessFactorRepository ProposalSuccessFactors { get; }
        IInvoicesRepository Invoices { get; }
        IInvoiceStagesRepository InvoiceStages { get; }
        IInvoicePaymentsRepository InvoicePayments { get; }
        IInvoiceSharingRepository InvoiceSharings { get; }
        IRemunerationRepository Remunerations { get; }
        IRemunerationHistoryRepository RemunerationHistory { get; }
        IStaffTypeRepository StaffTypes { get; }
        IContactTypeRepository ContactTypes { get; }
        IRecentContactRepository RecentContact { get; }
        IRecentProjectRepository RecentProject { get; }
        IFolderTemplateRepository FolderTemplate { get; }
        ISubmittalRepository Submittals { get; }
        ISubmittalShareRepository SubmittalShares { get; }
        ISubmittalDocumentRepository SubmittalDocuments { get; }
        IDocumentTemplateTypeRepository DocumentTemplateTypes { get; }
        IProjectContactInvitationRepository ProjectContactInvitations { get; }
        ITimesheetWeekCompleteWithMissingRepository TimesheetWeekCompleteWithMissing { get; }
        IDocumentCommentRepository DocumentComments { get; }
        IODataUserPreferenceRepository ODataUserPreferences { get; }
        IProposalsRepository Proposals { get; }
        IProposalStagesRepository ProposalStages { get; }
        IReportsRepository Reports { get; }
        IReportQueryRepository ReportsQuery { get; }
        IReportCategoriesRepository ReportCategories { get; }
        IStarredReportsRepository StarredReports { get; }
        ISampleDataRepository SampleData { get; }
        IReportTemplatesRepository ReportTemplates { get; }
        IReportTemplateSharesRepository ReportTemplateShares { get; }
        IReportTemplateStarRepository ReportTemplateStars { get; }
        IReportSharesRepository ReportShares { get; }
        IReportTemplateRunsRepository ReportTemplateRuns { get; }
        ICustomFieldRepository CustomFields { get; }
        ICustomFieldValueRepository CustomFieldValues { get; }
        ICustomFieldOptionRepository CustomFieldOptions { get; }
        ICustomFieldValueSelectionRepository CustomFieldValueSelections { get; }
        IEntityRepository Entities { get; }
        IFeedItemsRepository FeedItems { get; }
        IFeedItemRepliesRepository FeedItemReplies { get; }
        IFeedDocumentsRepository FeedDocuments { get; }
        IFeedReadsRepository FeedReads { get; }
        INotificationsRepository Notifications { get; }
        INotificationRecipientsRepository NotificationRecipients { get; }
        ISentNotificationLogRepository SentNotificationLogs { get; }
        IEntityNonFollowerRepository EntityNonFollowers { get; }
        IAnnouncementsRepository Announcements { get; }
        IAnnouncementRecipientsRepository AnnouncementRecipients { get; }
        IDismissedHelpRepository DismissedHelp { get; }
        ITransmittalRepository Transmittals { get; }
        ITransmittalDeliveryMethodRepository TransmittalDeliveryMethods { get; }

        IForecastRepository Forecasts { get; }

        IResourcingConfigurationRepository ResourcingConfigurations { get; }
        IResourcingEstimatesRepository ResourcingEstimates { get; }
        IUserJobQueueRepository UserJobQueue { get; }

        IDashboardPanelRepository DashboardPanel { get; }

        IProjectResourcingSummaryRepository ProjectResourcingSummaries { get; }

        IStageResourcingSummaryRepository StageResourcingSummaries { get; }

        ILeaveRepository Leave { get; }
        ISystemCurrencyRepository SystemCurrencies { get; }
        ISynergyConfigurationRepository SynergyConfiguration { get; }
    }
}
