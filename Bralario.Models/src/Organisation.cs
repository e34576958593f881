/*
 * Maps one organisation row: its legal and trading names, locale and contact details, display and
 * numbering settings, aged WIP and debtor bands, and cached statistics. It also keeps status text
 * for imports, exports, syncs and background recalculations. Several members are not mapped to
 * columns and are filled by code after loading. Id is an identity column, and GetOrganisationID
 * returns that Id, so code that calls it through the base type gets this row's own key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure.Models;

namespace Bralario.Models
{
    /// <summary>
    /// An organisation (practice) using the product: its names and numbers, address and phones,
    /// locale, logos, integrations, aged WIP and debtor bands, card and staff numbering, statistics
    /// and the state of its imports, exports and migration. It belongs to a Subscription.
    /// </summary>
    public class Organisation : BasePracticeModel
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        /// <summary>
        /// SubscriptionId is non-nullable and pairs with the Subscription navigation, while
        /// AddressId is nullable, so an organisation may have no Address.
        /// </summary>
        public long SubscriptionId { get; set; }
        public long? AddressId { get; set; }
        /// <summary>
        /// Required rejects null and, by default, empty strings, and MaxLength caps Name at 150
        /// characters; for example, a 151-character name fails validation.
        /// </summary>
        [MaxLength(150)]
        [Required]
        public string Name { get; set; }
        public string Slug { get; set; }
        /// <summary>
        /// TradingAs follows the same rules with a 100-character cap, so it cannot be left empty
        /// even when it matches Name.
        /// </summary>
        [MaxLength(100)]
        [Required]
        public string TradingAs { get; set; }
        public DateTime? IntercomStatUpdatedTime { get; set; }
        public string Description { get; set; }
        public string ABN { get; set; }
        public string ACN { get; set; }
        public string TimeZoneId { get; set; }
        public string CultureId { get; set; }
        public string LanguageId { get; set; }
        public long IndustryId { get; set; }
        public string OrganisationSize { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
        /// <summary>
        /// LegacyOfficeId holds one id while LegacyMultiOfficeIds packs several into one string of
        /// at most 200 characters; the separator is not defined here.
        /// </summary>
        public long LegacyOfficeId { get; set; }
        [MaxLength(200)]
        public string LegacyMultiOfficeIds { get; set; }
        /// <summary>
        /// MigrationError is capped at 500 characters, so longer error text goes beyond the
        /// declared limit.
        /// </summary>
        [MaxLength(500)]
        public string MigrationError { get; set; }
        public Phones Phones { get; set; }
        /// <summary>
        /// OrganisationLogo is what LogoUrl returns, and ReportLogo is a separate value; HasLogo is
        /// a stored flag that nothing here keeps in step with OrganisationLogo.
        /// </summary>
        public string OrganisationLogo { get; set; }
        public bool HasLogo { get; set; }
        public string ReportLogo { get; set; }
        public bool UseDoubleSpacing { get; set; }
        public bool ShowTownOnSepearteLine { get; set; }
        public bool AddCommaAfterSuburbTown { get; set; }
        public bool IsPublic { get; set; }
        /// <summary>
        /// The three integration members are strings, not flags, and this class does not interpret
        /// their content.
        /// </summary>
        public string XeroIntegration { get; set; }
        public string MYOBIntegration { get; set; }
        public string QBOIntegration { get; set; }
        public string ResetGettingStartedWizard { get; set; }
        public string DefaultExternalNameFromTitle { get; set; }
        public int OutboundCommunicationResponseRequiredByDays { get; set; }
        public int InboundCommunicationResponseRequiredByDays { get; set; }
        public bool AllowPortalAccess { get; set; }
        public bool IsActive { get; set; }
        public bool ZendeskUpdate { get; set; }
        public bool? IntercomUpdate { get; set; }
        /// <summary>
        /// TransactionLockDate is nullable, so null means no lock date is set.
        /// </summary>
        public DateTime? TransactionLockDate { get; set; }
        /// <summary>
        /// The aged WIP settings are four nullable int bounds, each paired by its suffix with a
        /// colour string, plus one GreaterThan colour; any bound may be null.
        /// </summary>
        public int? AgedWipTo1 { get; set; }
        public int? AgedWipTo2 { get; set; }
        public int? AgedWipTo3 { get; set; }
        public int? AgedWipTo4 { get; set; }
        public string AgedWipColorTo1 { get; set; }
        public string AgedWipColorTo2 { get; set; }
        public string AgedWipColorTo3 { get; set; }
        public string AgedWipColorTo4 { get; set; }
        public string AgedWipColorGreaterThan { get; set; }
        /// <summary>
        /// The aged debtor settings repeat that shape with their own bounds and colours, and the
        /// separate AgedDebtorDueDate bool sits beside them.
        /// </summary>
        public int? AgedDebtorTo1 { get; set; }
        public int? AgedDebtorTo2 { get; set; }
        public int? AgedDebtorTo3 { get; set; }
        public int? AgedDebtorTo4 { get; set; }
        public string AgedDebtorColor1 { get; set; }
        public string AgedDebtorColor2 { get; set; }
        public string AgedDebtorColor3 { get; set; }
        public string AgedDebtorColor4 { get; set; }
        public string AgedDebtorColorGreaterThan { get; set; }
        public bool AgedDebtorDueDate { get; set; }
        /// <summary>
        /// Card id numbering is described by a padding string and its length, a prefix, a start
        /// number and an auto-assign string; nothing here builds an id from them.
        /// </summary>
        public string CardIdPadding { get; set; }
        public int CardIdPaddingLength { get; set; }
        public string CardIdPrefix { get; set; }
        public int CardIdStart { get; set; }
        public string CardIdAutoAssign { get; set; }
        /// <summary>
        /// Staff id numbering has the same five settings, kept separately from the card id
        /// settings.
        /// </summary>
        public string StaffIdPadding { get; set; }
        public int StaffIdPaddingLength { get; set; }
        public string StaffIdPrefix { get; set; }
        public int StaffIdStart { get; set; }
        public string StaffIdAutoAssign { get; set; }
        /// <summary>
        /// Cached counts and dates sit here, with StatisticsUpdatedDate beside them; DraftInvoices
        /// is a long while the other counts are int.
        /// </summary>
        public DateTime? StatisticsUpdatedDate { get; set; }
        public int ActiveBillableProjects { get; set; }
        public int ActiveNonBillableProjects { get; set; }
        public int ActiveContacts { get; set; }
        public int ActiveStaff { get; set; }
        public long DraftInvoices { get; set; }
        public int UnpaidInvoices { get; set; }
        public DateTime? MaxUnpaidInvoiceDate { get; set; }
        public DateTime? MaxUnpaidInvoiceDueDate { get; set; }
        [MaxLength(100)]
        public string ResourceRecalcStatus { get; set; }
        [MaxLength(100)]
        public string UnearnedIncomeOpeningBalanceStatus { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// Each import kind keeps a job id, a status and an error string side by side, and the
        /// projects import also keeps a log; none of these has a length cap here.
        /// </summary>
        public string ImportStaffsJobId { get; set; }
        public string ImportStaffsJobStatus { get; set; }
        public string ImportStaffsJobError { get; set; }
        public string ImportContactJobId { get; set; }
        public string ImportContactJobStatus { get; set; }
        public string ImportContactJobError { get; set; }
        public string ImportProjectsJobId { get; set; }
        public string ImportProjectsJobStatus { get; set; }
        public string ImportProjectsJobError { get; set; }
        public string ImportProjectsJobLog { get; set; }
        public string ImportFinancialsJobId { get; set; }
        public string ImportFinancialsJobStatus { get; set; }
        public string ImportFinancialsJobError { get; set; }
        public string ImportPaymentsJobId { get; set; }
        public string ImportPaymentsJobStatus { get; set; }
        public string ImportPaymentsJobError { get; set; }
        public string ExportStatus { get; set; }
        public string ScenarioImported { get; set; }
        public string OnBoardingStatus { get; set; }
        public DateTime? MasterDatabaseUpdatedDate { get; set; }
        public DateTime? MasterDatabaseReconcileUpdatedDate { get; set; }
        public bool RequestProjectFinancialsRecalculation { get; set; }
        public DateTime? ChartMogulLastRunTimeStamp { get; set; }
        public bool ChargeVAT { get; set; }
        /// <summary>
        /// Version is stored, while MicroserviceVersion further down is not mapped and stays 0
        /// until code sets it.
        /// </summary>
        public int Version { get; set; }
        public bool? IgnoreForMasterDatabaseSync { get; set; }
        public DateTime? RecalculateForecastingLastRunTimeStamp { get; set; }
        public bool AvailabilityApprovals { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// DeletedStatus holds up to 500 characters of text beside the IsDeleted flag.
        /// </summary>
        [MaxLength(500)]
        public string DeletedStatus { get; set; }
        public int EVMProgressReportingDays { get; set; }
        public bool EnableEarnedValueLiability { get; set; }
        public DateTime? EEVTransactionDate { get; set; }
        public bool EnableDirectorySync { get; set; }
        public bool EnableFileSync { get; set; }
        public bool PerOfficeFileSync { get; set; }
        public int DirectorySyncFolderNameStructure { get; set; }
        /// <summary>
        /// LastReportedSync is non-nullable, so an unset value reads DateTime.MinValue.
        /// </summary>
        public DateTime LastReportedSync { get; set; }
        public string LastReportedSyncServer { get; set; }
        public int AllowedSecurityOptions { get; set; }
        public string OfficeIntegrationTenantId { get; set; }
        public string SharepointBasePath { get; set; }
        public string siteName { get; set; }
        public bool EnableSharepointSync { get; set; }
        public bool EnableSharepointFileSync { get; set; }
        public virtual Address Address { get; set; }
        /// <summary>
        /// This and the other NotMapped members below are not columns: after a load they hold null,
        /// false or 0 and carry only what code sets.
        /// </summary>
        [NotMapped]
        public string BCIntegrationTenantId { get; set; }
        [NotMapped]
        public string EmailDomain { get; set; }
        [NotMapped]
        public string EmailSendingDomainNominatedValidationEmail { get; set; }
        [NotMapped]
        public string EmailSendingDomainValidationToken { get; set; }
        public virtual ICollection<FinancialControl> FinancialControls { get; set; }
        public virtual Industry Industry { get; set; }
        [NotMapped]
        public bool IsEmailSendingDomainValidated { get; set; }
        [NotMapped]
        public bool IsEnableEmailSendingDomain { get; set; }
        /// <summary>
        /// Where the organisation's logo is kept (the stored OrganisationLogo, as ReportLogo is for
        /// reports).
        /// </summary>
        [NotMapped]
        public string LogoUrl
        {
            // Read-only, with no setter: changing the logo means setting OrganisationLogo.
            get { return OrganisationLogo; }
        }
        [NotMapped]
        public int MicroserviceVersion { get; set; }
        /// <summary>
        /// The owner's acceptances of the terms, one added each time the legal details change.
        /// </summary>
        public virtual ICollection<OrganisationTermsAcceptance> OrganisationTermsAcceptances { get; set; }
        /// <summary>
        /// Subscription is the navigation for SubscriptionId; being virtual, it can be overridden
        /// by a lazy-loading proxy.
        /// </summary>
        public virtual Subscription Subscription { get; set; }
        [NotMapped]
        public string WiiseIntegrationTenantId { get; set; }

        /// <summary>
        /// An organisation is its own owner, so its id is the organisation id.
        /// </summary>
        public override long GetOrganisationID()
        {
            // Because this returns Id, the value is 0 for a new organisation until the database
            // has assigned its key on insert.
            return Id;
        }
    }
}
