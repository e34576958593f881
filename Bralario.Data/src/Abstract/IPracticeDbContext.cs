/*
 * Describes the data context the Bralario data layer works against. It extends IDbContext and
 * IObjectContextAdapter, so one object gives both the shared context contract and the underlying
 * Entity Framework ObjectContext. On top of that it adds settable boolean switches and a group of
 * methods that decide which organisation IDs a user, or a command with no username, can reach. It
 * also adds raw SQL entry points, global filters switched on and off by name, and one IDbSet per
 * entity type. CallbackHandler carries Unity's Dependency attribute, so the container sets it as a
 * property after construction rather than through a constructor argument.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Unity;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Models.Announcements;
using Bralario.Models.Notifications;
using Task = Bralario.Models.Task;
using Notification = Bralario.Models.Notifications.Notification;
using Announcement = Bralario.Models.Announcements.Announcement;

namespace Bralario.Data.Abstract
{
	using Office = Bralario.Models.Office;

	/// <summary>
	/// IObjectContextAdapter exposes the ObjectContext behind the DbContext, which is how callers
	/// reach lower-level Entity Framework features that the DbContext API does not surface.
	/// </summary>
	public interface IPracticeDbContext : IDbContext, System.Data.Entity.Infrastructure.IObjectContextAdapter
	{
        /// <summary>
        /// Each switch is an independent get/set bool, so turning one on does not change the
        /// others. They are instance properties, so all code sharing one context instance sees the
        /// same values. Set a switch before the work it is meant to affect.
        /// </summary>
        bool SuppressTimestampUpdate { get; set; }
        bool AsyncProjectFinancialCalculations { get; set; }
        bool AsyncProjectFinancialCalculationsWithInvoicing { get; set; }
        bool SuppressAPITasks { get; set; }
        bool DisableResets { get; set; }
        bool SuppressForecasting { get; set; }
        /// <summary>
        ///     This function is used during the login procedures after the user has been authenticated to user INIT who's OrganisationUsers entries contains the sepcial organisation 0000
        /// </summary>
        /// <param name="organisationUser"></param>
        void SetAllowAllOrganisations(OrganisationUser organisationUser);

        /// <summary>
        ///     Returns all the organisations that the user can access
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        List<long> GetAccessableOrganisations(string username);

        /// <summary>
        ///     Returns whether the organisation has the right to access all organisations i.e. it has an organisation access row
        ///     for organisation 0 i.e. a team name.
        /// </summary>
        /// <returns></returns>
        bool GetAllowAllOrganisation();

        /// <summary>
        ///     For situations when can't pass username, such as in a command task.
        /// </summary>
        /// <returns></returns>
        List<long> GetAccessableOrganisations();

	    /// <summary>
	    ///     For situations when code aceesses data from other organisations.
	    /// </summary>
	    void ForceAllowAllOrganisations(bool value);

	    /// <summary>
	    /// Read-only getter paired with LegacyImportSwitchOffAccessRestrictions below. That method
	    /// turns the state on, and no member here turns it off again.
	    /// </summary>
	    bool GetLegacyImportSwitchOffAccessRestrictions { get; }

	    /// <summary>
	    /// Takes no arguments and returns nothing, so callers that need to know the current state
	    /// read it through GetLegacyImportSwitchOffAccessRestrictions.
	    /// </summary>
	    void LegacyImportSwitchOffAccessRestrictions();

	    /// <summary>
	    /// Takes one organisation ID per call, so granting several additional organisations means
	    /// calling this once for each.
	    /// </summary>
	    void SetAllowedAdditionalOrganisation(long organisationID);

	    /// <summary>
	    /// Like LegacyImportSwitchOffAccessRestrictions, this is a parameterless call with no
	    /// getter and no reverse member on this interface, so call it before the work it should
	    /// affect.
	    /// </summary>
	    void SkipYodaMemoryCheck();

		/// <summary>
        ///     Explicit check to throw exception if the organisationID supplied is invalid
        /// </summary>
        void ValidateEntityOrganisationId(object entity);

		/// <summary>
		/// A property for the callback handler. Injected at application set start.
		/// </summary>
		[Dependency] ICallbackHandler CallbackHandler { get; set; }

		/// <summary>
		/// The new() constraint requires T to have a public parameterless constructor, which lets
		/// an implementation create one T per result row and fill its members. Parameters go in as
		/// a name-to-value dictionary, kept apart from the SQL text. Results come back as a plain
		/// List&lt;T&gt;, not as an IDbSet.
		/// </summary>
		List<T> QueryToEntityWithoutTracking<T>(string sql, Dictionary<string, object> parameters) where T : new();

		/// <summary>
		/// Runs a SQL statement with the given parameters straight against the database, outside
		/// change tracking, and returns the number of rows affected.
		/// </summary>
		int SqlCommand(string sql, params object[] parameters);

	    /// <summary>
	    /// One IDbSet per entity type. IDbSet&lt;T&gt; is IQueryable&lt;T&gt;, so LINQ written
	    /// against these sets is translated to SQL by Entity Framework when it is enumerated. Add
	    /// and Remove only mark entities, and nothing reaches the database until the context saves
	    /// its changes.
	    /// </summary>
	    IDbSet<Subscription> Subscriptions { get; }
        IDbSet<SubscriptionAddon> SubscriptionAddons { get; }
        IDbSet<SubscriptionAddonType> SubscriptionAddonTypes { get; }
        IDbSet<Organisation> Organisations { get; }
        IDbSet<BillingCurrency> BillingCurrencies { get; }
        IDbSet<Numbering> Numberings { get; }
        IDbSet<FinancialControl> FinancialControls { get; }
        IDbSet<ProfileToken> ProfileTokens { get; }
        IDbSet<Contact> Contacts { get; }
        IDbSet<ContactRelation> ContactRelations { get; }
        IDbSet<ContactStatus> ContactStatus { get; }
        IDbSet<StaffRate> StaffRates { get; }
        IDbSet<StaffOvertime> StaffOvertimes { get; }
        IDbSet<StaffCost> StaffCosts { get; }
        /// <summary>
        /// Unlike most sets here, ContactCalendars has a setter. So do the other sets marked { get;
        /// set; }, such as Addresses, Offices and the resourcing summaries, so an implementation
        /// must allow those set instances to be replaced.
        /// </summary>
        IDbSet<ContactCalendar> ContactCalendars { get; set; }
        IDbSet<Industry> Industries { get; }
        IDbSet<SecurityLevel> SecurityLevels { get; }
        IDbSet<Role> Roles { get; }
        IDbSet<ContactRole> ContactRoles { get; }
        IDbSet<ExpenseType> ExpenseTypes { get; }
        IDbSet<Project> Projects { get; }
	    IDbSet<Forecast> Forecasts { get; }
        IDbSet<ProjectContact> ProjectContacts { get; }
        IDbSet<ResourcingConfiguration> ResourcingConfigurations { get; }
        IDbSet<ResourcingEstimate> ResourcingEstimates { get; }
        IDbSet<WorkbreakdownTemplate> WorkbreakdownTemplates { get; }
        IDbSet<WorkbreakdownStageTemplate> WorkbreakdownStageTemplates { get; }
        IDbSet<WorkbreakdownTaskTemplate> WorkbreakdownTaskTemplates { get; }
        IDbSet<WorkbreakdownPhaseTemplate> WorkbreakdownPhaseTemplates { get; }
        IDbSet<WorkbreakdownMilestoneTemplate> WorkbreakdownMilestoneTemplates { get; }
        IDbSet<Phase> Phases { get; }
	    IDbSet<Stage> Stages { get; }
        IDbSet<StageEstimatedProgress> StageEstimatedProgresses { get; }
        IDbSet<TaskEstimatedProgress> TaskEstimatedProgresses { get; }
        IDbSet<TaskResourceEstimatedProgress> TaskResourceEstimatedProgresses { get; }
        IDbSet<Milestone> Milestones { get; }
        IDbSet<Task> Tasks { get; }
	    IDbSet<TaskRateStaff> TaskRateStaff { get; }
	    IDbSet<Rate> Rates { get; }
	    IDbSet<RateVariation> RateVariations { get; }
	    IDbSet<RateGroup> RateGroups { get; }
        IDbSet<Salutation> Salutations { get; }
        IDbSet<Transaction> Transactions { get; }
        IDbSet<TransactionNote> TransactionNotes { get; }
        IDbSet<Invoice> Invoices { get; }
        IDbSet<InvoiceStage> InvoiceStages { get; }
        IDbSet<InvoiceContact> InvoiceContacts { get; }
        IDbSet<InvoicePayment> InvoicePayments { get; }
        IDbSet<InvoiceSharing> InvoiceSharings { get; }
        IDbSet<InvoiceTerm> InvoiceTerms { get; }
        IDbSet<ProjectStatus> ProjectStatus { get; }
        IDbSet<ProjectStatusChange> ProjectStatusChange { get; }
        IDbSet<StageStatusChange> StageStatusChange { get; }
        IDbSet<CostCentre> CostCentres { get; }
        IDbSet<Discipline> Disciplines { get; }
        IDbSet<Note> Notes { get; }
        IDbSet<NoteComment> NoteComments { get; }
        IDbSet<NoteLike> NoteLikes { get; }
        IDbSet<NoteDocument> NoteDocuments { get; }
        IDbSet<Reminder> Reminders { get; }
        IDbSet<NoteLink> NoteLinks { get; }
        IDbSet<NoteNotification> NoteNotifications { get; }
        IDbSet<ToDo> ToDos { get; }
        IDbSet<ToDoReply> ToDoReplies { get; }
        IDbSet<ToDoLink> ToDoLinks { get; }
        IDbSet<ToDoNotification> ToDoNotifications { get; }
        IDbSet<PracticeMonthlyCost> PracticeMonthlyCosts { get; }
        IDbSet<Bill> Bills { get; }
        IDbSet<BillItem> BillItems { get; }
        IDbSet<PurchaseOrder> PurchaseOrders { get; }
        IDbSet<PurchaseOrderItem> PurchaseOrderItems { get; }
        /// <summary>
        /// This set is named Currency, in the singular. BillingCurrencies and SystemCurrencies are
        /// separate sets with entity types of their own, so check which one a query needs.
        /// </summary>
        IDbSet<Currency> Currency { get; }
        IDbSet<CommunicationCategory> CommunicationCategories { get; }
        IDbSet<PriceLine> PriceLines { get; }
        IDbSet<ProjectType> ProjectTypes { get; }
        IDbSet<PurchaseHistory> PurchaseHistory { get; }
        IDbSet<Tag> Tags { get; }
        IDbSet<SubscriptionPayment> SubscriptionPayments { get; }
        IDbSet<SubscriptionPaymentLine> SubscriptionPaymentLines { get; }
        IDbSet<PaymentCardAudit> PaymentCardAudits { get; set; }
        IDbSet<Overtime> Overtimes { get; set; }
        IDbSet<TimesheetTask> TimesheetTasks { get; set; }
        IDbSet<Address> Addresses { get; set; }
        IDbSet<ContactAddress> ContactAddresses { get; set; }
        IDbSet<Communication> Communications { get; }
        IDbSet<CommunicationDocument> CommunicationDocuments { get; }
        IDbSet<CommunicationRecipient> CommunicationRecipients { get; }
        IDbSet<CommunicationConversation> CommunicationConversations { get; }
        IDbSet<TaxRule> TaxRules { get; }
        IDbSet<TaxLine> TaxLines { get; }
	
        IDbSet<ShareSet> ShareSets { get; }
        IDbSet<ShareSetDocument> ShareSetDocuments { get; }
        IDbSet<ShareSetProjectContact> ShareSetProjectContacts { get; }
        IDbSet<Document> Documents { get; }
        IDbSet<DocumentVersion> DocumentVersions { get; }
        IDbSet<DocumentEmailAddress> DocumentEmailAddresses { get; }
        IDbSet<DocumentExternalLink> DocumentExternalLinks { get; }
        IDbSet<DocumentFileType> DocumentFileTypes { get; }
        IDbSet<DocumentPrefix> DocumentPrefixes { get; }
        IDbSet<DocumentScale> DocumentScales { get; }
        IDbSet<DocumentSize> DocumentSizes { get; }
        IDbSet<DocumentType> DocumentTypes { get; }
        IDbSet<DocumentShare> DocumentShares { get; }
        IDbSet<DocumentDownload> DocumentDownloads { get; }
        IDbSet<ReasonCode> ReasonCodes { get; }
        IDbSet<Folder> Folder { get; }
        IDbSet<FolderTemplate> FolderTemplate { get; }
        IDbSet<Transmittal> Transmittals { get; }
        IDbSet<TransmittalDrawing> TransmittalDrawings { get; }
        IDbSet<TransmittalContact> TransmittalContacts { get; }
        IDbSet<TransmittalMethod> TransmittalMethods { get; }
        IDbSet<TransmittalReason> TransmittalReasons { get; }
        IDbSet<TransmittalStaff> TransmittalStaff { get; }
        IDbSet<TransmittalDeliveryMethod> TransmittalDeliveryMethod { get; }
        IDbSet<WordTemplate> WordTemplates { get; }
        IDbSet<WordTemplateBookmark> WordTemplateBookmarks { get; }
        IDbSet<PaymentType> PaymentTypes { get; }
        IDbSet<ProposalSuccessFactor> ProposalSuccessFactors { get; }
        IDbSet<Remuneration> Remuneration { get; }
        IDbSet<RemunerationHistory> RemunerationHistory { get; }
        IDbSet<ConnectHistory> ConnectHistory { get; }
        IDbSet<ConnectSettings> ConnectSettings { get; }
        IDbSet<ConnectSessionDetails> ConnectSessionDetails { get; set; }
        IDbSet<ConnectSkippedRecord> ConnectSkippedRecords { get; }
        IDbSet<ConnectSynchronisedRecord> ConnectSynchronisedRecords { get; }
        IDbSet<ConnectImportContactMappings> ConnectImportContactMappings { get; }
        IDbSet<RecentContact> RecentContact { get; set; }
        IDbSet<RecentProject> RecentProject { get; set; }
        IDbSet<Submittal> Submittals { get; set; }
        IDbSet<SubmittalShare> SubmittalShares { get; set; }
        IDbSet<SubmittalDocument> SubmittalDocuments { get; set; }
        IDbSet<ProjectContactInvitation> ProjectContactInvitations { get; set; }
        IDbSet<Office> Offices { get; set; }
        IDbSet<StaffOffice> StaffOffices { get; set; }
        IDbSet<TimesheetWeekCompleteWithMissing> TimesheetWeekCompleteWithMissing { get; set; }
        IDbSet<DocumentComment> DocumentComments { get; }
        IDbSet<ODataUserPreference> ODataUserPreferences { get; }
        IDbSet<Proposal> Proposals { get; }
        IDbSet<ProposalStage> ProposalStages { get; }
        
        IDbSet<ReportTemplate> ReportTemplates { get; }
        IDbSet<ReportTemplateShare> ReportTemplateShares { get; }
        IDbSet<ReportTemplateLayout> ReportTemplateLayouts { get; }
        IDbSet<ReportTemplateRun> ReportTemplateRuns { get; }
        IDbSet<ReportTemplateStar> ReportTemplateStars { get; }
        IDbSet<Report> Reports { get; }
        IDbSet<ReportShare> ReportShares { get; }
        IDbSet<ReportLayout> ReportLayouts { get; }
        IDbSet<ReportRun> ReportRuns { get; }
        IDbSet<StarredReport> StarredReports { get; }
        IDbSet<CustomField> CustomFields { get; }
        IDbSet<CustomFieldOption> CustomFieldOptions { get; }
        IDbSet<CustomFieldValue> CustomFieldValues { get; }
        IDbSet<CustomFieldValueSelection> CustomFieldValueSelections { get; }

	    IDbSet<FeedItem> FeedItems { get; }
        IDbSet<FeedContact> FeedContacts { get; }
        IDbSet<FeedItemReply> FeedItemReplies { get; }
        IDbSet<FeedInvoice> FeedInvoices { get; }
        IDbSet<FeedDocument> FeedDocuments { get; }
        IDbSet<FeedItemLike> FeedItemLikes { get; }
        IDbSet<FeedRead> FeedReads { get; }

        /// <summary>
        /// Notifications emails scheduled for delivery
        /// </summary>
        IDbSet<Notification> Notifications { get; }
        IDbSet<NotificationRecipient> NotificationRecipients { get; }
        IDbSet<NotificationStopList> NotificationStopList { get; }
        IDbSet<SentNotificationLog> SentNotificationLogs { get; }
        IDbSet<EntityNonFollower> EntityNonFollowers { get; }

        IDbSet<DismissedHelp> DismissedHelp { get; set; }

        IDbSet<Announcement> Announcements { get; }
        IDbSet<AnnouncementRecipient> AnnouncementRecipients { get; }
        IDbSet<PersonnelHistory> PersonnelHistory { get; }
        IDbSet<UserJobQueue> UserJobQueues { get; } 
        
        IDbSet<DateDimension> DateDimensions { get; }

        IDbSet<ProjectResourcingSummary> ProjectResourcingSummaries { get; set; }
        IDbSet<StageResourcingSummary> StageResourcingSummaries { get; set; }
        IDbSet<DashboardPanel> DashboardPanel { get; set; }
        IDbSet<Leave> Leave { get; }
        IDbSet<SystemCurrency> SystemCurrencies { get; set; }
        IDbSet<SynergyConfiguration> SynergyConfiguration { get; set; }
        IDbSet<EmailTemplate> EmailTemplates { get; set; }

        /// <summary>
        /// Filters are addressed by string name, so a misspelt name is not caught at compile time.
        /// The toggle belongs to the context instance, so code that disables a filter should enable
        /// it again when done. Otherwise later queries on the same context run without it.
        /// </summary>
        void DisableGlobalFilter(string filterName);
        void EnableGlobalFilter(string filterName);


	}
}
