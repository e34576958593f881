/*
 * Declares one access point that bundles the current user with repositories for audits, email,
 * timers, notifications, metrics, limits, imports and migration checks. Each is exposed as a
 * get-only property. Consumers depend on this single interface instead of on each repository, so
 * adding a repository means adding a property here and in every implementer.
 */
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract
{
    public interface ITableUnitOfWork
    {
        /// <summary>
        /// Exposes the current user alongside the repositories; it is get-only like every other
        /// member.
        /// </summary>
        ICurrentUser CurrentUser { get; }

        IEmailTemplateRepository EmailTemplates { get; }
        IEmailScheduleRepository EmailSchedules  { get; }
        IInvoiceAuditRepository InvoiceAudits  { get; }
        IProjectTemplateRepository ProjectTemplates { get; }
        IApplicationAuditRepository ApplicationAudits { get; }
        IUserTimerRepository UserTimers { get; }
        IUserTimerHistoryRepository UserTimerHistory { get; }
        IGettingStartedStepsRepository GettingStartedSteps { get; }
        IOrganisationAuditRepository OrganisationAudits {get;}
        IStaffAuditRepository StaffAudits {get;}
        IProjectAuditRepository ProjectAudits {get;}
        IContactAuditRepository ContactAudits { get; }
        IDocumentAuditRepository DocumentAudits { get; }
        IConnectSettingsAuditRepository ConnectSettingsAudits { get; }
        ICommunicationAuditRepository CommunicationAudits { get; }
        IJobExceptionRepository JobExceptions { get; }
        IUserLoginLogRepository UserLoginLogs { get; }
        IAnnouncementRepository Announcements { get; }
        INotificationRepository Notifications { get; }
        IBackgroundProcessorNotificationRepository BackgroundProcessorNotifications { get; }

        /// <summary>
        /// Repositories for SaaS metrics, API limits, import audit, usage statistics and migration
        /// data validation.
        /// </summary>
        ISaasMetricProductLevelRepository SaasMetricProductLevels { get; }
        ISaasMetricARPURepository SaasMetricARPUs { get; }
        ISaasMetricClientRepository SaasMetricClients { get; }
        IApiLimitRepository ApiLimits { get; }
        IImportAuditRepository ImportAudit { get; }
        IUsageStatisticsRepository UsageStatistics { get; }
        IMigrationDataValidationRepository MigrationDataValidation { get; }
    }
}
