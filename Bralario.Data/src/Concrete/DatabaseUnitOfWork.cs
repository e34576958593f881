/*
 * Acts as the unit of work for the practice database: it wraps one IPracticeDbContext, registers a
 * factory for each repository interface in Initialize and hands repositories out through typed
 * properties. Behaviour switches such as SuppressAPITasks, SuppressTimestampUpdate and the async
 * financial flags live on the context, and this class only forwards them. Reset therefore copies
 * those switches and the callback handler over before it disposes the context and builds a new
 * one. API tasks queued with PostApiTaskAfterSave go into a private list with duplicates removed.
 * postSaveChanges posts each one to a job queue repository after a save, or under unit tests runs
 * the project financial recalculation inline instead.
 */
using Bralario.Identity.Concrete;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.Storage.Auth;
using Newtonsoft.Json;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Announcements;
using Bralario.Data.Concrete.Admin;
using Bralario.Data.Concrete.Connect;
using Bralario.Data.Concrete.Shared;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Built on EfUnitOfWork, which supplies Context, Register, Get, clearRepositories, SaveChanges
    /// and the postSaveChanges hook overridden below. The Queue* methods and DetachEntity cast
    /// Context to PracticeDbContext or IObjectContextAdapter, so they need the concrete EF context
    /// and not just the interface.
    /// </summary>
    public class DatabaseUnitOfWork : EfUnitOfWork<IPracticeDbContext>, IDatabaseUnitOfWork
    {
        /// <summary>
        /// Blob storage context passed into the repositories that handle stored files, such as
        /// projects, stages, tasks, share sets, word templates, forecasts and offices. Reset does
        /// not replace it, so repositories created after a reset get the same instance.
        /// </summary>
        private IPracticeBlobContext blob;
        /// <summary>
        /// Table-storage unit of work shared with the work breakdown, stage, task, task rate staff
        /// and share set repositories. Like blob, it is set only in the constructor and survives
        /// Reset.
        /// </summary>
        private ITableUnitOfWork tableUnitOfWork;
        /// <summary>
        /// Login database context, handed only to OrganisationRepository in Initialize.
        /// </summary>
        private SynergyDbContext _loginContext;
        /// <summary>
        /// Queue context used to build an ApiTaskRepository or ApiTaskStatisticsRepository each
        /// time a task is posted, both in PostApiTaskImmediate and in postSaveChanges.
        /// </summary>
        private IPracticeQueueContext _queueContext;
        /// <summary>
        /// Reset replaces this with a fresh list, and postSaveChanges empties it when API tasks are
        /// suppressed.
        /// </summary>
        private List<Project> modifiedProjects;
        /// <summary>
        /// Pending API calls to post once a save has finished. PostApiTaskAfterSave adds entries,
        /// postSaveChanges posts and then clears them, and Reset throws them away.
        /// </summary>
        private List<ApiTaskObject> _postSaveApiApiTasks = new List<ApiTaskObject>();

        /// <summary>
        /// Gets its collaborators by injection. The context goes to the base constructor and is
        /// exposed as Context from then on.
        /// </summary>
        public DatabaseUnitOfWork(ICurrentUser currentUser, IPracticeDbContext context, ITableUnitOfWork tableUnitOfWork, IPracticeBlobContext blob, SynergyDbContext loginContext, IPracticeQueueContext queueContext) : base(context)
        {
            modifiedProjects = new List<Project>();
            CurrentUser = currentUser;
            // The context keeps its own CurrentUser reference. Reset copies the unit's CurrentUser
            // into every new context, so the property on this class is the value that lasts.
            Context.CurrentUser = currentUser;
            this.blob = blob;
            this.tableUnitOfWork = tableUnitOfWork;
            _loginContext = loginContext;
            _queueContext = queueContext;
            // Starting false means Reset builds the default PracticeDbContext until
            // UseSecondaryConnection is called.
            _useSecondaryConnection = false;
        }

        /// <summary>
        /// Reads through the current Context, so a Database reference taken before Reset belongs to
        /// the context that Reset disposes.
        /// </summary>
        public Database Database => Context.Database;
        public IPracticeDbContext DbContext => Context;
        /// <summary>
        /// Can only be set from inside the class, and only the constructor sets it. Reset copies it
        /// into each new context.
        /// </summary>
        public ICurrentUser CurrentUser { get; private set; }

        /// <summary>
        /// Like the flags after it, this property has no backing field of its own and reads and
        /// writes the context. That is why Reset has to capture each value before disposing the old
        /// context.
        /// </summary>
        public bool SuppressTimestampUpdate
        {
            get { return Context.SuppressTimestampUpdate; }
            set { Context.SuppressTimestampUpdate = value; }
        }
        /// <summary>
        /// The getter and setter call two different context methods, GetAllowAllOrganisation and
        /// ForceAllowAllOrganisations. Reset writes the value back only when it was true.
        /// </summary>
        public bool ForceAllowAllOrganisations
        {
            get { return Context.GetAllowAllOrganisation(); }
            set
            {
                Context.ForceAllowAllOrganisations(value);
            }
        }

        /// <summary>
        /// Checked first by every PostApiTask method, which return at once when it is true.
        /// postSaveChanges also discards tasks that were buffered before the flag was set.
        /// </summary>
        public bool SuppressAPITasks
        {
            get => Context.SuppressAPITasks;
            set => Context.SuppressAPITasks = value;
        }

        /// <summary>
        /// When true, Reset returns before doing anything. The context, the buffered API tasks and
        /// the callback handler state then all stay as they are.
        /// </summary>
        public bool DisableResets
        {
            get => Context.DisableResets;
            set => Context.DisableResets = value;
        }

        /// <summary>
        /// Carried across Reset together with AsyncProjectFinancialCalculationsWithInvoicing.
        /// Nothing else in this class reads it.
        /// </summary>
        public bool AsyncProjectFinancialCalculations {
            get { return Context.AsyncProjectFinancialCalculations; }
            set { Context.AsyncProjectFinancialCalculations = value; }
        }

        public bool AsyncProjectFinancialCalculationsWithInvoicing
        {
            get { return Context.AsyncProjectFinancialCalculationsWithInvoicing; }
            set { Context.AsyncProjectFinancialCalculationsWithInvoicing = value; }
        }

        /// <summary>
        /// Private auto-property. Nothing in this class clears it once set, so every later Reset
        /// also builds the secondary-connection context.
        /// </summary>
        private bool _useSecondaryConnection { get; set; }
        /// <summary>
        /// Sets the flag and then calls Reset, so the connection switch takes effect by disposing
        /// the current context and dropping its tracked, unsaved changes. When DisableResets is
        /// true the flag is set but the context is not rebuilt until a Reset that is allowed to
        /// run.
        /// </summary>
        public void UseSecondaryConnection()
        {
            _useSecondaryConnection = true;
            Reset();
        }
        
        /// <summary>
        /// Switches off EF6 automatic change detection and validation on save, so property changes
        /// to tracked entities are only seen after DetectChanges runs or an entry state is set. The
        /// cast throws InvalidCastException for any other IPracticeDbContext implementation, and
        /// Reset does not copy these settings into the new context.
        /// </summary>
        public void TurnOffAutoDetectChanges()
        {
            ((PracticeDbContext)Context).Configuration.AutoDetectChangesEnabled = false;
            ((PracticeDbContext)Context).Configuration.ValidateOnSaveEnabled = false;
        }

        /// <summary>
        /// Turns both EF6 settings back on for the current context only. Use the same cast, with
        /// the same requirement that Context is a PracticeDbContext.
        /// </summary>
        public void TurnOnAutoDetectChanges()
        {
            ((PracticeDbContext)Context).Configuration.AutoDetectChangesEnabled = true;
            ((PracticeDbContext)Context).Configuration.ValidateOnSaveEnabled = true;
        }

        /// <summary>
        /// Forwards the organisation id to the context. Reset does not capture or re-apply it.
        /// </summary>
        public void SetAllowedAdditionalOrganisation(long organisationID)
        {
            Context.SetAllowedAdditionalOrganisation(organisationID);
        }

        /// <summary>
        /// Pure forwarder. Whatever it switches on the context is not carried across Reset.
        /// </summary>
        public void SkipYodaMemoryCheck()
        {
            Context.SkipYodaMemoryCheck();
        }

        /// <summary>
        /// Reset reads this setting back through GetLegacyImportSwitchOffAccessRestrictions. When
        /// it was on, Reset applies it again to the new context and also sets the legacy connection
        /// command timeout.
        /// </summary>
        public void LegacyImportSwitchOffAccessRestrictions()
        {
            Context.LegacyImportSwitchOffAccessRestrictions();
        }

        /// <summary>
        /// Returns the context's current value. Reset captures it before disposing the old context.
        /// </summary>
        public bool GetLegacyImportSwitchOffAccessRestrictions()
        {
            return Context.GetLegacyImportSwitchOffAccessRestrictions;
        }

        /// <summary>
        /// Registers one factory lambda per repository interface. Each lambda receives the context
        /// as ctx, and many also receive this unit, so a repository can reach sibling repositories
        /// and queue API tasks through it. The lambdas capture the fields, so they use the blob,
        /// table and login contexts that were injected.
        /// </summary>
        protected override void Initialize(IPracticeDbContext context)
        {
            // Some factories, like this one, ignore ctx and build the repository with no
            // constructor arguments.
            Register<IProductsRepository>(ctx => new ProductsRepository());
            Register<IFeeTypesRepository>(ctx => new FeeTypesRepository());
            Register<IFinancialControlsRepository>(ctx => new FinancialControlsRepository(ctx));
            Register<IIndustriesRepository>(ctx => new IndustriesRepository(ctx));
            Register<ISubscriptionsRepository>(ctx => new SubscriptionsRepository(ctx));
            Register<ISubscriptionAddonRepository>(ctx => new SubscriptionAddonRepository(ctx));
            Register<ISubscriptionAddonTypeRepository>(ctx => new SubscriptionAddonTypeRepository(ctx));
            // The only repository given the login database context as well as the practice
            // context.
            Register<IOrganisationRepository>(ctx => new OrganisationRepository(ctx, this, _loginContext));
            Register<IDeleteOrganisationRepository>(ctx => new DeleteOrganisationRepository(ctx, this));
            Register<INumberingRepository>(ctx => new NumberingRepository(ctx, this));
            Register<IProjectsRepository>(ctx => new ProjectsRepository(ctx, this, blob));
            Register<ITransactionRepository>(ctx => new TransactionRepository(ctx, this));
            Register<ITransactionNoteRepository>(ctx => new TransactionNoteRepository(ctx, this));
            Register<IStaffRepository>(ctx => new StaffRepository(ctx, this));
            Register<IStaffCostRepository>(ctx => new StaffCostRepository(ctx));
            Register<IContactsRepository>(ctx => new ContactsRepository(ctx, this));
            Register<IContactStatusRepository>(ctx => new ContactStatusRepository(ctx));
            Register<IPersonnelHistoryRepository>(ctx => new PersonnelHistoryRepository(ctx));
            Register<IProjectContactRepository>(ctx => new ProjectContactRepository(ctx, this));
            Register<IProjectsRepository>(ctx => new ProjectsRepository(ctx, this, blob));
            Register<IWorkBreakdownRepository>(ctx => new WorkBreakdownRepository(ctx, tableUnitOfWork, this));
            Register<IPhaseRepository>(ctx => new PhaseRepository(ctx, this));
            Register<IStageRepository>(ctx => new StageRepository(ctx, this, tableUnitOfWork, blob));
            Register<ITaskRepository>(ctx => new TaskRepository(ctx, this, tableUnitOfWork, blob));
            Register<ITaskRateStaffRepository>(ctx => new TaskRateStaffRepository(ctx, this, tableUnitOfWork, blob));
            Register<IRolesRepository>(ctx => new RolesRepository(ctx));
            Register<IUserDashboardRepository>(ctx => new UserDashboardRepository(ctx));
            Register<IInvoiceTermRepository>(ctx => new InvoiceTermRepository(ctx));
            Register<IRateRepository>(ctx => new RateRepository(ctx, this));
            Register<IRateGroupRepository>(ctx => new RateGroupRepository(ctx, this));
            Register<IRateVariationRepository>(ctx => new RateVariationRepository(ctx, this));
            Register<ISalutationsRepository>(ctx => new SalutationsRepository(ctx));
            Register<IUserProfileRepository>(ctx => new UserProfileRepository(ctx));
            Register<IPortalRepository>(ctx => new PortalRepository(ctx));
            Register<IProjectStatusRepository>(ctx => new ProjectStatusRepository(ctx));
            Register<IProjectStatusChangeRepository>(ctx => new ProjectStatusChangeRepository(ctx));
            Register<IStageStatusChangeRepository>(ctx => new StageStatusChangeRepository(ctx));
            Register<ICostCentreRepository>(ctx => new CostCentreRepository(ctx));
            Register<IDisciplineRepository>(ctx => new DisciplineRepository(ctx, this));
            Register<INotesRepository>(ctx => new NotesRepository(ctx, this));
            Register<INoteCommentRepository>(ctx => new NoteCommentRepository(ctx, this));
            Register<INoteLikesRepository>(ctx => new NoteLikesRepository(ctx));
            Register<INoteNotificationsRepository>(ctx => new NoteNotificationsRepository(ctx));
            Register<INoteDocumentsRepository>(ctx => new NoteDocumentsRepository(ctx));
            Register<IRemindersRepository>(ctx => new RemindersRepository(ctx, this));
            Register<INoteLinksRepository>(ctx => new NoteLinksRepository(ctx, this));
            Register<IToDosRepository>(ctx => new ToDosRepository(ctx, this));
            Register<IToDoLinksRepository>(ctx => new ToDoLinksRepository(ctx, this));
            Register<IToDoNotificationsRepository>(ctx => new ToDoNotificationsRepository(ctx, this));
            Register<IToDoRepliesRepository>(ctx => new ToDoRepliesRepository(ctx, this));
            Register<IBillRepository>(ctx => new BillRepository(ctx));
            Register<IBillItemRepository>(ctx => new BillItemRepository(ctx));
            Register<IPurchaseOrderRepository>(ctx => new PurchaseOrderRepository(ctx));
            Register<IPurchaseOrderItemRepository>(ctx => new PurchaseOrderItemRepository(ctx));
            Register<ICurrencyRepository>(ctx => new CurrencyRepository(ctx));
            Register<ICommunicationCategoryRepository>(ctx => new CommunicationCategoryRepository(ctx));
            Register<IPriceLineRepository>(ctx => new PriceLineRepository(ctx));
            Register<ISecurityLevelRepository>(ctx => new SecurityLevelRepository(ctx));
            Register<IExpenseTypesRepository>(ctx => new ExpenseTypesRepository(ctx));
            Register<IProjectTypesRepository>(ctx => new ProjectTypesRepository(ctx));
            Register<IPurchaseHistoryRepository>(ctx => new PurchaseHistoryRepository(ctx));
            Register<ISubscriptionPaymentRepository>(ctx => new SubscriptionPaymentRepository(ctx));
            Register<IPaymentCardAuditsRepository>(ctx => new PaymentCardAuditsRepository(ctx));
            Register<IInvoicesRepository>(ctx => new InvoicesRepository(ctx, this));
            Register<IInvoiceSharingRepository>(ctx => new InvoiceSharingRepository(ctx, this));
            Register<IInvoiceStagesRepository>(ctx => new InvoiceStagesRepository(ctx));
            Register<IInvoicePaymentsRepository>(ctx => new InvoicePaymentsRepository(ctx, this));
            Register<ITagRepository>(ctx => new TagRepository(ctx));
            Register<IOvertimeRepository>(ctx => new OvertimeRepository(ctx));
            Register<ITimesheetTaskRepository>(ctx => new TimesheetTaskRepository(ctx));
            Register<IContactCalendarRepository>(ctx => new ContactCalendarRepository(ctx));
            Register<IWorkbreakdownTemplateRepository>(ctx => new WorkbreakdownTemplateRepository(ctx, this));
            Register<IProposalsRepository>(ctx => new ProposalsRepository(ctx, this));
            Register<IProposalStagesRepository>(ctx => new ProposalStagesRepository(ctx));
            Register<IConnectSettingsRepository>(ctx => new ConnectSettingsRepository(ctx));
            Register<IConnectSessionDetailsRepository>(ctx => new ConnectSessionDetailsRepository(ctx));
            Register<IConnectHistoryRepository>(ctx => new ConnectHistoryRepository(ctx));
            Register<IConnectSkippedRecordsRepository>(ctx => new ConnectSkippedRecordsRepository(ctx));
            Register<IConnectOptionsRepository>(ctx => new ConnectOptionsRepository());
            Register<IConnectSynchronisedRecordsRepository>(ctx => new ConnectSynchronisedRecordsRepository(ctx));
            Register<IConnectImportContactMappingsRepository>(ctx => new ConnectImportContactMappingsRepository(ctx));
            Register<ITaxRuleRepository>(ctx => new TaxRuleRepository(ctx));
            Register<ITaxLineRepository>(ctx => new TaxLineRepository(ctx));
            Register<IBillingCurrencyRepository>(ctx => new BillingCurrencyRepository(ctx));
            Register<ITransactionQueryStatusRepository>(ctx => new TransactionQueryStatusRepository());
            Register<IRateTypeRepository>(ctx => new RateTypeRepository());
            Register<IBillStatusRepository>(ctx => new BillStatusRepository());
            Register<IBillOptionRepository>(ctx => new BillOptionRepository());
            // The parameter here is named cts instead of ctx, but it is the same context argument.
            Register<ICommunicationStatusRepository>(cts => new CommunicationStatusRepository());
            Register<ICommunicationRepository>(cts => new CommunicationRepository(cts));
            Register<IInvoiceStatusRepository>(ctx => new InvoiceStatusRepository());
            Register<IContactAddressTypeRepository>(ctx => new ContactAddressTypeRepository());
            Register<IAddressTypeRepository>(ctx => new AddressTypeRepository());
            Register<IDocumentsRepository>(ctx => new DocumentsRepository(ctx, this));
            Register<IDocumentTypeRepository>(ctx => new DocumentTypeRepository(ctx));
            Register<IDocumentSharesRepository>(ctx => new DocumentSharesRepository(ctx));
            Register<IDocumentVersionsRepository>(ctx => new DocumentVersionsRepository(ctx));
            Register<IDocumentExternalLinksRepository>(ctx => new DocumentExternalLinksRepository(ctx, this));
            Register<IFolderRepository>(ctx => new FolderRepository(ctx, this));
            Register<IDocumentFileTypeRepository>(ctx => new DocumentFileTypeRepository(ctx));
            Register<IDocumentSizeRepository>(ctx => new DocumentSizeRepository(ctx));
            Register<IDocumentScaleRepository>(ctx => new DocumentScaleRepository(ctx));
            Register<IDocumentPrefixRepository>(ctx => new DocumentPrefixRepository(ctx));
            Register<IDocumentDownloadRepository>(ctx => new DocumentDownloadRepository(ctx, this));
            Register<ITransmittalMethodRepository>(ctx => new TransmittalMethodRepository(ctx));
            Register<ITransmittalReasonRepository>(ctx => new TransmittalReasonRepository(ctx));
            Register<IShareSetRepository>(ctx => new ShareSetRepository(ctx, this, tableUnitOfWork, blob));
            Register<IWordTemplateRepository>(ctx => new WordTemplateRepository(ctx, this, blob));
            Register<IReasonCodeRepository>(ctx => new ReasonCodeRepository(ctx));
            Register<IPaymentTypeRepository>(ctx => new PaymentTypeRepository(ctx));
            Register<IProposalSuccessFactorRepository>(ctx => new ProposalSuccessFactorRepository(ctx));
            Register<IRemunerationRepository>(ctx => new RemunerationRepository(ctx));
            Register<IRemunerationHistoryRepository>(ctx => new RemunerationHistoryRepository(ctx));
            Register<IStaffTypeRepository>(ctx => new StaffTypeRepository());
            Register<IContactTypeRepository>(ctx => new ContactTypeRepository());
            Register<IAddressRepository>(ctx => new AddressRepository(ctx));
            Register<IRecentContactRepository>(ctx => new RecentContactRepository(ctx));
            Register<IRecentProjectRepository>(ctx => new RecentProjectRepository(ctx));
            Register<IFolderTemplateRepository>(ctx => new FolderTemplateRepository(ctx));
            Register<ISubmittalRepository>(ctx => new SubmittalRepository(ctx));
            Register<ISubmittalShareRepository>(ctx => new SubmittalShareRepository(ctx));
            Register<ISubmittalDocumentRepository>(ctx => new SubmittalDocumentRepository(ctx, this));
            Register<IDocumentTemplateTypeRepository>(ctx => new DocumentTemplateTypeRepository());
            Register<IProjectContactInvitationRepository>(ctx => new ProjectContactInvitationRepository(ctx));
            Register<ITimesheetWeekCompleteWithMissingRepository>(ctx => new TimesheetWeekCompleteWithMissingRepository(ctx));
            Register<IDocumentCommentRepository>(ctx => new DocumentCommentRepository(ctx, this));
            Register<IODataUserPreferenceRepository>(ctx => new ODataUserPreferenceRepository(ctx));
            // The reports, report query and report template factories each build a separate
            // ReportsConfigurationRepository on the same ctx. They do not resolve the one
            // registered further down.
            Register<IReportsRepository>(ctx => new ReportsRepository(ctx, this, new ReportsConfigurationRepository(ctx)));
            Register<IReportCategoriesRepository>(ctx => new ReportCategoriesRepository());
            Register<IReportQueryRepository>(ctx => new ReportQueryRepository(ctx, this, new ReportsConfigurationRepository(ctx)));
            Register<IReportsConfigurationRepository>(ctx => new ReportsConfigurationRepository(ctx));
            Register<IStarredReportsRepository>(ctx => new StarredReportsRepository(ctx, this));
            Register<ISampleDataRepository>(ctx => new SampleDataRepository(ctx));
            Register<IReportTemplatesRepository>(ctx => new ReportTemplatesRepository(ctx, this, new ReportsConfigurationRepository(ctx)));
            Register<IReportSharesRepository>(ctx => new ReportSharesRepository(ctx, this));
            Register<IReportTemplateSharesRepository>(ctx => new ReportTemplateSharesRepository(ctx, this));
            Register<IReportTemplateRunsRepository>(ctx => new ReportTemplateRunsRepository(ctx, this));
            Register<IReportTemplateStarRepository>(ctx => new ReportTemplateStarRepository(ctx, this));
            Register<ICustomFieldRepository>(ctx => new CustomFieldRepository(ctx));
            Register<ICustomFieldValueRepository>(ctx => new CustomFieldValueRepository(ctx));
            Register<ICustomFieldOptionRepository>(ctx => new CustomFieldOptionRepository(ctx));
            Register<ICustomFieldValueSelectionRepository>(ctx => new CustomFieldValueSelectionRepository(ctx));
            Register<IEntityRepository>(ctx => new EntityRepository(ctx));
            Register<IFeedItemsRepository>(ctx => new FeedItemsRepository(ctx));
            Register<IFeedItemRepliesRepository>(ctx => new FeedItemRepliesRepository(ctx));
            Register<IFeedDocumentsRepository>(ctx => new FeedDocumentsRepository(ctx));
            Register<IFeedReadsRepository>(ctx => new FeedReadsRepository(ctx));
            Register<INotificationRecipientsRepository>(ctx => new NotificationRecipientsRepository(ctx));
            Register<INotificationsRepository>(ctx => new NotificationsRepository(ctx));
            Register<ISentNotificationLogRepository>(ctx => new SentNotificationLogRepository(ctx));
            Register<IEntityNonFollowerRepository>(ctx => new EntityNonFollowerRepository(ctx));
            Register<IAnnouncementsRepository>(ctx => new Bralario.Data.Concrete.Announcements.AnnouncementsRepository(ctx));
            Register<IAnnouncementRecipientsRepository>(ctx => new Bralario.Data.Concrete.Announcements.AnnouncementRecipientsRepository(ctx));
            Register<IDismissedHelpRepository>(ctx => new DismissedHelpRepository(ctx));
            Register<ITransmittalRepository>(ctx => new TransmittalRepository(ctx));
            Register<ITransmittalDeliveryMethodRepository>(ctx => new TransmittalDeliveryMethodRepository(ctx));
            Register<IForecastRepository>(ctx => new ForecastRepository(ctx, this, blob));
            Register<IResourcingConfigurationRepository>(ctx => new ResourcingConfigurationRepository(ctx, this));
            Register<IResourcingEstimatesRepository>(ctx => new ResourcingEstimatesRepository(ctx, this));
            Register<IUserJobQueueRepository>(ctx => new UserJobQueueRepository(ctx));
            Register<IDashboardPanelRepository>(ctx => new DashboardPanelRepository(ctx));
            Register<IProjectResourcingSummaryRepository>(ctx => new ProjectResourcingSummaryRepository(ctx, this));
            Register<IStageResourcingSummaryRepository>(ctx => new StageResourcingSummaryRepository(ctx, this));
            Register<IOfficeRepository>(ctx => new OfficeRepository(ctx, this, blob));
            Register<IStaffOfficeRepository>(ctx => new StaffOfficeRepository(ctx, this, blob));
            Register<ILeaveRepository>(ctx => new LeaveRepository(ctx, this));
            Register<ISystemCurrencyRepository>(ctx => new SystemCurrencyRepository(ctx, this));
            Register<ISynergyConfigurationRepository>(ctx => new SynergyConfigurationRepository(ctx, this));
            Register<IEmailTemplateRepository>(ctx => new EmailTemplateRepository(ctx));
        }

        /// <summary>
        /// Replaces the EF context with a new one while keeping the unit's switches, callback
        /// handler and current user. The values are captured from the old context first, because
        /// they live on that context and disappear when it is disposed.
        /// </summary>
        public override void Reset()
        {
            // A reset that is switched off leaves everything in place, including the queued API
            // tasks.
            if (DisableResets)
            {
                return;
            }

            // Reads every flag that has to survive the reset now, while the old context is still
            // alive.
            var switchOffApiTasks = Context.SuppressAPITasks;
            var switchOffTimestampUpdate = Context.SuppressTimestampUpdate;
            var asyncProjectFinancialCalculations = Context.AsyncProjectFinancialCalculations;
            var asyncProjectFinancialCalculationsWithInvoicing = Context.AsyncProjectFinancialCalculationsWithInvoicing;
            var isLegacyImportSwitchOffAccessRestrictions = Context.GetLegacyImportSwitchOffAccessRestrictions;
            var forceAllowAllOrganisations = ForceAllowAllOrganisations;
            
            // The same callback handler object is reused. Its Reset call clears its queued state
            // before it is attached to the new context.
            var h = Context.CallbackHandler;
            h.Reset();

            // Pending projects and pending API tasks belong to the context being thrown away, so
            // they are dropped before it is disposed.
            modifiedProjects = new List<Project>();
            _postSaveApiApiTasks.Clear();
            Context.Dispose();

            // The secondary path looks up the alternate connection configuration and passes its
            // Name to the PracticeDbContext constructor that takes one string. The default path
            // uses the parameterless constructor.
            if (_useSecondaryConnection)
            {
                var dbConn = WellKnownConfig.GetDatabaseConnectionConfig(true);
                Context = (PracticeDbContext) Activator.CreateInstance(typeof(PracticeDbContext), dbConn.Name);
            }
            else
            {
                Context = new PracticeDbContext();
            }

            // Reattaching the handler keeps the Queue* methods working against the new context.
            Context.CallbackHandler = h;

            // Drops repositories built on the disposed context, so Get creates them again against
            // the new one.
            clearRepositories();
            Context.CurrentUser = CurrentUser;

            Context.SuppressAPITasks = switchOffApiTasks;
            Context.SuppressTimestampUpdate = switchOffTimestampUpdate;
            Context.AsyncProjectFinancialCalculationsWithInvoicing = asyncProjectFinancialCalculationsWithInvoicing;
            Context.AsyncProjectFinancialCalculations = asyncProjectFinancialCalculations;
            // Restores the legacy import mode on the new context. Because Context has already been
            // replaced, Database here is the new context's, and it gets the legacy account
            // connection timeout. On the other path, a timeout set earlier with ChangeTimeout is
            // not carried over.
            if (isLegacyImportSwitchOffAccessRestrictions)
            {
                Context.LegacyImportSwitchOffAccessRestrictions();
                Database.CommandTimeout = Bralario.Models.Legacy.AccountConnection.CONNECTION_TIMEOUT_SECONDS;
            }

            // Only a true value is written back. When it was false, the new context keeps its own
            // default.
            if (forceAllowAllOrganisations)
                ForceAllowAllOrganisations = forceAllowAllOrganisations;

            clearRepositories();
        }

        /// <summary>
        /// Runs raw SQL through the context and maps rows into T, which needs a public
        /// parameterless constructor. The entities that come back are not tracked, so changing them
        /// does not cause an update on save.
        /// </summary>
        public List<T> QueryToEntityWithoutTracking<T>(string sql, Dictionary<string, object> parameters) where T : new()
        {
            return Context.QueryToEntityWithoutTracking<T>(sql, parameters);
        }

        /// <summary>
        /// Fills in missing locale settings: any organisation with a null CultureId or a null
        /// LanguageId gets both set to en-AU. A row with only one null therefore also has its other
        /// value overwritten. Errors are written to the trace and swallowed, so callers carry on
        /// even if the update fails.
        /// </summary>
        public void RunMaintenance()
        {
            try
            {
                Database.ExecuteSqlCommand("UPDATE Organisations SET CultureId = 'en-AU', LanguageId = 'en-AU' where cultureid is null or languageid is null");
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Buffers a call to url until after the next save. A task counts as a duplicate when its
        /// url matches and both contents are null, or both are non-null with equal ToString output.
        /// For example, two calls with url "/x" and new { projectId = 5L } both give "{ projectId =
        /// 5 }", so only the first is kept, along with its jobQueueType.
        /// </summary>
        public void PostApiTaskAfterSave(string url, object content, WellKnownConstants.JobQueueType jobQueueType = WellKnownConstants.JobQueueType.GeneralApiTasks)
        {
            if (SuppressAPITasks) return;

            var exists = false;
            _postSaveApiApiTasks.ForEach(t =>
            {
                if (t.Key == url)
                {
                    // Content types that do not override ToString return their type name. Any two
                    // instances of such a type sent to the same url are then treated as one task.
                    if ((t.Value == null && content == null) || (t.Value != null && content != null && t.Value.ToString() == content.ToString()))
                    {                        
                        exists = true;
                    }
                }
            });

            if (!exists)
            {
                _postSaveApiApiTasks.Add(new ApiTaskObject { Key = url, Value = content, JobQueueType = jobQueueType});
            }
        }

        /// <summary>
        /// Same buffering as the url overload, except the url is built from the organisation's
        /// slug. For example, slug "north" and endpoint "Projects/Recalculate" give
        /// "/Api/v2/Organisation/north/Projects/Recalculate".
        /// </summary>
        public void PostApiTaskAfterSave(long organisationId, string endpoint, object content, WellKnownConstants.JobQueueType jobQueueType = WellKnownConstants.JobQueueType.GeneralApiTasks)
        {
            if (SuppressAPITasks) return;

            // Looks up the organisation through the Organisations repository on the current
            // context. An unknown id makes the call return without queuing anything.
            var organisation = Organisations.GetById(organisationId);

            if (organisation == null)
            {
                return;
            }

            var url =  $"/Api/v2/Organisation/{organisation.Slug}/{endpoint}";

            var exists = false;
            _postSaveApiApiTasks.ForEach(t =>
            {
                // The dedupe check here is the same as in the url overload, with the url match and
                // the content match combined into one condition.
                if (t.Key == url && ((t.Value == null && content == null) || (t.Value != null && content != null && t.Value.ToString() == content.ToString())))
                {
                    exists = true;
                }
            });

            if (!exists)
            {
                _postSaveApiApiTasks.Add(new ApiTaskObject { Key = url, Value = content, JobQueueType = jobQueueType});
            }
        }

        /// <summary>
        /// Posts straight away through a new ApiTaskRepository instead of buffering. There is no
        /// dedupe, no wait for a save and no choice of job queue type. It returns quietly when
        /// tasks are suppressed or the organisation is not found, and posts nothing while running
        /// under unit tests.
        /// </summary>
        public void PostApiTaskImmediate(long organisationId, string endpoint, object content)
        {
            if (SuppressAPITasks) return;

            var taskRepository = new ApiTaskRepository(this, CurrentUser, _queueContext);

            var organisation = Organisations.GetById(organisationId);

            if (organisation == null)
            {
                return;
            }

            // Uses the same url pattern as the buffered overload, so both paths reach the same
            // endpoints.
            var url = $"/Api/v2/Organisation/{organisation.Slug}/{endpoint}";

            if (!UnitTestDetector.IsInUnitTest)
            {               
                taskRepository.Post(url, content);

                if (content != null)
                {
                    try
                    {
                        JsonConvert.SerializeObject(content);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Detaches through the underlying ObjectContext, so EF stops tracking the entity and it is
        /// not part of the next save. EF6 throws InvalidOperationException when the entity is not
        /// attached to this context.
        /// </summary>
        public void DetachEntity(object entity)
        {
            ((IObjectContextAdapter)this.Context).ObjectContext.Detach(entity);
        }

        /// <summary>
        /// Setting the entry to Unchanged makes EF6 accept the entity's current values as its
        /// original values, so pending edits to it are not written. If the entity was not tracked,
        /// EF attaches it to the context.
        /// </summary>
        public void MarkEntityAsUnmodified(object entity)
        {
            Context.Entry(entity).State = EntityState.Unchanged;
        }

        /// <summary>
        /// The Queue* methods pass straight to the context's callback handler. Because Reset calls
        /// the handler's Reset, anything queued before a reset is cleared.
        /// </summary>
        public void QueueProjectFinancialsReCalculation(long organisationId, long projectId)
        {
            ((PracticeDbContext)Context).CallbackHandler.QueueProjectFinancialsReCalculation(organisationId, projectId);
        }

        /// <summary>
        /// Queues resourcing recalculation for the listed stages. The source value is passed
        /// through unchanged to the handler.
        /// </summary>
        public void QueueStageResourcingRecalculation(long organisationId, List<long> stageIds, bool includeProjectFinancialsRecalc, WellKnownConstants.ResourcingRecalculationSource source)
        {
            ((PracticeDbContext)Context).CallbackHandler.QueueStageResourcingRecalculation(organisationId, stageIds, includeProjectFinancialsRecalc, source);
        }

        public void QueueStageForecastRecalculation(long organisationId, List<long> stageIds, bool includeProjectFinancialsRecalc)
        {
            ((PracticeDbContext)Context).CallbackHandler.QueueStageForecastRecalculation(organisationId, stageIds, includeProjectFinancialsRecalc);
        }

        /// <summary>
        /// Project-level form of the stage resourcing queue. It defaults to no financials
        /// recalculation and to the UnknownListUpdate source.
        /// </summary>
        public void QueueStageResourcingRecalculationByProjectId(long organisationId, long projectId, bool includeProjectFinancialsRecalc = false, WellKnownConstants.ResourcingRecalculationSource source = WellKnownConstants.ResourcingRecalculationSource.UnknownListUpdate)
        {
            ((PracticeDbContext)Context).CallbackHandler.QueueStageResourcingRecalculationByProjectId(organisationId, projectId, includeProjectFinancialsRecalc, source);
        }

        /// <summary>
        /// Project-level form of the stage forecast queue. By default it does not include a
        /// financials recalculation.
        /// </summary>
        public void QueueStageForecastRecalculationByProjectId(long organisationId, long projectId, bool includeProjectFinancialsRecalc = false)
        {
            ((PracticeDbContext)Context).CallbackHandler.QueueStageForecastRecalculationByProjectId(organisationId, projectId, includeProjectFinancialsRecalc);
        }

        /// <summary>
        /// Changes the command timeout of the current context only. A later Reset builds a context
        /// that does not keep this value, unless legacy import mode sets its own timeout.
        /// </summary>
        public void ChangeTimeout(int timeoutInSeconds)
        {
            this.Database.CommandTimeout = timeoutInSeconds;
        }

        /// <summary>
        /// Runs after a save, in this order: handle the modified-project list, discard tasks when
        /// suppressed, post or inline-run each buffered task, clear the buffer, then call the base
        /// hook last.
        /// </summary>
        public override void postSaveChanges()
        {
            // When API tasks are suppressed the list is emptied. Otherwise it is kept, and only a
            // timing measurement is taken.
            if (modifiedProjects.Count > 0)
            {
                if (!SuppressAPITasks)
                {
                   MeasureDuration m = new MeasureDuration("DatabaseUnitOfWork.postSaveChanged() -> CalculateFinancials Performance", true, 200);
                    m.Progress("Project summary recalc done");
                    m.Stop();
                }
                else
                {
                    modifiedProjects.Clear();
                }
            }

            // Tasks buffered before SuppressAPITasks was switched on are dropped here rather than
            // posted.
            if (SuppressAPITasks)
            {
                _postSaveApiApiTasks.Clear();
            }

            if (_postSaveApiApiTasks.Count > 0)
            {
                BaseApiTaskRepository repo = null;

                // Under unit tests the loop runs over a copy. The inline recalculation calls can
                // then change _postSaveApiApiTasks without breaking the foreach, which throws
                // InvalidOperationException when its list changes. Outside tests the buffer itself
                // is enumerated.
                var copyOfTasks = _postSaveApiApiTasks;
                if (UnitTestDetector.IsInUnitTest)
                {
                    copyOfTasks = new List<ApiTaskObject>();
                    copyOfTasks.AddRange(_postSaveApiApiTasks);
                }

                foreach (var postTask in copyOfTasks)
                {
                    if (UnitTestDetector.IsInUnitTest)
                    {
                        // Under unit tests, a task is not posted but runs the financial
                        // recalculation directly. Which kind runs depends on whether the url
                        // contains RecalculateWithInvoicing or RecalculateWithDrafts, and a url
                        // containing both takes this first branch. Tasks whose url matches neither
                        // are skipped.
                        if (postTask.Key.Contains("RecalculateWithInvoicing"))
                        {
                            var o = postTask.Value;
                            // Reads organisationId and projectId from Value by reflection, so the
                            // content must have properties with exactly those names. Each value
                            // must be a boxed long: new { organisationId = 3L, projectId = 9L }
                            // works, but an int value throws InvalidCastException, and a missing
                            // property throws NullReferenceException.
                            var organisationId = (long)o.GetType().GetProperty("organisationId").GetValue(o, null);
                            var projectId = (long)o.GetType().GetProperty("projectId").GetValue(o, null);
                            var h = Context.CallbackHandler;

                            // Suppresses API tasks while the recalculation runs so it does not
                            // buffer more tasks, then restores the previous value. The restore is
                            // not in a finally, so if the call throws, the flag stays true.
                            var switchOffApiTasks = SuppressAPITasks;
                            SuppressAPITasks = true;
                            // The invoicing branch passes true, false. The drafts branch below
                            // passes false, true.
                            h.DebugOnlyCallRecalFinancials(organisationId, projectId, true, false);
                            SuppressAPITasks = switchOffApiTasks;
                        }
                        else if (postTask.Key.Contains("RecalculateWithDrafts"))
                        {
                            var o = postTask.Value;
                            var organisationId = (long)o.GetType().GetProperty("organisationId").GetValue(o, null);
                            var projectId = (long)o.GetType().GetProperty("projectId").GetValue(o, null);
                            var h = Context.CallbackHandler;

                            var switchOffApiTasks = SuppressAPITasks;
                            SuppressAPITasks = true;
                            h.DebugOnlyCallRecalFinancials(organisationId, projectId, false, true);
                            SuppressAPITasks = switchOffApiTasks;
                        }
                    }
                    else
                    {
                        // ProjectStatistics tasks go to the statistics queue repository. Every
                        // other queue type goes to the general one, and a new repository is
                        // created for each task.
                        if (postTask.JobQueueType == WellKnownConstants.JobQueueType.ProjectStatistics)
                        {
                            repo = new ApiTaskStatisticsRepository(this, CurrentUser, _queueContext);
                        }
                        else
                        {
                            repo = new ApiTaskRepository(this, CurrentUser, _queueContext);
                        }
                        
                        // Posts the buffered url and content. If Post throws, the loop stops, the
                        // buffer is not cleared and base.postSaveChanges is not reached.
                        repo.Post(postTask.Key, postTask.Value);

                        if (postTask.Value != null)
                        {
                            try
                            {
                                JsonConvert.SerializeObject(postTask.Value);
                            }
                            catch { }
                        }
                    }
                }
                // Clears the buffer only after every task has been handled, so a later save does
                // not post these tasks again.
                _postSaveApiApiTasks.Clear();
            }

            // The base hook runs after this class's post-save work, including when there were no
            // tasks.
            base.postSaveChanges();
        }

        /// <summary>
        /// Every property from here on resolves its repository through Get with the interface that
        /// Initialize registered. Repositories built from ctx hold the context that was current
        /// when they were created, and Reset disposes that context.
        /// </summary>
        public IFinancialControlsRepository FinancialControls => Get<IFinancialControlsRepository>();
        public IFeeTypesRepository FeeTypes => Get<IFeeTypesRepository>();
        public IIndustriesRepository Industries => Get<IIndustriesRepository>();
        public ISubscriptionsRepository Subscriptions => Get<ISubscriptionsRepository>();
        public ISubscriptionAddonRepository SubscriptionAddons => Get<ISubscriptionAddonRepository>();
        public ISubscriptionAddonTypeRepository SubscriptionAddonTypes => Get<ISubscriptionAddonTypeRepository>();

        /// <summary>
        /// Used by the PostApiTask overloads to resolve an organisation id into the slug used in
        /// the url.
        /// </summary>
        public IOrganisationRepository Organisations => Get<IOrganisationRepository>();

        public IDeleteOrganisationRepository DeleteOrganisation => Get<IDeleteOrganisationRepository>();
        public INumberingRepository Numberings => Get<INumberingRepository>();
        public IProjectsRepository Projects => Get<IProjectsRepository>();
        public IProjectContactRepository ProjectContacts => Get<IProjectContactRepository>();
        public IWorkBreakdownRepository WorkBreakdown => Get<IWorkBreakdownRepository>();
        public IPhaseRepository Phases => Get<IPhaseRepository>();
        public IStageRepository Stages => Get<IStageRepository>();
        public ITaskRepository Tasks => Get<ITaskRepository>();
        public ITaskRateStaffRepository TaskRateStaff => Get<ITaskRateStaffRepository>();
        public ITransactionRepository Transactions => Get<ITransactionRepository>();
        public ITransactionNoteRepository TransactionNotes => Get<ITransactionNoteRepository>();
        public IContactsRepository Contacts => Get<IContactsRepository>();
        public IContactStatusRepository ContactStatus => Get<IContactStatusRepository>();
        public IPersonnelHistoryRepository PersonnelHistory => Get<IPersonnelHistoryRepository>();
        public IStaffRepository Staff => Get<IStaffRepository>();
        public IStaffCostRepository StaffCosts => Get<IStaffCostRepository>();
        public IRolesRepository Roles => Get<IRolesRepository>();
        public IUserDashboardRepository UserDashboard => Get<IUserDashboardRepository>();
        public IInvoiceTermRepository InvoiceTerms => Get<IInvoiceTermRepository>();
        public IRateRepository Rates => Get<IRateRepository>();
        public IRateGroupRepository RateGroups => Get<IRateGroupRepository>();
        public IRateVariationRepository RateVariations => Get<IRateVariationRepository>();

        public ISalutationsRepository Salutations => Get<ISalutationsRepository>();
        /// <summary>
        /// Built by a factory that does not use the context.
        /// </summary>
        public IProductsRepository Products => Get<IProductsRepository>();
        public IUserProfileRepository UserProfiles => Get<IUserProfileRepository>();
        public IPortalRepository Portals => Get<IPortalRepository>();

        public IProjectStatusRepository ProjectStatus => Get<IProjectStatusRepository>();
        public IProjectStatusChangeRepository ProjectStatusChange => Get<IProjectStatusChangeRepository>();

        public IStageStatusChangeRepository StageStatusChange => Get<IStageStatusChangeRepository>();
        public ICostCentreRepository CostCentres => Get<ICostCentreRepository>();
        public IDisciplineRepository Disciplines => Get<IDisciplineRepository>();
        public INotesRepository Notes => Get<INotesRepository>();
        public INoteCommentRepository NoteComments => Get<INoteCommentRepository>();
        public INoteLikesRepository NoteLikes => this.Get<INoteLikesRepository>();
        public INoteNotificationsRepository NoteNotifications => this.Get<INoteNotificationsRepository>();
        public INoteDocumentsRepository NoteDocuments => this.Get<INoteDocumentsRepository>();
        public IRemindersRepository Reminders => Get<IRemindersRepository>();
        public INoteLinksRepository NoteLinks => Get<INoteLinksRepository>();
        public IToDosRepository ToDos => Get<IToDosRepository>();
        public IToDoLinksRepository ToDoLinks => Get<IToDoLinksRepository>();
        public IToDoNotificationsRepository ToDoNotifications => Get<IToDoNotificationsRepository>();
        public IToDoRepliesRepository ToDoReplies => Get<IToDoRepliesRepository>();
        public IBillRepository Bills => Get<IBillRepository>();
        public IBillItemRepository BillItems => Get<IBillItemRepository>();
        public IPurchaseOrderRepository PurchaseOrders => Get<IPurchaseOrderRepository>();
        public IPurchaseOrderItemRepository PurchaseOrderItems => Get<IPurchaseOrderItemRepository>();
        public ICurrencyRepository Currency => Get<ICurrencyRepository>();
        public IPriceLineRepository PriceLines => Get<IPriceLineRepository>();
        public IExpenseTypesRepository ExpenseTypes => Get<IExpenseTypesRepository>();
        public IProjectTypesRepository ProjectTypes => Get<IProjectTypesRepository>();
        public IPurchaseHistoryRepository PurchaseHistory => Get<IPurchaseHistoryRepository>();
        public ITagRepository Tags => Get<ITagRepository>();
        public IOvertimeRepository Overtimes => Get<IOvertimeRepository>();

        public IEmailTemplateRepository EmailTemplates => Get<IEmailTemplateRepository>();
        public ITimesheetTaskRepository TimesheetTasks => Get<ITimesheetTaskRepository>();
        public IContactCalendarRepository ContactCalendars => Get<IContactCalendarRepository>();
        public IWorkbreakdownTemplateRepository WorkbreakdownTemplates => Get<IWorkbreakdownTemplateRepository>();
        public IConnectSettingsRepository ConnectSettings => Get<IConnectSettingsRepository>();
        public IConnectSessionDetailsRepository ConnectSessionDetails => Get<IConnectSessionDetailsRepository>();
        public IConnectHistoryRepository ConnectHistory => Get<IConnectHistoryRepository>();
        public IConnectSkippedRecordsRepository ConnectSkippedRecords => Get<IConnectSkippedRecordsRepository>();
        /// <summary>
        /// Like Products, this repository's factory ignores the context argument.
        /// </summary>
        public IConnectOptionsRepository ConnectOptions => Get<IConnectOptionsRepository>();
        public IConnectSynchronisedRecordsRepository ConnectSynchronisedRecords => Get<IConnectSynchronisedRecordsRepository>();
        public IConnectImportContactMappingsRepository ConnectImportContactMappingsRepository => Get<IConnectImportContactMappingsRepository>();
        public ITaxRuleRepository TaxRules => Get<ITaxRuleRepository>();
        public ITaxLineRepository TaxLines => Get<ITaxLineRepository>();
        public ICommunicationCategoryRepository CommunicationCategory => Get<ICommunicationCategoryRepository>();
        public ICommunicationStatusRepository CommunicationStatus => Get<ICommunicationStatusRepository>();
        public ISubscriptionPaymentRepository SubscriptionPayments => Get<ISubscriptionPaymentRepository>();

        public IPaymentCardAuditsRepository PaymentCardAudits => Get<IPaymentCardAuditsRepository>();

        public IBillingCurrencyRepository BillingCurrencies => Get<IBillingCurrencyRepository>();
        /// <summary>
        /// This property and several lookup repositories below it come from factories with no
        /// constructor arguments.
        /// </summary>
        public ITransactionQueryStatusRepository TransactionQueryStatus => Get<ITransactionQueryStatusRepository>();
        public IRateTypeRepository RateTypes => Get<IRateTypeRepository>();
        public ISecurityLevelRepository SecurityLevels => Get<ISecurityLevelRepository>();
        public IBillStatusRepository BillStatuses => Get<IBillStatusRepository>();
        public IBillOptionRepository BillOptions => Get<IBillOptionRepository>();
        public IInvoiceStatusRepository InvoiceStatuses => Get<IInvoiceStatusRepository>();
        public IContactAddressTypeRepository ContactAddressTypes => Get<IContactAddressTypeRepository>();
        public IAddressTypeRepository AddressTypes => Get<IAddressTypeRepository>();
        public IDocumentsRepository Documents => Get<IDocumentsRepository>();
        public IDocumentTypeRepository DocumentTypes => Get<IDocumentTypeRepository>();
        public IDocumentSharesRepository DocumentShares => Get<IDocumentSharesRepository>();
        public IFolderRepository Folders => Get<IFolderRepository>();
        public IDocumentFileTypeRepository DocumentFileTypes => Get<IDocumentFileTypeRepository>();
        public IDocumentVersionsRepository DocumentVersions => Get<IDocumentVersionsRepository>();
        public IDocumentExternalLinksRepository DocumentExternalLinks => Get<IDocumentExternalLinksRepository>();
        public IDocumentSizeRepository DocumentSizes => Get<IDocumentSizeRepository>();
        public IDocumentPrefixRepository DocumentPrefixes => Get<IDocumentPrefixRepository>();
        public IDocumentScaleRepository DocumentScales => Get<IDocumentScaleRepository>();
        public IDocumentDownloadRepository DocumentDownloads => Get<IDocumentDownloadRepository>();
        public ITransmittalMethodRepository TransmittalMethods => Get<ITransmittalMethodRepository>();
        public ITransmittalReasonRepository TransmittalReasons => Get<ITransmittalReasonRepository>();
        public IShareSetRepository ShareSets => Get<IShareSetRepository>();
        public IWordTemplateRepository WordTemplates => Get<IWordTemplateRepository>();
        public IReasonCodeRepository ReasonCodes => Get<IReasonCodeRepository>();
        public IPaymentTypeRepository PaymentTypes => Get<IPaymentTypeRepository>();
        public IProposalSuccessFactorRepository ProposalSuccessFactors => Get<IProposalSuccessFactorRepository>();

        public IAddressRepository Addresses => Get<IAddressRepository>();
        public IInvoicesRepository Invoices => Get<IInvoicesRepository>();
        public IInvoiceStagesRepository InvoiceStages => Get<IInvoiceStagesRepository>();
        public IInvoicePaymentsRepository InvoicePayments => Get<IInvoicePaymentsRepository>();
        public IInvoiceSharingRepository InvoiceSharings => Get<IInvoiceSharingRepository>();
        public IRemunerationRepository Remunerations => Get<IRemunerationRepository>();
        public IRemunerationHistoryRepository RemunerationHistory => Get<IRemunerationHistoryRepository>();
        public ICommunicationRepository Communication => Get<ICommunicationRepository>();
        public IStaffTypeRepository StaffTypes => Get<IStaffTypeRepository>();
        public IContactTypeRepository ContactTypes => Get<IContactTypeRepository>();
        public IRecentContactRepository RecentContact => Get<IRecentContactRepository>();
        public IRecentProjectRepository RecentProject => Get<IRecentProjectRepository>();
        public IFolderTemplateRepository FolderTemplate => Get<IFolderTemplateRepository>();
        public ISubmittalRepository Submittals => Get<ISubmittalRepository>();
        public ISubmittalShareRepository SubmittalShares => Get<ISubmittalShareRepository>();
        public ISubmittalDocumentRepository SubmittalDocuments => Get<ISubmittalDocumentRepository>();
        public IDocumentTemplateTypeRepository DocumentTemplateTypes => Get<IDocumentTemplateTypeRepository>();
        public IProjectContactInvitationRepository ProjectContactInvitations => Get<IProjectContactInvitationRepository>();
        public ITimesheetWeekCompleteWithMissingRepository TimesheetWeekCompleteWithMissing => Get<ITimesheetWeekCompleteWithMissingRepository>();
        public IDocumentCommentRepository DocumentComments => Get<IDocumentCommentRepository>();
        public IODataUserPreferenceRepository ODataUserPreferences => Get<IODataUserPreferenceRepository>();

        public IProposalsRepository Proposals => Get<IProposalsRepository>();
        public IProposalStagesRepository ProposalStages => Get<IProposalStagesRepository>();
        public IReportsRepository Reports => Get<IReportsRepository>();
        /// <summary>
        /// Resolves the query repository, whose factory gives it this unit and its own
        /// ReportsConfigurationRepository.
        /// </summary>
        public IReportQueryRepository ReportsQuery => Get<IReportQueryRepository>();
        public IReportCategoriesRepository ReportCategories => Get<IReportCategoriesRepository>();
        public IStarredReportsRepository StarredReports => Get<IStarredReportsRepository>();
        public ISampleDataRepository SampleData => Get<ISampleDataRepository>();
        public IReportTemplatesRepository ReportTemplates => Get<IReportTemplatesRepository>();
        public IReportSharesRepository ReportShares => Get<IReportSharesRepository>();
        public IReportTemplateSharesRepository ReportTemplateShares => Get<IReportTemplateSharesRepository>();
        public IReportTemplateRunsRepository ReportTemplateRuns => Get<IReportTemplateRunsRepository>();
        public IReportTemplateStarRepository ReportTemplateStars => Get<IReportTemplateStarRepository>();
        public ICustomFieldRepository CustomFields => Get<ICustomFieldRepository>();
        public ICustomFieldValueRepository CustomFieldValues => Get<ICustomFieldValueRepository>();
        public ICustomFieldOptionRepository CustomFieldOptions => Get<ICustomFieldOptionRepository>();
        public ICustomFieldValueSelectionRepository CustomFieldValueSelections => Get<ICustomFieldValueSelectionRepository>();
        public IEntityRepository Entities => Get<IEntityRepository>();
        public IFeedItemsRepository FeedItems => Get<IFeedItemsRepository>();
        public IFeedItemRepliesRepository FeedItemReplies => Get<IFeedItemRepliesRepository>();
        public IFeedDocumentsRepository FeedDocuments => Get<IFeedDocumentsRepository>();
        public IFeedReadsRepository FeedReads => Get<IFeedReadsRepository>();
        public INotificationsRepository Notifications => Get<INotificationsRepository>();
        public INotificationRecipientsRepository NotificationRecipients => Get<INotificationRecipientsRepository>();
        public ISentNotificationLogRepository SentNotificationLogs => Get<ISentNotificationLogRepository>();
        public IAnnouncementsRepository Announcements => Get<IAnnouncementsRepository>();
        public IAnnouncementRecipientsRepository AnnouncementRecipients => Get<IAnnouncementRecipientsRepository>();
        public IEntityNonFollowerRepository EntityNonFollowers => Get<IEntityNonFollowerRepository>();
        public IDismissedHelpRepository DismissedHelp => Get<IDismissedHelpRepository>();
        public ITransmittalRepository Transmittals => Get<ITransmittalRepository>();
        public ITransmittalDeliveryMethodRepository TransmittalDeliveryMethods => Get<ITransmittalDeliveryMethodRepository>();
        public IForecastRepository Forecasts => Get<IForecastRepository>();
        public IResourcingConfigurationRepository ResourcingConfigurations => Get<IResourcingConfigurationRepository>();
        public IResourcingEstimatesRepository ResourcingEstimates => Get<IResourcingEstimatesRepository>();
        public IUserJobQueueRepository UserJobQueue => Get<IUserJobQueueRepository>();
        public IDashboardPanelRepository DashboardPanel => Get<IDashboardPanelRepository>();
        public IProjectResourcingSummaryRepository ProjectResourcingSummaries => Get<IProjectResourcingSummaryRepository>();
        public IStageResourcingSummaryRepository StageResourcingSummaries => Get<IStageResourcingSummaryRepository>();
        public IOfficeRepository Offices => Get<IOfficeRepository>();
        public IStaffOfficeRepository StaffOffices => Get<IStaffOfficeRepository>();
        public ILeaveRepository Leave => Get<ILeaveRepository>();
        public ISystemCurrencyRepository SystemCurrencies => Get<ISystemCurrencyRepository>();
        /// <summary>
        /// Last repository property. Its factory also passes this unit into the repository.
        /// </summary>
        public ISynergyConfigurationRepository SynergyConfiguration => Get<ISynergyConfigurationRepository>();

        /// <summary>
        /// These explicit interface implementations are reached only through an IDatabaseUnitOfWork
        /// reference, and they forward to the EfUnitOfWork versions.
        /// </summary>
        void IDatabaseUnitOfWork.SaveChanges()
        {
            base.SaveChanges();
        }

        /// <summary>
        /// The returned task completes with the base SaveChangesAsync result.
        /// </summary>
        Task<int> IDatabaseUnitOfWork.SaveChangesAsync()
        {
            return base.SaveChangesAsync();
        }

        /// <summary>
        /// Passes the cancellation token straight through to the base async save.
        /// </summary>
        Task<int> IDatabaseUnitOfWork.SaveChangesAsync(CancellationToken cancel)
        {
            return base.SaveChangesAsync(cancel);
        }

        /// <summary>
        /// One buffered API task, as stored by PostApiTaskAfterSave and consumed by
        /// postSaveChanges.
        /// </summary>
        private class ApiTaskObject
        {
            /// <summary>
            /// Target url. It is the first part of the dedupe check, and under unit tests it
            /// decides the branch.
            /// </summary>
            public string Key;
            /// <summary>
            /// Payload that is posted, compared by ToString for dedupe, and read by reflection
            /// under unit tests. It may be null.
            /// </summary>
            public object Value;
            /// <summary>
            /// Chooses between the statistics and general task repositories when the task is
            /// posted.
            /// </summary>
            public WellKnownConstants.JobQueueType JobQueueType;
        }
    }
}
