namespace Bralario.L10n {
    public partial class Strings {

        public static string ManageLeave {
            get {
                return ResourceManager.GetString("ManageLeave", resourceCulture);
            }
        }
        
        public static string Management {
            get {
                return ResourceManager.GetString("Management", resourceCulture);
            }
        }
        
        public static string ManagementMeetings {
            get {
                return ResourceManager.GetString("ManagementMeetings", resourceCulture);
            }
        }
        
        public static string ManageNotifications {
            get {
                return ResourceManager.GetString("ManageNotifications", resourceCulture);
            }
        }
        
        public static string Manager {
            get {
                return ResourceManager.GetString("Manager", resourceCulture);
            }
        }
        
        public static string ManagerEmail {
            get {
                return ResourceManager.GetString("ManagerEmail", resourceCulture);
            }
        }
        
        public static string ManagerIsRequired {
            get {
                return ResourceManager.GetString("ManagerIsRequired", resourceCulture);
            }
        }
        
        public static string ManagerSeeCosts {
            get {
                return ResourceManager.GetString("ManagerSeeCosts", resourceCulture);
            }
        }
        
        public static string ManageShares {
            get {
                return ResourceManager.GetString("ManageShares", resourceCulture);
            }
        }
        
        public static string ManageTimesheetsForOthers {
            get {
                return ResourceManager.GetString("ManageTimesheetsForOthers", resourceCulture);
            }
        }
        
        public static string ManageYourContacts {
            get {
                return ResourceManager.GetString("ManageYourContacts", resourceCulture);
            }
        }
        
        public static string MandatoryFirstPhase {
            get {
                return ResourceManager.GetString("MandatoryFirstPhase", resourceCulture);
            }
        }
        
        public static string MangerChangeFailed {
            get {
                return ResourceManager.GetString("MangerChangeFailed", resourceCulture);
            }
        }
        
        public static string Manual {
            get {
                return ResourceManager.GetString("Manual", resourceCulture);
            }
        }
        
        public static string Map {
            get {
                return ResourceManager.GetString("Map", resourceCulture);
            }
        }
        
        public static string Map___Check_the {
            get {
                return ResourceManager.GetString("Map - Check the", resourceCulture);
            }
        }
        
        public static string Marine {
            get {
                return ResourceManager.GetString("Marine", resourceCulture);
            }
        }
        
        public static string MaritalStatus {
            get {
                return ResourceManager.GetString("MaritalStatus", resourceCulture);
            }
        }
        
        public static string Mark_As_Read {
            get {
                return ResourceManager.GetString("Mark_As_Read", resourceCulture);
            }
        }
        
        public static string MarkAsNotPaid {
            get {
                return ResourceManager.GetString("MarkAsNotPaid", resourceCulture);
            }
        }
        
        public static string MarkAsPaid {
            get {
                return ResourceManager.GetString("MarkAsPaid", resourceCulture);
            }
        }
        
        public static string Marketing {
            get {
                return ResourceManager.GetString("Marketing", resourceCulture);
            }
        }
        
        public static string Markup {
            get {
                return ResourceManager.GetString("Markup", resourceCulture);
            }
        }
        
        public static string MarkUpDown {
            get {
                return ResourceManager.GetString("MarkUpDown", resourceCulture);
            }
        }
        
        public static string MarkupdownTooltip {
            get {
                return ResourceManager.GetString("MarkupdownTooltip", resourceCulture);
            }
        }
        
        public static string MarkupPercentActual {
            get {
                return ResourceManager.GetString("MarkupPercentActual", resourceCulture);
            }
        }
        
        public static string MarkupPercentActualEstimated {
            get {
                return ResourceManager.GetString("MarkupPercentActualEstimated", resourceCulture);
            }
        }
        
        public static string MarkupPercentActualInvoiced {
            get {
                return ResourceManager.GetString("MarkupPercentActualInvoiced", resourceCulture);
            }
        }
        
        public static string MarkupPercentActualNonCommitted {
            get {
                return ResourceManager.GetString("MarkupPercentActualNonCommitted", resourceCulture);
            }
        }
        
        public static string MarkupPercentBudget {
            get {
                return ResourceManager.GetString("MarkupPercentBudget", resourceCulture);
            }
        }
        
        public static string MarkupPercentBudgetEstimated {
            get {
                return ResourceManager.GetString("MarkupPercentBudgetEstimated", resourceCulture);
            }
        }
        
        public static string MarkupPercentBudgetInvoiced {
            get {
                return ResourceManager.GetString("MarkupPercentBudgetInvoiced", resourceCulture);
            }
        }
        
        public static string MarkupPercentBudgetNonCommitted {
            get {
                return ResourceManager.GetString("MarkupPercentBudgetNonCommitted", resourceCulture);
            }
        }
        
        public static string MarkupRatio {
            get {
                return ResourceManager.GetString("MarkupRatio", resourceCulture);
            }
        }
        
        public static string Married {
            get {
                return ResourceManager.GetString("Married", resourceCulture);
            }
        }
        
        public static string MassRapidTransit {
            get {
                return ResourceManager.GetString("MassRapidTransit", resourceCulture);
            }
        }
        
        public static string MassTransport {
            get {
                return ResourceManager.GetString("MassTransport", resourceCulture);
            }
        }
        
        public static string MasterContact {
            get {
                return ResourceManager.GetString("MasterContact", resourceCulture);
            }
        }
        
        public static string MasterPhase {
            get {
                return ResourceManager.GetString("MasterPhase", resourceCulture);
            }
        }
        
        public static string MasterPlanning {
            get {
                return ResourceManager.GetString("MasterPlanning", resourceCulture);
            }
        }
        
        public static string MasterPlans {
            get {
                return ResourceManager.GetString("MasterPlans", resourceCulture);
            }
        }
        
        public static string Max {
            get {
                return ResourceManager.GetString("Max", resourceCulture);
            }
        }
        
        public static string MaxDateError {
            get {
                return ResourceManager.GetString("MaxDateError", resourceCulture);
            }
        }
        
        public static string Maximum {
            get {
                return ResourceManager.GetString("Maximum", resourceCulture);
            }
        }
        
        public static string MaxRows {
            get {
                return ResourceManager.GetString("MaxRows", resourceCulture);
            }
        }
        
        public static string MaxSuccessorWarning {
            get {
                return ResourceManager.GetString("MaxSuccessorWarning", resourceCulture);
            }
        }
        
        public static string MaxUtilisation {
            get {
                return ResourceManager.GetString("MaxUtilisation", resourceCulture);
            }
        }
        
        public static string Me {
            get {
                return ResourceManager.GetString("Me", resourceCulture);
            }
        }
        
        public static string Meals {
            get {
                return ResourceManager.GetString("Meals", resourceCulture);
            }
        }
        
        public static string Meals0Percent {
            get {
                return ResourceManager.GetString("Meals0Percent", resourceCulture);
            }
        }
        
        public static string MechanicalEngineering {
            get {
                return ResourceManager.GetString("MechanicalEngineering", resourceCulture);
            }
        }
        
        public static string MechanicalServices {
            get {
                return ResourceManager.GetString("MechanicalServices", resourceCulture);
            }
        }
        
        public static string Medical {
            get {
                return ResourceManager.GetString("Medical", resourceCulture);
            }
        }
        
        public static string Meeting {
            get {
                return ResourceManager.GetString("Meeting", resourceCulture);
            }
        }
        
        public static string Meetings {
            get {
                return ResourceManager.GetString("Meetings", resourceCulture);
            }
        }
        
        public static string Menu {
            get {
                return ResourceManager.GetString("Menu", resourceCulture);
            }
        }
        
        public static string Merge {
            get {
                return ResourceManager.GetString("Merge", resourceCulture);
            }
        }
        
        public static string Merge_Contacts {
            get {
                return ResourceManager.GetString("Merge_Contacts", resourceCulture);
            }
        }
        
        public static string MergeContacts {
            get {
                return ResourceManager.GetString("MergeContacts", resourceCulture);
            }
        }
        
        public static string MergeContactsInBackGround {
            get {
                return ResourceManager.GetString("MergeContactsInBackGround", resourceCulture);
            }
        }
        
        public static string MergeContactWarning {
            get {
                return ResourceManager.GetString("MergeContactWarning", resourceCulture);
            }
        }
        
        public static string MergeDuplicateRows {
            get {
                return ResourceManager.GetString("MergeDuplicateRows", resourceCulture);
            }
        }
        
        public static string MergeProfile {
            get {
                return ResourceManager.GetString("MergeProfile", resourceCulture);
            }
        }
        
        public static string Message {
            get {
                return ResourceManager.GetString("Message", resourceCulture);
            }
        }
        
        public static string Metrics {
            get {
                return ResourceManager.GetString("Metrics", resourceCulture);
            }
        }
        
        public static string MicrosoftExcel {
            get {
                return ResourceManager.GetString("MicrosoftExcel", resourceCulture);
            }
        }
        
        public static string MicrosoftPowerBI {
            get {
                return ResourceManager.GetString("MicrosoftPowerBI", resourceCulture);
            }
        }
        
        public static string MicrosoftPowerBIRetryLoading {
            get {
                return ResourceManager.GetString("MicrosoftPowerBIRetryLoading", resourceCulture);
            }
        }
        
        public static string MicrosoftTeams {
            get {
                return ResourceManager.GetString("MicrosoftTeams", resourceCulture);
            }
        }
        
        public static string MicrosoftTeamsIsEnabled {
            get {
                return ResourceManager.GetString("MicrosoftTeamsIsEnabled", resourceCulture);
            }
        }
        
        public static string MigratedTxMessage {
            get {
                return ResourceManager.GetString("MigratedTxMessage", resourceCulture);
            }
        }
        
        public static string MigratedTxTitle {
            get {
                return ResourceManager.GetString("MigratedTxTitle", resourceCulture);
            }
        }
        
        public static string MigrateNow {
            get {
                return ResourceManager.GetString("MigrateNow", resourceCulture);
            }
        }
        
        public static string Migrations {
            get {
                return ResourceManager.GetString("Migrations", resourceCulture);
            }
        }
        
        public static string MigrationSummaryReport {
            get {
                return ResourceManager.GetString("MigrationSummaryReport", resourceCulture);
            }
        }
        
        public static string Mileage {
            get {
                return ResourceManager.GetString("Mileage", resourceCulture);
            }
        }
        
        public static string Milestone {
            get {
                return ResourceManager.GetString("Milestone", resourceCulture);
            }
        }
        
        public static string Milestone_Report {
            get {
                return ResourceManager.GetString("Milestone_Report", resourceCulture);
            }
        }
        
        public static string Milestones {
            get {
                return ResourceManager.GetString("Milestones", resourceCulture);
            }
        }
        
        public static string min {
            get {
                return ResourceManager.GetString("min", resourceCulture);
            }
        }
        
        public static string MinDateError {
            get {
                return ResourceManager.GetString("MinDateError", resourceCulture);
            }
        }
        
        public static string Minimum {
            get {
                return ResourceManager.GetString("Minimum", resourceCulture);
            }
        }
        
        public static string MiningEngineering {
            get {
                return ResourceManager.GetString("MiningEngineering", resourceCulture);
            }
        }
        
        public static string MiningResources {
            get {
                return ResourceManager.GetString("MiningResources", resourceCulture);
            }
        }
        
        public static string mins {
            get {
                return ResourceManager.GetString("mins", resourceCulture);
            }
        }
        
        public static string Minute {
            get {
                return ResourceManager.GetString("Minute", resourceCulture);
            }
        }
        
        public static string Minutes {
            get {
                return ResourceManager.GetString("Minutes", resourceCulture);
            }
        }
        
        public static string Miscellaneous {
            get {
                return ResourceManager.GetString("Miscellaneous", resourceCulture);
            }
        }
        
        public static string Missing {
            get {
                return ResourceManager.GetString("Missing", resourceCulture);
            }
        }
        
        public static string Missing_bookmark_warning_1 {
            get {
                return ResourceManager.GetString("Missing_bookmark_warning_1", resourceCulture);
            }
        }
        
        public static string Missing_bookmark_warning_2 {
            get {
                return ResourceManager.GetString("Missing_bookmark_warning_2", resourceCulture);
            }
        }
        
        public static string Missing_security_groups_description {
            get {
                return ResourceManager.GetString("Missing_security_groups_description", resourceCulture);
            }
        }
        
        public static string MissingBillsAndExpensesAccountsMyob {
            get {
                return ResourceManager.GetString("MissingBillsAndExpensesAccountsMyob", resourceCulture);
            }
        }
        
        public static string MissingIncomeAndAssetAccountsMyob {
            get {
                return ResourceManager.GetString("MissingIncomeAndAssetAccountsMyob", resourceCulture);
            }
        }
        
        public static string MissingPaymentAccountsMyob {
            get {
                return ResourceManager.GetString("MissingPaymentAccountsMyob", resourceCulture);
            }
        }
        
        public static string MissingPaymentTypesSynergy {
            get {
                return ResourceManager.GetString("MissingPaymentTypesSynergy", resourceCulture);
            }
        }
        
        public static string MissingPercent {
            get {
                return ResourceManager.GetString("MissingPercent", resourceCulture);
            }
        }
        
        public static string MissingTaxCodesMyob {
            get {
                return ResourceManager.GetString("MissingTaxCodesMyob", resourceCulture);
            }
        }
        
        public static string MissingTaxCodesSynergy {
            get {
                return ResourceManager.GetString("MissingTaxCodesSynergy", resourceCulture);
            }
        }
        
        public static string MissingTimesheets {
            get {
                return ResourceManager.GetString("MissingTimesheets", resourceCulture);
            }
        }
        
        public static string MixedUse {
            get {
                return ResourceManager.GetString("MixedUse", resourceCulture);
            }
        }
        
        public static string Mobile {
            get {
                return ResourceManager.GetString("Mobile", resourceCulture);
            }
        }
        
        public static string Modelling {
            get {
                return ResourceManager.GetString("Modelling", resourceCulture);
            }
        }
        
        public static string MODESTAFFOPTIONAL {
            get {
                return ResourceManager.GetString("MODESTAFFOPTIONAL", resourceCulture);
            }
        }
        
        public static string ModifiedBy {
            get {
                return ResourceManager.GetString("ModifiedBy", resourceCulture);
            }
        }
        
        public static string ModifiedDate {
            get {
                return ResourceManager.GetString("ModifiedDate", resourceCulture);
            }
        }
        
        public static string Modify {
            get {
                return ResourceManager.GetString("Modify", resourceCulture);
            }
        }
        
        public static string ModifyInvoice {
            get {
                return ResourceManager.GetString("ModifyInvoice", resourceCulture);
            }
        }
        
        public static string ModifyInvoiceWarning {
            get {
                return ResourceManager.GetString("ModifyInvoiceWarning", resourceCulture);
            }
        }
        
        public static string Mon {
            get {
                return ResourceManager.GetString("Mon", resourceCulture);
            }
        }
        
        public static string Monday {
            get {
                return ResourceManager.GetString("Monday", resourceCulture);
            }
        }
        
        public static string MondayHours {
            get {
                return ResourceManager.GetString("MondayHours", resourceCulture);
            }
        }
        
        public static string MondayShort {
            get {
                return ResourceManager.GetString("MondayShort", resourceCulture);
            }
        }
        
        public static string Month {
            get {
                return ResourceManager.GetString("Month", resourceCulture);
            }
        }
        
        public static string Months {
            get {
                return ResourceManager.GetString("Months", resourceCulture);
            }
        }
        
        public static string More {
            get {
                return ResourceManager.GetString("More", resourceCulture);
            }
        }
        
        public static string MoreDetails {
            get {
                return ResourceManager.GetString("MoreDetails", resourceCulture);
            }
        }
        
        public static string MOREITEMSFOUND {
            get {
                return ResourceManager.GetString("MOREITEMSFOUND", resourceCulture);
            }
        }
        
        public static string MOREITEMSFOUND1 {
            get {
                return ResourceManager.GetString("MOREITEMSFOUND1", resourceCulture);
            }
        }
        
        public static string MostRecentActivity {
            get {
                return ResourceManager.GetString("MostRecentActivity", resourceCulture);
            }
        }
        
        public static string MostRecentlyOpenedContactRecords {
            get {
                return ResourceManager.GetString("MostRecentlyOpenedContactRecords", resourceCulture);
            }
        }
        
        public static string Move {
            get {
                return ResourceManager.GetString("Move", resourceCulture);
            }
        }
        
        public static string MoveAllLinkedItemsToThisContact {
            get {
                return ResourceManager.GetString("MoveAllLinkedItemsToThisContact", resourceCulture);
            }
        }
        
        public static string MovedFileXYZFromABCToDEF {
            get {
                return ResourceManager.GetString("MovedFileXYZFromABCToDEF", resourceCulture);
            }
        }
        
        public static string MovedXZYABC {
            get {
                return ResourceManager.GetString("MovedXZYABC", resourceCulture);
            }
        }
        
        public static string MppFileRequire {
            get {
                return ResourceManager.GetString("MppFileRequire", resourceCulture);
            }
        }
        
        public static string MRR {
            get {
                return ResourceManager.GetString("MRR", resourceCulture);
            }
        }
        
        public static string MsTeams {
            get {
                return ResourceManager.GetString("MsTeams", resourceCulture);
            }
        }
        
        public static string MsTeamsEnabled {
            get {
                return ResourceManager.GetString("MsTeamsEnabled", resourceCulture);
            }
        }
        
        public static string MsTeamsTooltipForProjectDetail {
            get {
                return ResourceManager.GetString("MsTeamsTooltipForProjectDetail", resourceCulture);
            }
        }
        
        public static string MsTeamsTooltipForProjectEdit {
            get {
                return ResourceManager.GetString("MsTeamsTooltipForProjectEdit", resourceCulture);
            }
        }
        
        public static string Multiply {
            get {
                return ResourceManager.GetString("Multiply", resourceCulture);
            }
        }
        
        public static string MultiSelectList {
            get {
                return ResourceManager.GetString("MultiSelectList", resourceCulture);
            }
        }
        
        public static string MultiSelectNoRowSelectedMessage {
            get {
                return ResourceManager.GetString("MultiSelectNoRowSelectedMessage", resourceCulture);
            }
        }
        
        public static string MultiStageFeeInfo {
            get {
                return ResourceManager.GetString("MultiStageFeeInfo", resourceCulture);
            }
        }
        
        public static string MultiStageProjectTab {
            get {
                return ResourceManager.GetString("MultiStageProjectTab", resourceCulture);
            }
        }
        
        public static string Must_Setup_Security_Groups_Before_Test_Connectivity {
            get {
                return ResourceManager.GetString("Must_Setup_Security_Groups_Before_Test_Connectivity", resourceCulture);
            }
        }
        
        public static string MustBeANumber {
            get {
                return ResourceManager.GetString("MustBeANumber", resourceCulture);
            }
        }
        
        public static string MustBeAWholeNumber {
            get {
                return ResourceManager.GetString("MustBeAWholeNumber", resourceCulture);
            }
        }
        
        public static string MustBeGreaterThan {
            get {
                return ResourceManager.GetString("MustBeGreaterThan", resourceCulture);
            }
        }
        
        public static string MustBeGreaterThan0 {
            get {
                return ResourceManager.GetString("MustBeGreaterThan0", resourceCulture);
            }
        }
        
        public static string MustPassNonNullToUpdate {
            get {
                return ResourceManager.GetString("MustPassNonNullToUpdate", resourceCulture);
            }
        }
        
        public static string My {
            get {
                return ResourceManager.GetString("My", resourceCulture);
            }
        }
        
        public static string MyAvailability {
            get {
                return ResourceManager.GetString("MyAvailability", resourceCulture);
            }
        }
        
        public static string MyDirectReports {
            get {
                return ResourceManager.GetString("MyDirectReports", resourceCulture);
            }
        }
        
        public static string MyDocuments {
            get {
                return ResourceManager.GetString("MyDocuments", resourceCulture);
            }
        }
        
        public static string MyNotes {
            get {
                return ResourceManager.GetString("MyNotes", resourceCulture);
            }
        }
        
        public static string MyobConnect {
            get {
                return ResourceManager.GetString("MyobConnect", resourceCulture);
            }
        }
        
        public static string MyobContactDetailsMismatch {
            get {
                return ResourceManager.GetString("MyobContactDetailsMismatch", resourceCulture);
            }
        }
        
        public static string MyobContactImport {
            get {
                return ResourceManager.GetString("MyobContactImport", resourceCulture);
            }
        }
        
        public static string MyobContacts {
            get {
                return ResourceManager.GetString("MyobContacts", resourceCulture);
            }
        }
        
        public static string MYOBDisconnect {
            get {
                return ResourceManager.GetString("MYOBDisconnect", resourceCulture);
            }
        }
        
        public static string MYOBImport {
            get {
                return ResourceManager.GetString("MYOBImport", resourceCulture);
            }
        }
        
        public static string MYOBIntegration {
            get {
                return ResourceManager.GetString("MYOBIntegration", resourceCulture);
            }
        }
        
        public static string MYOBJob {
            get {
                return ResourceManager.GetString("MYOBJob", resourceCulture);
            }
        }
        
        public static string MYOBLogOutOfCompanyFile {
            get {
                return ResourceManager.GetString("MYOBLogOutOfCompanyFile", resourceCulture);
            }
        }
        
        public static string MYOBPassword {
            get {
                return ResourceManager.GetString("MYOBPassword", resourceCulture);
            }
        }
        
        public static string MYOBSelectACompanyFile {
            get {
                return ResourceManager.GetString("MYOBSelectACompanyFile", resourceCulture);
            }
        }
        
        public static string MYOBStatus {
            get {
                return ResourceManager.GetString("MYOBStatus", resourceCulture);
            }
        }
        
        public static string MYOBUsername {
            get {
                return ResourceManager.GetString("MYOBUsername", resourceCulture);
            }
        }
        
        public static string MyPortals {
            get {
                return ResourceManager.GetString("MyPortals", resourceCulture);
            }
        }
        
        public static string MyProjects {
            get {
                return ResourceManager.GetString("MyProjects", resourceCulture);
            }
        }
        
        public static string MyReports {
            get {
                return ResourceManager.GetString("MyReports", resourceCulture);
            }
        }
        
        public static string MyStaffAndI {
            get {
                return ResourceManager.GetString("MyStaffAndI", resourceCulture);
            }
        }
        
        public static string MyStages {
            get {
                return ResourceManager.GetString("MyStages", resourceCulture);
            }
        }
        
        public static string MyTasks {
            get {
                return ResourceManager.GetString("MyTasks", resourceCulture);
            }
        }
        
        public static string MyTimesheets {
            get {
                return ResourceManager.GetString("MyTimesheets", resourceCulture);
            }
        }
        
        public static string MyUtilisation {
            get {
                return ResourceManager.GetString("MyUtilisation", resourceCulture);
            }
        }
        
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        public static string NameAndNumber {
            get {
                return ResourceManager.GetString("NameAndNumber", resourceCulture);
            }
        }
        
        public static string NameIsRequired {
            get {
                return ResourceManager.GetString("NameIsRequired", resourceCulture);
            }
        }
        
        public static string NameOnCard {
            get {
                return ResourceManager.GetString("NameOnCard", resourceCulture);
            }
        }
        
        public static string NameProjectContainsInvalidCharacter {
            get {
                return ResourceManager.GetString("NameProjectContainsInvalidCharacter", resourceCulture);
            }
        }
        
        public static string NameRequired {
            get {
                return ResourceManager.GetString("NameRequired", resourceCulture);
            }
        }
        
        public static string NDebtorNotes {
            get {
                return ResourceManager.GetString("NDebtorNotes", resourceCulture);
            }
        }
        
        public static string NeedDefaultDocumentLibraryInSharePointSite {
            get {
                return ResourceManager.GetString("NeedDefaultDocumentLibraryInSharePointSite", resourceCulture);
            }
        }
        
        public static string NeedFolderName {
            get {
                return ResourceManager.GetString("NeedFolderName", resourceCulture);
            }
        }
        
        public static string NeedFolderNameWithValidCharacters {
            get {
                return ResourceManager.GetString("NeedFolderNameWithValidCharacters", resourceCulture);
            }
        }
        
        public static string Needs_Confirmation {
            get {
                return ResourceManager.GetString("Needs_Confirmation", resourceCulture);
            }
        }
        
        public static string Needs_Your_Input {
            get {
                return ResourceManager.GetString("Needs_Your_Input", resourceCulture);
            }
        }
        
        public static string NeedToSetupSecurityGroupsFirst {
            get {
                return ResourceManager.GetString("NeedToSetupSecurityGroupsFirst", resourceCulture);
            }
        }
        
        public static string NeedToUpgradeSubscriptionToUseSharepoint {
            get {
                return ResourceManager.GetString("NeedToUpgradeSubscriptionToUseSharepoint", resourceCulture);
            }
        }
        
        public static string NeedToUpgradeSubscriptionToUseUnifiedWorkspace {
            get {
                return ResourceManager.GetString("NeedToUpgradeSubscriptionToUseUnifiedWorkspace", resourceCulture);
            }
        }
        
        public static string NeedValidSharePointBasePath {
            get {
                return ResourceManager.GetString("NeedValidSharePointBasePath", resourceCulture);
            }
        }
        
        public static string NeedValidSharePointSiteName {
            get {
                return ResourceManager.GetString("NeedValidSharePointSiteName", resourceCulture);
            }
        }
        
        public static string NeedValidTenantID {
            get {
                return ResourceManager.GetString("NeedValidTenantID", resourceCulture);
            }
        }
        
        public static string NegotiationSeventyFivePercent {
            get {
                return ResourceManager.GetString("NegotiationSeventyFivePercent", resourceCulture);
            }
        }
        
        public static string NetInvoiced {
            get {
                return ResourceManager.GetString("NetInvoiced", resourceCulture);
            }
        }
        
        public static string NetInvoicedExTax {
            get {
                return ResourceManager.GetString("NetInvoicedExTax", resourceCulture);
            }
        }
        
        public static string NetInvoicedExTaxAndWipValue {
            get {
                return ResourceManager.GetString("NetInvoicedExTaxAndWipValue", resourceCulture);
            }
        }
        
        public static string NetInvoicedTotalExTax {
            get {
                return ResourceManager.GetString("NetInvoicedTotalExTax", resourceCulture);
            }
        }
        
        public static string NetInvoicedTotalIncTax {
            get {
                return ResourceManager.GetString("NetInvoicedTotalIncTax", resourceCulture);
            }
        }
        
        public static string NetInvoiceExTax {
            get {
                return ResourceManager.GetString("NetInvoiceExTax", resourceCulture);
            }
        }
        
        public static string NetInvoiceTotalExTax {
            get {
                return ResourceManager.GetString("NetInvoiceTotalExTax", resourceCulture);
            }
        }
        
        public static string NetInvoiceTotalIncTax {
            get {
                return ResourceManager.GetString("NetInvoiceTotalIncTax", resourceCulture);
            }
        }
        
        public static string NetInvoiceTotalTax {
            get {
                return ResourceManager.GetString("NetInvoiceTotalTax", resourceCulture);
            }
        }
        
        public static string NetResidual {
            get {
                return ResourceManager.GetString("NetResidual", resourceCulture);
            }
        }
        
        public static string NetResidualWIP {
            get {
                return ResourceManager.GetString("NetResidualWIP", resourceCulture);
            }
        }
        
        public static string NeverRan {
            get {
                return ResourceManager.GetString("NeverRan", resourceCulture);
            }
        }
        
        public static string New {
            get {
                return ResourceManager.GetString("New", resourceCulture);
            }
        }
        
        public static string New_Invoice_Value {
            get {
                return ResourceManager.GetString("New_Invoice_Value", resourceCulture);
            }
        }
        
        public static string NEW_RATE_GROUP_NAME {
            get {
                return ResourceManager.GetString("NEW_RATE_GROUP_NAME", resourceCulture);
            }
        }
        
        public static string New_Timer_Minutes_Done_Placeholder {
            get {
                return ResourceManager.GetString("New_Timer_Minutes_Done_Placeholder", resourceCulture);
            }
        }
        
        public static string NewCreditCard {
            get {
                return ResourceManager.GetString("NewCreditCard", resourceCulture);
            }
        }
        
        public static string NewCreditNumber {
            get {
                return ResourceManager.GetString("NewCreditNumber", resourceCulture);
            }
        }
        
        public static string NewCustomField {
            get {
                return ResourceManager.GetString("NewCustomField", resourceCulture);
            }
        }
        
        public static string NewDraftInvoice {
            get {
                return ResourceManager.GetString("NewDraftInvoice", resourceCulture);
            }
        }
        
        public static string NewEffectiveDate {
            get {
                return ResourceManager.GetString("NewEffectiveDate", resourceCulture);
            }
        }
        
        public static string NewEmailIdentity {
            get {
                return ResourceManager.GetString("NewEmailIdentity", resourceCulture);
            }
        }
        
        public static string NewInvoicedExTax {
            get {
                return ResourceManager.GetString("NewInvoicedExTax", resourceCulture);
            }
        }
        
        public static string NewInvoiceNumber {
            get {
                return ResourceManager.GetString("NewInvoiceNumber", resourceCulture);
            }
        }
        
        public static string NewLogo {
            get {
                return ResourceManager.GetString("NewLogo", resourceCulture);
            }
        }
        
        public static string NewMangerHasBeenSetForXYZSuccessfully {
            get {
                return ResourceManager.GetString("NewMangerHasBeenSetForXYZSuccessfully", resourceCulture);
            }
        }
        
        public static string NewNonBillableProject {
            get {
                return ResourceManager.GetString("NewNonBillableProject", resourceCulture);
            }
        }
        
        public static string NewNotesAndReminders {
            get {
                return ResourceManager.GetString("NewNotesAndReminders", resourceCulture);
            }
        }
        
        public static string NewOfficeProject {
            get {
                return ResourceManager.GetString("NewOfficeProject", resourceCulture);
            }
        }
        
        public static string NewOwnerHasBeenSetForXYZSuccessfully {
            get {
                return ResourceManager.GetString("NewOwnerHasBeenSetForXYZSuccessfully", resourceCulture);
            }
        }
        
        public static string NewPayment {
            get {
                return ResourceManager.GetString("NewPayment", resourceCulture);
            }
        }
        
        public static string NewPrice {
            get {
                return ResourceManager.GetString("NewPrice", resourceCulture);
            }
        }
        
        public static string NewPriceLine {
            get {
                return ResourceManager.GetString("NewPriceLine", resourceCulture);
            }
        }
        
        public static string NewProject {
            get {
                return ResourceManager.GetString("NewProject", resourceCulture);
            }
        }
        
        public static string NewProjectNumber {
            get {
                return ResourceManager.GetString("NewProjectNumber", resourceCulture);
            }
        }
        
        public static string NewPurchase {
            get {
                return ResourceManager.GetString("NewPurchase", resourceCulture);
            }
        }
        
        public static string NewPurchaseHistory {
            get {
                return ResourceManager.GetString("NewPurchaseHistory", resourceCulture);
            }
        }
        
        public static string NewStatus {
            get {
                return ResourceManager.GetString("NewStatus", resourceCulture);
            }
        }
        
        public static string NewTask {
            get {
                return ResourceManager.GetString("NewTask", resourceCulture);
            }
        }
        
        public static string NewToDo {
            get {
                return ResourceManager.GetString("NewToDo", resourceCulture);
            }
        }
        
        public static string NewTotal {
            get {
                return ResourceManager.GetString("NewTotal", resourceCulture);
            }
        }
        
        public static string NewTotalIncTax {
            get {
                return ResourceManager.GetString("NewTotalIncTax", resourceCulture);
            }
        }
        
        public static string NewValuesHasBeenSetForXYZ {
            get {
                return ResourceManager.GetString("NewValuesHasBeenSetForXYZ", resourceCulture);
            }
        }
        
        public static string NewXYZChargeValue {
            get {
                return ResourceManager.GetString("NewXYZChargeValue", resourceCulture);
            }
        }
        
        public static string NewXYZRateCost {
            get {
                return ResourceManager.GetString("NewXYZRateCost", resourceCulture);
            }
        }
        
        public static string NewXYZRateDate {
            get {
                return ResourceManager.GetString("NewXYZRateDate", resourceCulture);
            }
        }
        
        public static string NewXYZRateMarkup {
            get {
                return ResourceManager.GetString("NewXYZRateMarkup", resourceCulture);
            }
        }
        
        public static string NewXYZRateValue {
            get {
                return ResourceManager.GetString("NewXYZRateValue", resourceCulture);
            }
        }
        
        public static string NewZealandGST {
            get {
                return ResourceManager.GetString("NewZealandGST", resourceCulture);
            }
        }
        
        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        
        public static string NextImportContacts {
            get {
                return ResourceManager.GetString("NextImportContacts", resourceCulture);
            }
        }
        
        public static string NextImportFinancials {
            get {
                return ResourceManager.GetString("NextImportFinancials", resourceCulture);
            }
        }
    }
}
