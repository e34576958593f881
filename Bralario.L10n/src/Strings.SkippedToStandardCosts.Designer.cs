namespace Bralario.L10n {
    public partial class Strings {
        
        public static string Skipped {
            get {
                return ResourceManager.GetString("Skipped", resourceCulture);
            }
        }
        
        public static string SkippedContacts {
            get {
                return ResourceManager.GetString("SkippedContacts", resourceCulture);
            }
        }
        
        public static string SkippedProjectsAndProjectContacts {
            get {
                return ResourceManager.GetString("SkippedProjectsAndProjectContacts", resourceCulture);
            }
        }
        
        public static string SkippedRecords {
            get {
                return ResourceManager.GetString("SkippedRecords", resourceCulture);
            }
        }
        
        public static string SkippedXYZFinailsedABCThatCannotBeDeleted {
            get {
                return ResourceManager.GetString("SkippedXYZFinailsedABCThatCannotBeDeleted", resourceCulture);
            }
        }
        
        public static string SkippedXYZThatCannotBeDeleted {
            get {
                return ResourceManager.GetString("SkippedXYZThatCannotBeDeleted", resourceCulture);
            }
        }
        
        public static string Skype_Name {
            get {
                return ResourceManager.GetString("Skype_Name", resourceCulture);
            }
        }
        
        public static string SkypeName {
            get {
                return ResourceManager.GetString("SkypeName", resourceCulture);
            }
        }
        
        public static string SlabInspection {
            get {
                return ResourceManager.GetString("SlabInspection", resourceCulture);
            }
        }
        
        public static string SlangHello {
            get {
                return ResourceManager.GetString("SlangHello", resourceCulture);
            }
        }
        
        public static string Slideshow {
            get {
                return ResourceManager.GetString("Slideshow", resourceCulture);
            }
        }
        
        public static string SlopeStability {
            get {
                return ResourceManager.GetString("SlopeStability", resourceCulture);
            }
        }
        
        public static string Slugs {
            get {
                return ResourceManager.GetString("Slugs", resourceCulture);
            }
        }
        
        public static string Snapshot {
            get {
                return ResourceManager.GetString("Snapshot", resourceCulture);
            }
        }
        
        public static string Social {
            get {
                return ResourceManager.GetString("Social", resourceCulture);
            }
        }
        
        public static string SocialLoginNotFound {
            get {
                return ResourceManager.GetString("SocialLoginNotFound", resourceCulture);
            }
        }
        
        public static string SocialMedia {
            get {
                return ResourceManager.GetString("SocialMedia", resourceCulture);
            }
        }
        
        public static string SocialSignUpSuccess {
            get {
                return ResourceManager.GetString("SocialSignUpSuccess", resourceCulture);
            }
        }
        
        public static string SocialSignUpSuccessDirection {
            get {
                return ResourceManager.GetString("SocialSignUpSuccessDirection", resourceCulture);
            }
        }
        
        public static string SocketExceptionAuthenticate {
            get {
                return ResourceManager.GetString("SocketExceptionAuthenticate", resourceCulture);
            }
        }
        
        public static string SoilAssessment {
            get {
                return ResourceManager.GetString("SoilAssessment", resourceCulture);
            }
        }
        
        public static string Soils {
            get {
                return ResourceManager.GetString("Soils", resourceCulture);
            }
        }
        
        public static string SoilTesting {
            get {
                return ResourceManager.GetString("SoilTesting", resourceCulture);
            }
        }
        
        public static string SomeProjectsWereArchivedSuccesfullySomeWereNot {
            get {
                return ResourceManager.GetString("SomeProjectsWereArchivedSuccesfullySomeWereNot", resourceCulture);
            }
        }
        
        public static string SomeProjectsWereUnarchivedSuccesfullySomeWereNot {
            get {
                return ResourceManager.GetString("SomeProjectsWereUnarchivedSuccesfullySomeWereNot", resourceCulture);
            }
        }
        
        public static string someRecordsNow {
            get {
                return ResourceManager.GetString("someRecordsNow", resourceCulture);
            }
        }
        
        public static string Something_wrong_has_happened_please_try_again {
            get {
                return ResourceManager.GetString("Something_wrong_has_happened_please_try_again", resourceCulture);
            }
        }
        
        public static string Sort {
            get {
                return ResourceManager.GetString("Sort", resourceCulture);
            }
        }
        
        public static string SortCompanyAndIndividualFields {
            get {
                return ResourceManager.GetString("SortCompanyAndIndividualFields", resourceCulture);
            }
        }
        
        public static string SortedBy {
            get {
                return ResourceManager.GetString("SortedBy", resourceCulture);
            }
        }
        
        public static string Sorting {
            get {
                return ResourceManager.GetString("Sorting", resourceCulture);
            }
        }
        
        public static string SortOrder {
            get {
                return ResourceManager.GetString("SortOrder", resourceCulture);
            }
        }
        
        public static string SortPersonnelFields {
            get {
                return ResourceManager.GetString("SortPersonnelFields", resourceCulture);
            }
        }
        
        public static string SortProjectFields {
            get {
                return ResourceManager.GetString("SortProjectFields", resourceCulture);
            }
        }
        
        public static string SortStaffFields {
            get {
                return ResourceManager.GetString("SortStaffFields", resourceCulture);
            }
        }
        
        public static string SortStageFields {
            get {
                return ResourceManager.GetString("SortStageFields", resourceCulture);
            }
        }
        
        public static string Source {
            get {
                return ResourceManager.GetString("Source", resourceCulture);
            }
        }
        
        public static string SourceContactIsRequired {
            get {
                return ResourceManager.GetString("SourceContactIsRequired", resourceCulture);
            }
        }
        
        public static string Sp_Site_Per_Project_Txt {
            get {
                return ResourceManager.GetString("Sp_Site_Per_Project_Txt", resourceCulture);
            }
        }
        
        public static string Sp_Site_Per_Year_Txt {
            get {
                return ResourceManager.GetString("Sp_Site_Per_Year_Txt", resourceCulture);
            }
        }
        
        public static string SP_Warning {
            get {
                return ResourceManager.GetString("SP_Warning", resourceCulture);
            }
        }
        
        public static string Special_Instructions {
            get {
                return ResourceManager.GetString("Special_Instructions", resourceCulture);
            }
        }
        
        public static string SpecialCharactersNotAllowed {
            get {
                return ResourceManager.GetString("SpecialCharactersNotAllowed", resourceCulture);
            }
        }
        
        public static string SpeciesImpactAssess {
            get {
                return ResourceManager.GetString("SpeciesImpactAssess", resourceCulture);
            }
        }
        
        public static string Specifications {
            get {
                return ResourceManager.GetString("Specifications", resourceCulture);
            }
        }
        
        public static string SpecificDate {
            get {
                return ResourceManager.GetString("SpecificDate", resourceCulture);
            }
        }
        
        public static string SpecificTasks {
            get {
                return ResourceManager.GetString("SpecificTasks", resourceCulture);
            }
        }
        
        public static string SpecificTasksOnly {
            get {
                return ResourceManager.GetString("SpecificTasksOnly", resourceCulture);
            }
        }
        
        public static string SpecificTasksStageHelpText {
            get {
                return ResourceManager.GetString("SpecificTasksStageHelpText", resourceCulture);
            }
        }
        
        public static string SpecifiedAutoFillLengthInsufficient {
            get {
                return ResourceManager.GetString("SpecifiedAutoFillLengthInsufficient", resourceCulture);
            }
        }
        
        public static string Split {
            get {
                return ResourceManager.GetString("Split", resourceCulture);
            }
        }
        
        public static string SplitLumpSum {
            get {
                return ResourceManager.GetString("SplitLumpSum", resourceCulture);
            }
        }
        
        public static string SplitUnits {
            get {
                return ResourceManager.GetString("SplitUnits", resourceCulture);
            }
        }
        
        public static string SplitValue {
            get {
                return ResourceManager.GetString("SplitValue", resourceCulture);
            }
        }
        
        public static string Sport {
            get {
                return ResourceManager.GetString("Sport", resourceCulture);
            }
        }
        
        public static string Staff {
            get {
                return ResourceManager.GetString("Staff", resourceCulture);
            }
        }
        
        public static string Staff_ {
            get {
                return ResourceManager.GetString("Staff#", resourceCulture);
            }
        }
        
        public static string Staff_Cost_Help_Text_Heading {
            get {
                return ResourceManager.GetString("Staff_Cost_Help_Text_Heading", resourceCulture);
            }
        }
        
        public static string Staff_Cost_Help_Text_Line_1 {
            get {
                return ResourceManager.GetString("Staff_Cost_Help_Text_Line_1", resourceCulture);
            }
        }
        
        public static string Staff_Cost_Help_Text_Line_2 {
            get {
                return ResourceManager.GetString("Staff_Cost_Help_Text_Line_2", resourceCulture);
            }
        }
        
        public static string Staff_Cost_Help_Text_Line_3 {
            get {
                return ResourceManager.GetString("Staff_Cost_Help_Text_Line_3", resourceCulture);
            }
        }
        
        public static string Staff_Cost_Help_Text_Line_4 {
            get {
                return ResourceManager.GetString("Staff_Cost_Help_Text_Line_4", resourceCulture);
            }
        }
        
        public static string Staff_Cost_Help_Text_Line_5 {
            get {
                return ResourceManager.GetString("Staff_Cost_Help_Text_Line_5", resourceCulture);
            }
        }
        
        public static string Staff_Cost_Help_Text_Line_6 {
            get {
                return ResourceManager.GetString("Staff_Cost_Help_Text_Line_6", resourceCulture);
            }
        }
        
        public static string Staff_Cost_Help_Text_Line_7 {
            get {
                return ResourceManager.GetString("Staff_Cost_Help_Text_Line_7", resourceCulture);
            }
        }
        
        public static string Staff_Cost_Help_Text_Line_8 {
            get {
                return ResourceManager.GetString("Staff_Cost_Help_Text_Line_8", resourceCulture);
            }
        }
        
        public static string Staff_HR_Settings {
            get {
                return ResourceManager.GetString("Staff_HR_Settings", resourceCulture);
            }
        }
        
        public static string Staff_name_Rate_value {
            get {
                return ResourceManager.GetString("Staff_name_Rate_value", resourceCulture);
            }
        }
        
        public static string Staff_Name_Rate_Value_Description {
            get {
                return ResourceManager.GetString("Staff_Name_Rate_Value_Description", resourceCulture);
            }
        }
        
        public static string StaffActivateLicenseInsufficient {
            get {
                return ResourceManager.GetString("StaffActivateLicenseInsufficient", resourceCulture);
            }
        }
        
        public static string StaffAdjustedTotalCost {
            get {
                return ResourceManager.GetString("StaffAdjustedTotalCost", resourceCulture);
            }
        }
        
        public static string StaffAudit {
            get {
                return ResourceManager.GetString("StaffAudit", resourceCulture);
            }
        }
        
        public static string StaffCanEditOvertimes {
            get {
                return ResourceManager.GetString("StaffCanEditOvertimes", resourceCulture);
            }
        }
        
        public static string StaffCanEditRates {
            get {
                return ResourceManager.GetString("StaffCanEditRates", resourceCulture);
            }
        }
        
        public static string StaffCanReadOvertimes {
            get {
                return ResourceManager.GetString("StaffCanReadOvertimes", resourceCulture);
            }
        }
        
        public static string StaffCanReadRates {
            get {
                return ResourceManager.GetString("StaffCanReadRates", resourceCulture);
            }
        }
        
        public static string StaffCantBeTerminated {
            get {
                return ResourceManager.GetString("StaffCantBeTerminated", resourceCulture);
            }
        }
        
        public static string StaffContactList {
            get {
                return ResourceManager.GetString("StaffContactList", resourceCulture);
            }
        }
        
        public static string StaffContactListDescription {
            get {
                return ResourceManager.GetString("StaffContactListDescription", resourceCulture);
            }
        }
        
        public static string StaffContacts {
            get {
                return ResourceManager.GetString("StaffContacts", resourceCulture);
            }
        }
        
        public static string StaffCost {
            get {
                return ResourceManager.GetString("StaffCost", resourceCulture);
            }
        }
        
        public static string StaffCostStaffTypeHelp {
            get {
                return ResourceManager.GetString("StaffCostStaffTypeHelp", resourceCulture);
            }
        }
        
        public static string StaffCountReduceConfirmation {
            get {
                return ResourceManager.GetString("StaffCountReduceConfirmation", resourceCulture);
            }
        }
        
        public static string StaffCreation {
            get {
                return ResourceManager.GetString("StaffCreation", resourceCulture);
            }
        }
        
        public static string StaffDashboard {
            get {
                return ResourceManager.GetString("StaffDashboard", resourceCulture);
            }
        }
        
        public static string StaffDefault {
            get {
                return ResourceManager.GetString("StaffDefault", resourceCulture);
            }
        }
        
        public static string StaffDetails {
            get {
                return ResourceManager.GetString("StaffDetails", resourceCulture);
            }
        }
        
        public static string StaffDocument_NoteForSecurity {
            get {
                return ResourceManager.GetString("StaffDocument_NoteForSecurity", resourceCulture);
            }
        }
        
        public static string StaffDocuments {
            get {
                return ResourceManager.GetString("StaffDocuments", resourceCulture);
            }
        }
        
        public static string StaffDocumentTemplateTypeDescription {
            get {
                return ResourceManager.GetString("StaffDocumentTemplateTypeDescription", resourceCulture);
            }
        }
        
        public static string StaffEmails {
            get {
                return ResourceManager.GetString("StaffEmails", resourceCulture);
            }
        }
        
        public static string StaffEmergencyContactDetails {
            get {
                return ResourceManager.GetString("StaffEmergencyContactDetails", resourceCulture);
            }
        }
        
        public static string StaffEmergencyContactDetailsDescription {
            get {
                return ResourceManager.GetString("StaffEmergencyContactDetailsDescription", resourceCulture);
            }
        }
        
        public static string StaffFinancials {
            get {
                return ResourceManager.GetString("StaffFinancials", resourceCulture);
            }
        }
        
        public static string StaffFolder {
            get {
                return ResourceManager.GetString("StaffFolder", resourceCulture);
            }
        }
        
        public static string StaffFolderCommunications {
            get {
                return ResourceManager.GetString("StaffFolderCommunications", resourceCulture);
            }
        }
        
        public static string StaffFolderCommunicationsExpenses {
            get {
                return ResourceManager.GetString("StaffFolderCommunicationsExpenses", resourceCulture);
            }
        }
        
        public static string StaffFolderCommunicationsForms {
            get {
                return ResourceManager.GetString("StaffFolderCommunicationsForms", resourceCulture);
            }
        }
        
        public static string StaffFolderCommunicationsHR {
            get {
                return ResourceManager.GetString("StaffFolderCommunicationsHR", resourceCulture);
            }
        }
        
        public static string StaffFolderCommunicationsHRCertificates {
            get {
                return ResourceManager.GetString("StaffFolderCommunicationsHRCertificates", resourceCulture);
            }
        }
        
        public static string StaffFolderEmails {
            get {
                return ResourceManager.GetString("StaffFolderEmails", resourceCulture);
            }
        }
        
        public static string StaffFolderReports {
            get {
                return ResourceManager.GetString("StaffFolderReports", resourceCulture);
            }
        }
        
        public static string StaffFolders {
            get {
                return ResourceManager.GetString("StaffFolders", resourceCulture);
            }
        }
        
        public static string StaffFolderTemplates {
            get {
                return ResourceManager.GetString("StaffFolderTemplates", resourceCulture);
            }
        }
        
        public static string StaffHoursAverageIsZero {
            get {
                return ResourceManager.GetString("StaffHoursAverageIsZero", resourceCulture);
            }
        }
        
        public static string StaffHoursPerDay {
            get {
                return ResourceManager.GetString("StaffHoursPerDay", resourceCulture);
            }
        }
        
        public static string StaffId {
            get {
                return ResourceManager.GetString("StaffId", resourceCulture);
            }
        }
        
        public static string StaffIdAndCardIdMinLenght {
            get {
                return ResourceManager.GetString("StaffIdAndCardIdMinLenght", resourceCulture);
            }
        }
        
        public static string StaffIdPadding {
            get {
                return ResourceManager.GetString("StaffIdPadding", resourceCulture);
            }
        }
        
        public static string StaffIdPaddingLength {
            get {
                return ResourceManager.GetString("StaffIdPaddingLength", resourceCulture);
            }
        }
        
        public static string StaffIdPrefix {
            get {
                return ResourceManager.GetString("StaffIdPrefix", resourceCulture);
            }
        }
        
        public static string StaffIdStart {
            get {
                return ResourceManager.GetString("StaffIdStart", resourceCulture);
            }
        }
        
        public static string StaffImportedSuccessfully {
            get {
                return ResourceManager.GetString("StaffImportedSuccessfully", resourceCulture);
            }
        }
        
        public static string StaffImportFromMYOBAccountRightLive {
            get {
                return ResourceManager.GetString("StaffImportFromMYOBAccountRightLive", resourceCulture);
            }
        }
        
        public static string StaffImportFromQuickBooksOnline {
            get {
                return ResourceManager.GetString("StaffImportFromQuickBooksOnline", resourceCulture);
            }
        }
        
        public static string StaffImportFromXero {
            get {
                return ResourceManager.GetString("StaffImportFromXero", resourceCulture);
            }
        }
        
        public static string StaffLeaveBalances {
            get {
                return ResourceManager.GetString("StaffLeaveBalances", resourceCulture);
            }
        }
        
        public static string StaffLicenses {
            get {
                return ResourceManager.GetString("StaffLicenses", resourceCulture);
            }
        }
        
        public static string StaffLink {
            get {
                return ResourceManager.GetString("StaffLink", resourceCulture);
            }
        }
        
        public static string StaffListAddResourcingTooltip {
            get {
                return ResourceManager.GetString("StaffListAddResourcingTooltip", resourceCulture);
            }
        }
        
        public static string StaffMeetings {
            get {
                return ResourceManager.GetString("StaffMeetings", resourceCulture);
            }
        }
        
        public static string StaffMemberIsMissingADefaultRate {
            get {
                return ResourceManager.GetString("StaffMemberIsMissingADefaultRate", resourceCulture);
            }
        }
        
        public static string StaffMemberMissingRate {
            get {
                return ResourceManager.GetString("StaffMemberMissingRate", resourceCulture);
            }
        }
        
        public static string StaffMembers {
            get {
                return ResourceManager.GetString("StaffMembers", resourceCulture);
            }
        }
        
        public static string StaffName {
            get {
                return ResourceManager.GetString("StaffName", resourceCulture);
            }
        }
        
        public static string StaffNewStarterDetails {
            get {
                return ResourceManager.GetString("StaffNewStarterDetails", resourceCulture);
            }
        }
        
        public static string StaffNewStarterDetailsDescription {
            get {
                return ResourceManager.GetString("StaffNewStarterDetailsDescription", resourceCulture);
            }
        }
        
        public static string StaffNote {
            get {
                return ResourceManager.GetString("StaffNote", resourceCulture);
            }
        }
        
        public static string StaffNotes {
            get {
                return ResourceManager.GetString("StaffNotes", resourceCulture);
            }
        }
        
        public static string StaffNumbers {
            get {
                return ResourceManager.GetString("StaffNumbers", resourceCulture);
            }
        }
        
        public static string StaffOffice {
            get {
                return ResourceManager.GetString("StaffOffice", resourceCulture);
            }
        }
        
        public static string StaffOptional {
            get {
                return ResourceManager.GetString("StaffOptional", resourceCulture);
            }
        }
        
        public static string StaffOvertime {
            get {
                return ResourceManager.GetString("StaffOvertime", resourceCulture);
            }
        }
        
        public static string StaffPercent {
            get {
                return ResourceManager.GetString("StaffPercent", resourceCulture);
            }
        }
        
        public static string StaffPrice {
            get {
                return ResourceManager.GetString("StaffPrice", resourceCulture);
            }
        }
        
        public static string StaffPrivate {
            get {
                return ResourceManager.GetString("StaffPrivate", resourceCulture);
            }
        }
        
        public static string StaffProjectNumber {
            get {
                return ResourceManager.GetString("StaffProjectNumber", resourceCulture);
            }
        }
        
        public static string StaffQuickEntry {
            get {
                return ResourceManager.GetString("StaffQuickEntry", resourceCulture);
            }
        }
        
        public static string StaffRate {
            get {
                return ResourceManager.GetString("StaffRate", resourceCulture);
            }
        }
        
        public static string StaffRates {
            get {
                return ResourceManager.GetString("StaffRates", resourceCulture);
            }
        }
        
        public static string StaffRateSummaryPageTitle {
            get {
                return ResourceManager.GetString("StaffRateSummaryPageTitle", resourceCulture);
            }
        }
        
        public static string StaffRateSummarySubHeadingText {
            get {
                return ResourceManager.GetString("StaffRateSummarySubHeadingText", resourceCulture);
            }
        }
        
        public static string StaffReadCustomData {
            get {
                return ResourceManager.GetString("StaffReadCustomData", resourceCulture);
            }
        }
        
        public static string StaffRegister {
            get {
                return ResourceManager.GetString("StaffRegister", resourceCulture);
            }
        }
        
        public static string StaffRole {
            get {
                return ResourceManager.GetString("StaffRole", resourceCulture);
            }
        }
        
        public static string Staffs {
            get {
                return ResourceManager.GetString("Staffs", resourceCulture);
            }
        }
        
        public static string StaffSummary {
            get {
                return ResourceManager.GetString("StaffSummary", resourceCulture);
            }
        }
        
        public static string StaffSummaryDescription {
            get {
                return ResourceManager.GetString("StaffSummaryDescription", resourceCulture);
            }
        }
        
        public static string StaffTargetCharge {
            get {
                return ResourceManager.GetString("StaffTargetCharge", resourceCulture);
            }
        }
        
        public static string StaffTargetChargeTotal {
            get {
                return ResourceManager.GetString("StaffTargetChargeTotal", resourceCulture);
            }
        }
        
        public static string StaffTimesheet {
            get {
                return ResourceManager.GetString("StaffTimesheet", resourceCulture);
            }
        }
        
        public static string StaffTimesheets {
            get {
                return ResourceManager.GetString("StaffTimesheets", resourceCulture);
            }
        }
        
        public static string StaffType {
            get {
                return ResourceManager.GetString("StaffType", resourceCulture);
            }
        }
        
        public static string StaffUniqueId {
            get {
                return ResourceManager.GetString("StaffUniqueId", resourceCulture);
            }
        }
        
        public static string StaffValue {
            get {
                return ResourceManager.GetString("StaffValue", resourceCulture);
            }
        }
        
        public static string StaffWithReportsCannotBeMadeInactive {
            get {
                return ResourceManager.GetString("StaffWithReportsCannotBeMadeInactive", resourceCulture);
            }
        }
        
        public static string StaffWorkingZeroHoursPerWeek {
            get {
                return ResourceManager.GetString("StaffWorkingZeroHoursPerWeek", resourceCulture);
            }
        }
        
        public static string Stage {
            get {
                return ResourceManager.GetString("Stage", resourceCulture);
            }
        }
        
        public static string Stage_Auto_Mode_Tooltip_Text {
            get {
                return ResourceManager.GetString("Stage_Auto_Mode_Tooltip_Text", resourceCulture);
            }
        }
        
        public static string Stage_Budget_Mode_Tooltip_Text {
            get {
                return ResourceManager.GetString("Stage_Budget_Mode_Tooltip_Text", resourceCulture);
            }
        }
        
        public static string Stage_Complete {
            get {
                return ResourceManager.GetString("Stage_Complete", resourceCulture);
            }
        }
        
        public static string Stage_Resource_Mode_Tooltip_Text {
            get {
                return ResourceManager.GetString("Stage_Resource_Mode_Tooltip_Text", resourceCulture);
            }
        }
        
        public static string StageABCFeeTypeChangedTo {
            get {
                return ResourceManager.GetString("StageABCFeeTypeChangedTo", resourceCulture);
            }
        }
        
        public static string StageAlreadyAssignedToDraftInvoice {
            get {
                return ResourceManager.GetString("StageAlreadyAssignedToDraftInvoice", resourceCulture);
            }
        }
        
        public static string StageContractPercentageDoesNotMatch {
            get {
                return ResourceManager.GetString("StageContractPercentageDoesNotMatch", resourceCulture);
            }
        }
        
        public static string StageContractValueDoesNotMatch {
            get {
                return ResourceManager.GetString("StageContractValueDoesNotMatch", resourceCulture);
            }
        }
        
        public static string StageCostCenterDoesNotMatch {
            get {
                return ResourceManager.GetString("StageCostCenterDoesNotMatch", resourceCulture);
            }
        }
        
        public static string StageCustomFieldCannotBeMarkedAsRequired {
            get {
                return ResourceManager.GetString("StageCustomFieldCannotBeMarkedAsRequired", resourceCulture);
            }
        }
        
        public static string StageDates {
            get {
                return ResourceManager.GetString("StageDates", resourceCulture);
            }
        }
        
        public static string StageDetails {
            get {
                return ResourceManager.GetString("StageDetails", resourceCulture);
            }
        }
        
        public static string STAGEDIALOGCONTRACTFEEINFO {
            get {
                return ResourceManager.GetString("STAGEDIALOGCONTRACTFEEINFO", resourceCulture);
            }
        }
        
        public static string StageDisciplineDoesNotMatch {
            get {
                return ResourceManager.GetString("StageDisciplineDoesNotMatch", resourceCulture);
            }
        }
        
        public static string StageDoesNotExistYetForThisProject {
            get {
                return ResourceManager.GetString("StageDoesNotExistYetForThisProject", resourceCulture);
            }
        }
        
        public static string StageDoesntExistWithStageId {
            get {
                return ResourceManager.GetString("StageDoesntExistWithStageId", resourceCulture);
            }
        }
        
        public static string StageEndDateCannotBeEarlierThanStartDate {
            get {
                return ResourceManager.GetString("StageEndDateCannotBeEarlierThanStartDate", resourceCulture);
            }
        }
        
        public static string StageFeeCurrency {
            get {
                return ResourceManager.GetString("StageFeeCurrency", resourceCulture);
            }
        }
        
        public static string StageFeeDoesNotMatch {
            get {
                return ResourceManager.GetString("StageFeeDoesNotMatch", resourceCulture);
            }
        }
        
        public static string StageFeePercent {
            get {
                return ResourceManager.GetString("StageFeePercent", resourceCulture);
            }
        }
        
        public static string StageFeeTypeCannotBeSetToNonBillableAfterInvoicesHaveBeenRaisedAgainstIt {
            get {
                return ResourceManager.GetString("StageFeeTypeCannotBeSetToNonBillableAfterInvoicesHaveBeenRaisedAgainstIt", resourceCulture);
            }
        }
        
        public static string StageFeeTypeDoesNotMatch {
            get {
                return ResourceManager.GetString("StageFeeTypeDoesNotMatch", resourceCulture);
            }
        }
        
        public static string StageHeader {
            get {
                return ResourceManager.GetString("StageHeader", resourceCulture);
            }
        }
        
        public static string StageId {
            get {
                return ResourceManager.GetString("StageId", resourceCulture);
            }
        }
        
        public static string StageIdsNotValidForInvoicing {
            get {
                return ResourceManager.GetString("StageIdsNotValidForInvoicing", resourceCulture);
            }
        }
        
        public static string StageManagement {
            get {
                return ResourceManager.GetString("StageManagement", resourceCulture);
            }
        }
        
        public static string StageManager {
            get {
                return ResourceManager.GetString("StageManager", resourceCulture);
            }
        }
        
        public static string StageMaybeDeleted {
            get {
                return ResourceManager.GetString("StageMaybeDeleted", resourceCulture);
            }
        }
        
        public static string StageName {
            get {
                return ResourceManager.GetString("StageName", resourceCulture);
            }
        }
        
        public static string StageNameMustBeUnique {
            get {
                return ResourceManager.GetString("StageNameMustBeUnique", resourceCulture);
            }
        }
        
        public static string StageNameMustBeUniqueWithinPhase {
            get {
                return ResourceManager.GetString("StageNameMustBeUniqueWithinPhase", resourceCulture);
            }
        }
        
        public static string StageNegativeValue {
            get {
                return ResourceManager.GetString("StageNegativeValue", resourceCulture);
            }
        }
        
        public static string StageNotFoundById {
            get {
                return ResourceManager.GetString("StageNotFoundById", resourceCulture);
            }
        }
        
        public static string StageNotFoundByName {
            get {
                return ResourceManager.GetString("StageNotFoundByName", resourceCulture);
            }
        }
        
        public static string StageRate {
            get {
                return ResourceManager.GetString("StageRate", resourceCulture);
            }
        }
        
        public static string StageRateGroup {
            get {
                return ResourceManager.GetString("StageRateGroup", resourceCulture);
            }
        }
        
        public static string StageRateGroupDoesNotMatch {
            get {
                return ResourceManager.GetString("StageRateGroupDoesNotMatch", resourceCulture);
            }
        }
        
        public static string StageRateGroupValue {
            get {
                return ResourceManager.GetString("StageRateGroupValue", resourceCulture);
            }
        }
        
        public static string StageResourcing {
            get {
                return ResourceManager.GetString("StageResourcing", resourceCulture);
            }
        }
        
        public static string StageResourcingSummary {
            get {
                return ResourceManager.GetString("StageResourcingSummary", resourceCulture);
            }
        }
        
        public static string Stages {
            get {
                return ResourceManager.GetString("Stages", resourceCulture);
            }
        }
        
        public static string StageScopeOfWorks {
            get {
                return ResourceManager.GetString("StageScopeOfWorks", resourceCulture);
            }
        }
        
        public static string StagesInThePastAreHidden {
            get {
                return ResourceManager.GetString("StagesInThePastAreHidden", resourceCulture);
            }
        }
        
        public static string StageSpecificRates {
            get {
                return ResourceManager.GetString("StageSpecificRates", resourceCulture);
            }
        }
        
        public static string StageSpecificRatesHeader {
            get {
                return ResourceManager.GetString("StageSpecificRatesHeader", resourceCulture);
            }
        }
        
        public static string StageSpecificRateValue {
            get {
                return ResourceManager.GetString("StageSpecificRateValue", resourceCulture);
            }
        }
        
        public static string StageStartAndEndDatesAreNotConfigurableOnYourCurrentPlan {
            get {
                return ResourceManager.GetString("StageStartAndEndDatesAreNotConfigurableOnYourCurrentPlan", resourceCulture);
            }
        }
        
        public static string StageStatus {
            get {
                return ResourceManager.GetString("StageStatus", resourceCulture);
            }
        }
        
        public static string StageStatusCannotBeActiveWhenProjectStatusProposal {
            get {
                return ResourceManager.GetString("StageStatusCannotBeActiveWhenProjectStatusProposal", resourceCulture);
            }
        }
        
        public static string StageStatusChanges {
            get {
                return ResourceManager.GetString("StageStatusChanges", resourceCulture);
            }
        }
        
        public static string StageStatusDoesNotMatch {
            get {
                return ResourceManager.GetString("StageStatusDoesNotMatch", resourceCulture);
            }
        }
        
        public static string StageStatusInSynergyMustBeAnActiveType {
            get {
                return ResourceManager.GetString("StageStatusInSynergyMustBeAnActiveType", resourceCulture);
            }
        }
        
        public static string StageStatusSummary {
            get {
                return ResourceManager.GetString("StageStatusSummary", resourceCulture);
            }
        }
        
        public static string StageStatusXYZDoesNotAllowForEditTimesheets {
            get {
                return ResourceManager.GetString("StageStatusXYZDoesNotAllowForEditTimesheets", resourceCulture);
            }
        }
        
        public static string StageStatusXYZDoesNotAllowForNewTimesheets {
            get {
                return ResourceManager.GetString("StageStatusXYZDoesNotAllowForNewTimesheets", resourceCulture);
            }
        }
        
        public static string StagesToInvoice {
            get {
                return ResourceManager.GetString("StagesToInvoice", resourceCulture);
            }
        }
        
        public static string StageTaxCodeDoesNotMatch {
            get {
                return ResourceManager.GetString("StageTaxCodeDoesNotMatch", resourceCulture);
            }
        }
        
        public static string StageValue {
            get {
                return ResourceManager.GetString("StageValue", resourceCulture);
            }
        }
        
        public static string StageXYZHasABCActiveInvoices {
            get {
                return ResourceManager.GetString("StageXYZHasABCActiveInvoices", resourceCulture);
            }
        }
        
        public static string StageXYZHasABCUnApprovedTransactions {
            get {
                return ResourceManager.GetString("StageXYZHasABCUnApprovedTransactions", resourceCulture);
            }
        }
        
        public static string Standard {
            get {
                return ResourceManager.GetString("Standard", resourceCulture);
            }
        }
        
        public static string Standard_Reports {
            get {
                return ResourceManager.GetString("Standard_Reports", resourceCulture);
            }
        }
        
        public static string StandardCost {
            get {
                return ResourceManager.GetString("StandardCost", resourceCulture);
            }
        }
        
        public static string StandardCosts {
            get {
                return ResourceManager.GetString("StandardCosts", resourceCulture);
            }
        }
    }
}
