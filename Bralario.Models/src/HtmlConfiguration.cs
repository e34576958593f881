/*
 * Organisation settings in one object: names and locale, address layout, lock dates, aged WIP and
 * debtor limits with colours, card and staff id numbering, directory sync, security options,
 * utilisation thresholds and timesheet note rules. Three properties are marked NotMapped, so
 * Entity Framework never loads or saves them with the rest.
 */
using Bralario.Infrastructure;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WellKnown = Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Models
{
    public class HtmlConfiguration
    {
        public long Id { get; set; }

        // Organisation Information
        public string Name { get; set; }
        public string TradingAs { get; set; }
        /// <summary>
        /// These Display names are plain labels; only AllowPortalAccess looks its label up in
        /// Strings.
        /// </summary>
        [Display(Name = "Timezone")]
        public string TimeZoneId { get; set; }
        [Display(Name = "Region")]
        public string CultureId { get; set; }
        [Display(Name = "Language")]
        public string LanguageId { get; set; }
        public bool ShowTownOnSepearteLine { get; set; }
        public bool AddCommaAfterSuburbTown { get; set; }
        public bool ResetGettingStartedWizard { get; set; }
        public bool DefaultExternalNameFromTitle { get; set; }

        [Display(Name = "AllowPortalAccess", ResourceType = typeof(L10n.Strings))]
        public bool AllowPortalAccess { get; set; }

        // Practice settigns
        public DateTime? TransactionLockDate { get; set; }
        public DateTime? InvoiceLockDate { get; set; }
        /// <summary>
        /// The four WIP limits are nullable so each can be left unset; they pair with
        /// AgedWipColorTo1 to AgedWipColorTo4, plus AgedWipColorGreaterThan.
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
        public int? AgedDebtorTo1 { get; set; }
        public int? AgedDebtorTo2 { get; set; }
        public int? AgedDebtorTo3 { get; set; }
        public int? AgedDebtorTo4 { get; set; }
        /// <summary>
        /// The debtor colour names drop the "To" used by the WIP colours, so copy the names exactly
        /// when binding them.
        /// </summary>
        public string AgedDebtorColor1 { get; set; }
        public string AgedDebtorColor2 { get; set; }
        public string AgedDebtorColor3 { get; set; }
        public string AgedDebtorColor4 { get; set; }
        public string AgedDebtorColorGreaterThan { get; set; }
        public bool AgedDebtorDueDate { get; set; }

        /// <summary>
        /// Card and staff ids each have padding, padding length, prefix and start here, with their
        /// maximum and next-id preview further down.
        /// </summary>
        public string CardIdPadding { get; set; }
        public int CardIdPaddingLength { get; set; }
        public string CardIdPrefix { get; set; }
        public int CardIdStart { get; set; }

        public string StaffIdPadding { get; set; }
        public int StaffIdPaddingLength { get; set; }
        public string StaffIdPrefix { get; set; }
        public int StaffIdStart { get; set; }

        public bool AvailabilityApprovals { get; set; }

        public int EVMProgressReportingDays { get; set; }

        public bool EnableEarnedValueLiability { get; set; }

        public bool EnableDirectorySync { get; set; }
        public int DirectorySyncFolderNameStructure { get; set; }
        public bool PerOfficeFileSync { get; set; }

        public WellKnown.AllowedSecurity AllowedSecurityOptions { get; set; }

        /// <summary>
        /// EEVTransactionDateInt, ApiUsage and ApiUsageForTransactions are not columns, so their
        /// values live only as long as this object.
        /// </summary>
        [NotMapped]
        public int EEVTransactionDateInt { get; set; }

        [NotMapped]
        public long ApiUsage { get; set; }

        [NotMapped]
        public long ApiUsageForTransactions { get; set; }

        /// <summary>
        /// Only this nullable date is stored; nothing in this class converts it to or from
        /// EEVTransactionDateInt.
        /// </summary>
        public DateTime? EEVTransactionDate { get; set; }

        public string PreviewNextAvailableCardId { get; set; }

        public string PreviewNextAvailableStaffId { get; set; }

        public bool UseDoubleSpacing { get; set; }

        public bool DisableCategoryGrouping { get; set; }

        public bool TeamSecurityEnabled { get; set; }

        public int? StaffIdMax { get; set; }

        public int? CardIdMax { get; set; }

        /// <summary>
        /// The two thresholds are non-nullable decimals, so they default to 0 when not set.
        /// </summary>
        public decimal UnderutilisedThreshold { get; set; }

        public decimal OverutilisedThreshold { get; set; }

        public bool EnableCopyTimesheets { get; set; }

        /// <summary>
        /// One note-required flag per stage kind plus internal projects; each is false unless set.
        /// </summary>
        public bool IsTimesheetNoteRequiredForPercentOfContractStage { get; set; }

        public bool IsTimesheetNoteRequiredForHourlyRatesStage { get; set; }

        public bool IsTimesheetNoteRequiredForNonBillableStage { get; set; }

        public bool IsTimesheetNoteRequiredForCappedRatesStage { get; set; }

        public bool IsTimesheetNoteRequiredForFixedFeeStage { get; set; }

        public bool IsTimesheetNoteRequiredForInternalProject { get; set; }
    }
}
