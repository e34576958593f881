namespace Bralario.L10n {
    using System;
    
    
    public partial class Strings {
        
        public static string EnterDomainDescription {
            get {
                return ResourceManager.GetString("EnterDomainDescription", resourceCulture);
            }
        }
        
        public static string EnterEmail {
            get {
                return ResourceManager.GetString("EnterEmail", resourceCulture);
            }
        }
        
        public static string EnterFolderName {
            get {
                return ResourceManager.GetString("EnterFolderName", resourceCulture);
            }
        }
        
        public static string EnterInvitationCode {
            get {
                return ResourceManager.GetString("EnterInvitationCode", resourceCulture);
            }
        }
        
        public static string EnterNumberFormat {
            get {
                return ResourceManager.GetString("EnterNumberFormat", resourceCulture);
            }
        }
        
        public static string Entertainment {
            get {
                return ResourceManager.GetString("Entertainment", resourceCulture);
            }
        }
        
        public static string EnterTimesheetsAndCreateProjectInvoicesToPopulateThisGraph {
            get {
                return ResourceManager.GetString("EnterTimesheetsAndCreateProjectInvoicesToPopulateThisGraph", resourceCulture);
            }
        }
        
        public static string EnterTimesheetsAndExpensesForBillableProjectsToPopulateThisGraph {
            get {
                return ResourceManager.GetString("EnterTimesheetsAndExpensesForBillableProjectsToPopulateThisGraph", resourceCulture);
            }
        }
        
        public static string EnterYourMYOBCredentials {
            get {
                return ResourceManager.GetString("EnterYourMYOBCredentials", resourceCulture);
            }
        }
        
        public static string EnterYourNoteHere {
            get {
                return ResourceManager.GetString("EnterYourNoteHere", resourceCulture);
            }
        }
        
        public static string EnterYourTimesheetsToPopulateThisGraph {
            get {
                return ResourceManager.GetString("EnterYourTimesheetsToPopulateThisGraph", resourceCulture);
            }
        }
        
        public static string EntityId {
            get {
                return ResourceManager.GetString("EntityId", resourceCulture);
            }
        }
        
        public static string EntityIdPlaceHolder {
            get {
                return ResourceManager.GetString("EntityIdPlaceHolder", resourceCulture);
            }
        }
        
        public static string EntityIdStageHolder {
            get {
                return ResourceManager.GetString("EntityIdStageHolder", resourceCulture);
            }
        }
        
        public static string EntityName {
            get {
                return ResourceManager.GetString("EntityName", resourceCulture);
            }
        }
        
        public static string EntityNamePlaceHolder {
            get {
                return ResourceManager.GetString("EntityNamePlaceHolder", resourceCulture);
            }
        }
        
        public static string EntityType {
            get {
                return ResourceManager.GetString("EntityType", resourceCulture);
            }
        }
        
        public static string Environmental {
            get {
                return ResourceManager.GetString("Environmental", resourceCulture);
            }
        }
        
        public static string EnvironmentalApprovals {
            get {
                return ResourceManager.GetString("EnvironmentalApprovals", resourceCulture);
            }
        }
        
        public static string EnvironmentalFactors {
            get {
                return ResourceManager.GetString("EnvironmentalFactors", resourceCulture);
            }
        }
        
        public static string EOI {
            get {
                return ResourceManager.GetString("EOI", resourceCulture);
            }
        }
        
        public static string ErrBillDateDoesNotMatch {
            get {
                return ResourceManager.GetString("ErrBillDateDoesNotMatch", resourceCulture);
            }
        }
        
        public static string ErrBillLineNotFound {
            get {
                return ResourceManager.GetString("ErrBillLineNotFound", resourceCulture);
            }
        }
        
        public static string ErrBillNotFound {
            get {
                return ResourceManager.GetString("ErrBillNotFound", resourceCulture);
            }
        }
        
        public static string ErrCappedRateCannotHaveValue {
            get {
                return ResourceManager.GetString("ErrCappedRateCannotHaveValue", resourceCulture);
            }
        }
        
        public static string ErrCappedRateInvoicedValueCannotBeMoreThanStageFee {
            get {
                return ResourceManager.GetString("ErrCappedRateInvoicedValueCannotBeMoreThanStageFee", resourceCulture);
            }
        }
        
        public static string ErrCostCentreWithNameDoesNotExists {
            get {
                return ResourceManager.GetString("ErrCostCentreWithNameDoesNotExists", resourceCulture);
            }
        }
        
        public static string ErrDefaultOvertimeRateDoesNotExist {
            get {
                return ResourceManager.GetString("ErrDefaultOvertimeRateDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrDisciplineWithNameDoesNotExists {
            get {
                return ResourceManager.GetString("ErrDisciplineWithNameDoesNotExists", resourceCulture);
            }
        }
        
        public static string ErrExpenseTypeBlank {
            get {
                return ResourceManager.GetString("ErrExpenseTypeBlank", resourceCulture);
            }
        }
        
        public static string ErrExpenseTypeDoesNotExist {
            get {
                return ResourceManager.GetString("ErrExpenseTypeDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrExternalNameCannotBeGreaterThan150Chars {
            get {
                return ResourceManager.GetString("ErrExternalNameCannotBeGreaterThan150Chars", resourceCulture);
            }
        }
        
        public static string ErrFeeTypeCannotBeBlank {
            get {
                return ResourceManager.GetString("ErrFeeTypeCannotBeBlank", resourceCulture);
            }
        }
        
        public static string ErrFixedFeeCannotHaveValue {
            get {
                return ResourceManager.GetString("ErrFixedFeeCannotHaveValue", resourceCulture);
            }
        }
        
        public static string ErrFixedFeeInvoicedValueCannotBeMoreThanStageFee {
            get {
                return ResourceManager.GetString("ErrFixedFeeInvoicedValueCannotBeMoreThanStageFee", resourceCulture);
            }
        }
        
        public static string ErrHourlyRateCannotHaveValues {
            get {
                return ResourceManager.GetString("ErrHourlyRateCannotHaveValues", resourceCulture);
            }
        }
        
        public static string ErrHourlyRateShouldHaveValidValues {
            get {
                return ResourceManager.GetString("ErrHourlyRateShouldHaveValidValues", resourceCulture);
            }
        }
        
        public static string ErrInvalidColumnValue {
            get {
                return ResourceManager.GetString("ErrInvalidColumnValue", resourceCulture);
            }
        }
        
        public static string ErrInvalidFeeType {
            get {
                return ResourceManager.GetString("ErrInvalidFeeType", resourceCulture);
            }
        }
        
        public static string ErrMultipleBillLinesFound {
            get {
                return ResourceManager.GetString("ErrMultipleBillLinesFound", resourceCulture);
            }
        }
        
        public static string ErrMultipleBillsFound {
            get {
                return ResourceManager.GetString("ErrMultipleBillsFound", resourceCulture);
            }
        }
        
        public static string ErrNonBilledCannotHaveValues {
            get {
                return ResourceManager.GetString("ErrNonBilledCannotHaveValues", resourceCulture);
            }
        }
        
        public static string Error_Transferring_WIP_Records {
            get {
                return ResourceManager.GetString("Error_Transferring_WIP_Records", resourceCulture);
            }
        }
        
        public static string Error_VerifyEmailDomain {
            get {
                return ResourceManager.GetString("Error_VerifyEmailDomain", resourceCulture);
            }
        }
        
        public static string ErrorAddingRoleToStage {
            get {
                return ResourceManager.GetString("ErrorAddingRoleToStage", resourceCulture);
            }
        }
        
        public static string ErrorAdjustingUtilisation {
            get {
                return ResourceManager.GetString("ErrorAdjustingUtilisation", resourceCulture);
            }
        }
        
        public static string ErrorAllocationUtilisationCannotLessthanZero {
            get {
                return ResourceManager.GetString("ErrorAllocationUtilisationCannotLessthanZero", resourceCulture);
            }
        }
        
        public static string ErrorDetail {
            get {
                return ResourceManager.GetString("ErrorDetail", resourceCulture);
            }
        }
        
        public static string ErrorDetails {
            get {
                return ResourceManager.GetString("ErrorDetails", resourceCulture);
            }
        }
        
        public static string ErrorDraftCreditAlreadyExists {
            get {
                return ResourceManager.GetString("ErrorDraftCreditAlreadyExists", resourceCulture);
            }
        }
        
        public static string ErrorExportingDataRetry {
            get {
                return ResourceManager.GetString("ErrorExportingDataRetry", resourceCulture);
            }
        }
        
        public static string ErrorMessageZapierLicense {
            get {
                return ResourceManager.GetString("ErrorMessageZapierLicense", resourceCulture);
            }
        }
        
        public static string ErrorRemovingRole {
            get {
                return ResourceManager.GetString("ErrorRemovingRole", resourceCulture);
            }
        }
        
        public static string Errors {
            get {
                return ResourceManager.GetString("Errors", resourceCulture);
            }
        }
        
        public static string ErrorSavingTemplate {
            get {
                return ResourceManager.GetString("ErrorSavingTemplate", resourceCulture);
            }
        }
        
        public static string ErrorUnassigningStaffFromRole {
            get {
                return ResourceManager.GetString("ErrorUnassigningStaffFromRole", resourceCulture);
            }
        }
        
        public static string ErrorUploadingExcel {
            get {
                return ResourceManager.GetString("ErrorUploadingExcel", resourceCulture);
            }
        }
        
        public static string ErrorWhileLoadingRolesForStage {
            get {
                return ResourceManager.GetString("ErrorWhileLoadingRolesForStage", resourceCulture);
            }
        }
        
        public static string ErrorWhileUpdatingGettingStartedSteps {
            get {
                return ResourceManager.GetString("ErrorWhileUpdatingGettingStartedSteps", resourceCulture);
            }
        }
        
        public static string ErrPercentOfProjectCannotHaveZeroValue {
            get {
                return ResourceManager.GetString("ErrPercentOfProjectCannotHaveZeroValue", resourceCulture);
            }
        }
        
        public static string ErrPercentOfProjectInvoiceValueCannotBeMoreThanStageFee {
            get {
                return ResourceManager.GetString("ErrPercentOfProjectInvoiceValueCannotBeMoreThanStageFee", resourceCulture);
            }
        }
        
        public static string ErrPercentOfProjectMissingContractValueAndPercentValue {
            get {
                return ResourceManager.GetString("ErrPercentOfProjectMissingContractValueAndPercentValue", resourceCulture);
            }
        }
        
        public static string ErrPercentOfProjectStageFeeDoesNotMatchPercent {
            get {
                return ResourceManager.GetString("ErrPercentOfProjectStageFeeDoesNotMatchPercent", resourceCulture);
            }
        }
        
        public static string ErrPhaseNameCannotBeEmpty {
            get {
                return ResourceManager.GetString("ErrPhaseNameCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string ErrPhaseNameCannotBeGreaterThan100Chars {
            get {
                return ResourceManager.GetString("ErrPhaseNameCannotBeGreaterThan100Chars", resourceCulture);
            }
        }
        
        public static string ErrPhaseWithNameDoesNotExist {
            get {
                return ResourceManager.GetString("ErrPhaseWithNameDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrProjectDoesNotHasInvoiceContact {
            get {
                return ResourceManager.GetString("ErrProjectDoesNotHasInvoiceContact", resourceCulture);
            }
        }
        
        public static string ErrProjectNameBlank {
            get {
                return ResourceManager.GetString("ErrProjectNameBlank", resourceCulture);
            }
        }
        
        public static string ErrProjectNameCannotBeGreaterThan150Chars {
            get {
                return ResourceManager.GetString("ErrProjectNameCannotBeGreaterThan150Chars", resourceCulture);
            }
        }
        
        public static string ErrProjectWithNameDoesNotExists {
            get {
                return ResourceManager.GetString("ErrProjectWithNameDoesNotExists", resourceCulture);
            }
        }
        
        public static string ErrRateGroupWithNameDoesNotExists {
            get {
                return ResourceManager.GetString("ErrRateGroupWithNameDoesNotExists", resourceCulture);
            }
        }
        
        public static string ErrRateNameBlank {
            get {
                return ResourceManager.GetString("ErrRateNameBlank", resourceCulture);
            }
        }
        
        public static string ErrRateNameDoesNotExist {
            get {
                return ResourceManager.GetString("ErrRateNameDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrRenameFileAlreadyExistInSharePoint {
            get {
                return ResourceManager.GetString("ErrRenameFileAlreadyExistInSharePoint", resourceCulture);
            }
        }
        
        public static string ErrStaffNameBlank {
            get {
                return ResourceManager.GetString("ErrStaffNameBlank", resourceCulture);
            }
        }
        
        public static string ErrStaffNameDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStaffNameDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrStaffRateDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStaffRateDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrStageNameBlank {
            get {
                return ResourceManager.GetString("ErrStageNameBlank", resourceCulture);
            }
        }
        
        public static string ErrStageNameCannotBeGreaterThan100Chars {
            get {
                return ResourceManager.GetString("ErrStageNameCannotBeGreaterThan100Chars", resourceCulture);
            }
        }
        
        public static string ErrStageSkippedAsAnotherStageHasErrors {
            get {
                return ResourceManager.GetString("ErrStageSkippedAsAnotherStageHasErrors", resourceCulture);
            }
        }
        
        public static string ErrStageWithNameDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStageWithNameDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrStageWithSameNameAlreadyExist {
            get {
                return ResourceManager.GetString("ErrStageWithSameNameAlreadyExist", resourceCulture);
            }
        }
        
        public static string ErrTaskNameBlank {
            get {
                return ResourceManager.GetString("ErrTaskNameBlank", resourceCulture);
            }
        }
        
        public static string ErrTaskNameDoesNotExist {
            get {
                return ResourceManager.GetString("ErrTaskNameDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrTaxCodeWithNameNotFound {
            get {
                return ResourceManager.GetString("ErrTaxCodeWithNameNotFound", resourceCulture);
            }
        }
        
        public static string ErrTaxRuleBlank {
            get {
                return ResourceManager.GetString("ErrTaxRuleBlank", resourceCulture);
            }
        }
        
        public static string ErrTaxRuleDoesNotExist {
            get {
                return ResourceManager.GetString("ErrTaxRuleDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrTransactionTypeBlank {
            get {
                return ResourceManager.GetString("ErrTransactionTypeBlank", resourceCulture);
            }
        }
        
        public static string ErrTransactionTypeDoesNotExist {
            get {
                return ResourceManager.GetString("ErrTransactionTypeDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrXYZRateCannotHaveValueForABC {
            get {
                return ResourceManager.GetString("ErrXYZRateCannotHaveValueForABC", resourceCulture);
            }
        }
        
        public static string EstimatedChargeAtCompletion {
            get {
                return ResourceManager.GetString("EstimatedChargeAtCompletion", resourceCulture);
            }
        }
        
        public static string EstimatedChargeToComplete {
            get {
                return ResourceManager.GetString("EstimatedChargeToComplete", resourceCulture);
            }
        }
        
        public static string EstimatedCompletionDate {
            get {
                return ResourceManager.GetString("EstimatedCompletionDate", resourceCulture);
            }
        }
        
        public static string EstimatedDaysToComplete {
            get {
                return ResourceManager.GetString("EstimatedDaysToComplete", resourceCulture);
            }
        }
        
        public static string EstimatedDuration {
            get {
                return ResourceManager.GetString("EstimatedDuration", resourceCulture);
            }
        }
        
        public static string EstimatedDurationVariance {
            get {
                return ResourceManager.GetString("EstimatedDurationVariance", resourceCulture);
            }
        }
        
        public static string EstimatedProgress {
            get {
                return ResourceManager.GetString("EstimatedProgress", resourceCulture);
            }
        }
        
        public static string EstimatedValue {
            get {
                return ResourceManager.GetString("EstimatedValue", resourceCulture);
            }
        }
        
        public static string EstimatedValuePercentage {
            get {
                return ResourceManager.GetString("EstimatedValuePercentage", resourceCulture);
            }
        }
        
        public static string EstResidual {
            get {
                return ResourceManager.GetString("EstResidual", resourceCulture);
            }
        }
        
        public static string Events {
            get {
                return ResourceManager.GetString("Events", resourceCulture);
            }
        }
        
        public static string EveryFiveYears {
            get {
                return ResourceManager.GetString("EveryFiveYears", resourceCulture);
            }
        }
        
        public static string EveryTenYears {
            get {
                return ResourceManager.GetString("EveryTenYears", resourceCulture);
            }
        }
        
        public static string EVMProgressReporting {
            get {
                return ResourceManager.GetString("EVMProgressReporting", resourceCulture);
            }
        }
        
        public static string EVMProgressReportingDays {
            get {
                return ResourceManager.GetString("EVMProgressReportingDays", resourceCulture);
            }
        }
        
        public static string EVMProgressReportingDescription {
            get {
                return ResourceManager.GetString("EVMProgressReportingDescription", resourceCulture);
            }
        }
        
        public static string Example {
            get {
                return ResourceManager.GetString("Example", resourceCulture);
            }
        }
        
        public static string ExcelBulkUpdate {
            get {
                return ResourceManager.GetString("ExcelBulkUpdate", resourceCulture);
            }
        }
        
        public static string ExcelImport {
            get {
                return ResourceManager.GetString("ExcelImport", resourceCulture);
            }
        }
        
        public static string Exception {
            get {
                return ResourceManager.GetString("Exception", resourceCulture);
            }
        }
        
        public static string ExchangeRate {
            get {
                return ResourceManager.GetString("ExchangeRate", resourceCulture);
            }
        }
        
        public static string ExchangeRateType {
            get {
                return ResourceManager.GetString("ExchangeRateType", resourceCulture);
            }
        }
        
        public static string ExcludeContact {
            get {
                return ResourceManager.GetString("ExcludeContact", resourceCulture);
            }
        }
        
        public static string ExcludeCostCentre {
            get {
                return ResourceManager.GetString("ExcludeCostCentre", resourceCulture);
            }
        }
        
        public static string ExcludeDiscipline {
            get {
                return ResourceManager.GetString("ExcludeDiscipline", resourceCulture);
            }
        }
        
        public static string ExcludeProject {
            get {
                return ResourceManager.GetString("ExcludeProject", resourceCulture);
            }
        }
        
        public static string ExcludeStaff {
            get {
                return ResourceManager.GetString("ExcludeStaff", resourceCulture);
            }
        }
        
        public static string ExcludeStage {
            get {
                return ResourceManager.GetString("ExcludeStage", resourceCulture);
            }
        }
        
        public static string ExcludeWIP {
            get {
                return ResourceManager.GetString("ExcludeWIP", resourceCulture);
            }
        }
        
        public static string ExecutiveManagementSupport {
            get {
                return ResourceManager.GetString("ExecutiveManagementSupport", resourceCulture);
            }
        }
        
        public static string ExistingCreditCard {
            get {
                return ResourceManager.GetString("ExistingCreditCard", resourceCulture);
            }
        }
        
        public static string ExistingTimesheetsThisWeek {
            get {
                return ResourceManager.GetString("ExistingTimesheetsThisWeek", resourceCulture);
            }
        }
        
        public static string Expand {
            get {
                return ResourceManager.GetString("Expand", resourceCulture);
            }
        }
        
        public static string ExpandAll {
            get {
                return ResourceManager.GetString("ExpandAll", resourceCulture);
            }
        }
        
        public static string ExpandCollapseSections {
            get {
                return ResourceManager.GetString("ExpandCollapseSections", resourceCulture);
            }
        }
        
        public static string Expanded {
            get {
                return ResourceManager.GetString("Expanded", resourceCulture);
            }
        }
        
        public static string ExpandOrganisations {
            get {
                return ResourceManager.GetString("ExpandOrganisations", resourceCulture);
            }
        }
        
        public static string ExpectedCloseDate {
            get {
                return ResourceManager.GetString("ExpectedCloseDate", resourceCulture);
            }
        }
        
        public static string Expense_Date {
            get {
                return ResourceManager.GetString("Expense_Date", resourceCulture);
            }
        }
        
        public static string Expense_Number {
            get {
                return ResourceManager.GetString("Expense_Number", resourceCulture);
            }
        }
        
        public static string Expense_Report {
            get {
                return ResourceManager.GetString("Expense_Report", resourceCulture);
            }
        }
        
        public static string ExpenseReport {
            get {
                return ResourceManager.GetString("ExpenseReport", resourceCulture);
            }
        }
        
        public static string Expenses {
            get {
                return ResourceManager.GetString("Expenses", resourceCulture);
            }
        }
        
        public static string ExpensesForecastTooltip {
            get {
                return ResourceManager.GetString("ExpensesForecastTooltip", resourceCulture);
            }
        }
        
        public static string ExpensesThisWeek {
            get {
                return ResourceManager.GetString("ExpensesThisWeek", resourceCulture);
            }
        }
        
        public static string ExpenseType {
            get {
                return ResourceManager.GetString("ExpenseType", resourceCulture);
            }
        }
        
        public static string ExpenseTypeFailed {
            get {
                return ResourceManager.GetString("ExpenseTypeFailed", resourceCulture);
            }
        }
        
        public static string ExpenseTypes {
            get {
                return ResourceManager.GetString("ExpenseTypes", resourceCulture);
            }
        }
        
        public static string ExpenseTypeSuccess {
            get {
                return ResourceManager.GetString("ExpenseTypeSuccess", resourceCulture);
            }
        }
        
        public static string ExpertWitness {
            get {
                return ResourceManager.GetString("ExpertWitness", resourceCulture);
            }
        }
        
        public static string Expired {
            get {
                return ResourceManager.GetString("Expired", resourceCulture);
            }
        }
        
        public static string Expires {
            get {
                return ResourceManager.GetString("Expires", resourceCulture);
            }
        }
        
        public static string ExpireSessions {
            get {
                return ResourceManager.GetString("ExpireSessions", resourceCulture);
            }
        }
        
        public static string ExpiringIn {
            get {
                return ResourceManager.GetString("ExpiringIn", resourceCulture);
            }
        }
        
        public static string Expiry {
            get {
                return ResourceManager.GetString("Expiry", resourceCulture);
            }
        }
        
        public static string ExpiryDate {
            get {
                return ResourceManager.GetString("ExpiryDate", resourceCulture);
            }
        }
        
        public static string ExpiryDateAusTime {
            get {
                return ResourceManager.GetString("ExpiryDateAusTime", resourceCulture);
            }
        }
        
        public static string ExpiryDateUpdatedSuccessfully {
            get {
                return ResourceManager.GetString("ExpiryDateUpdatedSuccessfully", resourceCulture);
            }
        }
        
        public static string ExpiryUTC {
            get {
                return ResourceManager.GetString("ExpiryUTC", resourceCulture);
            }
        }
        
        public static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        
        public static string EXPORT_PROJECT_SCHEDULE_TOGGLE {
            get {
                return ResourceManager.GetString("EXPORT_PROJECT_SCHEDULE_TOGGLE", resourceCulture);
            }
        }
        
        public static string ExportCompletedWithErrorsRetry {
            get {
                return ResourceManager.GetString("ExportCompletedWithErrorsRetry", resourceCulture);
            }
        }
        
        public static string ExportContactToExcel {
            get {
                return ResourceManager.GetString("ExportContactToExcel", resourceCulture);
            }
        }
        
        public static string ExportExcelProjectCustomfield {
            get {
                return ResourceManager.GetString("ExportExcelProjectCustomfield", resourceCulture);
            }
        }
        
        public static string ExportExcelProjectStageCustomField {
            get {
                return ResourceManager.GetString("ExportExcelProjectStageCustomField", resourceCulture);
            }
        }
        
        public static string ExportIndividualCompanyCField {
            get {
                return ResourceManager.GetString("ExportIndividualCompanyCField", resourceCulture);
            }
        }
        
        public static string ExportPersonnelCField {
            get {
                return ResourceManager.GetString("ExportPersonnelCField", resourceCulture);
            }
        }
        
        public static string ExportProfileToExcel {
            get {
                return ResourceManager.GetString("ExportProfileToExcel", resourceCulture);
            }
        }
        
        public static string ExportProjectSchedule {
            get {
                return ResourceManager.GetString("ExportProjectSchedule", resourceCulture);
            }
        }
        
        public static string ExportProjectsToExcel {
            get {
                return ResourceManager.GetString("ExportProjectsToExcel", resourceCulture);
            }
        }
        
        public static string ExportQueued {
            get {
                return ResourceManager.GetString("ExportQueued", resourceCulture);
            }
        }
        
        public static string ExportStaffToExcel {
            get {
                return ResourceManager.GetString("ExportStaffToExcel", resourceCulture);
            }
        }
        
        public static string ExportStagesByProjectPage {
            get {
                return ResourceManager.GetString("ExportStagesByProjectPage", resourceCulture);
            }
        }
        
        public static string ExportTemplate {
            get {
                return ResourceManager.GetString("ExportTemplate", resourceCulture);
            }
        }
        
        public static string ExportTemplateHelpHeading {
            get {
                return ResourceManager.GetString("ExportTemplateHelpHeading", resourceCulture);
            }
        }
        
        public static string ExportTemplateHelpText {
            get {
                return ResourceManager.GetString("ExportTemplateHelpText", resourceCulture);
            }
        }
        
        public static string ExportToConnect {
            get {
                return ResourceManager.GetString("ExportToConnect", resourceCulture);
            }
        }
        
        public static string ExportToExcel {
            get {
                return ResourceManager.GetString("ExportToExcel", resourceCulture);
            }
        }
        
        public static string Expression {
            get {
                return ResourceManager.GetString("Expression", resourceCulture);
            }
        }
        
        public static string Ext {
            get {
                return ResourceManager.GetString("Ext", resourceCulture);
            }
        }
        
        public static string ExTax {
            get {
                return ResourceManager.GetString("ExTax", resourceCulture);
            }
        }
        
        public static string ExtendTrial {
            get {
                return ResourceManager.GetString("ExtendTrial", resourceCulture);
            }
        }
        
        public static string Extension {
            get {
                return ResourceManager.GetString("Extension", resourceCulture);
            }
        }
        
        public static string External {
            get {
                return ResourceManager.GetString("External", resourceCulture);
            }
        }
        
        public static string ExternalForecastTooltip {
            get {
                return ResourceManager.GetString("ExternalForecastTooltip", resourceCulture);
            }
        }
        
        public static string ExternalName {
            get {
                return ResourceManager.GetString("ExternalName", resourceCulture);
            }
        }
        
        public static string ExternalUser {
            get {
                return ResourceManager.GetString("ExternalUser", resourceCulture);
            }
        }
        
        public static string ExtraData {
            get {
                return ResourceManager.GetString("ExtraData", resourceCulture);
            }
        }
        
        public static string Extras {
            get {
                return ResourceManager.GetString("Extras", resourceCulture);
            }
        }
        
        public static string ExtrasHelp {
            get {
                return ResourceManager.GetString("ExtrasHelp", resourceCulture);
            }
        }
        
        public static string Facade {
            get {
                return ResourceManager.GetString("Facade", resourceCulture);
            }
        }
        
        public static string Factor {
            get {
                return ResourceManager.GetString("Factor", resourceCulture);
            }
        }
        
        public static string Fail {
            get {
                return ResourceManager.GetString("Fail", resourceCulture);
            }
        }
        
        public static string Failed {
            get {
                return ResourceManager.GetString("Failed", resourceCulture);
            }
        }
        
        public static string FailedToChangeAccountToBusinessTrial {
            get {
                return ResourceManager.GetString("FailedToChangeAccountToBusinessTrial", resourceCulture);
            }
        }
        
        public static string FailedToChangeAccountToProfessionalTrial {
            get {
                return ResourceManager.GetString("FailedToChangeAccountToProfessionalTrial", resourceCulture);
            }
        }
        
        public static string FailedToCreateStage {
            get {
                return ResourceManager.GetString("FailedToCreateStage", resourceCulture);
            }
        }
        
        public static string FailedToCreateXYZ {
            get {
                return ResourceManager.GetString("FailedToCreateXYZ", resourceCulture);
            }
        }
        
        public static string FailedToDeletedXZYABC {
            get {
                return ResourceManager.GetString("FailedToDeletedXZYABC", resourceCulture);
            }
        }
        
        public static string FailedToExecuteMsGraphBackendRequest {
            get {
                return ResourceManager.GetString("FailedToExecuteMsGraphBackendRequest", resourceCulture);
            }
        }
        
        public static string FailedToImportSomeRecordsReviewExcelSheetForErrors {
            get {
                return ResourceManager.GetString("FailedToImportSomeRecordsReviewExcelSheetForErrors", resourceCulture);
            }
        }
        
        public static string FailedToLoadDocument {
            get {
                return ResourceManager.GetString("FailedToLoadDocument", resourceCulture);
            }
        }
        
        public static string FailedToMoveXZYABC {
            get {
                return ResourceManager.GetString("FailedToMoveXZYABC", resourceCulture);
            }
        }
        
        public static string FailedToRemoveDocumentFromBullClip {
            get {
                return ResourceManager.GetString("FailedToRemoveDocumentFromBullClip", resourceCulture);
            }
        }
        
        public static string FailedToRenewSubscriptionDueToXYZ {
            get {
                return ResourceManager.GetString("FailedToRenewSubscriptionDueToXYZ", resourceCulture);
            }
        }
        
        public static string FailedToSaveNewValuestoXYZ {
            get {
                return ResourceManager.GetString("FailedToSaveNewValuestoXYZ", resourceCulture);
            }
        }
        
        public static string FailedToSaveXYZForABC {
            get {
                return ResourceManager.GetString("FailedToSaveXYZForABC", resourceCulture);
            }
        }
        
        public static string FailedToUpdateXZYABC {
            get {
                return ResourceManager.GetString("FailedToUpdateXZYABC", resourceCulture);
            }
        }
        
        public static string False {
            get {
                return ResourceManager.GetString("False", resourceCulture);
            }
        }
        
        public static string Fax {
            get {
                return ResourceManager.GetString("Fax", resourceCulture);
            }
        }
        
        public static string FeasibilityStudies {
            get {
                return ResourceManager.GetString("FeasibilityStudies", resourceCulture);
            }
        }
        
        public static string FeasibilityStudy {
            get {
                return ResourceManager.GetString("FeasibilityStudy", resourceCulture);
            }
        }
        
        public static string FeatureTour {
            get {
                return ResourceManager.GetString("FeatureTour", resourceCulture);
            }
        }
        
        public static string Fee {
            get {
                return ResourceManager.GetString("Fee", resourceCulture);
            }
        }
        
        public static string FeeAmount {
            get {
                return ResourceManager.GetString("FeeAmount", resourceCulture);
            }
        }
        
        public static string FeeAndCap {
            get {
                return ResourceManager.GetString("FeeAndCap", resourceCulture);
            }
        }
        
        public static string FeeCannotBeGreaterThanContractAmount {
            get {
                return ResourceManager.GetString("FeeCannotBeGreaterThanContractAmount", resourceCulture);
            }
        }
        
        public static string FeeCannotBeLessThanInvoicedAmount {
            get {
                return ResourceManager.GetString("FeeCannotBeLessThanInvoicedAmount", resourceCulture);
            }
        }
        
        public static string Feed {
            get {
                return ResourceManager.GetString("Feed", resourceCulture);
            }
        }
        
        public static string FeedbackForm {
            get {
                return ResourceManager.GetString("FeedbackForm", resourceCulture);
            }
        }
        
        public static string FeeLessMargin {
            get {
                return ResourceManager.GetString("FeeLessMargin", resourceCulture);
            }
        }
        
        public static string FeeOrCap {
            get {
                return ResourceManager.GetString("FeeOrCap", resourceCulture);
            }
        }
        
        public static string FeeProposal {
            get {
                return ResourceManager.GetString("FeeProposal", resourceCulture);
            }
        }
        
        public static string FeeRequired {
            get {
                return ResourceManager.GetString("FeeRequired", resourceCulture);
            }
        }
        
        public static string Fees {
            get {
                return ResourceManager.GetString("Fees", resourceCulture);
            }
        }
        
        public static string FeeType {
            get {
                return ResourceManager.GetString("FeeType", resourceCulture);
            }
        }
    }
}
