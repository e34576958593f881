/*
 * Defines a settings entity, two option objects it carries, and extension methods that turn the
 * aged WIP and aged debtor day thresholds into labelled bands. The four WIP thresholds and the
 * four debtor thresholds are each read in order as inclusive upper bounds in days. The list
 * methods build display labels from those thresholds alone. The single-item methods compute an age
 * against the in-memory UserNow and return the matching band with its colour, so UserNow must be
 * filled in before they are called. Three getters translate stored integer codes into fixed labels
 * and return an empty string for any code they do not list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Models
{
    /// <summary>
    /// Properties marked NotMapped are excluded from the Entity Framework mapping and exist only in
    /// memory. Display names come either as literal text or, where ResourceType is set, from keys
    /// in the Strings resource.
    /// </summary>
    public class Configuration
    {
      

        public long Id { get; set; }
        public string Name { get; set; }
        public string TradingAs { get; set; }

        public string OrganisationLogo { get; set; }
        public string ReportLogo { get; set; }

        [Display(Name = "Timezone")]
        public string TimeZoneId { get; set; }
        [Display(Name = "Region")]
        public string CultureId { get; set; }
        [Display(Name = "Language")]
        public string LanguageId { get; set; }

        public bool UseDoubleSpacing { get; set; }
        public bool ShowTownOnSepearteLine { get; set; }
        public bool AddCommaAfterSuburbTown { get; set; }
        [Display(Name = "XeroIntegration", ResourceType = typeof(Strings))]
        public bool XeroIntegration { get; set; }

        [Display(Name = "MYOBIntegration", ResourceType = typeof(Strings))]
        public bool MYOBIntegration { get; set; }

        [Display(Name = "QBOIntegration", ResourceType = typeof(Strings))]
        public bool QBOIntegration { get; set; }


        public string WiiseIntegrationTenantId { get; set; }

        public bool ResetGettingStartedWizard { get; set; }
        public bool DefaultExternalNameFromTitle { get; set; }
        [Display(Name = "AllowPortalAccess", ResourceType = typeof(Strings))]
        public bool AllowPortalAccess { get; set; }
        public DateTime? TransactionLockDate { get; set; }
        public DateTime? InvoiceLockDate { get; set; }

        public bool DisableCategoryGrouping { get; set; }

        //Aged WIP Configuration
        public int? AgedWipTo1 { get; set; }
        /// <summary>
        /// Together with AgedWipTo1, these are inclusive upper day bounds of consecutive bands. For
        /// example, 30, 60, 90, 120 gives 0-30, 31-60, 61-90, 91-120 and 121+. A null slot is
        /// passed over, and a 0 slot closes the sequence in GetAgedWipGroup.
        /// </summary>
        public int? AgedWipTo2 { get; set; }
        public int? AgedWipTo3 { get; set; }
        public int? AgedWipTo4 { get; set; }

        /// <summary>
        /// Colours line up with the bands by position: AgedWipColorTo1 is band 0, and
        /// AgedWipColorGreaterThan is the open-ended band at RangeIndex 4.
        /// </summary>
        public string AgedWipColorTo1 { get; set; }
        public string AgedWipColorTo2 { get; set; }
        public string AgedWipColorTo3 { get; set; }
        public string AgedWipColorTo4 { get; set; }
        public string AgedWipColorGreaterThan { get; set; }

        //Aged Debtor Configuration
        public int? AgedDebtorTo1 { get; set; }
        /// <summary>
        /// Read exactly like the WIP thresholds above, but by the debtor methods, with
        /// AgedDebtorTo1 as the first bound.
        /// </summary>
        public int? AgedDebtorTo2 { get; set; }
        public int? AgedDebtorTo3 { get; set; }
        public int? AgedDebtorTo4 { get; set; }

        /// <summary>
        /// AgedDebtorColor1 to 4 colour bands 0 to 3, and AgedDebtorColorGreaterThan colours the
        /// open-ended band at RangeIndex 4.
        /// </summary>
        public string AgedDebtorColor1 { get; set; }
        public string AgedDebtorColor2 { get; set; }
        public string AgedDebtorColor3 { get; set; }
        public string AgedDebtorColor4 { get; set; }
        public string AgedDebtorColorGreaterThan { get; set; }

        /// <summary>
        /// When true, GetAgedDebtorGroup ages an invoice from its due date; when false, from its
        /// invoice date.
        /// </summary>
        public bool AgedDebtorDueDate { get; set; }

        public string CardIdPadding { get; set; }
        public int CardIdPaddingLength { get; set; }
        public string CardIdPrefix { get; set; }
        public int CardIdStart { get; set; }
        public string StaffIdPadding { get; set; }
        public int StaffIdPaddingLength { get; set; }
        public string StaffIdPrefix { get; set; }
        public int StaffIdStart { get; set; }
        public decimal StaffDefaultHoursPerDay { get; set; }

        public string PreviewNextAvailableCardId { get; set; }
        public string PreviewNextAvailableStaffId { get; set; }

        public int OutboundCommunicationResponseRequiredByDays { get; set; }
        public int InboundCommunicationResponseRequiredByDays { get; set; }

        public bool AvailabilityApprovals { get; set; }
        public int EVMProgressReportingDays { get; set; }

        #region Earned Value Liability
        public bool EnableEarnedValueLiability { get; set; }
        public DateTime? EEVTransactionDate { get; set; }
        #endregion

        public bool EnableDirectorySync { get; set; }
        public bool EnableFileSync { get; set; }
     
        [Display(Name = "Do not create a folder in SharePoint document library")]
        public bool SyncToSharepointTopFolder { get; set; }
        [Display(Name = "SharePoint folder name") ]
        public string SharepointPreferredBaseFolderName { get; set; }
        
        /// <summary>
        /// Integer code that FolderNamingFormat turns into a label; codes 0 to 4 are recognised.
        /// </summary>
        public int DirectorySyncFolderNameStructure { get; set; }

        [Display(Name = "Folder naming format")]
        [NotMapped]
        public string FolderNamingFormat
        {
            get
            {
                // Codes outside 0 to 4 produce an empty label rather than an exception, so a bad
                // stored value shows as blank.
                switch (DirectorySyncFolderNameStructure)
                {
                    case 0:
                        return "Project number";
                    case 1:
                        return "Project name";
                    case 2:
                        return "Project number and name";
                    case 3:
                        return "Project name and number";
                    case 4:
                        return "Project number and reference name";
                    default:
                        return "";
                }
            }
        }

        public bool PerOfficeFileSync { get; set; }

        public WellKnownConstants.AllowedSecurity AllowedSecurityOptions { get; set; }
        [Display(Name ="Tenant ID")]
        public string OfficeIntegrationTenantId { get; set; }
        [Display(Name = "SharePoint base path")]
        public string SharepointBasePath { get; set; }

        public string siteName { get; set; }
        [Display(Name = "Enabled SharePoint Sync")]
        public bool EnableSharepointSync { get; set; }
        public bool EnableSharepointFileSync { get; set; }
        public bool EnableOutlook { get; set; }
        public bool EnableMailer { get; set; }
        /// <summary>
        /// Nullable code read by SharepointConfigType; null gives an empty label.
        /// </summary>
        public int? SharepointConfigTypeId { get; set; }

        [Display(Name = "SharePoint configuration")]
        public string SharepointConfigType
        {
            get 
            {
                int? iterationId = SharepointConfigTypeId;
                // Code 1 has no case, so it falls to the empty label along with null and any other
                // unlisted value.
                switch (iterationId)
                {
                    
                    case 0:
                        return "Site per year";
                    case 2:
                        return "Site per year and a document library per office";
                    case 3:
                        return "Site per project";
                    case 4:
                        return "Site per year with limited security";

                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Nullable code read by SharepointSiteNameStructure below.
        /// </summary>
        public int? SharepointSiteNameStructureId { get; set; }


        [Display(Name = "Site naming format")]
        public string SharepointSiteNameStructure
        {
            get 
            {

                int? iterationId = SharepointSiteNameStructureId;
                // Only 0 to 3 are mapped here, unlike FolderNamingFormat, which also maps 4; null
                // and every other value fall to the empty label.
                switch (iterationId)
                { 
                    case 0:
                        return "Project number";

                    case 1:
                        return "Project name";
                    case 2:
                        return "Project number and name";

                    case 3:
                        return "Project name and number";



                    default:
                        return "";
 
                }
            }
        
        
        }


        

        public WellKnownConstants.TimesheetApprovalOptions TimesheetApprovalOption { get; set; }
        public string TimesheetApprovalSubmitMessage { get; set; }
        public bool EnableTimesheetAutoApproval { get; set; }
        public bool EnableTeamsIntegration { get; set; }
        public TimesheetAutoApprovalConfiguration TimesheetAutoApprovalConfiguration { get; set; }
        /// <summary>
        /// Serves as today for both aging methods, which use only its Date part. If it is left at
        /// its default of year 1, every real date gives a negative age and the result stays "no
        /// range".
        /// </summary>
        [NotMapped]
        public DateTime UserNow { get; set; }
        [NotMapped]
        public int EEVTransactionDateInt { get; set; }

        [NotMapped]
        public long ApiUsage { get; set; }
        public bool IsEnableExtendedSPConfigs { get; set; }
        public bool IsSkipProjectsInPreviousYears { get; set; }
        public bool TeamSecurityEnabled { get; set; }
        public string BCIntegrationTenantId { get; set; }
        public bool EnableInboxAssistant { get; set; }

        public bool EnableDocumentControl { get; set; }
        public int UnderutilisedThreshold { get; set; }
        public int OverutilisedThreshold { get; set; }
        public decimal UnderutilisedThresholdMultiplier { get; set; }
        public decimal OverutilisedThresholdMultiplier { get; set; }
        public bool IsTimesheetNoteRequiredForPercentOfContractStage { get; set; }
        public bool IsTimesheetNoteRequiredForHourlyRatesStage { get; set; }
        public bool IsTimesheetNoteRequiredForNonBillableStage { get; set; }
        public bool IsTimesheetNoteRequiredForCappedRatesStage { get; set; }
        public bool IsTimesheetNoteRequiredForFixedFeeStage { get; set; }
        public bool IsTimesheetNoteRequiredForInternalProject { get; set; }
        public PIMSettings PIMSettings { get; set; }
        public bool EnableCopyTimesheets { get; set; }
    }

    public class TimesheetAutoApprovalConfiguration
    {
        /// <summary>
        /// Every check starts switched off, so a freshly created instance enables no auto-approval
        /// rule.
        /// </summary>
        public TimesheetAutoApprovalConfiguration()
        {
            CheckNoCashOrTravel = false;
            CheckNoTimeOnWeekend = false;
            CheckStaffIsResourced = false;
            CheckTimeMatchesStaffCalendar = false;
        }
        public bool CheckStaffIsResourced { get; set; }
        public bool CheckTimeMatchesStaffCalendar { get; set; }
        public bool CheckNoCashOrTravel { get; set; }
        public bool CheckNoTimeOnWeekend { get; set; }
    }

    public class PIMSettings
    {
        /// <summary>
        /// Every flag starts false, including IsAuthenticated, until it is set explicitly.
        /// </summary>
        public PIMSettings()
        {
            HasEnabledSP = false;
            HasEnabledUW = false;
            HasEnabledOutlookEml = false;
            HasEnabledWFS = false;
            HasEnabledDocumentControl = false;
            HasEnabledEmailManagement = false;
            IsAuthenticated = false;
        }
        public bool HasEnabledSP { get; set; }
        public bool HasEnabledUW { get; set; }
        public bool HasEnabledOutlookEml { get; set; }
        public bool HasEnabledWFS { get; set; }
        public bool HasEnabledDocumentControl { get; set; }
        public bool HasEnabledEmailManagement { get; set; }
        public bool IsAuthenticated { get; set; }
    }

    /// <summary>
    /// The list methods describe every configured band for headers or legends. The single-item
    /// methods place one record into a band.
    /// </summary>
    public static class ConfigurationExtensions
    { 
        /// <summary>
        /// Builds one label per threshold slot, plus one extra open-ended label after the last
        /// populated bound. Null slots become "N/A" entries and are not skipped.
        /// </summary>
        public static List<AgedGroup> GetAgedWipGroups(this Configuration configuration)
        {
            List<AgedGroup> agedgroups = new List<AgedGroup>();
            List<int?> AgedWips = new List<int?>() {
                configuration.AgedWipTo1, 
                configuration.AgedWipTo2, 
                configuration.AgedWipTo3, 
                configuration.AgedWipTo4 
            };

            for (int index = 0; index < AgedWips.Count; index++ )
            {
                var aged = AgedWips[index];
                if (!aged.HasValue) { 
                    agedgroups.Add(new AgedGroup() { Range = "N/A" }); 
                } else {

                    string range = "?";
                    try
                    {
                        if (index == 0)
                        {
                            // Index 0 is tested first. A single threshold of 30 followed by nulls
                            // therefore gives only "0-30", with no open-ended band after it.
                            range = String.Format("0-{0}", AgedWips[index].Value);
                        }
                        else if (index == AgedWips.Count - 1 || AgedWips[index + 1].HasValue == false || AgedWips[index + 1] == 0)
                        {
                            // Reached when this is the last slot, or the next slot is null or 0.
                            // Two labels are emitted: the closing bounded band and then the
                            // open-ended one. For example, 60 then 90 with nothing after gives
                            // "61-90" followed by "91+".
                            agedgroups.Add(new AgedGroup() { Range = String.Format("{0}-{1}", AgedWips[index - 1].Value + 1, AgedWips[index].Value) });
                            range = String.Format("{0}+", AgedWips[index].Value + 1); 
                        }
                        else
                        {
                            // A middle band starts one day after the previous bound, so 30 then 60
                            // gives "31-60".
                            range = String.Format("{0}-{1}", AgedWips[index - 1].Value + 1, AgedWips[index].Value);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception while formatting, such as reading the Value of a null
                        // previous slot, is logged, and the label added below stays "?".
                        TraceLogger.LogException(e);
                    }

                    // This runs after any closing band added above. For 30, 60, 90, null, the
                    // final list is "0-30", "31-60", "61-90", "91+", "N/A".
                    agedgroups.Add(new AgedGroup() { Range = range });
                }
            }
            return agedgroups;
        }

        /// <summary>
        /// Computes the whole-day age of one WIP item and picks its band, colour and index.
        /// totalValue is copied unchanged onto the result. A missing date counts as age 0.
        /// </summary>
        public static AgedGroup GetAgedWipGroup(this Configuration configuration, DateTime? date, long statusId, decimal totalValue = 0m)
        {
            int age = 0;
            if (date.HasValue) {
                // Convert.ToInt32 on a double rounds to the nearest integer, with halves going to
                // the even number. A date carrying a time of day can therefore round either way;
                // 2.5 days becomes 2.
                age = Convert.ToInt32((configuration.UserNow.Date - date.Value).TotalDays);
            }

            // Items with any other status id are not banded. They come back with an empty Range,
            // no Color and RangeIndex 0, but still carry Days and Value.
            if (statusId != 20 && statusId != 55)
            {
                return new AgedGroup() { Range = "", Days = age, Value = totalValue, RangeIndex = 0 };
            }

            // The leading 0 is the lower bound of the first band. The Int32.MaxValue slot only
            // marks the final position and is never compared against.
            List<int?> rangesIndex = new List<int?>() { 0, configuration.AgedWipTo1, configuration.AgedWipTo2, configuration.AgedWipTo3, configuration.AgedWipTo4, Int32.MaxValue };
            List<string> rangesColor = new List<string>() { configuration.AgedWipColorTo1, configuration.AgedWipColorTo2, configuration.AgedWipColorTo3, configuration.AgedWipColorTo4, configuration.AgedWipColorGreaterThan };
            var agedGroup = new AgedGroup() { Range = "no range", Days = age, Value = totalValue, RangeIndex = 0 };

            for (int index = 1; index < rangesIndex.Count; index++)
            {
                // A negative age, where the date is after UserNow, skips every pass, so Range
                // stays "no range" and RangeIndex stays 0.
                if (age < 0) { continue; }

                // Getting here means the age exceeded every populated bound. With 30, 60, 90, 120
                // and age 200, the result is "121+", the GreaterThan colour and RangeIndex 4.
                if(index == rangesIndex.Count - 1)
                {
                    agedGroup.Range = (rangesIndex[index - 1] + 1).ToString() + "+";
                    agedGroup.Color = rangesColor[index - 1];
                    agedGroup.RangeIndex = index - 1;
                    break;
                }

                // Comparing an int with a null int? is false, so null thresholds are passed over.
                // With 30, 60, 90, 120 and age 45, the second pass matches and gives "31-60",
                // AgedWipColorTo2 and RangeIndex 1.
                if (age <= rangesIndex[index])
                {
                    // Only the first band starts at 0 itself; later bands start one past the
                    // previous bound.
                    int incrementLowerBy1 = index == 1? 0 : 1;
                    agedGroup.Range = (rangesIndex[index - 1] + incrementLowerBy1).ToString() + "-" + rangesIndex[index];
                    agedGroup.Color = rangesColor[index - 1];
                    agedGroup.RangeIndex = index - 1;
                    break;
                }

                // A 0 bound after a higher one closes the sequence. The label uses the previous
                // bound without adding one: 30, 60, 0 with age 70 gives "60+", AgedWipColorTo3 and
                // RangeIndex 2.
                if(rangesIndex[index] == 0)
                {
                    agedGroup.Range = rangesIndex[index - 1].ToString() + "+";
                    agedGroup.Color = rangesColor[index - 1];
                    agedGroup.RangeIndex = index - 1;
                    break;
                }
            }

            return agedGroup;
        }

        /// <summary>
        /// Same label-building rules as GetAgedWipGroups, applied to the debtor thresholds.
        /// </summary>
        public static List<AgedGroup> GetAgedDebtorGroups(this Configuration configuration)
        {
            List<AgedGroup> agedgroups = new List<AgedGroup>();
            List<int?> AgedDebtors = new List<int?>() {
                configuration.AgedDebtorTo1, 
                configuration.AgedDebtorTo2, 
                configuration.AgedDebtorTo3, 
                configuration.AgedDebtorTo4 
            };
            for (int index = 0; index < AgedDebtors.Count; index++)
            {
                var aged = AgedDebtors[index];
                // A null slot adds "N/A" and moves straight to the next slot, without building a
                // range.
                if (!aged.HasValue) { agedgroups.Add(new AgedGroup() { Range = "N/A" }); continue; }
                string range = "?";
                try
                {
                    if (index == 0)
                    {
                        range = String.Format("0-{0}", AgedDebtors[index].Value);
                    }
                    else if (index == AgedDebtors.Count - 1 || AgedDebtors[index + 1].HasValue == false || AgedDebtors[index + 1] == 0)
                    {

                        agedgroups.Add(new AgedGroup() { Range = String.Format("{0}-{1}", AgedDebtors[index - 1].Value + 1, AgedDebtors[index].Value) });
                        range = String.Format("{0}+", AgedDebtors[index].Value + 1); 
                    }
                    else
                    {
                        range = String.Format("{0}-{1}", AgedDebtors[index - 1].Value + 1, AgedDebtors[index].Value);
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.LogException(e);
                }


                agedgroups.Add(new AgedGroup() { Range = range });
            }
            return agedgroups;
        }

        /// <summary>
        /// Same banding as GetAgedWipGroup. The age comes from either the due date or the invoice
        /// date, and only owing invoices are banded.
        /// </summary>
        public static AgedGroup GetAgedDebtorGroup(this Configuration configuration, DateTime? invoiceDate, DateTime? dueDate, string status, decimal totalValue)
        {
            int age = 0;
            // Only the date chosen by AgedDebtorDueDate is used. If that date is missing, the age
            // is 0 even when the other date is present.
            if (configuration.AgedDebtorDueDate)
            {
                if (dueDate.HasValue) {
                    age = Convert.ToInt32((configuration.UserNow.Date - dueDate.Value).TotalDays);
                }
            }
            else
            {
                if (invoiceDate.HasValue) {
                    age = Convert.ToInt32((configuration.UserNow.Date - invoiceDate.Value).TotalDays);
                }
            }
            // The comparison is ordinal and case-sensitive, so "owing" or "Owing" is not banded.
            if (status != "OWING") {
                return new AgedGroup() { Range = "", Days = age, Value = totalValue, RangeIndex = 0 };
            }

            // Same layout as the WIP lists: a 0 lower bound first, the four debtor bounds, and a
            // sentinel last slot that is never compared.
            List<int?> rangesIndex = new List<int?>() { 0, configuration.AgedDebtorTo1, configuration.AgedDebtorTo2, configuration.AgedDebtorTo3, configuration.AgedDebtorTo4, Int32.MaxValue };
            List<string> rangesColor = new List<string>() { configuration.AgedDebtorColor1, configuration.AgedDebtorColor2, configuration.AgedDebtorColor3, configuration.AgedDebtorColor4, configuration.AgedDebtorColorGreaterThan };
            var agedGroup = new AgedGroup() { Range = "no range", Days = age, Value = totalValue, RangeIndex = 0 };
            
            for (int index = 1; index < rangesIndex.Count; index++)
            {
                // A negative age, where the chosen date is after UserNow, leaves "no range" with
                // RangeIndex 0.
                if (age < 0) { continue; }
                
                if(index == rangesIndex.Count - 1)
                {
                    agedGroup.Range = (rangesIndex[index - 1] + 1).ToString() + "+";
                    agedGroup.Color = rangesColor[index - 1];
                    agedGroup.RangeIndex = index - 1;
                    break;
                }

                // Null bounds never match here. With 30, 60, 90, 120 and age 0, the first pass
                // gives "0-30" and AgedDebtorColor1.
                if (age <= rangesIndex[index])
                {
                    int incrementLowerBy1 = index == 1 ? 0 : 1;
                    agedGroup.Range = (rangesIndex[index - 1] + incrementLowerBy1).ToString() + "-" + rangesIndex[index]; ;
                    agedGroup.Color = rangesColor[index - 1];
                    agedGroup.RangeIndex = index - 1;
                    break;
                }

                // As in the WIP version, a 0 bound closes the sequence with "previous+" and no
                // added day.
                if (rangesIndex[index] == 0)
                {
                    agedGroup.Range = rangesIndex[index - 1].ToString() + "+";
                    agedGroup.Color = rangesColor[index - 1];
                    agedGroup.RangeIndex = index - 1;
                    break;
                }
            }

            return agedGroup;
        }
    }

    /// <summary>
    /// Result of the aging methods: a band label, its configured colour, the age in days, and the
    /// value passed in.
    /// </summary>
    public class AgedGroup
    {
        public string Range { get; set; }
        public string Color { get; set; }
        public decimal Value { get; set; }
        public int Days { get; set; }
        /// <summary>
        /// Position of the band from 0 to 4, matching the order of the colour properties. It is
        /// also 0 for unbanded or unmatched items.
        /// </summary>
        public int RangeIndex { get; set; }
    }
    /// <summary>
    /// Plain carrier for a generated number together with its prefix and formatted forms; it has no
    /// logic of its own.
    /// </summary>
    public class NumberingResult
    {
        public Numbering Numbering { get; set; }
        public DocumentNumbering DocumentNumbering { get; set; }
        public string Prefix { get; set; }
        public string FullNumber { get; set; }
        public long Number { get; set; }
        public string NumberFormatted { get; set; }
    }
}
