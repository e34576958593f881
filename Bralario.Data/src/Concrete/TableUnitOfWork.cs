/*
 * Builds a unit of work over table storage that links each repository interface to an entity type,
 * a table name, a repository factory and a rule for deriving the entity's key. Initialize holds
 * all the registrations. Each public property then calls Resolve with the same interface and
 * entity pair to hand back its repository. The key rules pass the entity's own Id to
 * TableKey.ParseOrCreate together with a partition value and a row value. The partition value is
 * an id, a user name, a combination of ids or a fixed string. The row value is time-based,
 * GUID-based or taken from entity fields.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.Models.Share;
using System;
namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Joins the storage context base with the ITableUnitOfWork contract and exposes one property
    /// per registered repository.
    /// </summary>
    public class TableUnitOfWork : TableStorageContext, ITableUnitOfWork
    {
        /// <summary>
        /// The fixed name is handed to the base context, so callers cannot choose a different
        /// storage connection through this constructor.
        /// </summary>
        public TableUnitOfWork(Bralario.Infrastructure.Abstract.ICurrentUser currentUser) : base("StorageConnectionString")
        {
            this.CurrentUser = currentUser;
        }
        /// <summary>
        /// Holds the user given at construction; the private setter means only this class can
        /// reassign it.
        /// </summary>
        public Bralario.Infrastructure.Abstract.ICurrentUser CurrentUser { get; private set; }
        /// <summary>
        /// Each registration chains three steps. Register names the table, Repository supplies the
        /// factory that receives the table handle t, and MapKey gives a lambda that returns the
        /// entity's Id plus a partition value and a row value. Invoice audits are partitioned by
        /// InvoiceId.
        /// </summary>
        protected override void Initialize()
        {
            // Register and Map Repositories
            Register<IInvoiceAuditRepository, InvoiceAudit>("InvoiceAudits")
                .Repository(t => new InvoiceAuditRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, o.InvoiceId, RowKey.InverseTimeTick()));

            // Project templates get one partition per organisation and a row value from the
            // parameterless InverseTimeTick.
            Register<IProjectTemplateRepository, ProjectTemplate>("ProjectTemplates")
                .Repository(t => new ProjectTemplateRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, o.OrganisationId, RowKey.InverseTimeTick()));

            // Schedules are partitioned by Template, and SendAfter is used as the row value, so
            // the send time sits in the key rather than in a generated tick.
            Register<IEmailScheduleRepository, EmailSchedule>("EmailSchedules")
                .Repository(t => new EmailScheduleRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, o.Template, o.SendAfter));

            // The table name here is the singular "ApplicationAudit", while the property that
            // exposes it is ApplicationAudits; rows are grouped by AuditType.
            Register<IApplicationAuditRepository, ApplicationAudit>("ApplicationAudit")
                .Repository(t => new ApplicationAuditRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, o.AuditType, RowKey.InverseTimeTick()));

            // E-mails are built, not stored: no table name, so Resolve uses this constant factory.
            // There is no practice context here; an organisation's saved templates are read
            // through DatabaseUnitOfWork.EmailTemplates.
            Register<IEmailTemplateRepository, EmailSend>(null)
               .Repository(() => new EmailTemplateRepository(null));

            // The row value is today's UTC date as yyyyMMdd, an underscore and a new GUID, built
            // with string.Format rather than RowKey.Combine. Because of DateTime.UtcNow and
            // Guid.NewGuid it differs on every call of the lambda, and its date is the time of the
            // call, not a field of the timer.
            Register<IUserTimerRepository, UserTimer>("UserTimers")
               .Repository(t => new UserTimerRepository(t))
               .MapKey(o => TableKey.ParseOrCreate(o.Id, o.UserName, string.Format("{0}_{1}", DateTime.UtcNow.Date.ToString("yyyyMMdd"), Guid.NewGuid().ToString())));

            // Unlike UserTimers, the date part comes from the entity's own StartDate and is joined
            // to a fresh GUID through RowKey.Combine. Entries stay in their group's partition.
            Register<IUserTimerHistoryRepository, UserTimerHistory>("UserTimerHistory")
                .Repository(t => new UserTimerHistoryRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, o.GroupId, RowKey.Combine(o.StartDate.Date.ToString("yyyyMMdd"), Guid.NewGuid().ToString())));

            // The row value is derived only from StepName through GenerateSlug, with no time or
            // GUID part added.
            Register<IGettingStartedStepsRepository, GettingStartedStep>("GettingStartedSteps")
                .Repository(t => new GettingStartedStepsRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, o.OrganisationId, o.StepName.GenerateSlug()));

            // Organisation audits get one partition per organisation and a time-based row value.
            Register<IOrganisationAuditRepository, OrganisationAudit>("OrganisationAudits")
                .Repository(t => new OrganisationAuditRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, o.OrganisationId, RowKey.InverseTimeTick()));

            // Staff, contact and project audits partition by organisation plus the audited
            // record's id. They use the InverseTimeTickUnique variant for rows, unlike the plain
            // InverseTimeTick used by all other audit tables in this method.
            Register<IStaffAuditRepository, StaffAudit>("StaffAudits")
                .Repository(t => new StaffAuditRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, PartitionKey.Combine(o.OrganisationId, o.StaffId), RowKey.InverseTimeTickUnique()));

            // The partition combines organisation with ContactId, so one contact's audit entries
            // sit apart from other contacts in the same organisation.
            Register<IContactAuditRepository, ContactAudit>("ContactAudits")
                .Repository(t => new ContactAuditRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, PartitionKey.Combine(o.OrganisationId, o.ContactId), RowKey.InverseTimeTickUnique()));

            // Same shape as staff and contact audits, with ProjectId as the second part of the
            // partition.
            Register<IProjectAuditRepository, ProjectAudit>("ProjectAudits")
                .Repository(t => new ProjectAuditRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, PartitionKey.Combine(o.OrganisationId, o.ProjectId), RowKey.InverseTimeTickUnique()));

            // The partition chains three ids (organisation, project and communication), with a
            // plain InverseTimeTick row value.
            Register<ICommunicationAuditRepository, CommunicationAudit>("CommunicationAudits")
                .Repository(t => new CommunicationAuditRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, PartitionKey.Combine(o.OrganisationId, o.ProjectId, o.CommunicationId), RowKey.InverseTimeTick()));

            // The partition combines organisation, DocumentId and DocuemntVersionId, so each
            // document version has its own partition.
            Register<IDocumentAuditRepository, DocumentAudit>("DocumentAudits")
                .Repository(t => new DocumentAuditRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, PartitionKey.Combine(o.OrganisationId, o.DocumentId, o.DocuemntVersionId), RowKey.InverseTimeTick()));

            // Every job exception goes into the single constant partition "all", so entries are
            // told apart only by the time-based row value.
            Register<IJobExceptionRepository, JobException>("JobExceptions")
                .Repository(t => new JobExceptionRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, "all", RowKey.InverseTimeTick()));

            // The partition pairs organisation with ConnectSettingsId.
            Register<IConnectSettingsAuditRepository, ConnectSettingsAudit>("ConnectSettingsAudits")
                .Repository(t => new ConnectSettingsAuditRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, PartitionKey.Combine(o.OrganisationId, o.ConnectSettingsId), RowKey.InverseTimeTick()));

            // The table is "ImportAudits", while the property that exposes it is named
            // ImportAudit.
            Register<IImportAuditRepository, ImportAudit>("ImportAudits")
                .Repository(t => new ImportAuditRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, o.OrganisationId, RowKey.InverseTimeTick()));

            // The partition joins organisation and Period. The row value passes the entity's own
            // Date to InverseTimeTick instead of using the parameterless form, so it is derived
            // from that Date.
            Register<IUsageStatisticsRepository, UsageStatistics>("UsageStatistics")
                .Repository(t => new UsageStatisticsRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, PartitionKey.Combine(o.OrganisationId, o.Period), RowKey.InverseTimeTick(o.Date)));

            // Also derives the row value from the entity's Date, within one partition per
            // organisation.
            Register<IMigrationDataValidationRepository, MigrationDataValidation>("MigrationDataValidation")
                .Repository(t => new MigrationDataValidationRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, o.OrganisationId, RowKey.InverseTimeTick(o.Date)));

            // Neither key part holds a time or GUID. The partition is Slug then UserName and the
            // row is UserName then Slug, so two entries for the same pair produce the same key.
            Register<IUserLoginLogRepository, UserLoginLog>("UserLoginLogs")
                .Repository(t => new UserLoginLogRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, PartitionKey.Combine(o.Slug, o.UserName), RowKey.Combine(o.UserName, o.Slug)));

            // Like job exceptions, all announcements share the constant partition "all".
            Register<IAnnouncementRepository, Announcement>("Announcements")
               .Repository(t => new AnnouncementRepository(t))
               .MapKey(o => TableKey.ParseOrCreate(o.Id, "all", RowKey.InverseTimeTick()));

            // One partition per Username, with time-based rows.
            Register<INotificationRepository, Notification>("Notifications")
               .Repository(t => new NotificationRepository(t))
               .MapKey(o => TableKey.ParseOrCreate(o.Id, o.Username, RowKey.InverseTimeTick()));

            // One partition per Slug, and the row combines Task and ParentId, so the key carries
            // no time part.
            Register<IBackgroundProcessorNotificationRepository, BackgroundProcessorNotification>("BackgroundProcessorNotification")
               .Repository(t => new BackgroundProcessorNotificationRepository(t))
               .MapKey(o => TableKey.ParseOrCreate(o.Id, o.Slug, RowKey.Combine(o.Task, o.ParentId)));

            // The three SaaS metric tables share one key rule: partition by Period and row value
            // from Date.DateToInt as a string. There is no tick or GUID, so the key depends only
            // on Period and Date.
            Register<ISaasMetricProductLevelRepository, SaasMetricProductLevel>("SaasMetricProductLevels")
                .Repository(t => new SaasMetricProductLevelRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, o.Period, o.Date.DateToInt().ToString()));

            // Uses the same key rule as the product level metrics.
            Register<ISaasMetricARPURepository, SaasMetricARPU>("SaasMetricARPUs")
                .Repository(t => new SaasMetricARPURepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, o.Period, o.Date.DateToInt().ToString()));

            // Uses the same key rule again.
            Register<ISaasMetricClientRepository, SaasMetricClient>("SaasMetricClients")
                .Repository(t => new SaasMetricClientRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, o.Period, o.Date.DateToInt().ToString()));

            // One partition per ApplicationId, with DateStamp as the row value.
            Register<IApiLimitRepository, ApiLimit>("ApiLimits")
               .Repository(t => new ApiLimitRepository(t))
               .MapKey(o => TableKey.ParseOrCreate(o.Id, o.ApplicationId, o.DateStamp));
        }

        /// <summary>
        /// Each property calls Resolve with the interface and entity pair used in its Register
        /// call, so changing either type means changing both places. Resolve runs on every read;
        /// this class keeps no copy of the result. EmailTemplates resolves the registration that
        /// has no table name.
        /// </summary>
        public IEmailTemplateRepository EmailTemplates { get { return this.Resolve<IEmailTemplateRepository, EmailSend>(); } }
        public IInvoiceAuditRepository InvoiceAudits { get { return this.Resolve<IInvoiceAuditRepository, InvoiceAudit>(); } }
        public IProjectTemplateRepository ProjectTemplates { get { return this.Resolve<IProjectTemplateRepository, ProjectTemplate>(); } }
        public IEmailScheduleRepository EmailSchedules { get { return this.Resolve<IEmailScheduleRepository, EmailSchedule>(); } }
        public IApplicationAuditRepository ApplicationAudits { get { return this.Resolve<IApplicationAuditRepository, ApplicationAudit>(); } }
        public IUserTimerRepository UserTimers { get { return this.Resolve<IUserTimerRepository, UserTimer>(); } }
        public IUserTimerHistoryRepository UserTimerHistory { get { return this.Resolve<IUserTimerHistoryRepository, UserTimerHistory>(); } }
        public IGettingStartedStepsRepository GettingStartedSteps { get { return this.Resolve<IGettingStartedStepsRepository, GettingStartedStep>(); } }
        public IOrganisationAuditRepository OrganisationAudits { get { return this.Resolve<IOrganisationAuditRepository, OrganisationAudit>(); } }
        public IStaffAuditRepository StaffAudits { get { return this.Resolve<IStaffAuditRepository, StaffAudit>(); } }
        public IContactAuditRepository ContactAudits { get { return this.Resolve<IContactAuditRepository, ContactAudit>(); } }
        public IProjectAuditRepository ProjectAudits { get { return this.Resolve<IProjectAuditRepository, ProjectAudit>(); } }
        public IConnectSettingsAuditRepository ConnectSettingsAudits { get { return this.Resolve<IConnectSettingsAuditRepository, ConnectSettingsAudit>(); } }
        public ICommunicationAuditRepository CommunicationAudits { get { return this.Resolve<ICommunicationAuditRepository, CommunicationAudit>(); } }
        public IDocumentAuditRepository DocumentAudits { get { return this.Resolve<IDocumentAuditRepository, DocumentAudit>(); } }
        public IJobExceptionRepository JobExceptions { get { return this.Resolve<IJobExceptionRepository, JobException>(); } }
        public IUserLoginLogRepository UserLoginLogs { get { return this.Resolve<IUserLoginLogRepository, UserLoginLog>(); } }
        public IAnnouncementRepository Announcements { get { return this.Resolve<IAnnouncementRepository, Announcement>(); } }
        public INotificationRepository Notifications { get { return this.Resolve<INotificationRepository, Notification>(); } }
        public IBackgroundProcessorNotificationRepository BackgroundProcessorNotifications { get { return this.Resolve<IBackgroundProcessorNotificationRepository, BackgroundProcessorNotification>(); } }
        public ISaasMetricProductLevelRepository SaasMetricProductLevels { get { return this.Resolve<ISaasMetricProductLevelRepository, SaasMetricProductLevel>(); } }
        public ISaasMetricARPURepository SaasMetricARPUs { get { return this.Resolve<ISaasMetricARPURepository, SaasMetricARPU>(); } }
        public ISaasMetricClientRepository SaasMetricClients { get { return this.Resolve<ISaasMetricClientRepository, SaasMetricClient>(); } }
        public IApiLimitRepository ApiLimits { get { return this.Resolve<IApiLimitRepository, ApiLimit>(); } }
        /// <summary>
        /// Resolves the repository registered for the "ImportAudits" table.
        /// </summary>
        public IImportAuditRepository ImportAudit { get { return this.Resolve<IImportAuditRepository, ImportAudit>(); } }
        public IUsageStatisticsRepository UsageStatistics { get { return this.Resolve<IUsageStatisticsRepository, UsageStatistics>(); } }
        /// <summary>
        /// Resolves the repository for the "MigrationDataValidation" table, whose row values come
        /// from each entity's Date.
        /// </summary>
        public IMigrationDataValidationRepository MigrationDataValidation { get { return this.Resolve<IMigrationDataValidationRepository, MigrationDataValidation>(); } }
    }
}
