namespace Bralario.L10n {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Strings {
        
          public static string HasProjectManager {
            get {
                return ResourceManager.GetString("HasProjectManager", resourceCulture);
            }
        }
        
          public static string HasProjectSpecificRates {
            get {
                return ResourceManager.GetString("HasProjectSpecificRates", resourceCulture);
            }
        }
        
          public static string HasStageSpecificRates {
            get {
                return ResourceManager.GetString("HasStageSpecificRates", resourceCulture);
            }
        }
        
          public static string HasTransactionsWithStatus {
            get {
                return ResourceManager.GetString("HasTransactionsWithStatus", resourceCulture);
            }
        }
        
          public static string Header {
            get {
                return ResourceManager.GetString("Header", resourceCulture);
            }
        }
        
          public static string Heading {
            get {
                return ResourceManager.GetString("Heading", resourceCulture);
            }
        }
        
          public static string HeadOffice {
            get {
                return ResourceManager.GetString("HeadOffice", resourceCulture);
            }
        }
        
          public static string Health {
            get {
                return ResourceManager.GetString("Health", resourceCulture);
            }
        }
        
          public static string Hello {
            get {
                return ResourceManager.GetString("Hello", resourceCulture);
            }
        }
        
          public static string HelpFiles {
            get {
                return ResourceManager.GetString("HelpFiles", resourceCulture);
            }
        }
        
          public static string here {
            get {
                return ResourceManager.GetString("here", resourceCulture);
            }
        }
        
          public static string Heritage {
            get {
                return ResourceManager.GetString("Heritage", resourceCulture);
            }
        }
        
          public static string Hide {
            get {
                return ResourceManager.GetString("Hide", resourceCulture);
            }
        }
        
          public static string HIDE_INACTIVE_STAGES_TASKS {
            get {
                return ResourceManager.GetString("HIDE_INACTIVE_STAGES_TASKS", resourceCulture);
            }
        }
        
          public static string HideDetails {
            get {
                return ResourceManager.GetString("HideDetails", resourceCulture);
            }
        }
        
          public static string HideHelpContent {
            get {
                return ResourceManager.GetString("HideHelpContent", resourceCulture);
            }
        }
        
          public static string HideLeaveBalance {
            get {
                return ResourceManager.GetString("HideLeaveBalance", resourceCulture);
            }
        }
        
          public static string HideRows {
            get {
                return ResourceManager.GetString("HideRows", resourceCulture);
            }
        }
        
          public static string HideThisChat {
            get {
                return ResourceManager.GetString("HideThisChat", resourceCulture);
            }
        }
        
          public static string HideThisComment {
            get {
                return ResourceManager.GetString("HideThisComment", resourceCulture);
            }
        }
        
          public static string HideThisReply {
            get {
                return ResourceManager.GetString("HideThisReply", resourceCulture);
            }
        }
        
          public static string History {
            get {
                return ResourceManager.GetString("History", resourceCulture);
            }
        }
        
          public static string Hold {
            get {
                return ResourceManager.GetString("Hold", resourceCulture);
            }
        }
        
          public static string HOLIDAYS {
            get {
                return ResourceManager.GetString("HOLIDAYS", resourceCulture);
            }
        }
        
          public static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
          public static string HomeAddress {
            get {
                return ResourceManager.GetString("HomeAddress", resourceCulture);
            }
        }
        
          public static string Hospitality {
            get {
                return ResourceManager.GetString("Hospitality", resourceCulture);
            }
        }
        
          public static string hour {
            get {
                return ResourceManager.GetString("hour", resourceCulture);
            }
        }
        
          public static string HourCapital {
            get {
                return ResourceManager.GetString("HourCapital", resourceCulture);
            }
        }
        
          public static string HourlyRates {
            get {
                return ResourceManager.GetString("HourlyRates", resourceCulture);
            }
        }
        
          public static string hours {
            get {
                return ResourceManager.GetString("hours", resourceCulture);
            }
        }
        
          public static string HoursPerWeek {
            get {
                return ResourceManager.GetString("HoursPerWeek", resourceCulture);
            }
        }
        
          public static string HoursPerWeekDescription {
            get {
                return ResourceManager.GetString("HoursPerWeekDescription", resourceCulture);
            }
        }
        
          public static string HoursPerYear {
            get {
                return ResourceManager.GetString("HoursPerYear", resourceCulture);
            }
        }
        
          public static string HoursPerYearHelp {
            get {
                return ResourceManager.GetString("HoursPerYearHelp", resourceCulture);
            }
        }
        
          public static string HoursThisWeek {
            get {
                return ResourceManager.GetString("HoursThisWeek", resourceCulture);
            }
        }
        
          public static string HoursUpper {
            get {
                return ResourceManager.GetString("HoursUpper", resourceCulture);
            }
        }
        
          public static string HourThisWeek {
            get {
                return ResourceManager.GetString("HourThisWeek", resourceCulture);
            }
        }
        
          public static string How_Add_Extra_Fields {
            get {
                return ResourceManager.GetString("How_Add_Extra_Fields", resourceCulture);
            }
        }
        
          public static string HowToMakeACall {
            get {
                return ResourceManager.GetString("HowToMakeACall", resourceCulture);
            }
        }
        
          public static string HR {
            get {
                return ResourceManager.GetString("HR", resourceCulture);
            }
        }
        
          public static string Hr_Staff_Search_Empty {
            get {
                return ResourceManager.GetString("Hr_Staff_Search_Empty", resourceCulture);
            }
        }
        
          public static string HRDocuments {
            get {
                return ResourceManager.GetString("HRDocuments", resourceCulture);
            }
        }
        
          public static string HRSettings {
            get {
                return ResourceManager.GetString("HRSettings", resourceCulture);
            }
        }
        
          public static string HydraulicServices {
            get {
                return ResourceManager.GetString("HydraulicServices", resourceCulture);
            }
        }
        
          public static string IA_Empty_All_Sections_header {
            get {
                return ResourceManager.GetString("IA_Empty_All_Sections_header", resourceCulture);
            }
        }
        
          public static string IA_Empty_All_Sections_txt {
            get {
                return ResourceManager.GetString("IA_Empty_All_Sections_txt", resourceCulture);
            }
        }
        
          public static string IA_Empty_header {
            get {
                return ResourceManager.GetString("IA_Empty_header", resourceCulture);
            }
        }
        
          public static string IA_Empty_Not_Enable_IA_header {
            get {
                return ResourceManager.GetString("IA_Empty_Not_Enable_IA_header", resourceCulture);
            }
        }
        
          public static string IA_Empty_Not_Enable_IA_txt {
            get {
                return ResourceManager.GetString("IA_Empty_Not_Enable_IA_txt", resourceCulture);
            }
        }
        
          public static string IA_Empty_Still_Processing_IA_Header {
            get {
                return ResourceManager.GetString("IA_Empty_Still_Processing_IA_Header", resourceCulture);
            }
        }
        
          public static string IA_Empty_Still_Processing_IA_Txt {
            get {
                return ResourceManager.GetString("IA_Empty_Still_Processing_IA_Txt", resourceCulture);
            }
        }
        
          public static string IA_Empty_txt {
            get {
                return ResourceManager.GetString("IA_Empty_txt", resourceCulture);
            }
        }
        
          public static string IAgreeToThe {
            get {
                return ResourceManager.GetString("IAgreeToThe", resourceCulture);
            }
        }
        
          public static string IAmTheManager {
            get {
                return ResourceManager.GetString("IAmTheManager", resourceCulture);
            }
        }
        
          public static string IAPageTitleHelpDescription {
            get {
                return ResourceManager.GetString("IAPageTitleHelpDescription", resourceCulture);
            }
        }
        
          public static string IARefreshIconTooltipText {
            get {
                return ResourceManager.GetString("IARefreshIconTooltipText", resourceCulture);
            }
        }
        
          public static string Id {
            get {
                return ResourceManager.GetString("Id", resourceCulture);
            }
        }
        
          public static string Identities {
            get {
                return ResourceManager.GetString("Identities", resourceCulture);
            }
        }
        
          public static string IdentityLoginNotFound {
            get {
                return ResourceManager.GetString("IdentityLoginNotFound", resourceCulture);
            }
        }
        
          public static string Ie_Message {
            get {
                return ResourceManager.GetString("Ie_Message", resourceCulture);
            }
        }
        
          public static string Image {
            get {
                return ResourceManager.GetString("Image", resourceCulture);
            }
        }
        
          public static string Image_LC {
            get {
                return ResourceManager.GetString("Image_LC", resourceCulture);
            }
        }
        
          public static string ImageGallery {
            get {
                return ResourceManager.GetString("ImageGallery", resourceCulture);
            }
        }
        
          public static string Images {
            get {
                return ResourceManager.GetString("Images", resourceCulture);
            }
        }
        
          public static string Images_LC {
            get {
                return ResourceManager.GetString("Images_LC", resourceCulture);
            }
        }
        
          public static string ImageUploaded {
            get {
                return ResourceManager.GetString("ImageUploaded", resourceCulture);
            }
        }
        
          public static string ImmediateEmail {
            get {
                return ResourceManager.GetString("ImmediateEmail", resourceCulture);
            }
        }
        
          public static string ImmediateEmailSubjectPrefix {
            get {
                return ResourceManager.GetString("ImmediateEmailSubjectPrefix", resourceCulture);
            }
        }
        
          public static string ImpactAssessment {
            get {
                return ResourceManager.GetString("ImpactAssessment", resourceCulture);
            }
        }
        
          public static string Import {
            get {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }
        
          public static string Import_Financials {
            get {
                return ResourceManager.GetString("Import_Financials", resourceCulture);
            }
        }
        
          public static string Import_Financials_Duplicate_Phase_Stage_Name {
            get {
                return ResourceManager.GetString("Import_Financials_Duplicate_Phase_Stage_Name", resourceCulture);
            }
        }
        
          public static string Import_Financials_Phase_Import_Business_And_Above {
            get {
                return ResourceManager.GetString("Import_Financials_Phase_Import_Business_And_Above", resourceCulture);
            }
        }
        
          public static string Import_Financials_Rategroup_Import_Business_And_Above {
            get {
                return ResourceManager.GetString("Import_Financials_Rategroup_Import_Business_And_Above", resourceCulture);
            }
        }
        
          public static string Import_more_financials {
            get {
                return ResourceManager.GetString("Import_more_financials", resourceCulture);
            }
        }
        
          public static string ImportAllXYZ {
            get {
                return ResourceManager.GetString("ImportAllXYZ", resourceCulture);
            }
        }
        
          public static string ImportAnnotations {
            get {
                return ResourceManager.GetString("ImportAnnotations", resourceCulture);
            }
        }
        
          public static string ImportBalanceColumn_Balance {
            get {
                return ResourceManager.GetString("ImportBalanceColumn_Balance", resourceCulture);
            }
        }
        
          public static string ImportBalanceColumn_FirstName {
            get {
                return ResourceManager.GetString("ImportBalanceColumn_FirstName", resourceCulture);
            }
        }
        
          public static string ImportBalanceColumn_LastName {
            get {
                return ResourceManager.GetString("ImportBalanceColumn_LastName", resourceCulture);
            }
        }
        
          public static string ImportBalanceColumn_LeaveTaskName {
            get {
                return ResourceManager.GetString("ImportBalanceColumn_LeaveTaskName", resourceCulture);
            }
        }
        
          public static string ImportBalanceColumn_PublicHolidayCalendar {
            get {
                return ResourceManager.GetString("ImportBalanceColumn_PublicHolidayCalendar", resourceCulture);
            }
        }
        
          public static string ImportBalanceError_ContactDoesNotExist {
            get {
                return ResourceManager.GetString("ImportBalanceError_ContactDoesNotExist", resourceCulture);
            }
        }
        
          public static string ImportBalanceError_DuplicateBalancesLine {
            get {
                return ResourceManager.GetString("ImportBalanceError_DuplicateBalancesLine", resourceCulture);
            }
        }
        
          public static string ImportBalanceError_DuplicateContact {
            get {
                return ResourceManager.GetString("ImportBalanceError_DuplicateContact", resourceCulture);
            }
        }
        
          public static string ImportBalanceError_LeavePolicyCategoryDoesNotExist {
            get {
                return ResourceManager.GetString("ImportBalanceError_LeavePolicyCategoryDoesNotExist", resourceCulture);
            }
        }
        
          public static string ImportBalanceError_LeavePolicyDoesNotExist {
            get {
                return ResourceManager.GetString("ImportBalanceError_LeavePolicyDoesNotExist", resourceCulture);
            }
        }
        
          public static string ImportBalanceError_PublicHolidayCalendarDoesNotExist {
            get {
                return ResourceManager.GetString("ImportBalanceError_PublicHolidayCalendarDoesNotExist", resourceCulture);
            }
        }
        
          public static string ImportBalanceError_StaffLeavePolicyNotAssignedForCategory {
            get {
                return ResourceManager.GetString("ImportBalanceError_StaffLeavePolicyNotAssignedForCategory", resourceCulture);
            }
        }
        
          public static string ImportBalanceError_TheBalanceMustBeANumber {
            get {
                return ResourceManager.GetString("ImportBalanceError_TheBalanceMustBeANumber", resourceCulture);
            }
        }
        
          public static string ImportBalanceForwardInvoicesOnly {
            get {
                return ResourceManager.GetString("ImportBalanceForwardInvoicesOnly", resourceCulture);
            }
        }
        
          public static string ImportBillHeader_BillContact {
            get {
                return ResourceManager.GetString("ImportBillHeader_BillContact", resourceCulture);
            }
        }
        
          public static string ImportBillHeader_BillDate {
            get {
                return ResourceManager.GetString("ImportBillHeader_BillDate", resourceCulture);
            }
        }
        
          public static string ImportBillHeader_BillNumber {
            get {
                return ResourceManager.GetString("ImportBillHeader_BillNumber", resourceCulture);
            }
        }
        
          public static string ImportBillHeader_CostCentre {
            get {
                return ResourceManager.GetString("ImportBillHeader_CostCentre", resourceCulture);
            }
        }
        
          public static string ImportBillHeader_Discipline {
            get {
                return ResourceManager.GetString("ImportBillHeader_Discipline", resourceCulture);
            }
        }
        
          public static string ImportBillHeader_DueDate {
            get {
                return ResourceManager.GetString("ImportBillHeader_DueDate", resourceCulture);
            }
        }
        
          public static string ImportBillHeader_Notes {
            get {
                return ResourceManager.GetString("ImportBillHeader_Notes", resourceCulture);
            }
        }
        
          public static string ImportBillHeader_SubTotal {
            get {
                return ResourceManager.GetString("ImportBillHeader_SubTotal", resourceCulture);
            }
        }
        
          public static string ImportBillHeader_Tax {
            get {
                return ResourceManager.GetString("ImportBillHeader_Tax", resourceCulture);
            }
        }
        
          public static string ImportBillHeader_Total {
            get {
                return ResourceManager.GetString("ImportBillHeader_Total", resourceCulture);
            }
        }
        
          public static string ImportBillLine_BillContact {
            get {
                return ResourceManager.GetString("ImportBillLine_BillContact", resourceCulture);
            }
        }
        
          public static string ImportBillLine_BillNumber {
            get {
                return ResourceManager.GetString("ImportBillLine_BillNumber", resourceCulture);
            }
        }
        
          public static string ImportBillLine_ExpenseType {
            get {
                return ResourceManager.GetString("ImportBillLine_ExpenseType", resourceCulture);
            }
        }
        
          public static string ImportBillLine_LineDescription {
            get {
                return ResourceManager.GetString("ImportBillLine_LineDescription", resourceCulture);
            }
        }
        
          public static string ImportBillLine_Qty {
            get {
                return ResourceManager.GetString("ImportBillLine_Qty", resourceCulture);
            }
        }
        
          public static string ImportBillLine_SubTotal {
            get {
                return ResourceManager.GetString("ImportBillLine_SubTotal", resourceCulture);
            }
        }
        
          public static string ImportBillLine_Tax {
            get {
                return ResourceManager.GetString("ImportBillLine_Tax", resourceCulture);
            }
        }
        
          public static string ImportBillLine_TaxRule {
            get {
                return ResourceManager.GetString("ImportBillLine_TaxRule", resourceCulture);
            }
        }
        
          public static string ImportBillLine_Total {
            get {
                return ResourceManager.GetString("ImportBillLine_Total", resourceCulture);
            }
        }
        
          public static string ImportBillPaymentColumn_BillContact {
            get {
                return ResourceManager.GetString("ImportBillPaymentColumn_BillContact", resourceCulture);
            }
        }
        
          public static string ImportBillPaymentColumn_BillDate {
            get {
                return ResourceManager.GetString("ImportBillPaymentColumn_BillDate", resourceCulture);
            }
        }
        
          public static string ImportBillPaymentColumn_BillNumber {
            get {
                return ResourceManager.GetString("ImportBillPaymentColumn_BillNumber", resourceCulture);
            }
        }
        
          public static string ImportBillPaymentColumn_IsPaid {
            get {
                return ResourceManager.GetString("ImportBillPaymentColumn_IsPaid", resourceCulture);
            }
        }
        
          public static string ImportBillPaymentColumn_PaidBy {
            get {
                return ResourceManager.GetString("ImportBillPaymentColumn_PaidBy", resourceCulture);
            }
        }
        
          public static string ImportBillPaymentColumn_PaidDate {
            get {
                return ResourceManager.GetString("ImportBillPaymentColumn_PaidDate", resourceCulture);
            }
        }
        
          public static string ImportCalendarColumn_FirstName {
            get {
                return ResourceManager.GetString("ImportCalendarColumn_FirstName", resourceCulture);
            }
        }
        
          public static string ImportCalendarColumn_LastName {
            get {
                return ResourceManager.GetString("ImportCalendarColumn_LastName", resourceCulture);
            }
        }
        
          public static string ImportCalendarColumn_PublicHolidayCalendar {
            get {
                return ResourceManager.GetString("ImportCalendarColumn_PublicHolidayCalendar", resourceCulture);
            }
        }
        
          public static string ImportCalendarError_DuplicateCalendarsLine {
            get {
                return ResourceManager.GetString("ImportCalendarError_DuplicateCalendarsLine", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_ABN {
            get {
                return ResourceManager.GetString("ImportContactColumn_ABN", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_AccountCode {
            get {
                return ResourceManager.GetString("ImportContactColumn_AccountCode", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Accountmanager {
            get {
                return ResourceManager.GetString("ImportContactColumn_Accountmanager", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_ACN {
            get {
                return ResourceManager.GetString("ImportContactColumn_ACN", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Billingaddressaddress1 {
            get {
                return ResourceManager.GetString("ImportContactColumn_Billingaddressaddress1", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_BillingaddressAddress2 {
            get {
                return ResourceManager.GetString("ImportContactColumn_BillingaddressAddress2", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_BillingaddressCountry {
            get {
                return ResourceManager.GetString("ImportContactColumn_BillingaddressCountry", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_BillingaddressPostcode {
            get {
                return ResourceManager.GetString("ImportContactColumn_BillingaddressPostcode", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_BillingaddressState {
            get {
                return ResourceManager.GetString("ImportContactColumn_BillingaddressState", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Billingaddresssuburbtown {
            get {
                return ResourceManager.GetString("ImportContactColumn_Billingaddresssuburbtown", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_CompanyName {
            get {
                return ResourceManager.GetString("ImportContactColumn_CompanyName", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_ConnectSettingsId {
            get {
                return ResourceManager.GetString("ImportContactColumn_ConnectSettingsId", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Email1 {
            get {
                return ResourceManager.GetString("ImportContactColumn_Email1", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Email2 {
            get {
                return ResourceManager.GetString("ImportContactColumn_Email2", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Email3 {
            get {
                return ResourceManager.GetString("ImportContactColumn_Email3", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Email4 {
            get {
                return ResourceManager.GetString("ImportContactColumn_Email4", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Emaildomain {
            get {
                return ResourceManager.GetString("ImportContactColumn_Emaildomain", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_ExternalId {
            get {
                return ResourceManager.GetString("ImportContactColumn_ExternalId", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_IsCustomer {
            get {
                return ResourceManager.GetString("ImportContactColumn_IsCustomer", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_IsSupplier {
            get {
                return ResourceManager.GetString("ImportContactColumn_IsSupplier", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_JobTitle {
            get {
                return ResourceManager.GetString("ImportContactColumn_JobTitle", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_LinkedInID {
            get {
                return ResourceManager.GetString("ImportContactColumn_LinkedInID", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Mobilephone {
            get {
                return ResourceManager.GetString("ImportContactColumn_Mobilephone", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Otheraddressaddress1 {
            get {
                return ResourceManager.GetString("ImportContactColumn_Otheraddressaddress1", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_OtheraddressAddress2 {
            get {
                return ResourceManager.GetString("ImportContactColumn_OtheraddressAddress2", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_OtheraddressCountry {
            get {
                return ResourceManager.GetString("ImportContactColumn_OtheraddressCountry", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_OtheraddressPostcode {
            get {
                return ResourceManager.GetString("ImportContactColumn_OtheraddressPostcode", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_OtheraddressState {
            get {
                return ResourceManager.GetString("ImportContactColumn_OtheraddressState", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Otheraddresssuburbtown {
            get {
                return ResourceManager.GetString("ImportContactColumn_Otheraddresssuburbtown", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Otherphone {
            get {
                return ResourceManager.GetString("ImportContactColumn_Otherphone", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_PersonFirstname {
            get {
                return ResourceManager.GetString("ImportContactColumn_PersonFirstname", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_PersonLastName {
            get {
                return ResourceManager.GetString("ImportContactColumn_PersonLastName", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_PersonTitle {
            get {
                return ResourceManager.GetString("ImportContactColumn_PersonTitle", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Phone {
            get {
                return ResourceManager.GetString("ImportContactColumn_Phone", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Postaladdressaddress1 {
            get {
                return ResourceManager.GetString("ImportContactColumn_Postaladdressaddress1", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_PostaladdressAddress2 {
            get {
                return ResourceManager.GetString("ImportContactColumn_PostaladdressAddress2", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_PostaladdressCountry {
            get {
                return ResourceManager.GetString("ImportContactColumn_PostaladdressCountry", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_PostaladdressPostcode {
            get {
                return ResourceManager.GetString("ImportContactColumn_PostaladdressPostcode", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_PostaladdressState {
            get {
                return ResourceManager.GetString("ImportContactColumn_PostaladdressState", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Postaladdresssuburbtown {
            get {
                return ResourceManager.GetString("ImportContactColumn_Postaladdresssuburbtown", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_RecordNestingLevel {
            get {
                return ResourceManager.GetString("ImportContactColumn_RecordNestingLevel", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Roles {
            get {
                return ResourceManager.GetString("ImportContactColumn_Roles", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_SkipOrImport {
            get {
                return ResourceManager.GetString("ImportContactColumn_SkipOrImport", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_SkypeID {
            get {
                return ResourceManager.GetString("ImportContactColumn_SkypeID", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Status {
            get {
                return ResourceManager.GetString("ImportContactColumn_Status", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Streetaddressaddress1 {
            get {
                return ResourceManager.GetString("ImportContactColumn_Streetaddressaddress1", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_StreetaddressAddress2 {
            get {
                return ResourceManager.GetString("ImportContactColumn_StreetaddressAddress2", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_StreetaddressCountry {
            get {
                return ResourceManager.GetString("ImportContactColumn_StreetaddressCountry", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_StreetaddressPostcode {
            get {
                return ResourceManager.GetString("ImportContactColumn_StreetaddressPostcode", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_StreetaddressState {
            get {
                return ResourceManager.GetString("ImportContactColumn_StreetaddressState", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Streetaddresssuburbtown {
            get {
                return ResourceManager.GetString("ImportContactColumn_Streetaddresssuburbtown", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Tags {
            get {
                return ResourceManager.GetString("ImportContactColumn_Tags", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_TAXReg {
            get {
                return ResourceManager.GetString("ImportContactColumn_TAXReg", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_TwitterID {
            get {
                return ResourceManager.GetString("ImportContactColumn_TwitterID", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Type {
            get {
                return ResourceManager.GetString("ImportContactColumn_Type", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_UniqueID {
            get {
                return ResourceManager.GetString("ImportContactColumn_UniqueID", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Website {
            get {
                return ResourceManager.GetString("ImportContactColumn_Website", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_WorkflowType {
            get {
                return ResourceManager.GetString("ImportContactColumn_WorkflowType", resourceCulture);
            }
        }
        
          public static string ImportContactColumn_Workphone {
            get {
                return ResourceManager.GetString("ImportContactColumn_Workphone", resourceCulture);
            }
        }
        
          public static string ImportContactExcelParseError {
            get {
                return ResourceManager.GetString("ImportContactExcelParseError", resourceCulture);
            }
        }
        
          public static string ImportCreditNotes_CreditDate {
            get {
                return ResourceManager.GetString("ImportCreditNotes_CreditDate", resourceCulture);
            }
        }
        
          public static string ImportCreditNotes_CreditNumber {
            get {
                return ResourceManager.GetString("ImportCreditNotes_CreditNumber", resourceCulture);
            }
        }
        
          public static string ImportCreditNotes_CreditPrefix {
            get {
                return ResourceManager.GetString("ImportCreditNotes_CreditPrefix", resourceCulture);
            }
        }
        
          public static string ImportCreditNotes_InvoiceNumber {
            get {
                return ResourceManager.GetString("ImportCreditNotes_InvoiceNumber", resourceCulture);
            }
        }
        
          public static string ImportCreditNotes_Notes {
            get {
                return ResourceManager.GetString("ImportCreditNotes_Notes", resourceCulture);
            }
        }
        
          public static string ImportCreditNotes_SubTotal {
            get {
                return ResourceManager.GetString("ImportCreditNotes_SubTotal", resourceCulture);
            }
        }
        
          public static string ImportCreditNotes_Tax {
            get {
                return ResourceManager.GetString("ImportCreditNotes_Tax", resourceCulture);
            }
        }
        
          public static string ImportCreditNotes_Total {
            get {
                return ResourceManager.GetString("ImportCreditNotes_Total", resourceCulture);
            }
        }
        
          public static string ImportCreditStages_CreditNumber {
            get {
                return ResourceManager.GetString("ImportCreditStages_CreditNumber", resourceCulture);
            }
        }
        
          public static string ImportCreditStages_PhaseName {
            get {
                return ResourceManager.GetString("ImportCreditStages_PhaseName", resourceCulture);
            }
        }
        
          public static string ImportCreditStages_StageName {
            get {
                return ResourceManager.GetString("ImportCreditStages_StageName", resourceCulture);
            }
        }
        
          public static string ImportCreditStages_SubTotal {
            get {
                return ResourceManager.GetString("ImportCreditStages_SubTotal", resourceCulture);
            }
        }
        
          public static string ImportCreditStages_Tax {
            get {
                return ResourceManager.GetString("ImportCreditStages_Tax", resourceCulture);
            }
        }
        
          public static string ImportCreditStages_Total {
            get {
                return ResourceManager.GetString("ImportCreditStages_Total", resourceCulture);
            }
        }
        
          public static string ImportCustomFieldIsIncorrect {
            get {
                return ResourceManager.GetString("ImportCustomFieldIsIncorrect", resourceCulture);
            }
        }
        
          public static string ImportCustomFieldIsRequired {
            get {
                return ResourceManager.GetString("ImportCustomFieldIsRequired", resourceCulture);
            }
        }
        
          public static string ImportCustomFieldMissmatchEntity {
            get {
                return ResourceManager.GetString("ImportCustomFieldMissmatchEntity", resourceCulture);
            }
        }
        
          public static string ImportCustomFields_CustomFieldNamedNotFound {
            get {
                return ResourceManager.GetString("ImportCustomFields_CustomFieldNamedNotFound", resourceCulture);
            }
        }
        
          public static string ImportCustomFieldsExcelParseError {
            get {
                return ResourceManager.GetString("ImportCustomFieldsExcelParseError", resourceCulture);
            }
        }
        
          public static string ImportCustomFieldsNotValidDropDownValue {
            get {
                return ResourceManager.GetString("ImportCustomFieldsNotValidDropDownValue", resourceCulture);
            }
        }
        
          public static string ImportCustomFieldsNotValidListValues {
            get {
                return ResourceManager.GetString("ImportCustomFieldsNotValidListValues", resourceCulture);
            }
        }
        
          public static string ImportedAtDate {
            get {
                return ResourceManager.GetString("ImportedAtDate", resourceCulture);
            }
        }
        
          public static string ImportedXYZContacts {
            get {
                return ResourceManager.GetString("ImportedXYZContacts", resourceCulture);
            }
        }
        
          public static string ImportedXYZStaff {
            get {
                return ResourceManager.GetString("ImportedXYZStaff", resourceCulture);
            }
        }
        
          public static string ImportEmail {
            get {
                return ResourceManager.GetString("ImportEmail", resourceCulture);
            }
        }
    }
}
