namespace Bralario.L10n {
    public partial class Strings {

        public static string InvoiceSame {
            get {
                return ResourceManager.GetString("InvoiceSame", resourceCulture);
            }
        }

        public static string InvoicesAndPurchaseOrders {
            get {
                return ResourceManager.GetString("InvoicesAndPurchaseOrders", resourceCulture);
            }
        }

        public static string InvoiceSend {
            get {
                return ResourceManager.GetString("InvoiceSend", resourceCulture);
            }
        }

        public static string InvoiceShare {
            get {
                return ResourceManager.GetString("InvoiceShare", resourceCulture);
            }
        }

        public static string InvoiceShareEmailPDFHeader {
            get {
                return ResourceManager.GetString("InvoiceShareEmailPDFHeader", resourceCulture);
            }
        }

        public static string InvoiceShareModalHeader {
            get {
                return ResourceManager.GetString("InvoiceShareModalHeader", resourceCulture);
            }
        }

        public static string InvoiceSharePortalHeader {
            get {
                return ResourceManager.GetString("InvoiceSharePortalHeader", resourceCulture);
            }
        }

        public static string InvoicesImportedSuccessfully {
            get {
                return ResourceManager.GetString("InvoicesImportedSuccessfully", resourceCulture);
            }
        }

        public static string InvoicesSkipped {
            get {
                return ResourceManager.GetString("InvoicesSkipped", resourceCulture);
            }
        }

        public static string InvoiceStage {
            get {
                return ResourceManager.GetString("InvoiceStage", resourceCulture);
            }
        }

        public static string INVOICESTAGENETINVOICETOTALEXTAX {
            get {
                return ResourceManager.GetString("INVOICESTAGENETINVOICETOTALEXTAX", resourceCulture);
            }
        }

        public static string INVOICESTAGEREVENUETOTALEXTAX {
            get {
                return ResourceManager.GetString("INVOICESTAGEREVENUETOTALEXTAX", resourceCulture);
            }
        }

        public static string InvoiceStages {
            get {
                return ResourceManager.GetString("InvoiceStages", resourceCulture);
            }
        }

        public static string InvoiceStageTotalExTax {
            get {
                return ResourceManager.GetString("InvoiceStageTotalExTax", resourceCulture);
            }
        }

        public static string InvoiceStatusType {
            get {
                return ResourceManager.GetString("InvoiceStatusType", resourceCulture);
            }
        }

        public static string InvoiceSubject {
            get {
                return ResourceManager.GetString("InvoiceSubject", resourceCulture);
            }
        }

        public static string InvoiceSummary {
            get {
                return ResourceManager.GetString("InvoiceSummary", resourceCulture);
            }
        }

        public static string InvoiceSummaryDescription {
            get {
                return ResourceManager.GetString("InvoiceSummaryDescription", resourceCulture);
            }
        }

        public static string InvoiceSummaryFixed {
            get {
                return ResourceManager.GetString("InvoiceSummaryFixed", resourceCulture);
            }
        }

        public static string InvoiceSummaryFixedDescription {
            get {
                return ResourceManager.GetString("InvoiceSummaryFixedDescription", resourceCulture);
            }
        }

        public static string InvoiceSummaryForeignCurrencyFixed {
            get {
                return ResourceManager.GetString("InvoiceSummaryForeignCurrencyFixed", resourceCulture);
            }
        }

        public static string InvoiceSummaryForeignCurrencyFixedDescription {
            get {
                return ResourceManager.GetString("InvoiceSummaryForeignCurrencyFixedDescription", resourceCulture);
            }
        }

        public static string InvoiceSummaryForeignCurrencyVariable {
            get {
                return ResourceManager.GetString("InvoiceSummaryForeignCurrencyVariable", resourceCulture);
            }
        }

        public static string InvoiceSummaryForeignCurrencyVariableDescription {
            get {
                return ResourceManager.GetString("InvoiceSummaryForeignCurrencyVariableDescription", resourceCulture);
            }
        }

        public static string InvoiceSummaryRates {
            get {
                return ResourceManager.GetString("InvoiceSummaryRates", resourceCulture);
            }
        }

        public static string InvoiceSummaryRatesDescription {
            get {
                return ResourceManager.GetString("InvoiceSummaryRatesDescription", resourceCulture);
            }
        }

        public static string InvoiceSummaryWithPhases {
            get {
                return ResourceManager.GetString("InvoiceSummaryWithPhases", resourceCulture);
            }
        }

        public static string InvoiceSummaryWithPhasesDescription {
            get {
                return ResourceManager.GetString("InvoiceSummaryWithPhasesDescription", resourceCulture);
            }
        }

        public static string InvoicesWithAPrebillTransactionExceptionMessage {
            get {
                return ResourceManager.GetString("InvoicesWithAPrebillTransactionExceptionMessage", resourceCulture);
            }
        }

        public static string InvoiceTerms {
            get {
                return ResourceManager.GetString("InvoiceTerms", resourceCulture);
            }
        }

        public static string InvoiceTerms14Days {
            get {
                return ResourceManager.GetString("InvoiceTerms14Days", resourceCulture);
            }
        }

        public static string InvoiceTerms21Days {
            get {
                return ResourceManager.GetString("InvoiceTerms21Days", resourceCulture);
            }
        }

        public static string InvoiceTerms30Days {
            get {
                return ResourceManager.GetString("InvoiceTerms30Days", resourceCulture);
            }
        }

        public static string InvoiceTerms60Days {
            get {
                return ResourceManager.GetString("InvoiceTerms60Days", resourceCulture);
            }
        }

        public static string InvoiceTerms7Days {
            get {
                return ResourceManager.GetString("InvoiceTerms7Days", resourceCulture);
            }
        }

        public static string InvoiceTerms90Days {
            get {
                return ResourceManager.GetString("InvoiceTerms90Days", resourceCulture);
            }
        }

        public static string InvoiceTermsCOD {
            get {
                return ResourceManager.GetString("InvoiceTermsCOD", resourceCulture);
            }
        }

        public static string InvoiceTermsType {
            get {
                return ResourceManager.GetString("InvoiceTermsType", resourceCulture);
            }
        }

        public static string InvoiceText {
            get {
                return ResourceManager.GetString("InvoiceText", resourceCulture);
            }
        }

        public static string InvoiceToDateCannotBeEarlierThanFromDate {
            get {
                return ResourceManager.GetString("InvoiceToDateCannotBeEarlierThanFromDate", resourceCulture);
            }
        }

        public static string InvoiceTotalExTax {
            get {
                return ResourceManager.GetString("InvoiceTotalExTax", resourceCulture);
            }
        }

        public static string InvoiceTotalExTaxForeignCurrency {
            get {
                return ResourceManager.GetString("InvoiceTotalExTaxForeignCurrency", resourceCulture);
            }
        }

        public static string InvoiceTotalIncTax {
            get {
                return ResourceManager.GetString("InvoiceTotalIncTax", resourceCulture);
            }
        }

        public static string InvoiceTotalIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("InvoiceTotalIncTaxForeignCurrency", resourceCulture);
            }
        }

        public static string InvoiceTotals {
            get {
                return ResourceManager.GetString("InvoiceTotals", resourceCulture);
            }
        }

        public static string InvoiceTotalTax {
            get {
                return ResourceManager.GetString("InvoiceTotalTax", resourceCulture);
            }
        }

        public static string InvoiceTotalTaxForeignCurrency {
            get {
                return ResourceManager.GetString("InvoiceTotalTaxForeignCurrency", resourceCulture);
            }
        }

        public static string InvoiceType {
            get {
                return ResourceManager.GetString("InvoiceType", resourceCulture);
            }
        }

        public static string InvoiceTypeToSend {
            get {
                return ResourceManager.GetString("InvoiceTypeToSend", resourceCulture);
            }
        }

        public static string InvoiceUnits {
            get {
                return ResourceManager.GetString("InvoiceUnits", resourceCulture);
            }
        }

        public static string InvoiceUpdateApprovalToolTip {
            get {
                return ResourceManager.GetString("InvoiceUpdateApprovalToolTip", resourceCulture);
            }
        }

        public static string InvoiceValue {
            get {
                return ResourceManager.GetString("InvoiceValue", resourceCulture);
            }
        }

        public static string InvoiceValueTotal {
            get {
                return ResourceManager.GetString("InvoiceValueTotal", resourceCulture);
            }
        }

        public static string InvoiceVsCost {
            get {
                return ResourceManager.GetString("InvoiceVsCost", resourceCulture);
            }
        }

        public static string InvoiceWip {
            get {
                return ResourceManager.GetString("InvoiceWip", resourceCulture);
            }
        }

        public static string InvoiceWithTransactionsTable {
            get {
                return ResourceManager.GetString("InvoiceWithTransactionsTable", resourceCulture);
            }
        }

        public static string InvoiceWithTransactionsTableDescription {
            get {
                return ResourceManager.GetString("InvoiceWithTransactionsTableDescription", resourceCulture);
            }
        }

        public static string InvoiceWriteOffExTax {
            get {
                return ResourceManager.GetString("InvoiceWriteOffExTax", resourceCulture);
            }
        }

        public static string InvoiceWriteOffIncTax {
            get {
                return ResourceManager.GetString("InvoiceWriteOffIncTax", resourceCulture);
            }
        }

        public static string InvoiceWriteOffTransactionDisplayDescription {
            get {
                return ResourceManager.GetString("InvoiceWriteOffTransactionDisplayDescription", resourceCulture);
            }
        }

        public static string InvoiceWriteUpExTax {
            get {
                return ResourceManager.GetString("InvoiceWriteUpExTax", resourceCulture);
            }
        }

        public static string InvoiceWrittenOff {
            get {
                return ResourceManager.GetString("InvoiceWrittenOff", resourceCulture);
            }
        }

        public static string IsActive {
            get {
                return ResourceManager.GetString("IsActive", resourceCulture);
            }
        }

        public static string IsArchived {
            get {
                return ResourceManager.GetString("IsArchived", resourceCulture);
            }
        }

        public static string IsBillable {
            get {
                return ResourceManager.GetString("IsBillable", resourceCulture);
            }
        }

        public static string IsCareOf {
            get {
                return ResourceManager.GetString("IsCareOf", resourceCulture);
            }
        }

        public static string IsCompany {
            get {
                return ResourceManager.GetString("IsCompany", resourceCulture);
            }
        }

        public static string IsContactLink {
            get {
                return ResourceManager.GetString("IsContactLink", resourceCulture);
            }
        }

        public static string IsCustom {
            get {
                return ResourceManager.GetString("IsCustom", resourceCulture);
            }
        }

        public static string IsDefault {
            get {
                return ResourceManager.GetString("IsDefault", resourceCulture);
            }
        }

        public static string IsEmployed {
            get {
                return ResourceManager.GetString("IsEmployed", resourceCulture);
            }
        }

        public static string IsInvoice {
            get {
                return ResourceManager.GetString("IsInvoice", resourceCulture);
            }
        }

        public static string IsInvoiceContact {
            get {
                return ResourceManager.GetString("IsInvoiceContact", resourceCulture);
            }
        }

        public static string IsInvoiceLink {
            get {
                return ResourceManager.GetString("IsInvoiceLink", resourceCulture);
            }
        }

        public static string IsLeave {
            get {
                return ResourceManager.GetString("IsLeave", resourceCulture);
            }
        }

        public static string IsNonBillable {
            get {
                return ResourceManager.GetString("IsNonBillable", resourceCulture);
            }
        }

        public static string IsNotAnExcelFile {
            get {
                return ResourceManager.GetString("IsNotAnExcelFile", resourceCulture);
            }
        }

        public static string Isnt {
            get {
                return ResourceManager.GetString("Isnt", resourceCulture);
            }
        }

        public static string IsOpportunity {
            get {
                return ResourceManager.GetString("IsOpportunity", resourceCulture);
            }
        }

        public static string IsPaid {
            get {
                return ResourceManager.GetString("IsPaid", resourceCulture);
            }
        }

        public static string IsPopular {
            get {
                return ResourceManager.GetString("IsPopular", resourceCulture);
            }
        }

        public static string IsPrimary {
            get {
                return ResourceManager.GetString("IsPrimary", resourceCulture);
            }
        }

        public static string IsPrimaryForOrganisationGroupColumnName {
            get {
                return ResourceManager.GetString("IsPrimaryForOrganisationGroupColumnName", resourceCulture);
            }
        }

        public static string IsProjectLink {
            get {
                return ResourceManager.GetString("IsProjectLink", resourceCulture);
            }
        }

        public static string IsProjectTemplate {
            get {
                return ResourceManager.GetString("IsProjectTemplate", resourceCulture);
            }
        }

        public static string IsPublic {
            get {
                return ResourceManager.GetString("IsPublic", resourceCulture);
            }
        }

        public static string IsStaffLink {
            get {
                return ResourceManager.GetString("IsStaffLink", resourceCulture);
            }
        }

        public static string IsStaffOrIsContactMustBeSelected {
            get {
                return ResourceManager.GetString("IsStaffOrIsContactMustBeSelected", resourceCulture);
            }
        }

        public static string IsStandardRate {
            get {
                return ResourceManager.GetString("IsStandardRate", resourceCulture);
            }
        }

        public static string IssuedDate {
            get {
                return ResourceManager.GetString("IssuedDate", resourceCulture);
            }
        }

        public static string IsTheStaffRatePrimary {
            get {
                return ResourceManager.GetString("IsTheStaffRatePrimary", resourceCulture);
            }
        }

        public static string ITAndTelecommunications {
            get {
                return ResourceManager.GetString("ITAndTelecommunications", resourceCulture);
            }
        }

        public static string item {
            get {
                return ResourceManager.GetString("item", resourceCulture);
            }
        }

        public static string ItemCapital {
            get {
                return ResourceManager.GetString("ItemCapital", resourceCulture);
            }
        }

        public static string JobCancelled {
            get {
                return ResourceManager.GetString("JobCancelled", resourceCulture);
            }
        }

        public static string JobIncomplete {
            get {
                return ResourceManager.GetString("JobIncomplete", resourceCulture);
            }
        }

        public static string JobTitle {
            get {
                return ResourceManager.GetString("JobTitle", resourceCulture);
            }
        }

        public static string Join_This_Portal {
            get {
                return ResourceManager.GetString("Join_This_Portal", resourceCulture);
            }
        }

        public static string JsonResponses {
            get {
                return ResourceManager.GetString("JsonResponses", resourceCulture);
            }
        }

        public static string Justice {
            get {
                return ResourceManager.GetString("Justice", resourceCulture);
            }
        }

        public static string JVDefaultPercentage {
            get {
                return ResourceManager.GetString("JVDefaultPercentage", resourceCulture);
            }
        }

        public static string Kanban {
            get {
                return ResourceManager.GetString("Kanban", resourceCulture);
            }
        }

        public static string Kanban_No_Staff_Column {
            get {
                return ResourceManager.GetString("Kanban_No_Staff_Column", resourceCulture);
            }
        }

        public static string KANBANADDTODODISABLEDPARENTTOOLTIP {
            get {
                return ResourceManager.GetString("KANBANADDTODODISABLEDPARENTTOOLTIP", resourceCulture);
            }
        }

        public static string KANBANADDTODODISABLEDTOOLTIP {
            get {
                return ResourceManager.GetString("KANBANADDTODODISABLEDTOOLTIP", resourceCulture);
            }
        }

        public static string KanbanBoard {
            get {
                return ResourceManager.GetString("KanbanBoard", resourceCulture);
            }
        }

        public static string KanbanView {
            get {
                return ResourceManager.GetString("KanbanView", resourceCulture);
            }
        }

        public static string Keep {
            get {
                return ResourceManager.GetString("Keep", resourceCulture);
            }
        }

        public static string KnowledgeBase {
            get {
                return ResourceManager.GetString("KnowledgeBase", resourceCulture);
            }
        }

        public static string LandAndPropertySearch {
            get {
                return ResourceManager.GetString("LandAndPropertySearch", resourceCulture);
            }
        }

        public static string LandDevelopment {
            get {
                return ResourceManager.GetString("LandDevelopment", resourceCulture);
            }
        }

        public static string LandscapeArchitecture {
            get {
                return ResourceManager.GetString("LandscapeArchitecture", resourceCulture);
            }
        }

        public static string LandscapeDesign {
            get {
                return ResourceManager.GetString("LandscapeDesign", resourceCulture);
            }
        }

        public static string LandscapeDesigner {
            get {
                return ResourceManager.GetString("LandscapeDesigner", resourceCulture);
            }
        }

        public static string LaserScan {
            get {
                return ResourceManager.GetString("LaserScan", resourceCulture);
            }
        }

        public static string LastAccess {
            get {
                return ResourceManager.GetString("LastAccess", resourceCulture);
            }
        }

        public static string LastBrackets {
            get {
                return ResourceManager.GetString("LastBrackets", resourceCulture);
            }
        }

        public static string LastConnected {
            get {
                return ResourceManager.GetString("LastConnected", resourceCulture);
            }
        }

        public static string LastDay {
            get {
                return ResourceManager.GetString("LastDay", resourceCulture);
            }
        }

        public static string LastInPhaseXBrackets {
            get {
                return ResourceManager.GetString("LastInPhaseXBrackets", resourceCulture);
            }
        }

        public static string LastInvoiceDate {
            get {
                return ResourceManager.GetString("LastInvoiceDate", resourceCulture);
            }
        }
        
        public static string LastLeaveCalculationDate {
            get {
                return ResourceManager.GetString("LastLeaveCalculationDate", resourceCulture);
            }
        }

        public static string LastName {
            get {
                return ResourceManager.GetString("LastName", resourceCulture);
            }
        }

        public static string LastPaymentFailed {
            get {
                return ResourceManager.GetString("LastPaymentFailed", resourceCulture);
            }
        }

        public static string LastRun {
            get {
                return ResourceManager.GetString("LastRun", resourceCulture);
            }
        }

        public static string LastUpdated {
            get {
                return ResourceManager.GetString("LastUpdated", resourceCulture);
            }
        }

        public static string LastUsed {
            get {
                return ResourceManager.GetString("LastUsed", resourceCulture);
            }
        }

        public static string Latitude {
            get {
                return ResourceManager.GetString("Latitude", resourceCulture);
            }
        }

        public static string Leaderboard {
            get {
                return ResourceManager.GetString("Leaderboard", resourceCulture);
            }
        }

        public static string LeadZeroPercent {
            get {
                return ResourceManager.GetString("LeadZeroPercent", resourceCulture);
            }
        }

        public static string LearnMore {
            get {
                return ResourceManager.GetString("LearnMore", resourceCulture);
            }
        }

        public static string LearnMoreText {
            get {
                return ResourceManager.GetString("LearnMoreText", resourceCulture);
            }
        }

        public static string Leave {
            get {
                return ResourceManager.GetString("Leave", resourceCulture);
            }
        }

        public static string LEAVE_POLICY {
            get {
                return ResourceManager.GetString("LEAVE_POLICY", resourceCulture);
            }
        }

        public static string LeaveAdded {
            get {
                return ResourceManager.GetString("LeaveAdded", resourceCulture);
            }
        }

        public static string LeaveAdjustmentLineComment {
            get {
                return ResourceManager.GetString("LeaveAdjustmentLineComment", resourceCulture);
            }
        }

        public static string LeaveApproved {
            get {
                return ResourceManager.GetString("LeaveApproved", resourceCulture);
            }
        }

        public static string LeaveBalance {
            get {
                return ResourceManager.GetString("LeaveBalance", resourceCulture);
            }
        }

        public static string LeaveBalanceImportedSuccessfully {
            get {
                return ResourceManager.GetString("LeaveBalanceImportedSuccessfully", resourceCulture);
            }
        }

        public static string LeaveBalances {
            get {
                return ResourceManager.GetString("LeaveBalances", resourceCulture);
            }
        }

        public static string LeaveBalanceTooltip1 {
            get {
                return ResourceManager.GetString("LeaveBalanceTooltip1", resourceCulture);
            }
        }

        public static string LeaveBlankForStandardReports {
            get {
                return ResourceManager.GetString("LeaveBlankForStandardReports", resourceCulture);
            }
        }

        public static string LeaveCalculationStartDate {
            get {
                return ResourceManager.GetString("LeaveCalculationStartDate", resourceCulture);
            }
        }

        public static string LeaveCalendar {
            get {
                return ResourceManager.GetString("LeaveCalendar", resourceCulture);
            }
        }

        public static string LeaveCalendarSearch {
            get {
                return ResourceManager.GetString("LeaveCalendarSearch", resourceCulture);
            }
        }

        public static string LeaveCalendarSearchForBus {
            get {
                return ResourceManager.GetString("LeaveCalendarSearchForBus", resourceCulture);
            }
        }

        public static string LeaveCancelled {
            get {
                return ResourceManager.GetString("LeaveCancelled", resourceCulture);
            }
        }

        public static string LeaveDateExisted {
            get {
                return ResourceManager.GetString("LeaveDateExisted", resourceCulture);
            }
        }

        public static string LeaveDeclined {
            get {
                return ResourceManager.GetString("LeaveDeclined", resourceCulture);
            }
        }

        public static string LeaveDetail {
            get {
                return ResourceManager.GetString("LeaveDetail", resourceCulture);
            }
        }

        public static string LeaveDetailBreakdownDaysColumnTooltip {
            get {
                return ResourceManager.GetString("LeaveDetailBreakdownDaysColumnTooltip", resourceCulture);
            }
        }

        public static string LeaveDetailBreakdownNote {
            get {
                return ResourceManager.GetString("LeaveDetailBreakdownNote", resourceCulture);
            }
        }

        public static string LeaveDetails {
            get {
                return ResourceManager.GetString("LeaveDetails", resourceCulture);
            }
        }

        public static string LEAVEPOLICIES {
            get {
                return ResourceManager.GetString("LEAVEPOLICIES", resourceCulture);
            }
        }

        public static string LeavePolicy {
            get {
                return ResourceManager.GetString("LeavePolicy", resourceCulture);
            }
        }

        public static string LeavePolicyNameShouldBeUnique {
            get {
                return ResourceManager.GetString("LeavePolicyNameShouldBeUnique", resourceCulture);
            }
        }

        public static string LeaveRegister {
            get {
                return ResourceManager.GetString("LeaveRegister", resourceCulture);
            }
        }

        public static string LeaveRequest {
            get {
                return ResourceManager.GetString("LeaveRequest", resourceCulture);
            }
        }
        
        public static string LeaveRequestCancelled {
            get {
                return ResourceManager.GetString("LeaveRequestCancelled", resourceCulture);
            }
        }

        public static string LeaveRequested {
            get {
                return ResourceManager.GetString("LeaveRequested", resourceCulture);
            }
        }

        public static string LeaveType {
            get {
                return ResourceManager.GetString("LeaveType", resourceCulture);
            }
        }

        public static string LeaveUpdated {
            get {
                return ResourceManager.GetString("LeaveUpdated", resourceCulture);
            }
        }

        public static string Legacy {
            get {
                return ResourceManager.GetString("Legacy", resourceCulture);
            }
        }

        public static string Legend {
            get {
                return ResourceManager.GetString("Legend", resourceCulture);
            }
        }

        public static string Length {
            get {
                return ResourceManager.GetString("Length", resourceCulture);
            }
        }

        public static string Less_Than_One_Percentage {
            get {
                return ResourceManager.GetString("Less_Than_One_Percentage", resourceCulture);
            }
        }

        public static string LessDetails {
            get {
                return ResourceManager.GetString("LessDetails", resourceCulture);
            }
        }

        public static string Letter {
            get {
                return ResourceManager.GetString("Letter", resourceCulture);
            }
        }

        public static string LetterContact {
            get {
                return ResourceManager.GetString("LetterContact", resourceCulture);
            }
        }

        public static string LetterContactDescription {
            get {
                return ResourceManager.GetString("LetterContactDescription", resourceCulture);
            }
        }

        public static string LetterDocumentTemplateTypeDescription {
            get {
                return ResourceManager.GetString("LetterDocumentTemplateTypeDescription", resourceCulture);
            }
        }

        public static string LetterProject {
            get {
                return ResourceManager.GetString("LetterProject", resourceCulture);
            }
        }

        public static string LetterProjectDescription {
            get {
                return ResourceManager.GetString("LetterProjectDescription", resourceCulture);
            }
        }

        public static string Level {
            get {
                return ResourceManager.GetString("Level", resourceCulture);
            }
        }

        public static string LevelOfTouchRequired {
            get {
                return ResourceManager.GetString("LevelOfTouchRequired", resourceCulture);
            }
        }

        public static string LiabilityAccountCode {
            get {
                return ResourceManager.GetString("LiabilityAccountCode", resourceCulture);
            }
        }

        public static string LicensedInThisOrganisation {
            get {
                return ResourceManager.GetString("LicensedInThisOrganisation", resourceCulture);
            }
        }

        public static string Lifts {
            get {
                return ResourceManager.GetString("Lifts", resourceCulture);
            }
        }

        public static string Liked {
            get {
                return ResourceManager.GetString("Liked", resourceCulture);
            }
        }

        public static string Likelihood {
            get {
                return ResourceManager.GetString("Likelihood", resourceCulture);
            }
        }

        public static string LikelihoodBetween0And100Percent {
            get {
                return ResourceManager.GetString("LikelihoodBetween0And100Percent", resourceCulture);
            }
        }

        public static string LikelihoodPercentage {
            get {
                return ResourceManager.GetString("LikelihoodPercentage", resourceCulture);
            }
        }

        public static string Likelihoods {
            get {
                return ResourceManager.GetString("Likelihoods", resourceCulture);
            }
        }

        public static string Likes {
            get {
                return ResourceManager.GetString("Likes", resourceCulture);
            }
        }

        public static string Linear {
            get {
                return ResourceManager.GetString("Linear", resourceCulture);
            }
        }

        public static string LineDescription {
            get {
                return ResourceManager.GetString("LineDescription", resourceCulture);
            }
        }

        public static string LineItems {
            get {
                return ResourceManager.GetString("LineItems", resourceCulture);
            }
        }

        public static string Link {
            get {
                return ResourceManager.GetString("Link", resourceCulture);
            }
        }

        public static string LinkAndConfirmEmailOrganisation {
            get {
                return ResourceManager.GetString("LinkAndConfirmEmailOrganisation", resourceCulture);
            }
        }

        public static string LinkAndConfirmOrganisationEmail {
            get {
                return ResourceManager.GetString("LinkAndConfirmOrganisationEmail", resourceCulture);
            }
        }

        public static string LinkedIn {
            get {
                return ResourceManager.GetString("LinkedIn", resourceCulture);
            }
        }

        public static string LinkedOrganisations {
            get {
                return ResourceManager.GetString("LinkedOrganisations", resourceCulture);
            }
        }

        public static string LinkedTo {
            get {
                return ResourceManager.GetString("LinkedTo", resourceCulture);
            }
        }

        public static string LinkEmail {
            get {
                return ResourceManager.GetString("LinkEmail", resourceCulture);
            }
        }

        public static string LinkExpiry {
            get {
                return ResourceManager.GetString("LinkExpiry", resourceCulture);
            }
        }

        public static string LinkIdentities {
            get {
                return ResourceManager.GetString("LinkIdentities", resourceCulture);
            }
        }

        public static string LinkIdentity {
            get {
                return ResourceManager.GetString("LinkIdentity", resourceCulture);
            }
        }

        public static string LinkNoteToA {
            get {
                return ResourceManager.GetString("LinkNoteToA", resourceCulture);
            }
        }

        public static string Links {
            get {
                return ResourceManager.GetString("Links", resourceCulture);
            }
        }

        public static string LinkThisInvitationEmailToYourProfile {
            get {
                return ResourceManager.GetString("LinkThisInvitationEmailToYourProfile", resourceCulture);
            }
        }

        public static string ListView {
            get {
                return ResourceManager.GetString("ListView", resourceCulture);
            }
        }

        public static string LoadFilter {
            get {
                return ResourceManager.GetString("LoadFilter", resourceCulture);
            }
        }

        public static string LoadFromTemplate {
            get {
                return ResourceManager.GetString("LoadFromTemplate", resourceCulture);
            }
        }

        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }

        public static string Loading_The_Calendar {
            get {
                return ResourceManager.GetString("Loading_The_Calendar", resourceCulture);
            }
        }

        public static string Loading_The_Planning_Board {
            get {
                return ResourceManager.GetString("Loading_The_Planning_Board", resourceCulture);
            }
        }

        public static string LoadingEmails {
            get {
                return ResourceManager.GetString("LoadingEmails", resourceCulture);
            }
        }

        public static string LoadingEmailsFromYourInbox {
            get {
                return ResourceManager.GetString("LoadingEmailsFromYourInbox", resourceCulture);
            }
        }

        public static string LoadMoreHistory {
            get {
                return ResourceManager.GetString("LoadMoreHistory", resourceCulture);
            }
        }

        public static string LoadTimesheetHistory {
            get {
                return ResourceManager.GetString("LoadTimesheetHistory", resourceCulture);
            }
        }

        public static string LocalAuthorityFeesCouncilFees {
            get {
                return ResourceManager.GetString("LocalAuthorityFeesCouncilFees", resourceCulture);
            }
        }

        public static string LocalTime {
            get {
                return ResourceManager.GetString("LocalTime", resourceCulture);
            }
        }

        public static string Location {
            get {
                return ResourceManager.GetString("Location", resourceCulture);
            }
        }

        public static string Lock {
            get {
                return ResourceManager.GetString("Lock", resourceCulture);
            }
        }

        public static string LockBill {
            get {
                return ResourceManager.GetString("LockBill", resourceCulture);
            }
        }

        public static string Locked {
            get {
                return ResourceManager.GetString("Locked", resourceCulture);
            }
        }

        public static string LoggingInSelvefen {
            get {
                return ResourceManager.GetString("LoggingInSelvefen", resourceCulture);
            }
        }

        public static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }

        public static string LoginExpired {
            get {
                return ResourceManager.GetString("LoginExpired", resourceCulture);
            }
        }

        public static string LoginUpgraded {
            get {
                return ResourceManager.GetString("LoginUpgraded", resourceCulture);
            }
        }

        public static string Logo {
            get {
                return ResourceManager.GetString("Logo", resourceCulture);
            }
        }

        public static string Logos {
            get {
                return ResourceManager.GetString("Logos", resourceCulture);
            }
        }

        public static string LogosInformation {
            get {
                return ResourceManager.GetString("LogosInformation", resourceCulture);
            }
        }

        public static string LogoUpdated {
            get {
                return ResourceManager.GetString("LogoUpdated", resourceCulture);
            }
        }

        public static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }

        public static string Longitude {
            get {
                return ResourceManager.GetString("Longitude", resourceCulture);
            }
        }

        public static string LongService {
            get {
                return ResourceManager.GetString("LongService", resourceCulture);
            }
        }

        public static string lowerANewOrganisation {
            get {
                return ResourceManager.GetString("lowerANewOrganisation", resourceCulture);
            }
        }

        public static string LumpSum {
            get {
                return ResourceManager.GetString("LumpSum", resourceCulture);
            }
        }

        public static string Maintenance {
            get {
                return ResourceManager.GetString("Maintenance", resourceCulture);
            }
        }

        public static string Male {
            get {
                return ResourceManager.GetString("Male", resourceCulture);
            }
        }

        public static string Manage_Notifications {
            get {
                return ResourceManager.GetString("Manage_Notifications", resourceCulture);
            }
        }

        public static string Manage_Your_Email_Frequency {
            get {
                return ResourceManager.GetString("Manage_Your_Email_Frequency", resourceCulture);
            }
        }

        public static string ManageAndApproveTimesheetsForOthers {
            get {
                return ResourceManager.GetString("ManageAndApproveTimesheetsForOthers", resourceCulture);
            }
        }
    }
}
