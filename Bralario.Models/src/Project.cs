/*
 * Holds one project row and its related rows for Entity Framework. The stored columns carry
 * identity, numbering, dates, counts and precomputed financial and earned-value totals. Members
 * marked NotMapped are not persisted: some are plain carriers that callers fill, others are
 * read-only values worked out from stored fields and navigations. Display texts fall back to an
 * empty string when their navigation is null, and RecoveryRatio checks for a zero divisor.
 * GetPointInTimeStageStatus reads the Stages navigation and each stage's progress history, and
 * returns null when either is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Bralario.Models
{
    /// <summary>
    /// A project of an organisation: its number and name, office, status and type, contacts,
    /// address, fee, dates and phases/stages, integrations, and the financial totals the project
    /// financials calculator keeps (budget, WIP, invoiced, revenue, costs, profit). The read-only
    /// members give display texts and ratios worked out from these.
    /// </summary>
    public class Project : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// The key is generated by the database on insert, so a new Project carries 0 here until it
        /// has been saved.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        /// <summary>
        /// Overrides the base class member so the organisation id is a mapped column of this
        /// entity.
        /// </summary>
        public override long OrganisationId { get; set; }
        /// <summary>
        /// Nullable, so a project can exist without an office. When null, the Office navigation
        /// stays null as well.
        /// </summary>
        public long? OfficeId { get; set; }
        public bool IsOfficeProject { get; set; }
        public bool IsDefault { get; set; }
        public bool EnablePhases { get; set; }
        public bool IsFlat { get; set; }
        /// <summary>
        /// The number is kept in separate parts here (Number, Prefix, PrefixNumber, Suffix) beside
        /// the ready-made NumberFormatted text. Nothing in this class joins them, so a change to
        /// one part does not update NumberFormatted.
        /// </summary>
        public string Number { get; set; }
        public long NumberingId { get; set; }
        public string Prefix { get; set; }
        public long PrefixNumber { get; set; }
        public string NumberFormatted { get; set; }
        public string Suffix { get; set; }
        public string Name { get; set; }
        public string ReferenceName { get; set; }
        public string ClientRefNumber { get; set; }
        public string Scope { get; set; }
        public long StatusTypeId { get; set; }
        public long StatusId { get; set; }
        public long ProjectTypeId { get; set; }
        public long CurrencyId { get; set; }
        public long AddressId { get; set; }
        public long DefaultRateGroupId { get; set; }
        public DateTime? RateDate { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string LastViewed { get; set; }
        public DateTime? LastActivityDate { get; set; }
        /// <summary>
        /// Stored counts and totals such as these are kept as columns rather than counted from the
        /// navigations, so they only change when they are written back.
        /// </summary>
        public long ActiveTasksCount { get; set; }
        public long ActiveStagesCount { get; set; }
        public long ProjectContactCount { get; set; }
        public long Documents { get; set; }
        public long Images { get; set; }
        public long TransactionCount { get; set; }
        public int OfficeExpensesCount { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so an unset value reads as DateTime.MinValue rather than null.
        /// MaxUnpaidInvoiceDate and MaxUnpaidInvoiceDueDate behave the same way.
        /// </summary>
        public DateTime MinWipDate { get; set; }
        public decimal TaskCompletePercent { get; set; }
        public DateTime? StatisticsUpdatedDate { get; set; }
        /// <summary>
        /// Read by CanChangeBillable. Any value other than 0 blocks the change.
        /// </summary>
        public int Invoices { get; set; }
        public long DraftInvoices { get; set; }
        public decimal OwingInvoices { get; set; }
        public decimal InvoiceTotalExTax { get; set; }
        public decimal InvoiceTotalIncTax { get; set; }
        public decimal NetInvoiceTotalExTax { get; set; }
        public decimal NetInvoiceTotalIncTax { get; set; }
        public decimal InvoiceWriteOffExTax { get; set; }
        public decimal InvoiceWriteOffIncTax { get; set; }
        public decimal CreditTotalExTax { get; set; }
        public decimal CreditTotalIncTax { get; set; }
        public decimal CreditReturningFeeTotalExTax { get; set; }
        public decimal CreditReturningFeeTotalIncTax { get; set; }
        public decimal PaymentTotalIncTax { get; set; }
        public decimal OwingTotalIncTax { get; set; }
        public int InvoicePaymentDays { get; set; }
        public DateTime? MinOwingInvoiceDate { get; set; }
        public DateTime? MinOwingDueDate { get; set; }
        public DateTime MaxUnpaidInvoiceDate { get; set; }
        public DateTime MaxUnpaidInvoiceDueDate { get; set; }
        public decimal InvoiceAndWip { get; set; }
        public decimal RevenueAndWip { get; set; }
        public decimal RevenueTotalExTax { get; set; }
        public decimal RevenueTotalIncTax { get; set; }
        public decimal AdjustedAmountExTax { get; set; }
        public decimal AdjustedAmountIncTax { get; set; }
        public decimal LastInvoiceExTax { get; set; }
        public DateTime? LastInvoiceDate { get; set; }
        public decimal Fee { get; set; }
        public decimal Cap { get; set; }
        public decimal AgreedFeeAndCap { get; set; }
        public decimal FeeAndCap { get; set; }
        public decimal AgreedFee { get; set; }
        public decimal Budget { get; set; }
        public decimal BudgetUsed { get; set; }
        public decimal PercentBudgetUsed { get; set; }
        public decimal BudgetRemaining { get; set; }
        public decimal PercentBudgetRemaining { get; set; }
        public decimal Residual { get; set; }
        public decimal NetResidual { get; set; }
        public decimal NetResidualWIP { get; set; }
        public decimal ChargeInvoiced { get; set; }
        public decimal ChargeWIP { get; set; }
        public decimal InvoiceWip { get; set; }
        public decimal InvoicedAndWIP { get; set; }
        public decimal WriteUpRatio { get; set; }
        public decimal TransactionValue { get; set; }
        public decimal TransactionOriginalValue { get; set; }
        public decimal TransactionNonCommittedValue { get; set; }
        public decimal TransactionWipValue { get; set; }
        public decimal TransactionWipExDraftInvoiceValue { get; set; }
        public decimal TransactionDraftInvoiceValue { get; set; }
        public decimal TransactionInvoicedValue { get; set; }
        public decimal TransactionWipAndInvoicedValue { get; set; }
        public decimal TransactionWrittenOffValue { get; set; }
        public decimal TransactionInvoiceMarkupValue { get; set; }
        public decimal TransactionRevenueMarkupExTax { get; set; }
        public decimal TransactionBudgetCost { get; set; }
        public decimal TransactionBudgetNonCommittedCost { get; set; }
        public decimal TransactionBudgetWipCost { get; set; }
        public decimal TransactionBudgetInvoiceCost { get; set; }
        public decimal TransactionActualCost { get; set; }
        public decimal TransactionActualNonCommittedCost { get; set; }
        public decimal TransactionActualWipCost { get; set; }
        public decimal TransactionActualInvoiceCost { get; set; }
        public decimal ProfitBudget { get; set; }
        public decimal ProfitBudgetNonCommitted { get; set; }
        public decimal ProfitBudgetEstimated { get; set; }
        public decimal ProfitBudgetInvoiced { get; set; }
        public decimal ProfitPercentBudget { get; set; }
        public decimal ProfitPercentBudgetNonCommitted { get; set; }
        public decimal ProfitPercentBudgetEstimated { get; set; }
        public decimal ProfitPercentBudgetInvoiced { get; set; }
        public decimal MarkupPercentBudget { get; set; }
        public decimal MarkupPercentBudgetNonCommitted { get; set; }
        public decimal MarkupPercentBudgetEstimated { get; set; }
        public decimal MarkupPercentBudgetInvoiced { get; set; }
        public decimal ProfitActual { get; set; }
        public decimal ProfitActualNonCommitted { get; set; }
        public decimal ProfitActualEstimated { get; set; }
        public decimal ProfitActualInvoiced { get; set; }
        public decimal ProfitPercentActual { get; set; }
        public decimal ProfitPercentActualNonCommitted { get; set; }
        public decimal ProfitPercentActualEstimated { get; set; }
        public decimal ProfitPercentActualInvoiced { get; set; }
        public decimal MarkupPercentActual { get; set; }
        public decimal MarkupPercentActualNonCommitted { get; set; }
        public decimal MarkupPercentActualEstimated { get; set; }
        public decimal MarkupPercentActualInvoiced { get; set; }
        public decimal ConstructionTotalValue { get; set; }
        public decimal ConstructionTotalVariations { get; set; }
        public decimal ConstructionPercent { get; set; }
        public decimal ConstructionFee { get; set; }
        public bool? ConstructionFeeAllocateToCompleteStages { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Limits the value to 250 characters for validation, and Entity Framework uses the same
        /// limit as the column length.
        /// </summary>
        [MaxLength(250)]
        public string ArchiveLocation { get; set; }
        public long DefaultCostCentreId { get; set; }
        public long DefaultDisciplineId { get; set; }
        public long DefaultFeeTypeId { get; set; }
        public long DefaultStatusId { get; set; }
        public bool IsTemplate { get; set; }
        public bool IsDefaultTemplate { get; set; }
        public bool IsActiveTemplate { get; set; }
        /// <summary>
        /// Neither exchange field has an initializer, so a Project built in code starts with an
        /// ExchangeRate of 0.
        /// </summary>
        public int ExchangeRateType { get; set; }
        public decimal ExchangeRate { get; set; }
        public bool IsLegacy { get; set; }
        public string BullclipProjectFolderCreatedBy { get; set; }
        public string BullclipProjectId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// The earned-value fields from here on are nullable, so a project with no computed figures
        /// holds null rather than 0 and can be told apart from a real zero.
        /// </summary>
        public decimal? BudgetAtCompletion { get; set; }
        public decimal? ActualCost { get; set; }
        public decimal? ActualCostPercentage { get; set; }
        public decimal? EstimatedValue { get; set; }
        public decimal? EstimatedValuePercentage { get; set; }
        public decimal? PlannedValue { get; set; }
        public decimal? PlannedValuePercentage { get; set; }
        public decimal? CPI { get; set; }
        public decimal? SPI { get; set; }
        public decimal? CostVariance { get; set; }
        public decimal? CostVariancePercentage { get; set; }
        public decimal? ScheduleVariance { get; set; }
        public decimal? ScheduleVariancePercentage { get; set; }
        public decimal? EstimatedCostAtCompletion { get; set; }
        public decimal? EstimatedCostToComplete { get; set; }
        public decimal? InvoicedValuePercentage { get; set; }
        public decimal? CostRecovery { get; set; }
        public decimal? CostRecoveryPercentage { get; set; }
        public int? PlannedDuration { get; set; }
        public int? EstimatedDuration { get; set; }
        public DateTime? EstimatedCompletionDate { get; set; }
        public int? EstimatedDurationVariance { get; set; }
        public int? EarnedSchedule { get; set; }
        public int? ActualTime { get; set; }
        public decimal? ActualTimePercentage { get; set; }
        public int? EarnedScheduleVariance { get; set; }
        public decimal? EarnedScheduledVariancePercentage { get; set; }
        public int Rating { get; set; }
        public DateTime? EVMUpdateDate { get; set; }
        public decimal? NetEarnedValue { get; set; }
        public decimal? NetEarnedValuePercentage { get; set; }
        public decimal? NetPlannedValue { get; set; }
        public decimal? NetPlannedValuePercentage { get; set; }
        public decimal? IPI { get; set; }
        /// <summary>
        /// Virtual navigations let Entity Framework load the related row lazily when proxies are
        /// enabled. Otherwise the navigation stays null unless it is loaded with the project.
        /// </summary>
        public virtual Address Address { get; set; }
        [NotMapped]
        public string Address1Address1Display
        {
            // Returns "" only when the navigation is null. A loaded Address whose Address1 is null
            // still yields null. The other Address1*Display members follow the same rule.
            get { return Address == null ? "" : Address.Address1; }
        }
        [NotMapped]
        public string Address1Address2Display
        {
            get { return Address == null ? "" : Address.Address2; }
        }
        [NotMapped]
        public string Address1CountryDisplay
        {
            get { return Address == null ? "" : Address.Country; }
        }
        [NotMapped]
        public string Address1StateDisplay
        {
            get { return Address == null ? "" : Address.State; }
        }
        [NotMapped]
        public string Address1TownDisplay
        {
            get { return Address == null ? "" : Address.Town; }
        }
        [NotMapped]
        public string Address1ZipCodeDisplay
        {
            get { return Address == null ? "" : Address.ZipCode; }
        }
        /// <summary>
        /// A project may move between billable and office only while it has no invoices.
        /// </summary>
        [NotMapped]
        public bool CanChangeBillable
        {
            // Only the Invoices count is read here; DraftInvoices is not consulted.
            get { return Invoices == 0; }
        }
        [NotMapped]
        public long CareOfContactId { get; set; }
        /// <summary>
        /// Paired with CurrencyId. Setting the id alone leaves this navigation unchanged until the
        /// row is reloaded.
        /// </summary>
        public virtual Currency Currency { get; set; }
        [NotMapped]
        public DateTime? ExpectedCloseDate { get; set; }
        [NotMapped]
        public decimal ExpensesBudgetTotal { get; set; }
        [NotMapped]
        public decimal ExpensesChargeTotal { get; set; }
        [NotMapped]
        public decimal ExternalBudgetTotal { get; set; }
        [NotMapped]
        public decimal ExternalChargeTotal { get; set; }
        [NotMapped]
        public bool HasPortalAccess { get; set; }
        /// <summary>
        /// Whether the project has a snapshot of its stages (see Snapshot).
        /// </summary>
        [NotMapped]
        public bool HasSnapshot
        {
            get { return Snapshot != null; }
        }
        [NotMapped]
        public decimal InternalBudgetTotal { get; set; }
        [NotMapped]
        public decimal InternalChargeTotal { get; set; }
        [NotMapped]
        public long InvoiceContactId { get; set; }
        [NotMapped]
        public List<Invoice> InvoiceList { get; set; }
        public virtual Contact ManagerContact { get; set; }
        [NotMapped]
        public long ManagerContactId { get; set; }
        [NotMapped]
        public string ManagerContactNameDisplay
        {
            // Reads the ManagerContact navigation, not ManagerContactId. Setting only the id
            // leaves this text empty until the navigation is loaded.
            get { return ManagerContact == null ? "" : ManagerContact.Name; }
        }
        [NotMapped]
        public string NumberAndName { get; set; }
        public virtual Office Office { get; set; }
        [NotMapped]
        public string OpportunityDetails { get; set; }
        public virtual Organisation Organisation { get; set; }
        public virtual List<Phase> Phases { get; set; }
        public virtual Contact PrimaryContact { get; set; }
        [NotMapped]
        public long PrimaryContactId { get; set; }
        [NotMapped]
        public string PrimaryContactName { get; set; }
        [NotMapped]
        public string PrimaryContactNameDisplay
        {
            // Reads the PrimaryContactName text rather than the PrimaryContact navigation, so
            // loading the navigation alone does not fill this display.
            get { return PrimaryContactName ?? ""; }
        }
        public virtual List<ProjectContact> ProjectContacts { get; set; }
        public virtual List<Note> ProjectNotes { get; set; }
        public virtual ICollection<ProjectStatusChange> ProjectStatusChanges { get; set; }
        public virtual ProjectType ProjectType { get; set; }
        [NotMapped]
        public string ProjectTypeDisplay
        {
            get { return ProjectType == null ? "" : ProjectType.Name; }
        }
        /// <summary>
        /// Revenue ex tax over the invoiced and written-off transaction value (0 when either is
        /// none), as for a stage.
        /// </summary>
        [NotMapped]
        public decimal RecoveryRatio
        {
            // For example, with RevenueTotalExTax 900, TransactionInvoicedValue 800 and
            // TransactionWrittenOffValue 200, the result is 900 / 1000 = 0.9. With no invoiced or
            // written-off value the divisor is 0, and 0 is returned instead of dividing.
            get { return TransactionWrittenOffValue + TransactionInvoicedValue != 0 && RevenueTotalExTax != 0 ? RevenueTotalExTax / (TransactionWrittenOffValue + TransactionInvoicedValue) : 0m; }
        }
        [NotMapped]
        public decimal RevenuePlusWipCapped { get; set; }
        /// <summary>
        /// Fee proposals that revised a stage's fee, which the draft invoice's pre-billing
        /// adjustment leaves alone. No table, view or service records a revised fee proposal, so the
        /// list is empty.
        /// </summary>
        [NotMapped]
        public List<RevisedFeeProposal> RevisedFeeProposal { get; set; } = new List<RevisedFeeProposal>();
        [NotMapped]
        public SharepointProjectGroup SharepointProjectGroup { get; set; }
        /// <summary>
        /// Set to leave out the draft invoice's pre-billing adjustment for this project. No column
        /// or screen holds it, so it is false and the adjustment depends on the snapshot alone.
        /// </summary>
        [NotMapped]
        public bool SkipPreBillingCalc { get; set; }
        /// <summary>
        /// The project's stages (fee type and percent complete) as they stood at one point in
        /// time, read by the draft invoice's pre-billing adjustment. No table, view or service
        /// stores or builds snapshots, so it is null (HasSnapshot false) and invoices take their
        /// stage amounts from the WIP alone.
        /// </summary>
        [NotMapped]
        public ProjectSnapshot Snapshot { get; set; }
        /// <summary>
        /// Read by GetPointInTimeStageStatus. When it is null, that method returns null for every
        /// stage id.
        /// </summary>
        public virtual List<Stage> Stages { get; set; }
        public virtual ProjectStatus Status { get; set; }
        [NotMapped]
        public string StatusDisplay
        {
            // Like the other display members, this gives "" when the Status navigation is null,
            // and whatever Status.Name holds otherwise.
            get { return Status == null ? "" : Status.Name; }
        }
        /// <summary>
        /// The chance of the project going ahead, from its status (1 when the status is not loaded).
        /// </summary>
        [NotMapped]
        public decimal SuccessFactor
        {
            get { return Status == null ? 1m : Status.SuccessFactor; }
        }
        [NotMapped]
        public string Tags { get; set; }
        public virtual ICollection<Task> Tasks { get; set; }
        [NotMapped]
        public bool TeamsIntegration { get; set; }
        [NotMapped]
        public string TemplateId { get; set; }
        [NotMapped]
        public decimal TransactionActualInvoiceAndWrittenOffCost
        {
            // TransactionActualWrittenOffCost is not persisted and has no initializer, so unless a
            // caller sets it this sum equals TransactionActualInvoiceCost. For example, an invoice
            // cost of 500 with the written-off cost unset gives 500.
            get { return TransactionActualInvoiceCost + TransactionActualWrittenOffCost; }
        }
        [NotMapped]
        public decimal TransactionActualWrittenOffCost { get; set; }
        [NotMapped]
        public decimal TransactionBudgetInvoiceAndWrittenOffCost
        {
            // Works the same way as the actual-cost sum above, using the budget invoice cost and
            // the budget written-off cost.
            get { return TransactionBudgetInvoiceCost + TransactionBudgetWrittenOffCost; }
        }
        [NotMapped]
        public decimal TransactionBudgetWrittenOffCost { get; set; }

        /// <summary>
        /// The stage's estimated progress (percent) as it stood on the given day: the latest
        /// progress estimate entered for the stage on or before it. Null when the stage is not
        /// one of the project's stages or had no estimate by then.
        /// </summary>
        public decimal? GetPointInTimeStageStatus(DateTime date, long stageId)
        {
            // A null Stages collection, or an id that matches no stage, gives null here, and the
            // method then returns null.
            var stage = Stages == null ? null : Stages.FirstOrDefault(s => s.Id == stageId);
            if (stage == null || stage.StageEstimatedProgresses == null)
            {
                return null;
            }
            // The filter compares calendar days only, so an estimate entered later on the same day
            // still counts. For example, with estimates of 20 on 1 March, 40 on 10 March at 16:00
            // and 60 on 12 March, a date of 10 March 09:00 gives 40. The ordering uses the full
            // timestamp, so the latest estimate on the chosen day wins.
            var estimate = stage.StageEstimatedProgresses
                .Where(p => p.CreatedDate.Date <= date.Date)
                .OrderByDescending(p => p.CreatedDate)
                .FirstOrDefault();
            // The cast gives both branches of the conditional the nullable type, so "no estimate"
            // comes back as null rather than 0.
            return estimate == null ? (decimal?)null : estimate.Progress;
        }
    }
}
