#pragma warning disable 1591

namespace Bralario.L10n {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Strings {

        public static string DelSubscriptionMainPanellin5 {
            get {
                return ResourceManager.GetString("DelSubscriptionMainPanellin5", resourceCulture);
            }
        }

        public static string DelSubscriptionMainPanellin6 {
            get {
                return ResourceManager.GetString("DelSubscriptionMainPanellin6", resourceCulture);
            }
        }

        public static string DelSubscriptionMainPanellin7 {
            get {
                return ResourceManager.GetString("DelSubscriptionMainPanellin7", resourceCulture);
            }
        }

        public static string DelSubscriptionMainPanellin8 {
            get {
                return ResourceManager.GetString("DelSubscriptionMainPanellin8", resourceCulture);
            }
        }

        public static string DelSubscriptionMainPanellin9 {
            get {
                return ResourceManager.GetString("DelSubscriptionMainPanellin9", resourceCulture);
            }
        }

        public static string DelSubscriptionStep1Copy1 {
            get {
                return ResourceManager.GetString("DelSubscriptionStep1Copy1", resourceCulture);
            }
        }

        public static string DelSubscriptionStep1Copy2 {
            get {
                return ResourceManager.GetString("DelSubscriptionStep1Copy2", resourceCulture);
            }
        }

        public static string DelSubscriptionStep1Copy3 {
            get {
                return ResourceManager.GetString("DelSubscriptionStep1Copy3", resourceCulture);
            }
        }

        public static string DelSubscriptionStep1Copy4 {
            get {
                return ResourceManager.GetString("DelSubscriptionStep1Copy4", resourceCulture);
            }
        }

        public static string DelSubscriptionStep2Copy1 {
            get {
                return ResourceManager.GetString("DelSubscriptionStep2Copy1", resourceCulture);
            }
        }

        public static string DelSubscriptionStep2Copy2 {
            get {
                return ResourceManager.GetString("DelSubscriptionStep2Copy2", resourceCulture);
            }
        }

        public static string DelSubscriptionStep2Copy3 {
            get {
                return ResourceManager.GetString("DelSubscriptionStep2Copy3", resourceCulture);
            }
        }

        public static string DelSubscriptionStep2Copy4 {
            get {
                return ResourceManager.GetString("DelSubscriptionStep2Copy4", resourceCulture);
            }
        }

        public static string DelSubscriptionStep2Copy5 {
            get {
                return ResourceManager.GetString("DelSubscriptionStep2Copy5", resourceCulture);
            }
        }

        public static string DelSubscriptionStep3Copy1 {
            get {
                return ResourceManager.GetString("DelSubscriptionStep3Copy1", resourceCulture);
            }
        }

        public static string DelSubscriptionStep3Copy2 {
            get {
                return ResourceManager.GetString("DelSubscriptionStep3Copy2", resourceCulture);
            }
        }

        public static string DelSubscriptionStep3Copy3 {
            get {
                return ResourceManager.GetString("DelSubscriptionStep3Copy3", resourceCulture);
            }
        }

        public static string DependencyCircularError {
            get {
                return ResourceManager.GetString("DependencyCircularError", resourceCulture);
            }
        }

        public static string DependencyLinkExists {
            get {
                return ResourceManager.GetString("DependencyLinkExists", resourceCulture);
            }
        }

        public static string Descending {
            get {
                return ResourceManager.GetString("Descending", resourceCulture);
            }
        }

        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }

        public static string DescriptionLeavePolicyHr {
            get {
                return ResourceManager.GetString("DescriptionLeavePolicyHr", resourceCulture);
            }
        }

        public static string DescriptionPublicCalendar {
            get {
                return ResourceManager.GetString("DescriptionPublicCalendar", resourceCulture);
            }
        }

        public static string Design {
            get {
                return ResourceManager.GetString("Design", resourceCulture);
            }
        }

        public static string DesignDevelopment {
            get {
                return ResourceManager.GetString("DesignDevelopment", resourceCulture);
            }
        }

        public static string DesignDocumentation {
            get {
                return ResourceManager.GetString("DesignDocumentation", resourceCulture);
            }
        }

        public static string DesignServices {
            get {
                return ResourceManager.GetString("DesignServices", resourceCulture);
            }
        }

        public static string DesignsFor {
            get {
                return ResourceManager.GetString("DesignsFor", resourceCulture);
            }
        }

        public static string DesignTenderAward {
            get {
                return ResourceManager.GetString("DesignTenderAward", resourceCulture);
            }
        }

        public static string DestinationOrganisation {
            get {
                return ResourceManager.GetString("DestinationOrganisation", resourceCulture);
            }
        }

        public static string Detail {
            get {
                return ResourceManager.GetString("Detail", resourceCulture);
            }
        }

        public static string DetailedDesign {
            get {
                return ResourceManager.GetString("DetailedDesign", resourceCulture);
            }
        }

        public static string Details {
            get {
                return ResourceManager.GetString("Details", resourceCulture);
            }
        }

        public static string DevelopementAssesment {
            get {
                return ResourceManager.GetString("DevelopementAssesment", resourceCulture);
            }
        }

        public static string Developer {
            get {
                return ResourceManager.GetString("Developer", resourceCulture);
            }
        }

        public static string DeveloperAccess {
            get {
                return ResourceManager.GetString("DeveloperAccess", resourceCulture);
            }
        }

        public static string Development {
            get {
                return ResourceManager.GetString("Development", resourceCulture);
            }
        }

        public static string DevelopmentApplications {
            get {
                return ResourceManager.GetString("DevelopmentApplications", resourceCulture);
            }
        }

        public static string DevelopmentAssessment {
            get {
                return ResourceManager.GetString("DevelopmentAssessment", resourceCulture);
            }
        }

        public static string DevelopmentManagement {
            get {
                return ResourceManager.GetString("DevelopmentManagement", resourceCulture);
            }
        }

        public static string DevelopmentPlanning {
            get {
                return ResourceManager.GetString("DevelopmentPlanning", resourceCulture);
            }
        }

        public static string DifferentCustomFieldNumber {
            get {
                return ResourceManager.GetString("DifferentCustomFieldNumber", resourceCulture);
            }
        }

        public static string DifferentFromOrganisation {
            get {
                return ResourceManager.GetString("DifferentFromOrganisation", resourceCulture);
            }
        }

        public static string DifficultCustomer {
            get {
                return ResourceManager.GetString("DifficultCustomer", resourceCulture);
            }
        }

        public static string Dilapidation {
            get {
                return ResourceManager.GetString("Dilapidation", resourceCulture);
            }
        }

        public static string Direction {
            get {
                return ResourceManager.GetString("Direction", resourceCulture);
            }
        }

        public static string Director {
            get {
                return ResourceManager.GetString("Director", resourceCulture);
            }
        }

        public static string DirectorMeetings {
            get {
                return ResourceManager.GetString("DirectorMeetings", resourceCulture);
            }
        }

        public static string Directory_Sync_Folder_Name_Structure {
            get {
                return ResourceManager.GetString("Directory_Sync_Folder_Name_Structure", resourceCulture);
            }
        }

        public static string DirectReport {
            get {
                return ResourceManager.GetString("DirectReport", resourceCulture);
            }
        }

        public static string DirectReports {
            get {
                return ResourceManager.GetString("DirectReports", resourceCulture);
            }
        }

        public static string DirectTransfer {
            get {
                return ResourceManager.GetString("DirectTransfer", resourceCulture);
            }
        }

        public static string Disable {
            get {
                return ResourceManager.GetString("Disable", resourceCulture);
            }
        }

        public static string Disable_Auto_Budget_Modal_Message {
            get {
                return ResourceManager.GetString("Disable_Auto_Budget_Modal_Message", resourceCulture);
            }
        }

        public static string Disable_Auto_Budget_Modal_Title {
            get {
                return ResourceManager.GetString("Disable_Auto_Budget_Modal_Title", resourceCulture);
            }
        }

        public static string Disable_sharepoint {
            get {
                return ResourceManager.GetString("Disable_sharepoint", resourceCulture);
            }
        }

        public static string Disable_windows_file_server {
            get {
                return ResourceManager.GetString("Disable_windows_file_server", resourceCulture);
            }
        }

        public static string Disable_Workspace {
            get {
                return ResourceManager.GetString("Disable_Workspace", resourceCulture);
            }
        }

        public static string DisableCategories {
            get {
                return ResourceManager.GetString("DisableCategories", resourceCulture);
            }
        }

        public static string DisableCategoryGroupingInBudget {
            get {
                return ResourceManager.GetString("DisableCategoryGroupingInBudget", resourceCulture);
            }
        }

        public static string Disabled_Credit_Ex_Tax_Tooltip {
            get {
                return ResourceManager.GetString("Disabled_Credit_Ex_Tax_Tooltip", resourceCulture);
            }
        }

        public static string DisableDCContent {
            get {
                return ResourceManager.GetString("DisableDCContent", resourceCulture);
            }
        }

        public static string DISABLEDOPPORTUNITYCARD {
            get {
                return ResourceManager.GetString("DISABLEDOPPORTUNITYCARD", resourceCulture);
            }
        }

        public static string DisableEmailFilingMessage {
            get {
                return ResourceManager.GetString("DisableEmailFilingMessage", resourceCulture);
            }
        }

        public static string DisableEMContent {
            get {
                return ResourceManager.GetString("DisableEMContent", resourceCulture);
            }
        }

        public static string DisableSPContent {
            get {
                return ResourceManager.GetString("DisableSPContent", resourceCulture);
            }
        }

        public static string DisableUWContent {
            get {
                return ResourceManager.GetString("DisableUWContent", resourceCulture);
            }
        }

        public static string Disbursed {
            get {
                return ResourceManager.GetString("Disbursed", resourceCulture);
            }
        }

        public static string DisbursedUnits {
            get {
                return ResourceManager.GetString("DisbursedUnits", resourceCulture);
            }
        }

        public static string Disbursement {
            get {
                return ResourceManager.GetString("Disbursement", resourceCulture);
            }
        }

        public static string Disbursements {
            get {
                return ResourceManager.GetString("Disbursements", resourceCulture);
            }
        }

        public static string DisburseToProject {
            get {
                return ResourceManager.GetString("DisburseToProject", resourceCulture);
            }
        }

        public static string DiscardChanges {
            get {
                return ResourceManager.GetString("DiscardChanges", resourceCulture);
            }
        }

        public static string Discipline {
            get {
                return ResourceManager.GetString("Discipline", resourceCulture);
            }
        }

        public static string DisciplineAccountCode {
            get {
                return ResourceManager.GetString("DisciplineAccountCode", resourceCulture);
            }
        }

        public static string DisciplineCode {
            get {
                return ResourceManager.GetString("DisciplineCode", resourceCulture);
            }
        }

        public static string DisciplineCodeFailed {
            get {
                return ResourceManager.GetString("DisciplineCodeFailed", resourceCulture);
            }
        }

        public static string DisciplineCodeSuccess {
            get {
                return ResourceManager.GetString("DisciplineCodeSuccess", resourceCulture);
            }
        }

        public static string DisciplineDescriptionIsNotSet {
            get {
                return ResourceManager.GetString("DisciplineDescriptionIsNotSet", resourceCulture);
            }
        }

        public static string DisciplineLiabilityAccountCode {
            get {
                return ResourceManager.GetString("DisciplineLiabilityAccountCode", resourceCulture);
            }
        }

        public static string DisciplineNameIsNotSetYet {
            get {
                return ResourceManager.GetString("DisciplineNameIsNotSetYet", resourceCulture);
            }
        }

        public static string Disciplines {
            get {
                return ResourceManager.GetString("Disciplines", resourceCulture);
            }
        }

        public static string Disconnect {
            get {
                return ResourceManager.GetString("Disconnect", resourceCulture);
            }
        }

        public static string Discount {
            get {
                return ResourceManager.GetString("Discount", resourceCulture);
            }
        }

        public static string DiscountPercent {
            get {
                return ResourceManager.GetString("DiscountPercent", resourceCulture);
            }
        }

        public static string Discovery {
            get {
                return ResourceManager.GetString("Discovery", resourceCulture);
            }
        }

        public static string DisplayLanguage {
            get {
                return ResourceManager.GetString("DisplayLanguage", resourceCulture);
            }
        }


        public static string DistributionList {
            get {
                return ResourceManager.GetString("DistributionList", resourceCulture);
            }
        }

        public static string DNSProviderInfo {
            get {
                return ResourceManager.GetString("DNSProviderInfo", resourceCulture);
            }
        }

        public static string DNSProviderLabel {
            get {
                return ResourceManager.GetString("DNSProviderLabel", resourceCulture);
            }
        }

        public static string Document {
            get {
                return ResourceManager.GetString("Document", resourceCulture);
            }
        }

        public static string Document_LC {
            get {
                return ResourceManager.GetString("Document_LC", resourceCulture);
            }
        }

        public static string Documentation {
            get {
                return ResourceManager.GetString("Documentation", resourceCulture);
            }
        }

        public static string DocumentCheckedOutInSynergy {
            get {
                return ResourceManager.GetString("DocumentCheckedOutInSynergy", resourceCulture);
            }
        }

        public static string DocumentContent {
            get {
                return ResourceManager.GetString("DocumentContent", resourceCulture);
            }
        }

        public static string DocumentControl {
            get {
                return ResourceManager.GetString("DocumentControl", resourceCulture);
            }
        }

        public static string DocumentFileTypes {
            get {
                return ResourceManager.GetString("DocumentFileTypes", resourceCulture);
            }
        }

        public static string DocumentHasBeenDownloadedAsPartOf {
            get {
                return ResourceManager.GetString("DocumentHasBeenDownloadedAsPartOf", resourceCulture);
            }
        }

        public static string DocumentLibrary {
            get {
                return ResourceManager.GetString("DocumentLibrary", resourceCulture);
            }
        }

        public static string DocumentLockedInSynergy {
            get {
                return ResourceManager.GetString("DocumentLockedInSynergy", resourceCulture);
            }
        }

        public static string DocumentName {
            get {
                return ResourceManager.GetString("DocumentName", resourceCulture);
            }
        }

        public static string DocumentNameConflictKeepSeparate {
            get {
                return ResourceManager.GetString("DocumentNameConflictKeepSeparate", resourceCulture);
            }
        }

        public static string DocumentNameConflictUpdateExisting {
            get {
                return ResourceManager.GetString("DocumentNameConflictUpdateExisting", resourceCulture);
            }
        }

        public static string DocumentNumber {
            get {
                return ResourceManager.GetString("DocumentNumber", resourceCulture);
            }
        }

        public static string DocumentNumberIsNotUnique {
            get {
                return ResourceManager.GetString("DocumentNumberIsNotUnique", resourceCulture);
            }
        }

        public static string DocumentPrefixes {
            get {
                return ResourceManager.GetString("DocumentPrefixes", resourceCulture);
            }
        }

        public static string DocumentPreviewPlaceholder {
            get {
                return ResourceManager.GetString("DocumentPreviewPlaceholder", resourceCulture);
            }
        }

        public static string DocumentRegex {
            get {
                return ResourceManager.GetString("DocumentRegex", resourceCulture);
            }
        }

        public static string DocumentRegister {
            get {
                return ResourceManager.GetString("DocumentRegister", resourceCulture);
            }
        }

        public static string DocumentRegisterTitle {
            get {
                return ResourceManager.GetString("DocumentRegisterTitle", resourceCulture);
            }
        }

        public static string Documents {
            get {
                return ResourceManager.GetString("Documents", resourceCulture);
            }
        }

        public static string Documents_LC {
            get {
                return ResourceManager.GetString("Documents_LC", resourceCulture);
            }
        }

        public static string DocumentScales {
            get {
                return ResourceManager.GetString("DocumentScales", resourceCulture);
            }
        }

        public static string DocumentSecurity {
            get {
                return ResourceManager.GetString("DocumentSecurity", resourceCulture);
            }
        }

        public static string DocumentShare {
            get {
                return ResourceManager.GetString("DocumentShare", resourceCulture);
            }
        }

        public static string DocumentShares {
            get {
                return ResourceManager.GetString("DocumentShares", resourceCulture);
            }
        }

        public static string DocumentSizes {
            get {
                return ResourceManager.GetString("DocumentSizes", resourceCulture);
            }
        }

        public static string DocumentTemplate {
            get {
                return ResourceManager.GetString("DocumentTemplate", resourceCulture);
            }
        }

        public static string DocumentTemplates {
            get {
                return ResourceManager.GetString("DocumentTemplates", resourceCulture);
            }
        }

        public static string DocumentType {
            get {
                return ResourceManager.GetString("DocumentType", resourceCulture);
            }
        }

        public static string DocumentTypes {
            get {
                return ResourceManager.GetString("DocumentTypes", resourceCulture);
            }
        }

        public static string DocumentWithSameNameAlreadyExists {
            get {
                return ResourceManager.GetString("DocumentWithSameNameAlreadyExists", resourceCulture);
            }
        }

        public static string DocumentXHasBeenAdded {
            get {
                return ResourceManager.GetString("DocumentXHasBeenAdded", resourceCulture);
            }
        }

        public static string DocumentXHasBeenDeleted {
            get {
                return ResourceManager.GetString("DocumentXHasBeenDeleted", resourceCulture);
            }
        }

        public static string DocumentXHasBeenUpdated {
            get {
                return ResourceManager.GetString("DocumentXHasBeenUpdated", resourceCulture);
            }
        }

        public static string DocumentXYZCheckOutHasBeenCancelled {
            get {
                return ResourceManager.GetString("DocumentXYZCheckOutHasBeenCancelled", resourceCulture);
            }
        }

        public static string DocumentXYZHasBeenCheckedIn {
            get {
                return ResourceManager.GetString("DocumentXYZHasBeenCheckedIn", resourceCulture);
            }
        }

        public static string DocumentXYZHasBeenCheckedOut {
            get {
                return ResourceManager.GetString("DocumentXYZHasBeenCheckedOut", resourceCulture);
            }
        }

        public static string DocumentXYZHasBeenDeletedLatestRevision {
            get {
                return ResourceManager.GetString("DocumentXYZHasBeenDeletedLatestRevision", resourceCulture);
            }
        }

        public static string DocumentXYZHasBeenPreviouslyIssuedAndCannotBeDeleted {
            get {
                return ResourceManager.GetString("DocumentXYZHasBeenPreviouslyIssuedAndCannotBeDeleted", resourceCulture);
            }
        }

        public static string DocumentXYZHasBeenRenamedToABC {
            get {
                return ResourceManager.GetString("DocumentXYZHasBeenRenamedToABC", resourceCulture);
            }
        }

        public static string DocumentXYZHasBeenRequestedToBeCheckedIn {
            get {
                return ResourceManager.GetString("DocumentXYZHasBeenRequestedToBeCheckedIn", resourceCulture);
            }
        }

        public static string DocumentXYZHasBeenUpdatedWithNewVersion {
            get {
                return ResourceManager.GetString("DocumentXYZHasBeenUpdatedWithNewVersion", resourceCulture);
            }
        }

        public static string DocumentXYZHasBeenUpdatedWithVersionABC {
            get {
                return ResourceManager.GetString("DocumentXYZHasBeenUpdatedWithVersionABC", resourceCulture);
            }
        }

        public static string DocumentXYZIsCheckedOutByUserFullName {
            get {
                return ResourceManager.GetString("DocumentXYZIsCheckedOutByUserFullName", resourceCulture);
            }
        }

        public static string DocumentXYZIsCurrentlyLockedAndCannotBeDeleted {
            get {
                return ResourceManager.GetString("DocumentXYZIsCurrentlyLockedAndCannotBeDeleted", resourceCulture);
            }
        }

        public static string DocumentXYZIsCurrentlySharedAndCannotBeDeleted {
            get {
                return ResourceManager.GetString("DocumentXYZIsCurrentlySharedAndCannotBeDeleted", resourceCulture);
            }
        }

        public static string Domain {
            get {
                return ResourceManager.GetString("Domain", resourceCulture);
            }
        }

        public static string DomainVerification_InvalidDkim {
            get {
                return ResourceManager.GetString("DomainVerification_InvalidDkim", resourceCulture);
            }
        }

        public static string DomainVerification_InvalidDomain {
            get {
                return ResourceManager.GetString("DomainVerification_InvalidDomain", resourceCulture);
            }
        }

        public static string DomainVerification_InvalidSpf {
            get {
                return ResourceManager.GetString("DomainVerification_InvalidSpf", resourceCulture);
            }
        }

        public static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }

        public static string Done_Column_Empty {
            get {
                return ResourceManager.GetString("Done_Column_Empty", resourceCulture);
            }
        }

        public static string DoNotCreateFoldersForPriorYearProjects {
            get {
                return ResourceManager.GetString("DoNotCreateFoldersForPriorYearProjects", resourceCulture);
            }
        }

        public static string DoNotModify {
            get {
                return ResourceManager.GetString("DoNotModify", resourceCulture);
            }
        }

        public static string Dont_Send_Yet {
            get {
                return ResourceManager.GetString("Dont_Send_Yet", resourceCulture);
            }
        }

        public static string DontShowThisAgain {
            get {
                return ResourceManager.GetString("DontShowThisAgain", resourceCulture);
            }
        }

        public static string DoubleTime {
            get {
                return ResourceManager.GetString("DoubleTime", resourceCulture);
            }
        }

        public static string DowngradeToBussinessWarningMessage {
            get {
                return ResourceManager.GetString("DowngradeToBussinessWarningMessage", resourceCulture);
            }
        }

        public static string DowngradeToProfessionalWarningMessage {
            get {
                return ResourceManager.GetString("DowngradeToProfessionalWarningMessage", resourceCulture);
            }
        }

        public static string DowngradeWarningMessage {
            get {
                return ResourceManager.GetString("DowngradeWarningMessage", resourceCulture);
            }
        }

        public static string DowngradeWarningMessage1 {
            get {
                return ResourceManager.GetString("DowngradeWarningMessage1", resourceCulture);
            }
        }

        public static string DowngradeWarningMessage2 {
            get {
                return ResourceManager.GetString("DowngradeWarningMessage2", resourceCulture);
            }
        }

        public static string Download {
            get {
                return ResourceManager.GetString("Download", resourceCulture);
            }
        }

        public static string Download_As_Email {
            get {
                return ResourceManager.GetString("Download_As_Email", resourceCulture);
            }
        }

        public static string Download_As_Text {
            get {
                return ResourceManager.GetString("Download_As_Text", resourceCulture);
            }
        }

        public static string Download_skipped_financial_records {
            get {
                return ResourceManager.GetString("Download_skipped_financial_records", resourceCulture);
            }
        }

        public static string DownloadAsZip {
            get {
                return ResourceManager.GetString("DownloadAsZip", resourceCulture);
            }
        }

        public static string DownloadDocx {
            get {
                return ResourceManager.GetString("DownloadDocx", resourceCulture);
            }
        }

        public static string Downloaded {
            get {
                return ResourceManager.GetString("Downloaded", resourceCulture);
            }
        }

        public static string Downloaded_Date {
            get {
                return ResourceManager.GetString("Downloaded_Date", resourceCulture);
            }
        }

        public static string DownloadedOn {
            get {
                return ResourceManager.GetString("DownloadedOn", resourceCulture);
            }
        }

        public static string DownloadedVersion {
            get {
                return ResourceManager.GetString("DownloadedVersion", resourceCulture);
            }
        }

        public static string DownloadFile {
            get {
                return ResourceManager.GetString("DownloadFile", resourceCulture);
            }
        }

        public static string DownloadLayoutForEdit {
            get {
                return ResourceManager.GetString("DownloadLayoutForEdit", resourceCulture);
            }
        }

        public static string DOWNLOADPROJECTTEMPLATE {
            get {
                return ResourceManager.GetString("DOWNLOADPROJECTTEMPLATE", resourceCulture);
            }
        }

        public static string DownloadSkippedContacts {
            get {
                return ResourceManager.GetString("DownloadSkippedContacts", resourceCulture);
            }
        }

        public static string DownloadSkippedInvoices {
            get {
                return ResourceManager.GetString("DownloadSkippedInvoices", resourceCulture);
            }
        }

        public static string DownloadSkippedLeaveBalance {
            get {
                return ResourceManager.GetString("DownloadSkippedLeaveBalance", resourceCulture);
            }
        }

        public static string DownloadSkippedRows {
            get {
                return ResourceManager.GetString("DownloadSkippedRows", resourceCulture);
            }
        }

        public static string DownloadSkippedStaff {
            get {
                return ResourceManager.GetString("DownloadSkippedStaff", resourceCulture);
            }
        }

        public static string DOWNLOADSTAGETEMPLATE {
            get {
                return ResourceManager.GetString("DOWNLOADSTAGETEMPLATE", resourceCulture);
            }
        }

        public static string DownloadVarianceDetails {
            get {
                return ResourceManager.GetString("DownloadVarianceDetails", resourceCulture);
            }
        }

        public static string DoYouWantToDeleteFromSharePoint {
            get {
                return ResourceManager.GetString("DoYouWantToDeleteFromSharePoint", resourceCulture);
            }
        }

        public static string DoYouWantToDeleteXYZ {
            get {
                return ResourceManager.GetString("DoYouWantToDeleteXYZ", resourceCulture);
            }
        }

        public static string Draft {
            get {
                return ResourceManager.GetString("Draft", resourceCulture);
            }
        }

        public static string Draft_Invoice {
            get {
                return ResourceManager.GetString("Draft_Invoice", resourceCulture);
            }
        }

        public static string Draft_Return_To_WIP {
            get {
                return ResourceManager.GetString("Draft_Return_To_WIP", resourceCulture);
            }
        }

        public static string DraftCredit {
            get {
                return ResourceManager.GetString("DraftCredit", resourceCulture);
            }
        }

        public static string Drafting {
            get {
                return ResourceManager.GetString("Drafting", resourceCulture);
            }
        }

        public static string DraftInvoice {
            get {
                return ResourceManager.GetString("DraftInvoice", resourceCulture);
            }
        }

        public static string DraftInvoice2 {
            get {
                return ResourceManager.GetString("DraftInvoice2", resourceCulture);
            }
        }

        public static string DraftInvoiceCreated {
            get {
                return ResourceManager.GetString("DraftInvoiceCreated", resourceCulture);
            }
        }

        public static string DraftInvoiceLower {
            get {
                return ResourceManager.GetString("DraftInvoiceLower", resourceCulture);
            }
        }

        public static string DraftInvoicesCannotBeSent {
            get {
                return ResourceManager.GetString("DraftInvoicesCannotBeSent", resourceCulture);
            }
        }

        public static string DraftInvoicesExist {
            get {
                return ResourceManager.GetString("DraftInvoicesExist", resourceCulture);
            }
        }

        public static string DraftNumber {
            get {
                return ResourceManager.GetString("DraftNumber", resourceCulture);
            }
        }

        public static string Draftsperson {
            get {
                return ResourceManager.GetString("Draftsperson", resourceCulture);
            }
        }

        public static string DraftStatus {
            get {
                return ResourceManager.GetString("DraftStatus", resourceCulture);
            }
        }

        public static string DraftStatusType {
            get {
                return ResourceManager.GetString("DraftStatusType", resourceCulture);
            }
        }

        public static string Drawdown {
            get {
                return ResourceManager.GetString("Drawdown", resourceCulture);
            }
        }

        public static string DrawDownNow {
            get {
                return ResourceManager.GetString("DrawDownNow", resourceCulture);
            }
        }

        public static string DropDownList {
            get {
                return ResourceManager.GetString("DropDownList", resourceCulture);
            }
        }

        public static string Due {
            get {
                return ResourceManager.GetString("Due", resourceCulture);
            }
        }

        public static string Due_Date {
            get {
                return ResourceManager.GetString("Due_Date", resourceCulture);
            }
        }

        public static string DueDate {
            get {
                return ResourceManager.GetString("DueDate", resourceCulture);
            }
        }

        public static string DueDateAusTime {
            get {
                return ResourceManager.GetString("DueDateAusTime", resourceCulture);
            }
        }

        public static string DueDiligence {
            get {
                return ResourceManager.GetString("DueDiligence", resourceCulture);
            }
        }

        public static string DueThisMonth {
            get {
                return ResourceManager.GetString("DueThisMonth", resourceCulture);
            }
        }

        public static string Duplicate {
            get {
                return ResourceManager.GetString("Duplicate", resourceCulture);
            }
        }

        public static string DuplicateInvoiceNumberWarning {
            get {
                return ResourceManager.GetString("DuplicateInvoiceNumberWarning", resourceCulture);
            }
        }

        public static string DuplicateName {
            get {
                return ResourceManager.GetString("DuplicateName", resourceCulture);
            }
        }

        public static string DuplicatePhase {
            get {
                return ResourceManager.GetString("DuplicatePhase", resourceCulture);
            }
        }

        public static string DuplicateStage {
            get {
                return ResourceManager.GetString("DuplicateStage", resourceCulture);
            }
        }

        public static string DuplicateTemplate {
            get {
                return ResourceManager.GetString("DuplicateTemplate", resourceCulture);
            }
        }

        public static string DuplicateTerm {
            get {
                return ResourceManager.GetString("DuplicateTerm", resourceCulture);
            }
        }

        public static string Duration {
            get {
                return ResourceManager.GetString("Duration", resourceCulture);
            }
        }

        public static string DustMonitoring {
            get {
                return ResourceManager.GetString("DustMonitoring", resourceCulture);
            }
        }

        public static string EARNED {
            get {
                return ResourceManager.GetString("EARNED", resourceCulture);
            }
        }

        public static string EarnedSchedule {
            get {
                return ResourceManager.GetString("EarnedSchedule", resourceCulture);
            }
        }

        public static string EarnedScheduledVariancePercentage {
            get {
                return ResourceManager.GetString("EarnedScheduledVariancePercentage", resourceCulture);
            }
        }

        public static string EarnedScheduleVariance {
            get {
                return ResourceManager.GetString("EarnedScheduleVariance", resourceCulture);
            }
        }

        public static string EARNEDVALUEREPORT {
            get {
                return ResourceManager.GetString("EARNEDVALUEREPORT", resourceCulture);
            }
        }

        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }

        public static string Edit_Configuration {
            get {
                return ResourceManager.GetString("Edit_Configuration", resourceCulture);
            }
        }

        public static string EditAddresses {
            get {
                return ResourceManager.GetString("EditAddresses", resourceCulture);
            }
        }

        public static string EditBill {
            get {
                return ResourceManager.GetString("EditBill", resourceCulture);
            }
        }

        public static string EditBills {
            get {
                return ResourceManager.GetString("EditBills", resourceCulture);
            }
        }

        public static string EditBudget {
            get {
                return ResourceManager.GetString("EditBudget", resourceCulture);
            }
        }

        public static string EditBudgetNote {
            get {
                return ResourceManager.GetString("EditBudgetNote", resourceCulture);
            }
        }

        public static string EditColumn {
            get {
                return ResourceManager.GetString("EditColumn", resourceCulture);
            }
        }

        public static string EditCommunicationCategory {
            get {
                return ResourceManager.GetString("EditCommunicationCategory", resourceCulture);
            }
        }

        public static string EditContacts {
            get {
                return ResourceManager.GetString("EditContacts", resourceCulture);
            }
        }

        public static string EditContactStatus {
            get {
                return ResourceManager.GetString("EditContactStatus", resourceCulture);
            }
        }

        public static string EditContractor {
            get {
                return ResourceManager.GetString("EditContractor", resourceCulture);
            }
        }

        public static string EditCostCentre {
            get {
                return ResourceManager.GetString("EditCostCentre", resourceCulture);
            }
        }

        public static string EditCreditNumber {
            get {
                return ResourceManager.GetString("EditCreditNumber", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
