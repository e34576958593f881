namespace Bralario.L10n {
    
    
    public partial class Strings {
        
        public static string EditCurrency {
            get {
                return ResourceManager.GetString("EditCurrency", resourceCulture);
            }
        }
        
        public static string EditCustomField {
            get {
                return ResourceManager.GetString("EditCustomField", resourceCulture);
            }
        }
        
        public static string EditDatesAtStageLevelToExtendTimeslot {
            get {
                return ResourceManager.GetString("EditDatesAtStageLevelToExtendTimeslot", resourceCulture);
            }
        }
        
        public static string EditDetails {
            get {
                return ResourceManager.GetString("EditDetails", resourceCulture);
            }
        }
        
        public static string EditDocumentFileType {
            get {
                return ResourceManager.GetString("EditDocumentFileType", resourceCulture);
            }
        }
        
        public static string EditDocumentPrefix {
            get {
                return ResourceManager.GetString("EditDocumentPrefix", resourceCulture);
            }
        }
        
        public static string EditDocumentScale {
            get {
                return ResourceManager.GetString("EditDocumentScale", resourceCulture);
            }
        }
        
        public static string EditDocumentSize {
            get {
                return ResourceManager.GetString("EditDocumentSize", resourceCulture);
            }
        }
        
        public static string EditDocumentType {
            get {
                return ResourceManager.GetString("EditDocumentType", resourceCulture);
            }
        }
        
        public static string EditFilters {
            get {
                return ResourceManager.GetString("EditFilters", resourceCulture);
            }
        }
        
        public static string EditFolder {
            get {
                return ResourceManager.GetString("EditFolder", resourceCulture);
            }
        }
        
        public static string EditForecast {
            get {
                return ResourceManager.GetString("EditForecast", resourceCulture);
            }
        }
        
        public static string EditInSharePoint {
            get {
                return ResourceManager.GetString("EditInSharePoint", resourceCulture);
            }
        }
        
        public static string EditInSharepointError {
            get {
                return ResourceManager.GetString("EditInSharepointError", resourceCulture);
            }
        }
        
        public static string EditInTheSchedule {
            get {
                return ResourceManager.GetString("EditInTheSchedule", resourceCulture);
            }
        }
        
        public static string EditInvoice {
            get {
                return ResourceManager.GetString("EditInvoice", resourceCulture);
            }
        }
        
        public static string EditInvoiceNumber {
            get {
                return ResourceManager.GetString("EditInvoiceNumber", resourceCulture);
            }
        }
        
        public static string EditInvoiceTerm {
            get {
                return ResourceManager.GetString("EditInvoiceTerm", resourceCulture);
            }
        }
        
        public static string EditLayout {
            get {
                return ResourceManager.GetString("EditLayout", resourceCulture);
            }
        }
        
        public static string EditLeavePolicy {
            get {
                return ResourceManager.GetString("EditLeavePolicy", resourceCulture);
            }
        }
        
        public static string EditLockDate {
            get {
                return ResourceManager.GetString("EditLockDate", resourceCulture);
            }
        }
        
        public static string EditLogo {
            get {
                return ResourceManager.GetString("EditLogo", resourceCulture);
            }
        }
        
        public static string EditNote {
            get {
                return ResourceManager.GetString("EditNote", resourceCulture);
            }
        }
        
        public static string EditNow {
            get {
                return ResourceManager.GetString("EditNow", resourceCulture);
            }
        }
        
        public static string EditOfficeExpense {
            get {
                return ResourceManager.GetString("EditOfficeExpense", resourceCulture);
            }
        }
        
        public static string EditOfficeTask {
            get {
                return ResourceManager.GetString("EditOfficeTask", resourceCulture);
            }
        }
        
        public static string EditOvertime {
            get {
                return ResourceManager.GetString("EditOvertime", resourceCulture);
            }
        }
        
        public static string EditPaymentTerm {
            get {
                return ResourceManager.GetString("EditPaymentTerm", resourceCulture);
            }
        }
        
        public static string EditPaymentType {
            get {
                return ResourceManager.GetString("EditPaymentType", resourceCulture);
            }
        }
        
        public static string EditPersonnel {
            get {
                return ResourceManager.GetString("EditPersonnel", resourceCulture);
            }
        }
        
        public static string EDITPHASE {
            get {
                return ResourceManager.GetString("EDITPHASE", resourceCulture);
            }
        }
        
        public static string EditPriceLine {
            get {
                return ResourceManager.GetString("EditPriceLine", resourceCulture);
            }
        }
        
        public static string EditProfile {
            get {
                return ResourceManager.GetString("EditProfile", resourceCulture);
            }
        }
        
        public static string EditProjectAndStageStatus {
            get {
                return ResourceManager.GetString("EditProjectAndStageStatus", resourceCulture);
            }
        }
        
        public static string EditProjectContact {
            get {
                return ResourceManager.GetString("EditProjectContact", resourceCulture);
            }
        }
        
        public static string EditProjectNumber {
            get {
                return ResourceManager.GetString("EditProjectNumber", resourceCulture);
            }
        }
        
        public static string EditProjectTask {
            get {
                return ResourceManager.GetString("EditProjectTask", resourceCulture);
            }
        }
        
        public static string EditProjectTemplate {
            get {
                return ResourceManager.GetString("EditProjectTemplate", resourceCulture);
            }
        }
        
        public static string EditProposalSuccessFactor {
            get {
                return ResourceManager.GetString("EditProposalSuccessFactor", resourceCulture);
            }
        }
        
        public static string EditPurchaseOrder {
            get {
                return ResourceManager.GetString("EditPurchaseOrder", resourceCulture);
            }
        }
        
        public static string EditRateGroupDisabled {
            get {
                return ResourceManager.GetString("EditRateGroupDisabled", resourceCulture);
            }
        }
        
        public static string EditRates {
            get {
                return ResourceManager.GetString("EditRates", resourceCulture);
            }
        }
        
        public static string EditReasonCode {
            get {
                return ResourceManager.GetString("EditReasonCode", resourceCulture);
            }
        }
        
        public static string EditReportSchedule {
            get {
                return ResourceManager.GetString("EditReportSchedule", resourceCulture);
            }
        }
        
        public static string EditRevenueForecastAndPlanningResourcePlanner {
            get {
                return ResourceManager.GetString("EditRevenueForecastAndPlanningResourcePlanner", resourceCulture);
            }
        }
        
        public static string EditRole {
            get {
                return ResourceManager.GetString("EditRole", resourceCulture);
            }
        }
        
        public static string EditSchedule {
            get {
                return ResourceManager.GetString("EditSchedule", resourceCulture);
            }
        }
        
        public static string EditSorting {
            get {
                return ResourceManager.GetString("EditSorting", resourceCulture);
            }
        }
        
        public static string EditStaff {
            get {
                return ResourceManager.GetString("EditStaff", resourceCulture);
            }
        }
        
        public static string EditStaffHigherLevel {
            get {
                return ResourceManager.GetString("EditStaffHigherLevel", resourceCulture);
            }
        }
        
        public static string EDITSTAGE {
            get {
                return ResourceManager.GetString("EDITSTAGE", resourceCulture);
            }
        }
        
        public static string EditStatusDisabled {
            get {
                return ResourceManager.GetString("EditStatusDisabled", resourceCulture);
            }
        }
        
        public static string EditSubmittal {
            get {
                return ResourceManager.GetString("EditSubmittal", resourceCulture);
            }
        }
        
        public static string EditSubscriptionAddon {
            get {
                return ResourceManager.GetString("EditSubscriptionAddon", resourceCulture);
            }
        }
        
        public static string EditTaxComponent {
            get {
                return ResourceManager.GetString("EditTaxComponent", resourceCulture);
            }
        }
        
        public static string EditTaxLine {
            get {
                return ResourceManager.GetString("EditTaxLine", resourceCulture);
            }
        }
        
        public static string EditTemplate {
            get {
                return ResourceManager.GetString("EditTemplate", resourceCulture);
            }
        }
        
        public static string EditTerm {
            get {
                return ResourceManager.GetString("EditTerm", resourceCulture);
            }
        }
        
        public static string EditTimes {
            get {
                return ResourceManager.GetString("EditTimes", resourceCulture);
            }
        }
        
        public static string EditTimesheetTask {
            get {
                return ResourceManager.GetString("EditTimesheetTask", resourceCulture);
            }
        }
        
        public static string EditTitle {
            get {
                return ResourceManager.GetString("EditTitle", resourceCulture);
            }
        }
        
        public static string EditToDo {
            get {
                return ResourceManager.GetString("EditToDo", resourceCulture);
            }
        }
        
        public static string EditTransactionNote {
            get {
                return ResourceManager.GetString("EditTransactionNote", resourceCulture);
            }
        }
        
        public static string EditTransmittalMethod {
            get {
                return ResourceManager.GetString("EditTransmittalMethod", resourceCulture);
            }
        }
        
        public static string EditTransmittalReason {
            get {
                return ResourceManager.GetString("EditTransmittalReason", resourceCulture);
            }
        }
        
        public static string EditVariation {
            get {
                return ResourceManager.GetString("EditVariation", resourceCulture);
            }
        }
        
        public static string EditVolunteer {
            get {
                return ResourceManager.GetString("EditVolunteer", resourceCulture);
            }
        }
        
        public static string EditWordTable {
            get {
                return ResourceManager.GetString("EditWordTable", resourceCulture);
            }
        }
        
        public static string EditWorkBreakdown {
            get {
                return ResourceManager.GetString("EditWorkBreakdown", resourceCulture);
            }
        }
        
        public static string Education {
            get {
                return ResourceManager.GetString("Education", resourceCulture);
            }
        }
        
        public static string Educational {
            get {
                return ResourceManager.GetString("Educational", resourceCulture);
            }
        }
        
        public static string EEVTransactionDate {
            get {
                return ResourceManager.GetString("EEVTransactionDate", resourceCulture);
            }
        }
        
        public static string EffectiveDate {
            get {
                return ResourceManager.GetString("EffectiveDate", resourceCulture);
            }
        }
        
        public static string EffectiveDateFrom {
            get {
                return ResourceManager.GetString("EffectiveDateFrom", resourceCulture);
            }
        }
        
        public static string EffectiveDateMUSTBeAFutureDate {
            get {
                return ResourceManager.GetString("EffectiveDateMUSTBeAFutureDate", resourceCulture);
            }
        }
        
        public static string EffectiveDates {
            get {
                return ResourceManager.GetString("EffectiveDates", resourceCulture);
            }
        }
        
        public static string EffectiveDateTo {
            get {
                return ResourceManager.GetString("EffectiveDateTo", resourceCulture);
            }
        }
        
        public static string EffectiveDateUtc {
            get {
                return ResourceManager.GetString("EffectiveDateUtc", resourceCulture);
            }
        }
        
        public static string EffectiveFrom {
            get {
                return ResourceManager.GetString("EffectiveFrom", resourceCulture);
            }
        }
        
        public static string EffectiveTaxRate {
            get {
                return ResourceManager.GetString("EffectiveTaxRate", resourceCulture);
            }
        }
        
        public static string EffectiveTo {
            get {
                return ResourceManager.GetString("EffectiveTo", resourceCulture);
            }
        }
        
        public static string Effluent {
            get {
                return ResourceManager.GetString("Effluent", resourceCulture);
            }
        }
        
        public static string EFT {
            get {
                return ResourceManager.GetString("EFT", resourceCulture);
            }
        }
        
        public static string Eftpos {
            get {
                return ResourceManager.GetString("Eftpos", resourceCulture);
            }
        }
        
        public static string ElectricalAndHydraulicServices {
            get {
                return ResourceManager.GetString("ElectricalAndHydraulicServices", resourceCulture);
            }
        }
        
        public static string ElectricalAndMechanicalServices {
            get {
                return ResourceManager.GetString("ElectricalAndMechanicalServices", resourceCulture);
            }
        }
        
        public static string ElectricalServices {
            get {
                return ResourceManager.GetString("ElectricalServices", resourceCulture);
            }
        }
        
        public static string Em_Info_Body {
            get {
                return ResourceManager.GetString("Em_Info_Body", resourceCulture);
            }
        }
        
        public static string Em_Info_Header_1 {
            get {
                return ResourceManager.GetString("Em_Info_Header_1", resourceCulture);
            }
        }
        
        public static string Em_Info_Header_2 {
            get {
                return ResourceManager.GetString("Em_Info_Header_2", resourceCulture);
            }
        }
        
        public static string Em_No_Authenticate_Placeholder_Body {
            get {
                return ResourceManager.GetString("Em_No_Authenticate_Placeholder_Body", resourceCulture);
            }
        }
        
        public static string Em_No_Authenticate_Placeholder_Header {
            get {
                return ResourceManager.GetString("Em_No_Authenticate_Placeholder_Header", resourceCulture);
            }
        }
        
        public static string Em_Stepper_Txt1 {
            get {
                return ResourceManager.GetString("Em_Stepper_Txt1", resourceCulture);
            }
        }
        
        public static string Em_Stepper_Txt2 {
            get {
                return ResourceManager.GetString("Em_Stepper_Txt2", resourceCulture);
            }
        }
        
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        public static string Email_Exists_Modal_Message {
            get {
                return ResourceManager.GetString("Email_Exists_Modal_Message", resourceCulture);
            }
        }
        
        public static string Email_Exists_Modal_Title {
            get {
                return ResourceManager.GetString("Email_Exists_Modal_Title", resourceCulture);
            }
        }
        
        public static string Email_Manager {
            get {
                return ResourceManager.GetString("Email_Manager", resourceCulture);
            }
        }
        
        public static string Email_Subject {
            get {
                return ResourceManager.GetString("Email_Subject", resourceCulture);
            }
        }
        
        public static string Email_Template_Changed {
            get {
                return ResourceManager.GetString("Email_Template_Changed", resourceCulture);
            }
        }
        
        public static string Email1 {
            get {
                return ResourceManager.GetString("Email1", resourceCulture);
            }
        }
        
        public static string Email2 {
            get {
                return ResourceManager.GetString("Email2", resourceCulture);
            }
        }
        
        public static string Email3 {
            get {
                return ResourceManager.GetString("Email3", resourceCulture);
            }
        }
        
        public static string Email4 {
            get {
                return ResourceManager.GetString("Email4", resourceCulture);
            }
        }
        
        public static string EmailAddressLabel {
            get {
                return ResourceManager.GetString("EmailAddressLabel", resourceCulture);
            }
        }
        
        public static string EmailAddressNotFound {
            get {
                return ResourceManager.GetString("EmailAddressNotFound", resourceCulture);
            }
        }
        
        public static string EmailAndComfirmEmailDoNotMatch {
            get {
                return ResourceManager.GetString("EmailAndComfirmEmailDoNotMatch", resourceCulture);
            }
        }
        
        public static string EmailAndConfirmEmailMatch {
            get {
                return ResourceManager.GetString("EmailAndConfirmEmailMatch", resourceCulture);
            }
        }
        
        public static string EmailAttachmentXHasBeenAdded {
            get {
                return ResourceManager.GetString("EmailAttachmentXHasBeenAdded", resourceCulture);
            }
        }
        
        public static string EmailCampaigns {
            get {
                return ResourceManager.GetString("EmailCampaigns", resourceCulture);
            }
        }
        
        public static string EmailCannotBeShared {
            get {
                return ResourceManager.GetString("EmailCannotBeShared", resourceCulture);
            }
        }
        
        public static string EmailConfiguration {
            get {
                return ResourceManager.GetString("EmailConfiguration", resourceCulture);
            }
        }
        
        public static string EmailConnections {
            get {
                return ResourceManager.GetString("EmailConnections", resourceCulture);
            }
        }
        
        public static string EmailConnectionsCommonDescription {
            get {
                return ResourceManager.GetString("EmailConnectionsCommonDescription", resourceCulture);
            }
        }
        
        public static string EmailDetails {
            get {
                return ResourceManager.GetString("EmailDetails", resourceCulture);
            }
        }
        
        public static string EmailDomain {
            get {
                return ResourceManager.GetString("EmailDomain", resourceCulture);
            }
        }
        
        public static string EmailDomainDoesNotMatchOrganisationEmailDomain {
            get {
                return ResourceManager.GetString("EmailDomainDoesNotMatchOrganisationEmailDomain", resourceCulture);
            }
        }
        
        public static string EmailDomainHasBeenDisabled {
            get {
                return ResourceManager.GetString("EmailDomainHasBeenDisabled", resourceCulture);
            }
        }
        
        public static string EmailDomainHasBeenEnabled {
            get {
                return ResourceManager.GetString("EmailDomainHasBeenEnabled", resourceCulture);
            }
        }
        
        public static string EmailDomainHasNotBeenEnabled {
            get {
                return ResourceManager.GetString("EmailDomainHasNotBeenEnabled", resourceCulture);
            }
        }
        
        public static string EmailDomainIsNotVerified {
            get {
                return ResourceManager.GetString("EmailDomainIsNotVerified", resourceCulture);
            }
        }
        
        public static string EmailDomainOnlyValidToBeEnteredForCompanyTypeContact {
            get {
                return ResourceManager.GetString("EmailDomainOnlyValidToBeEnteredForCompanyTypeContact", resourceCulture);
            }
        }
        
        public static string EmailForXHasBeenSentSuccessfully {
            get {
                return ResourceManager.GetString("EmailForXHasBeenSentSuccessfully", resourceCulture);
            }
        }
        
        public static string EmailFrom {
            get {
                return ResourceManager.GetString("EmailFrom", resourceCulture);
            }
        }
        
        public static string EmailHasBeenVerified {
            get {
                return ResourceManager.GetString("EmailHasBeenVerified", resourceCulture);
            }
        }
        
        public static string EmailManagement {
            get {
                return ResourceManager.GetString("EmailManagement", resourceCulture);
            }
        }
        
        public static string EmailNotConfirmedMessage {
            get {
                return ResourceManager.GetString("EmailNotConfirmedMessage", resourceCulture);
            }
        }
        
        public static string EmailNotifications {
            get {
                return ResourceManager.GetString("EmailNotifications", resourceCulture);
            }
        }
        
        public static string EmailNotValidFormat {
            get {
                return ResourceManager.GetString("EmailNotValidFormat", resourceCulture);
            }
        }
        
        public static string EmailPdfLabel {
            get {
                return ResourceManager.GetString("EmailPdfLabel", resourceCulture);
            }
        }
        
        public static string Emails {
            get {
                return ResourceManager.GetString("Emails", resourceCulture);
            }
        }
        
        public static string EmailSendingDomainsDescription {
            get {
                return ResourceManager.GetString("EmailSendingDomainsDescription", resourceCulture);
            }
        }
        
        public static string EmailSendingDomainsLabel {
            get {
                return ResourceManager.GetString("EmailSendingDomainsLabel", resourceCulture);
            }
        }
        
        public static string EmailShareBccOption {
            get {
                return ResourceManager.GetString("EmailShareBccOption", resourceCulture);
            }
        }
        
        public static string EmailShareCcOption {
            get {
                return ResourceManager.GetString("EmailShareCcOption", resourceCulture);
            }
        }
        
        public static string EmailShareNoneOption {
            get {
                return ResourceManager.GetString("EmailShareNoneOption", resourceCulture);
            }
        }
        
        public static string EmailShareToOption {
            get {
                return ResourceManager.GetString("EmailShareToOption", resourceCulture);
            }
        }
        
        public static string EmailsLoadedJustNow {
            get {
                return ResourceManager.GetString("EmailsLoadedJustNow", resourceCulture);
            }
        }
        
        public static string EmailsLoadedXDayAgo {
            get {
                return ResourceManager.GetString("EmailsLoadedXDayAgo", resourceCulture);
            }
        }
        
        public static string EmailsLoadedXDaysAgo {
            get {
                return ResourceManager.GetString("EmailsLoadedXDaysAgo", resourceCulture);
            }
        }
        
        public static string EmailsLoadedXHourAgo {
            get {
                return ResourceManager.GetString("EmailsLoadedXHourAgo", resourceCulture);
            }
        }
        
        public static string EmailsLoadedXHoursAgo {
            get {
                return ResourceManager.GetString("EmailsLoadedXHoursAgo", resourceCulture);
            }
        }
        
        public static string EmailsLoadedXMinuteAgo {
            get {
                return ResourceManager.GetString("EmailsLoadedXMinuteAgo", resourceCulture);
            }
        }
        
        public static string EmailsLoadedXMinutesAgo {
            get {
                return ResourceManager.GetString("EmailsLoadedXMinutesAgo", resourceCulture);
            }
        }
        
        public static string EmailSubject {
            get {
                return ResourceManager.GetString("EmailSubject", resourceCulture);
            }
        }
        
        public static string EmailTemplate {
            get {
                return ResourceManager.GetString("EmailTemplate", resourceCulture);
            }
        }
        
        public static string EmailTemplate_Invoice_FromTooltip_1 {
            get {
                return ResourceManager.GetString("EmailTemplate_Invoice_FromTooltip_1", resourceCulture);
            }
        }
        
        public static string EmailTemplate_Invoice_FromTooltip_2 {
            get {
                return ResourceManager.GetString("EmailTemplate_Invoice_FromTooltip_2", resourceCulture);
            }
        }
        
        public static string EmailTemplate_Invoice_SubjectTooltip_1 {
            get {
                return ResourceManager.GetString("EmailTemplate_Invoice_SubjectTooltip_1", resourceCulture);
            }
        }
        
        public static string EmailTemplate_Only_Applies {
            get {
                return ResourceManager.GetString("EmailTemplate_Only_Applies", resourceCulture);
            }
        }
        
        public static string EmailTemplateFromNameHint_1 {
            get {
                return ResourceManager.GetString("EmailTemplateFromNameHint_1", resourceCulture);
            }
        }
        
        public static string EmailTemplates {
            get {
                return ResourceManager.GetString("EmailTemplates", resourceCulture);
            }
        }
        
        public static string EmailTemplateSubjectHint_1 {
            get {
                return ResourceManager.GetString("EmailTemplateSubjectHint_1", resourceCulture);
            }
        }
        
        public static string EmailTemplateSubjectHint_2 {
            get {
                return ResourceManager.GetString("EmailTemplateSubjectHint_2", resourceCulture);
            }
        }
        
        public static string EmailTo {
            get {
                return ResourceManager.GetString("EmailTo", resourceCulture);
            }
        }
        
        public static string EmailValidation {
            get {
                return ResourceManager.GetString("EmailValidation", resourceCulture);
            }
        }
        
        public static string EmailValidationDescription {
            get {
                return ResourceManager.GetString("EmailValidationDescription", resourceCulture);
            }
        }
        
        public static string EmailVerified {
            get {
                return ResourceManager.GetString("EmailVerified", resourceCulture);
            }
        }
        
        public static string EmailWillNoLongerBeSentDaily {
            get {
                return ResourceManager.GetString("EmailWillNoLongerBeSentDaily", resourceCulture);
            }
        }
        
        public static string EmailWillNoLongerBeSentImmediate {
            get {
                return ResourceManager.GetString("EmailWillNoLongerBeSentImmediate", resourceCulture);
            }
        }
        
        public static string EmailWillNoLongerBeSentUnfollow {
            get {
                return ResourceManager.GetString("EmailWillNoLongerBeSentUnfollow", resourceCulture);
            }
        }
        
        public static string EmailWillNoLongerBeSentUnfollowNoSubject {
            get {
                return ResourceManager.GetString("EmailWillNoLongerBeSentUnfollowNoSubject", resourceCulture);
            }
        }
        
        public static string EmailXHasBeenAdded {
            get {
                return ResourceManager.GetString("EmailXHasBeenAdded", resourceCulture);
            }
        }
        
        public static string EmergencyContact {
            get {
                return ResourceManager.GetString("EmergencyContact", resourceCulture);
            }
        }
        
        public static string EmergencyContactEmail {
            get {
                return ResourceManager.GetString("EmergencyContactEmail", resourceCulture);
            }
        }
        
        public static string EmergencyContactName {
            get {
                return ResourceManager.GetString("EmergencyContactName", resourceCulture);
            }
        }
        
        public static string EmergencyContactPhone {
            get {
                return ResourceManager.GetString("EmergencyContactPhone", resourceCulture);
            }
        }
        
        public static string EmergencyContactRelationship {
            get {
                return ResourceManager.GetString("EmergencyContactRelationship", resourceCulture);
            }
        }
        
        public static string Employee {
            get {
                return ResourceManager.GetString("Employee", resourceCulture);
            }
        }
        
        public static string EmployeeStartDate {
            get {
                return ResourceManager.GetString("EmployeeStartDate", resourceCulture);
            }
        }
        
        public static string EmploymentDate {
            get {
                return ResourceManager.GetString("EmploymentDate", resourceCulture);
            }
        }
        
        public static string EmptyAuditsPlaceholderText {
            get {
                return ResourceManager.GetString("EmptyAuditsPlaceholderText", resourceCulture);
            }
        }
        
        public static string Enable {
            get {
                return ResourceManager.GetString("Enable", resourceCulture);
            }
        }
        
        public static string Enable_Approvals {
            get {
                return ResourceManager.GetString("Enable_Approvals", resourceCulture);
            }
        }
        
        public static string Enable_connect_and_start_intergation {
            get {
                return ResourceManager.GetString("Enable_connect_and_start_intergation", resourceCulture);
            }
        }
        
        public static string Enable_connection {
            get {
                return ResourceManager.GetString("Enable_connection", resourceCulture);
            }
        }
        
        public static string Enable_Connections {
            get {
                return ResourceManager.GetString("Enable_Connections", resourceCulture);
            }
        }
        
        public static string Enable_different_office_directories {
            get {
                return ResourceManager.GetString("Enable_different_office_directories", resourceCulture);
            }
        }
        
        public static string Enable_Document_Control {
            get {
                return ResourceManager.GetString("Enable_Document_Control", resourceCulture);
            }
        }
        
        public static string Enable_Earned_Value_Liability {
            get {
                return ResourceManager.GetString("Enable_Earned_Value_Liability", resourceCulture);
            }
        }
        
        public static string Enable_Email_Management {
            get {
                return ResourceManager.GetString("Enable_Email_Management", resourceCulture);
            }
        }
        
        public static string Enable_Sharepoint_File_Sync {
            get {
                return ResourceManager.GetString("Enable_Sharepoint_File_Sync", resourceCulture);
            }
        }
        
        public static string Enable_Sharepoint_Sync {
            get {
                return ResourceManager.GetString("Enable_Sharepoint_Sync", resourceCulture);
            }
        }
        
        public static string EnableCategories {
            get {
                return ResourceManager.GetString("EnableCategories", resourceCulture);
            }
        }
        
        public static string EnableEarnedValueLiability {
            get {
                return ResourceManager.GetString("EnableEarnedValueLiability", resourceCulture);
            }
        }
        
        public static string EnableEarnedValueLiabilityDescription {
            get {
                return ResourceManager.GetString("EnableEarnedValueLiabilityDescription", resourceCulture);
            }
        }
        
        public static string EnableExtendedSharePointConfigs {
            get {
                return ResourceManager.GetString("EnableExtendedSharePointConfigs", resourceCulture);
            }
        }
        
        public static string EnableMicrosoftTeams {
            get {
                return ResourceManager.GetString("EnableMicrosoftTeams", resourceCulture);
            }
        }
        
        public static string EnableProjectPermissions {
            get {
                return ResourceManager.GetString("EnableProjectPermissions", resourceCulture);
            }
        }
        
        public static string EnableSharepointToRestartSync {
            get {
                return ResourceManager.GetString("EnableSharepointToRestartSync", resourceCulture);
            }
        }
        
        public static string EnableUnifiedWorkspace {
            get {
                return ResourceManager.GetString("EnableUnifiedWorkspace", resourceCulture);
            }
        }
        
        public static string End {
            get {
                return ResourceManager.GetString("End", resourceCulture);
            }
        }
        
        public static string End_Time {
            get {
                return ResourceManager.GetString("End_Time", resourceCulture);
            }
        }
        
        public static string EndDate {
            get {
                return ResourceManager.GetString("EndDate", resourceCulture);
            }
        }
        
        public static string EndDateCannotBeEarlierThanStartDate {
            get {
                return ResourceManager.GetString("EndDateCannotBeEarlierThanStartDate", resourceCulture);
            }
        }
        
        public static string EndDateMustComeAfterStartDate {
            get {
                return ResourceManager.GetString("EndDateMustComeAfterStartDate", resourceCulture);
            }
        }
        
        public static string EndDateNoPermission {
            get {
                return ResourceManager.GetString("EndDateNoPermission", resourceCulture);
            }
        }
        
        public static string EngagedOneHundredPercent {
            get {
                return ResourceManager.GetString("EngagedOneHundredPercent", resourceCulture);
            }
        }
        
        public static string Engagement {
            get {
                return ResourceManager.GetString("Engagement", resourceCulture);
            }
        }
        
        public static string Engineer {
            get {
                return ResourceManager.GetString("Engineer", resourceCulture);
            }
        }
        
        public static string Engineer0Percent {
            get {
                return ResourceManager.GetString("Engineer0Percent", resourceCulture);
            }
        }
        
        public static string EngineerCivil {
            get {
                return ResourceManager.GetString("EngineerCivil", resourceCulture);
            }
        }
        
        public static string EngineerElectrical {
            get {
                return ResourceManager.GetString("EngineerElectrical", resourceCulture);
            }
        }
        
        public static string EngineerEnvironmental {
            get {
                return ResourceManager.GetString("EngineerEnvironmental", resourceCulture);
            }
        }
        
        public static string EngineerFire {
            get {
                return ResourceManager.GetString("EngineerFire", resourceCulture);
            }
        }
        
        public static string EngineerGeotechnical {
            get {
                return ResourceManager.GetString("EngineerGeotechnical", resourceCulture);
            }
        }
        
        public static string EngineerHydraulic {
            get {
                return ResourceManager.GetString("EngineerHydraulic", resourceCulture);
            }
        }
        
        public static string Engineering {
            get {
                return ResourceManager.GetString("Engineering", resourceCulture);
            }
        }
        
        public static string EngineeringAcoustic {
            get {
                return ResourceManager.GetString("EngineeringAcoustic", resourceCulture);
            }
        }
        
        public static string EngineeringCivil {
            get {
                return ResourceManager.GetString("EngineeringCivil", resourceCulture);
            }
        }
        
        public static string EngineeringConstruction {
            get {
                return ResourceManager.GetString("EngineeringConstruction", resourceCulture);
            }
        }
        
        public static string EngineeringDocumentation {
            get {
                return ResourceManager.GetString("EngineeringDocumentation", resourceCulture);
            }
        }
        
        public static string EngineeringEffluent {
            get {
                return ResourceManager.GetString("EngineeringEffluent", resourceCulture);
            }
        }
        
        public static string EngineeringGeotechnical {
            get {
                return ResourceManager.GetString("EngineeringGeotechnical", resourceCulture);
            }
        }
        
        public static string EngineeringHydraulicServices {
            get {
                return ResourceManager.GetString("EngineeringHydraulicServices", resourceCulture);
            }
        }
        
        public static string EngineeringIdustrialDesign {
            get {
                return ResourceManager.GetString("EngineeringIdustrialDesign", resourceCulture);
            }
        }
        
        public static string EngineeringMarine {
            get {
                return ResourceManager.GetString("EngineeringMarine", resourceCulture);
            }
        }
        
        public static string EngineeringMechanical {
            get {
                return ResourceManager.GetString("EngineeringMechanical", resourceCulture);
            }
        }
        
        public static string EngineeringMining {
            get {
                return ResourceManager.GetString("EngineeringMining", resourceCulture);
            }
        }
        
        public static string EngineeringRenewableEnergy {
            get {
                return ResourceManager.GetString("EngineeringRenewableEnergy", resourceCulture);
            }
        }
        
        public static string EngineeringStructural {
            get {
                return ResourceManager.GetString("EngineeringStructural", resourceCulture);
            }
        }
        
        public static string EngineeringSurveying {
            get {
                return ResourceManager.GetString("EngineeringSurveying", resourceCulture);
            }
        }
        
        public static string EngineeringTraffic {
            get {
                return ResourceManager.GetString("EngineeringTraffic", resourceCulture);
            }
        }
        
        public static string EngineerMechanical {
            get {
                return ResourceManager.GetString("EngineerMechanical", resourceCulture);
            }
        }
        
        public static string EngineerStructural {
            get {
                return ResourceManager.GetString("EngineerStructural", resourceCulture);
            }
        }
        
        public static string EngineerTemplate {
            get {
                return ResourceManager.GetString("EngineerTemplate", resourceCulture);
            }
        }
        
        public static string Enter_Exchange_Rate {
            get {
                return ResourceManager.GetString("Enter_Exchange_Rate", resourceCulture);
            }
        }
        
        public static string EnterDateRangeAllComponentException {
            get {
                return ResourceManager.GetString("EnterDateRangeAllComponentException", resourceCulture);
            }
        }
        
        public static string EnterDomain {
            get {
                return ResourceManager.GetString("EnterDomain", resourceCulture);
            }
        }
    }
}
