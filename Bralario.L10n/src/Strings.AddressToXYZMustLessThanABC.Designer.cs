namespace Bralario.L10n {
    public partial class Strings {
        
        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        public static string Address3AddressCountry {
            get {
                return ResourceManager.GetString("Address3AddressCountry", resourceCulture);
            }
        }
        
        public static string Address3AddressPostCode {
            get {
                return ResourceManager.GetString("Address3AddressPostCode", resourceCulture);
            }
        }
        
        public static string Address3AddressState {
            get {
                return ResourceManager.GetString("Address3AddressState", resourceCulture);
            }
        }
        
        public static string Address3AddressStreet {
            get {
                return ResourceManager.GetString("Address3AddressStreet", resourceCulture);
            }
        }
        
        public static string Address3AddressStreet2 {
            get {
                return ResourceManager.GetString("Address3AddressStreet2", resourceCulture);
            }
        }
        
        public static string Address3AddressTown {
            get {
                return ResourceManager.GetString("Address3AddressTown", resourceCulture);
            }
        }
        
        public static string Address4AddressCountry {
            get {
                return ResourceManager.GetString("Address4AddressCountry", resourceCulture);
            }
        }
        
        public static string Address4AddressPostCode {
            get {
                return ResourceManager.GetString("Address4AddressPostCode", resourceCulture);
            }
        }
        
        public static string Address4AddressState {
            get {
                return ResourceManager.GetString("Address4AddressState", resourceCulture);
            }
        }
        
        public static string Address4AddressStreet {
            get {
                return ResourceManager.GetString("Address4AddressStreet", resourceCulture);
            }
        }
        
        public static string Address4AddressStreet2 {
            get {
                return ResourceManager.GetString("Address4AddressStreet2", resourceCulture);
            }
        }
        
        public static string Address4AddressTown {
            get {
                return ResourceManager.GetString("Address4AddressTown", resourceCulture);
            }
        }
        
        public static string Addresses {
            get {
                return ResourceManager.GetString("Addresses", resourceCulture);
            }
        }
        
        public static string AddressLine1 {
            get {
                return ResourceManager.GetString("AddressLine1", resourceCulture);
            }
        }
        
        public static string AddressLine2 {
            get {
                return ResourceManager.GetString("AddressLine2", resourceCulture);
            }
        }
        
        public static string ADefaultPaymentTermMustBeConfiguredBeforeAnInvoiceCanBeRaised {
            get {
                return ResourceManager.GetString("ADefaultPaymentTermMustBeConfiguredBeforeAnInvoiceCanBeRaised", resourceCulture);
            }
        }
        
        public static string Adjusted {
            get {
                return ResourceManager.GetString("Adjusted", resourceCulture);
            }
        }
        
        public static string AdjustedExTax {
            get {
                return ResourceManager.GetString("AdjustedExTax", resourceCulture);
            }
        }
        
        public static string AdjustedIncTax {
            get {
                return ResourceManager.GetString("AdjustedIncTax", resourceCulture);
            }
        }
        
        public static string AdjustedTotalExTax {
            get {
                return ResourceManager.GetString("AdjustedTotalExTax", resourceCulture);
            }
        }
        
        public static string AdjustedTotalIncTax {
            get {
                return ResourceManager.GetString("AdjustedTotalIncTax", resourceCulture);
            }
        }
        
        public static string AdjustedTotalTax {
            get {
                return ResourceManager.GetString("AdjustedTotalTax", resourceCulture);
            }
        }
        
        public static string Administration {
            get {
                return ResourceManager.GetString("Administration", resourceCulture);
            }
        }
        
        public static string AdministrationCharge {
            get {
                return ResourceManager.GetString("AdministrationCharge", resourceCulture);
            }
        }
        
        public static string AdminPricelineAlreadyExist {
            get {
                return ResourceManager.GetString("AdminPricelineAlreadyExist", resourceCulture);
            }
        }
        
        public static string Advisory {
            get {
                return ResourceManager.GetString("Advisory", resourceCulture);
            }
        }
        
        public static string AdvisoryServices {
            get {
                return ResourceManager.GetString("AdvisoryServices", resourceCulture);
            }
        }
        
        public static string AgedCare {
            get {
                return ResourceManager.GetString("AgedCare", resourceCulture);
            }
        }
        
        public static string AgedDebtor {
            get {
                return ResourceManager.GetString("AgedDebtor", resourceCulture);
            }
        }
        
        public static string AgedWIP {
            get {
                return ResourceManager.GetString("AgedWIP", resourceCulture);
            }
        }
        
        public static string AgreedFee {
            get {
                return ResourceManager.GetString("AgreedFee", resourceCulture);
            }
        }
        
        public static string AgreedFeeAndCap {
            get {
                return ResourceManager.GetString("AgreedFeeAndCap", resourceCulture);
            }
        }
        
        public static string AgreedFeeOrCap {
            get {
                return ResourceManager.GetString("AgreedFeeOrCap", resourceCulture);
            }
        }
        
        public static string Airfares {
            get {
                return ResourceManager.GetString("Airfares", resourceCulture);
            }
        }
        
        public static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }
        
        public static string AllocatedHours {
            get {
                return ResourceManager.GetString("AllocatedHours", resourceCulture);
            }
        }
        
        public static string AllOpen {
            get {
                return ResourceManager.GetString("AllOpen", resourceCulture);
            }
        }
        
        public static string AllowPortalAccess {
            get {
                return ResourceManager.GetString("AllowPortalAccess", resourceCulture);
            }
        }
        
        public static string AlreadyPaid {
            get {
                return ResourceManager.GetString("AlreadyPaid", resourceCulture);
            }
        }
        
        public static string Amount {
            get {
                return ResourceManager.GetString("Amount", resourceCulture);
            }
        }
        
        public static string AmountExTax {
            get {
                return ResourceManager.GetString("AmountExTax", resourceCulture);
            }
        }
        
        public static string AmountIncTax {
            get {
                return ResourceManager.GetString("AmountIncTax", resourceCulture);
            }
        }
        
        public static string AndPhaseSortOrder {
            get {
                return ResourceManager.GetString("AndPhaseSortOrder", resourceCulture);
            }
        }
        
        public static string Announcement {
            get {
                return ResourceManager.GetString("Announcement", resourceCulture);
            }
        }
        
        public static string AnnualPackage {
            get {
                return ResourceManager.GetString("AnnualPackage", resourceCulture);
            }
        }
        
        public static string AnnualSalary {
            get {
                return ResourceManager.GetString("AnnualSalary", resourceCulture);
            }
        }
        
        public static string AnotherContactAlreadyExistsWithSameUniqueId {
            get {
                return ResourceManager.GetString("AnotherContactAlreadyExistsWithSameUniqueId", resourceCulture);
            }
        }
        
        public static string ClientRefNumber {
            get {
                return ResourceManager.GetString("ClientRefNumber", resourceCulture);
            }
        }
        
        public static string ClientRelations {
            get {
                return ResourceManager.GetString("ClientRelations", resourceCulture);
            }
        }
        
        public static string ClientRepresentative {
            get {
                return ResourceManager.GetString("ClientRepresentative", resourceCulture);
            }
        }
        
        public static string Code {
            get {
                return ResourceManager.GetString("Code", resourceCulture);
            }
        }
        
        public static string CombinationOfNameAndCardIdMustBeUnique {
            get {
                return ResourceManager.GetString("CombinationOfNameAndCardIdMustBeUnique", resourceCulture);
            }
        }
        
        public static string Comment {
            get {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }
        
        public static string CommentIsRequired {
            get {
                return ResourceManager.GetString("CommentIsRequired", resourceCulture);
            }
        }
        
        public static string Commercial {
            get {
                return ResourceManager.GetString("Commercial", resourceCulture);
            }
        }
        
        public static string Communication {
            get {
                return ResourceManager.GetString("Communication", resourceCulture);
            }
        }
        
        public static string Communications {
            get {
                return ResourceManager.GetString("Communications", resourceCulture);
            }
        }
        
        public static string CommunicationSender {
            get {
                return ResourceManager.GetString("CommunicationSender", resourceCulture);
            }
        }
        
        public static string Company {
            get {
                return ResourceManager.GetString("Company", resourceCulture);
            }
        }
        
        public static string Company_Slug {
            get {
                return ResourceManager.GetString("Company_Slug", resourceCulture);
            }
        }
        
        public static string CompanyContactsCannotHaveBlankCompanyName {
            get {
                return ResourceManager.GetString("CompanyContactsCannotHaveBlankCompanyName", resourceCulture);
            }
        }
        
        public static string CompanyIsNotImported {
            get {
                return ResourceManager.GetString("CompanyIsNotImported", resourceCulture);
            }
        }
        
        public static string CompanyNameIsRequiredForPersonnelInExcel {
            get {
                return ResourceManager.GetString("CompanyNameIsRequiredForPersonnelInExcel", resourceCulture);
            }
        }
        
        public static string CompanyNamesAreUniqueAlreadyExists {
            get {
                return ResourceManager.GetString("CompanyNamesAreUniqueAlreadyExists", resourceCulture);
            }
        }
        
        public static string CompanyWithThisCompanyNameNotFoundInExcel {
            get {
                return ResourceManager.GetString("CompanyWithThisCompanyNameNotFoundInExcel", resourceCulture);
            }
        }
        
        public static string Complete {
            get {
                return ResourceManager.GetString("Complete", resourceCulture);
            }
        }
        
        public static string CompletedDate {
            get {
                return ResourceManager.GetString("CompletedDate", resourceCulture);
            }
        }
        
        public static string CompleteOrUnsuccessfulProjectsCannotHaveOpenStages {
            get {
                return ResourceManager.GetString("CompleteOrUnsuccessfulProjectsCannotHaveOpenStages", resourceCulture);
            }
        }
        
        public static string Compliance {
            get {
                return ResourceManager.GetString("Compliance", resourceCulture);
            }
        }
        
        public static string ConceptDesign {
            get {
                return ResourceManager.GetString("ConceptDesign", resourceCulture);
            }
        }
        
        public static string ConfirmEmailFirstBeforeAddingProjectsContactsStaff {
            get {
                return ResourceManager.GetString("ConfirmEmailFirstBeforeAddingProjectsContactsStaff", resourceCulture);
            }
        }
        
        public static string Construction {
            get {
                return ResourceManager.GetString("Construction", resourceCulture);
            }
        }
        
        public static string ConstructionFee {
            get {
                return ResourceManager.GetString("ConstructionFee", resourceCulture);
            }
        }
        
        public static string ConstructionFeePercent {
            get {
                return ResourceManager.GetString("ConstructionFeePercent", resourceCulture);
            }
        }
        
        public static string ConstructionFeeValue {
            get {
                return ResourceManager.GetString("ConstructionFeeValue", resourceCulture);
            }
        }
        
        public static string ConstructionPercent {
            get {
                return ResourceManager.GetString("ConstructionPercent", resourceCulture);
            }
        }
        
        public static string ConstructionServices {
            get {
                return ResourceManager.GetString("ConstructionServices", resourceCulture);
            }
        }
        
        public static string ConstructionTotalValue {
            get {
                return ResourceManager.GetString("ConstructionTotalValue", resourceCulture);
            }
        }
        
        public static string ConstructionTotalVariations {
            get {
                return ResourceManager.GetString("ConstructionTotalVariations", resourceCulture);
            }
        }
        
        public static string Consultant {
            get {
                return ResourceManager.GetString("Consultant", resourceCulture);
            }
        }
        
        public static string Contact {
            get {
                return ResourceManager.GetString("Contact", resourceCulture);
            }
        }
        
        public static string ContactDocumentTemplateTypeDescription {
            get {
                return ResourceManager.GetString("ContactDocumentTemplateTypeDescription", resourceCulture);
            }
        }
        
        public static string ContactFolderCommunications {
            get {
                return ResourceManager.GetString("ContactFolderCommunications", resourceCulture);
            }
        }
        
        public static string ContactFolderCommunicationsBills {
            get {
                return ResourceManager.GetString("ContactFolderCommunicationsBills", resourceCulture);
            }
        }
        
        public static string ContactFolderCommunicationsContracts {
            get {
                return ResourceManager.GetString("ContactFolderCommunicationsContracts", resourceCulture);
            }
        }
        
        public static string ContactFolderCommunicationsStatements {
            get {
                return ResourceManager.GetString("ContactFolderCommunicationsStatements", resourceCulture);
            }
        }
        
        public static string ContactFolderEmails {
            get {
                return ResourceManager.GetString("ContactFolderEmails", resourceCulture);
            }
        }
        
        public static string ContactFolderReports {
            get {
                return ResourceManager.GetString("ContactFolderReports", resourceCulture);
            }
        }
        
        public static string ContactIsRequired {
            get {
                return ResourceManager.GetString("ContactIsRequired", resourceCulture);
            }
        }
        
        public static string ContactLetter {
            get {
                return ResourceManager.GetString("ContactLetter", resourceCulture);
            }
        }
        
        public static string ContactLetterDocumentTemplateTypeDescription {
            get {
                return ResourceManager.GetString("ContactLetterDocumentTemplateTypeDescription", resourceCulture);
            }
        }
        
        public static string ContactLink {
            get {
                return ResourceManager.GetString("ContactLink", resourceCulture);
            }
        }
        
        public static string Contacts {
            get {
                return ResourceManager.GetString("Contacts", resourceCulture);
            }
        }
        
        public static string ContactsCannotHaveBlankFirstNameOrLastName {
            get {
                return ResourceManager.GetString("ContactsCannotHaveBlankFirstNameOrLastName", resourceCulture);
            }
        }
        
        public static string ContactStatement6Column {
            get {
                return ResourceManager.GetString("ContactStatement6Column", resourceCulture);
            }
        }
        
        public static string ContactStatement6ColumnDescription {
            get {
                return ResourceManager.GetString("ContactStatement6ColumnDescription", resourceCulture);
            }
        }
        
        public static string ContactStatement7Column {
            get {
                return ResourceManager.GetString("ContactStatement7Column", resourceCulture);
            }
        }
        
        public static string ContactStatement7ColumnDescription {
            get {
                return ResourceManager.GetString("ContactStatement7ColumnDescription", resourceCulture);
            }
        }
        
        public static string ContactStatus {
            get {
                return ResourceManager.GetString("ContactStatus", resourceCulture);
            }
        }
        
        public static string ContactStatusInvalidSetToActiveOrInactive {
            get {
                return ResourceManager.GetString("ContactStatusInvalidSetToActiveOrInactive", resourceCulture);
            }
        }
        
        public static string ContactStatusXYZDoesNotAllowForNewTimesheets {
            get {
                return ResourceManager.GetString("ContactStatusXYZDoesNotAllowForNewTimesheets", resourceCulture);
            }
        }
        
        public static string ContactType {
            get {
                return ResourceManager.GetString("ContactType", resourceCulture);
            }
        }
        
        public static string Contamination {
            get {
                return ResourceManager.GetString("Contamination", resourceCulture);
            }
        }
        
        public static string ContractAdministration {
            get {
                return ResourceManager.GetString("ContractAdministration", resourceCulture);
            }
        }
        
        public static string ContractAmount {
            get {
                return ResourceManager.GetString("ContractAmount", resourceCulture);
            }
        }
        
        public static string ContractDocumentation {
            get {
                return ResourceManager.GetString("ContractDocumentation", resourceCulture);
            }
        }
        
        public static string ContractNegotiation {
            get {
                return ResourceManager.GetString("ContractNegotiation", resourceCulture);
            }
        }
        
        public static string Contractor {
            get {
                return ResourceManager.GetString("Contractor", resourceCulture);
            }
        }
        
        public static string Contractors {
            get {
                return ResourceManager.GetString("Contractors", resourceCulture);
            }
        }
        
        public static string CreditsAndWriteOffsExTaxInvoiceListHeading {
            get {
                return ResourceManager.GetString("CreditsAndWriteOffsExTaxInvoiceListHeading", resourceCulture);
            }
        }
        
        public static string CreditsExTax {
            get {
                return ResourceManager.GetString("CreditsExTax", resourceCulture);
            }
        }
        
        public static string CreditsIncTax {
            get {
                return ResourceManager.GetString("CreditsIncTax", resourceCulture);
            }
        }
        
        public static string CreditsReturningFeeTotalExTax {
            get {
                return ResourceManager.GetString("CreditsReturningFeeTotalExTax", resourceCulture);
            }
        }
        
        public static string CreditsReturningFeeTotalExTaxForeignCurrency {
            get {
                return ResourceManager.GetString("CreditsReturningFeeTotalExTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string CreditsReturningFeeTotalIncTax {
            get {
                return ResourceManager.GetString("CreditsReturningFeeTotalIncTax", resourceCulture);
            }
        }
        
        public static string CreditsReturningFeeTotalIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("CreditsReturningFeeTotalIncTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string CreditsReturningFeeTotalTax {
            get {
                return ResourceManager.GetString("CreditsReturningFeeTotalTax", resourceCulture);
            }
        }
        
        public static string CreditsReturningFeeTotalTaxForeignCurrency {
            get {
                return ResourceManager.GetString("CreditsReturningFeeTotalTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string CreditsTax {
            get {
                return ResourceManager.GetString("CreditsTax", resourceCulture);
            }
        }
        
        public static string CreditsTotalExTax {
            get {
                return ResourceManager.GetString("CreditsTotalExTax", resourceCulture);
            }
        }
        
        public static string CreditsTotalExTaxForeignCurrency {
            get {
                return ResourceManager.GetString("CreditsTotalExTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string CreditsTotalIncTax {
            get {
                return ResourceManager.GetString("CreditsTotalIncTax", resourceCulture);
            }
        }
        
        public static string CreditsTotalIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("CreditsTotalIncTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string CreditsTotalTax {
            get {
                return ResourceManager.GetString("CreditsTotalTax", resourceCulture);
            }
        }
        
        public static string CreditsTotalTaxForeignCurrency {
            get {
                return ResourceManager.GetString("CreditsTotalTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string Currencies {
            get {
                return ResourceManager.GetString("Currencies", resourceCulture);
            }
        }
        
        public static string Currency {
            get {
                return ResourceManager.GetString("Currency", resourceCulture);
            }
        }
        
        public static string Current {
            get {
                return ResourceManager.GetString("Current", resourceCulture);
            }
        }
        
        public static string CurrentStaffCost {
            get {
                return ResourceManager.GetString("CurrentStaffCost", resourceCulture);
            }
        }
        
        public static string CustomField {
            get {
                return ResourceManager.GetString("CustomField", resourceCulture);
            }
        }
        
        public static string CustomFieldOptionNames {
            get {
                return ResourceManager.GetString("CustomFieldOptionNames", resourceCulture);
            }
        }
        
        public static string CustomFields {
            get {
                return ResourceManager.GetString("CustomFields", resourceCulture);
            }
        }
        
        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        public static string DateMustBeLaterThan {
            get {
                return ResourceManager.GetString("DateMustBeLaterThan", resourceCulture);
            }
        }
        
        public static string Day {
            get {
                return ResourceManager.GetString("Day", resourceCulture);
            }
        }
        
        public static string Days {
            get {
                return ResourceManager.GetString("Days", resourceCulture);
            }
        }
        
        public static string Dear {
            get {
                return ResourceManager.GetString("Dear", resourceCulture);
            }
        }
        
        public static string DebtorNote {
            get {
                return ResourceManager.GetString("DebtorNote", resourceCulture);
            }
        }
        
        public static string DebtorNotes {
            get {
                return ResourceManager.GetString("DebtorNotes", resourceCulture);
            }
        }
        
        public static string Declined {
            get {
                return ResourceManager.GetString("Declined", resourceCulture);
            }
        }
        
        public static string Default {
            get {
                return ResourceManager.GetString("Default", resourceCulture);
            }
        }
        
        public static string DefaultOvertime {
            get {
                return ResourceManager.GetString("DefaultOvertime", resourceCulture);
            }
        }
        
        public static string DefaultProjectXYZCannotBeDeleted {
            get {
                return ResourceManager.GetString("DefaultProjectXYZCannotBeDeleted", resourceCulture);
            }
        }
        
        public static string DefaultRate {
            get {
                return ResourceManager.GetString("DefaultRate", resourceCulture);
            }
        }
        
        public static string Defects {
            get {
                return ResourceManager.GetString("Defects", resourceCulture);
            }
        }
        
        public static string Defense {
            get {
                return ResourceManager.GetString("Defense", resourceCulture);
            }
        }
        
        public static string DeletedXZYABC {
            get {
                return ResourceManager.GetString("DeletedXZYABC", resourceCulture);
            }
        }
        
        public static string DeleteNotAllowedThereMustBeOneRecord {
            get {
                return ResourceManager.GetString("DeleteNotAllowedThereMustBeOneRecord", resourceCulture);
            }
        }
        
        public static string DeleteTemplateAtleastOneOfTypeRequired {
            get {
                return ResourceManager.GetString("DeleteTemplateAtleastOneOfTypeRequired", resourceCulture);
            }
        }
        
        public static string File {
            get {
                return ResourceManager.GetString("File", resourceCulture);
            }
        }
        
        public static string Files {
            get {
                return ResourceManager.GetString("Files", resourceCulture);
            }
        }
        
        public static string FinancialControls {
            get {
                return ResourceManager.GetString("FinancialControls", resourceCulture);
            }
        }
        
        public static string Financials {
            get {
                return ResourceManager.GetString("Financials", resourceCulture);
            }
        }
        
        public static string Finished {
            get {
                return ResourceManager.GetString("Finished", resourceCulture);
            }
        }
        
        public static string FirstAndLastNameCombinationAlreadyExists {
            get {
                return ResourceManager.GetString("FirstAndLastNameCombinationAlreadyExists", resourceCulture);
            }
        }
        
        public static string FirstAndLastNamesCannotBeEnteredAgainstCompanyRows {
            get {
                return ResourceManager.GetString("FirstAndLastNamesCannotBeEnteredAgainstCompanyRows", resourceCulture);
            }
        }
        
        public static string FirstName {
            get {
                return ResourceManager.GetString("FirstName", resourceCulture);
            }
        }
        
        public static string FixedFee {
            get {
                return ResourceManager.GetString("FixedFee", resourceCulture);
            }
        }
        
        public static string Flags {
            get {
                return ResourceManager.GetString("Flags", resourceCulture);
            }
        }
        
        public static string Flooding {
            get {
                return ResourceManager.GetString("Flooding", resourceCulture);
            }
        }
        
        public static string FloraFaunaSurveys {
            get {
                return ResourceManager.GetString("FloraFaunaSurveys", resourceCulture);
            }
        }
        
        public static string FolderName {
            get {
                return ResourceManager.GetString("FolderName", resourceCulture);
            }
        }
        
        public static string Footer {
            get {
                return ResourceManager.GetString("Footer", resourceCulture);
            }
        }
        
        public static string ForceApproved {
            get {
                return ResourceManager.GetString("ForceApproved", resourceCulture);
            }
        }
        
        public static string Forecast {
            get {
                return ResourceManager.GetString("Forecast", resourceCulture);
            }
        }
        
        public static string ForecastContingency {
            get {
                return ResourceManager.GetString("ForecastContingency", resourceCulture);
            }
        }
        
        public static string ForecastingStageNameAlreadyExists {
            get {
                return ResourceManager.GetString("ForecastingStageNameAlreadyExists", resourceCulture);
            }
        }
        
        public static string ForecastReportBlobContainerName {
            get {
                return ResourceManager.GetString("ForecastReportBlobContainerName", resourceCulture);
            }
        }
        
        public static string ForecastReportBlobFileName {
            get {
                return ResourceManager.GetString("ForecastReportBlobFileName", resourceCulture);
            }
        }
        
        public static string Forecasts {
            get {
                return ResourceManager.GetString("Forecasts", resourceCulture);
            }
        }
        
        public static string Forensic {
            get {
                return ResourceManager.GetString("Forensic", resourceCulture);
            }
        }
        
        public static string FormalTitle {
            get {
                return ResourceManager.GetString("FormalTitle", resourceCulture);
            }
        }
        
        public static string FreeGB {
            get {
                return ResourceManager.GetString("FreeGB", resourceCulture);
            }
        }
        
        public static string FreeStorage {
            get {
                return ResourceManager.GetString("FreeStorage", resourceCulture);
            }
        }
        
        public static string FreeStoragePerUser {
            get {
                return ResourceManager.GetString("FreeStoragePerUser", resourceCulture);
            }
        }
        
        public static string Friday {
            get {
                return ResourceManager.GetString("Friday", resourceCulture);
            }
        }
        
        public static string From {
            get {
                return ResourceManager.GetString("From", resourceCulture);
            }
        }
        
        public static string FromStatus {
            get {
                return ResourceManager.GetString("FromStatus", resourceCulture);
            }
        }
        
        public static string FromStatusType {
            get {
                return ResourceManager.GetString("FromStatusType", resourceCulture);
            }
        }
        
        public static string FullDetails {
            get {
                return ResourceManager.GetString("FullDetails", resourceCulture);
            }
        }
        
        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        public static string GovernanceSocialPolicyAndTourism {
            get {
                return ResourceManager.GetString("GovernanceSocialPolicyAndTourism", resourceCulture);
            }
        }
        
        public static string Government {
            get {
                return ResourceManager.GetString("Government", resourceCulture);
            }
        }
        
        public static string GracePeriodExpiredMessage {
            get {
                return ResourceManager.GetString("GracePeriodExpiredMessage", resourceCulture);
            }
        }
        
        public static string Graduate {
            get {
                return ResourceManager.GetString("Graduate", resourceCulture);
            }
        }
        
        public static string Gross {
            get {
                return ResourceManager.GetString("Gross", resourceCulture);
            }
        }
        
        public static string GroundwaterAssessment {
            get {
                return ResourceManager.GetString("GroundwaterAssessment", resourceCulture);
            }
        }
        
        public static string GroundwaterMonitoring {
            get {
                return ResourceManager.GetString("GroundwaterMonitoring", resourceCulture);
            }
        }
        
        public static string Group {
            get {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }
        
        public static string HasInvoiceContact {
            get {
                return ResourceManager.GetString("HasInvoiceContact", resourceCulture);
            }
        }
        
        public static string HasPrimaryContact {
            get {
                return ResourceManager.GetString("HasPrimaryContact", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_Billable {
            get {
                return ResourceManager.GetString("ImportProjectColumn_Billable", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_ClientReferenceNumber {
            get {
                return ResourceManager.GetString("ImportProjectColumn_ClientReferenceNumber", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_EndDate {
            get {
                return ResourceManager.GetString("ImportProjectColumn_EndDate", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_ExternalName {
            get {
                return ResourceManager.GetString("ImportProjectColumn_ExternalName", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_Name {
            get {
                return ResourceManager.GetString("ImportProjectColumn_Name", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_Number {
            get {
                return ResourceManager.GetString("ImportProjectColumn_Number", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_Prefix {
            get {
                return ResourceManager.GetString("ImportProjectColumn_Prefix", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_ProjectManager {
            get {
                return ResourceManager.GetString("ImportProjectColumn_ProjectManager", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_ProjectType {
            get {
                return ResourceManager.GetString("ImportProjectColumn_ProjectType", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_RateGroup {
            get {
                return ResourceManager.GetString("ImportProjectColumn_RateGroup", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_ScopeOfWork {
            get {
                return ResourceManager.GetString("ImportProjectColumn_ScopeOfWork", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_StartDate {
            get {
                return ResourceManager.GetString("ImportProjectColumn_StartDate", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_Status {
            get {
                return ResourceManager.GetString("ImportProjectColumn_Status", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_Streetaddressaddress1 {
            get {
                return ResourceManager.GetString("ImportProjectColumn_Streetaddressaddress1", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_StreetaddressAddress2 {
            get {
                return ResourceManager.GetString("ImportProjectColumn_StreetaddressAddress2", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_StreetaddressCountry {
            get {
                return ResourceManager.GetString("ImportProjectColumn_StreetaddressCountry", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_StreetaddressLatitude {
            get {
                return ResourceManager.GetString("ImportProjectColumn_StreetaddressLatitude", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_StreetaddressLongitude {
            get {
                return ResourceManager.GetString("ImportProjectColumn_StreetaddressLongitude", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_StreetaddressPostcode {
            get {
                return ResourceManager.GetString("ImportProjectColumn_StreetaddressPostcode", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_StreetaddressState {
            get {
                return ResourceManager.GetString("ImportProjectColumn_StreetaddressState", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_Streetaddresssuburbtown {
            get {
                return ResourceManager.GetString("ImportProjectColumn_Streetaddresssuburbtown", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_Suffix {
            get {
                return ResourceManager.GetString("ImportProjectColumn_Suffix", resourceCulture);
            }
        }
        
        public static string ImportProjectColumn_Tags {
            get {
                return ResourceManager.GetString("ImportProjectColumn_Tags", resourceCulture);
            }
        }
        
        public static string ImportProjectContactColumn_CareOfInvoiceContact {
            get {
                return ResourceManager.GetString("ImportProjectContactColumn_CareOfInvoiceContact", resourceCulture);
            }
        }
        
        public static string ImportProjectContactColumn_ContactName {
            get {
                return ResourceManager.GetString("ImportProjectContactColumn_ContactName", resourceCulture);
            }
        }
        
        public static string ImportProjectContactColumn_InvoiceContact {
            get {
                return ResourceManager.GetString("ImportProjectContactColumn_InvoiceContact", resourceCulture);
            }
        }
        
        public static string ImportProjectContactColumn_PersonnelName {
            get {
                return ResourceManager.GetString("ImportProjectContactColumn_PersonnelName", resourceCulture);
            }
        }
        
        public static string ImportProjectContactColumn_PrimaryContact {
            get {
                return ResourceManager.GetString("ImportProjectContactColumn_PrimaryContact", resourceCulture);
            }
        }
        
        public static string ImportProjectContactColumn_ProjectName {
            get {
                return ResourceManager.GetString("ImportProjectContactColumn_ProjectName", resourceCulture);
            }
        }
        
        public static string ImportProjectContactColumn_Role {
            get {
                return ResourceManager.GetString("ImportProjectContactColumn_Role", resourceCulture);
            }
        }
        
        public static string ImportProjects_ContactRoleIsInvalid {
            get {
                return ResourceManager.GetString("ImportProjects_ContactRoleIsInvalid", resourceCulture);
            }
        }
        
        public static string ImportProjects_ProjectContactCannotBeImported {
            get {
                return ResourceManager.GetString("ImportProjects_ProjectContactCannotBeImported", resourceCulture);
            }
        }
        
        public static string ImportProjects_ProjectManagerCannotbeBlank {
            get {
                return ResourceManager.GetString("ImportProjects_ProjectManagerCannotbeBlank", resourceCulture);
            }
        }
        
        public static string ImportProjects_ProjectStatusCannotBeBlank {
            get {
                return ResourceManager.GetString("ImportProjects_ProjectStatusCannotBeBlank", resourceCulture);
            }
        }
        
        public static string ImportStaff_EmailAddressIncorrect {
            get {
                return ResourceManager.GetString("ImportStaff_EmailAddressIncorrect", resourceCulture);
            }
        }
        
        public static string ImportStaffAnotherStaffAlreadyExistsWithSameEmail {
            get {
                return ResourceManager.GetString("ImportStaffAnotherStaffAlreadyExistsWithSameEmail", resourceCulture);
            }
        }
        
        public static string ImportStaffAnotherStaffAlreadyExistsWithSameUniqueId {
            get {
                return ResourceManager.GetString("ImportStaffAnotherStaffAlreadyExistsWithSameUniqueId", resourceCulture);
            }
        }
        
        public static string ImportStaffAnotherStaffAlreadyUsedByAnotherStaffInExcelWithSameEmail {
            get {
                return ResourceManager.GetString("ImportStaffAnotherStaffAlreadyUsedByAnotherStaffInExcelWithSameEmail", resourceCulture);
            }
        }
        
        public static string ImportStaffAnotherStaffAlreadyUsedByAnotherStaffInExcelWithSameUniqueId {
            get {
                return ResourceManager.GetString("ImportStaffAnotherStaffAlreadyUsedByAnotherStaffInExcelWithSameUniqueId", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_CalendarHoursFriday {
            get {
                return ResourceManager.GetString("ImportStaffColumn_CalendarHoursFriday", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_CalendarHoursMonday {
            get {
                return ResourceManager.GetString("ImportStaffColumn_CalendarHoursMonday", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_CalendarHoursThursday {
            get {
                return ResourceManager.GetString("ImportStaffColumn_CalendarHoursThursday", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_CalendarHoursTuesday {
            get {
                return ResourceManager.GetString("ImportStaffColumn_CalendarHoursTuesday", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_CalendarHoursWednesday {
            get {
                return ResourceManager.GetString("ImportStaffColumn_CalendarHoursWednesday", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_CostAvailability {
            get {
                return ResourceManager.GetString("ImportStaffColumn_CostAvailability", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_CostExtras {
            get {
                return ResourceManager.GetString("ImportStaffColumn_CostExtras", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_CostHoursPerYear {
            get {
                return ResourceManager.GetString("ImportStaffColumn_CostHoursPerYear", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_CostOverheadAdjustment {
            get {
                return ResourceManager.GetString("ImportStaffColumn_CostOverheadAdjustment", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_CostSuper {
            get {
                return ResourceManager.GetString("ImportStaffColumn_CostSuper", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_DefaultProjectNumber {
            get {
                return ResourceManager.GetString("ImportStaffColumn_DefaultProjectNumber", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_Email {
            get {
                return ResourceManager.GetString("ImportStaffColumn_Email", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_EndDate {
            get {
                return ResourceManager.GetString("ImportStaffColumn_EndDate", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_FirstName {
            get {
                return ResourceManager.GetString("ImportStaffColumn_FirstName", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_Homeaddressaddress1 {
            get {
                return ResourceManager.GetString("ImportStaffColumn_Homeaddressaddress1", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_Homeaddressaddress2 {
            get {
                return ResourceManager.GetString("ImportStaffColumn_Homeaddressaddress2", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_HomeaddressCountry {
            get {
                return ResourceManager.GetString("ImportStaffColumn_HomeaddressCountry", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_HomeaddressPostCode {
            get {
                return ResourceManager.GetString("ImportStaffColumn_HomeaddressPostCode", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_HomeaddressStateCounty {
            get {
                return ResourceManager.GetString("ImportStaffColumn_HomeaddressStateCounty", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_HomeaddressTownSuburb {
            get {
                return ResourceManager.GetString("ImportStaffColumn_HomeaddressTownSuburb", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_JobTitle {
            get {
                return ResourceManager.GetString("ImportStaffColumn_JobTitle", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_LastName {
            get {
                return ResourceManager.GetString("ImportStaffColumn_LastName", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_PersonDefaultRate {
            get {
                return ResourceManager.GetString("ImportStaffColumn_PersonDefaultRate", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_PostalAddressAddress1 {
            get {
                return ResourceManager.GetString("ImportStaffColumn_PostalAddressAddress1", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_PostalAddressAddress2 {
            get {
                return ResourceManager.GetString("ImportStaffColumn_PostalAddressAddress2", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_PostalAddressCountry {
            get {
                return ResourceManager.GetString("ImportStaffColumn_PostalAddressCountry", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_PostalAddressPostCode {
            get {
                return ResourceManager.GetString("ImportStaffColumn_PostalAddressPostCode", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_PostalAddressStateCounty {
            get {
                return ResourceManager.GetString("ImportStaffColumn_PostalAddressStateCounty", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_PostalAddressSuburbTown {
            get {
                return ResourceManager.GetString("ImportStaffColumn_PostalAddressSuburbTown", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_ReportsTo {
            get {
                return ResourceManager.GetString("ImportStaffColumn_ReportsTo", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_SalaryPackage {
            get {
                return ResourceManager.GetString("ImportStaffColumn_SalaryPackage", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_SalaryType {
            get {
                return ResourceManager.GetString("ImportStaffColumn_SalaryType", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_SecurityAccessLevel {
            get {
                return ResourceManager.GetString("ImportStaffColumn_SecurityAccessLevel", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_StartDate {
            get {
                return ResourceManager.GetString("ImportStaffColumn_StartDate", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_TargetUtilisation {
            get {
                return ResourceManager.GetString("ImportStaffColumn_TargetUtilisation", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_Title {
            get {
                return ResourceManager.GetString("ImportStaffColumn_Title", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_UniqueID {
            get {
                return ResourceManager.GetString("ImportStaffColumn_UniqueID", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_workaddressaaddress1 {
            get {
                return ResourceManager.GetString("ImportStaffColumn_workaddressaaddress1", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_workaddressaaddress2 {
            get {
                return ResourceManager.GetString("ImportStaffColumn_workaddressaaddress2", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_workaddressCountry {
            get {
                return ResourceManager.GetString("ImportStaffColumn_workaddressCountry", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_workaddressPostCode {
            get {
                return ResourceManager.GetString("ImportStaffColumn_workaddressPostCode", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_workaddressStateCounty {
            get {
                return ResourceManager.GetString("ImportStaffColumn_workaddressStateCounty", resourceCulture);
            }
        }
        
        public static string ImportStaffColumn_workaddressSuburbTown {
            get {
                return ResourceManager.GetString("ImportStaffColumn_workaddressSuburbTown", resourceCulture);
            }
        }
        
        public static string ImportStaffError_FieldExceedsMaxLength {
            get {
                return ResourceManager.GetString("ImportStaffError_FieldExceedsMaxLength", resourceCulture);
            }
        }
        
        public static string ImportStaffError_MissingMandatoryField {
            get {
                return ResourceManager.GetString("ImportStaffError_MissingMandatoryField", resourceCulture);
            }
        }
        
        public static string ImportStaffPrimaryRateTypeNotInSynergy {
            get {
                return ResourceManager.GetString("ImportStaffPrimaryRateTypeNotInSynergy", resourceCulture);
            }
        }
        
        public static string ImportStaffProfessionalSubscriptionOnlyAllowHourlyCost {
            get {
                return ResourceManager.GetString("ImportStaffProfessionalSubscriptionOnlyAllowHourlyCost", resourceCulture);
            }
        }
        
        public static string ImportStaffProjectNumberPrefixNotExistInSynergy {
            get {
                return ResourceManager.GetString("ImportStaffProjectNumberPrefixNotExistInSynergy", resourceCulture);
            }
        }
        
        public static string ImportStaffSalaryTypeNotInSynergy {
            get {
                return ResourceManager.GetString("ImportStaffSalaryTypeNotInSynergy", resourceCulture);
            }
        }
        
        public static string ImportStaffSecurityLevelNotInSynergy {
            get {
                return ResourceManager.GetString("ImportStaffSecurityLevelNotInSynergy", resourceCulture);
            }
        }
        
        public static string ImportStaffStartDateIsIncorrect {
            get {
                return ResourceManager.GetString("ImportStaffStartDateIsIncorrect", resourceCulture);
            }
        }
        
        public static string ImportStaffTheNumberShouldNotBeNegative {
            get {
                return ResourceManager.GetString("ImportStaffTheNumberShouldNotBeNegative", resourceCulture);
            }
        }
        
        public static string ImportStaffTitleDoesNotExistInSynergy {
            get {
                return ResourceManager.GetString("ImportStaffTitleDoesNotExistInSynergy", resourceCulture);
            }
        }
        
        public static string Inactive {
            get {
                return ResourceManager.GetString("Inactive", resourceCulture);
            }
        }
        
        public static string Inbound {
            get {
                return ResourceManager.GetString("Inbound", resourceCulture);
            }
        }
        
        public static string Incoming {
            get {
                return ResourceManager.GetString("Incoming", resourceCulture);
            }
        }
        
        public static string IncTax {
            get {
                return ResourceManager.GetString("IncTax", resourceCulture);
            }
        }
        
        public static string IndividalAndPersonnelContactCannotHaveABNandACN {
            get {
                return ResourceManager.GetString("IndividalAndPersonnelContactCannotHaveABNandACN", resourceCulture);
            }
        }
        
        public static string Individual {
            get {
                return ResourceManager.GetString("Individual", resourceCulture);
            }
        }
        
        public static string IndividualAndPersonnelContactsCannotBlankLastName {
            get {
                return ResourceManager.GetString("IndividualAndPersonnelContactsCannotBlankLastName", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string NoActivePriceLineFoundForProductXYZ {
            get {
                return ResourceManager.GetString("NoActivePriceLineFoundForProductXYZ", resourceCulture);
            }
        }
        
        public static string NoBilling {
            get {
                return ResourceManager.GetString("NoBilling", resourceCulture);
            }
        }
        
        public static string NonBillable {
            get {
                return ResourceManager.GetString("NonBillable", resourceCulture);
            }
        }
        
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        public static string NonUtilisedUnits {
            get {
                return ResourceManager.GetString("NonUtilisedUnits", resourceCulture);
            }
        }
        
        public static string NotActive {
            get {
                return ResourceManager.GetString("NotActive", resourceCulture);
            }
        }
        
        public static string NotConnected {
            get {
                return ResourceManager.GetString("NotConnected", resourceCulture);
            }
        }
        
        public static string Note {
            get {
                return ResourceManager.GetString("Note", resourceCulture);
            }
        }
        
        public static string Note_Notification_Additional_Info {
            get {
                return ResourceManager.GetString("Note_Notification_Additional_Info", resourceCulture);
            }
        }
        
        public static string NotEnoughStaffToDeactivate {
            get {
                return ResourceManager.GetString("NotEnoughStaffToDeactivate", resourceCulture);
            }
        }
        
        public static string Notes {
            get {
                return ResourceManager.GetString("Notes", resourceCulture);
            }
        }
        
        public static string NotProceeding {
            get {
                return ResourceManager.GetString("NotProceeding", resourceCulture);
            }
        }
        
        public static string NotSet {
            get {
                return ResourceManager.GetString("NotSet", resourceCulture);
            }
        }
        
        public static string Number {
            get {
                return ResourceManager.GetString("Number", resourceCulture);
            }
        }
        
        public static string NumberAndName {
            get {
                return ResourceManager.GetString("NumberAndName", resourceCulture);
            }
        }
        
        public static string NumberFormat {
            get {
                return ResourceManager.GetString("NumberFormat", resourceCulture);
            }
        }
        
        public static string Numbering {
            get {
                return ResourceManager.GetString("Numbering", resourceCulture);
            }
        }
        
        public static string NumberingAlreadyExists {
            get {
                return ResourceManager.GetString("NumberingAlreadyExists", resourceCulture);
            }
        }
        
        public static string ProjectDocumentTemplateTypeDescription {
            get {
                return ResourceManager.GetString("ProjectDocumentTemplateTypeDescription", resourceCulture);
            }
        }
        
        public static string ProjectEngineer {
            get {
                return ResourceManager.GetString("ProjectEngineer", resourceCulture);
            }
        }
        
        public static string ProjectEVM {
            get {
                return ResourceManager.GetString("ProjectEVM", resourceCulture);
            }
        }
        
        public static string ProjectFolderDocumentation {
            get {
                return ResourceManager.GetString("ProjectFolderDocumentation", resourceCulture);
            }
        }
        
        public static string ProjectFolderDocumentationCertificates {
            get {
                return ResourceManager.GetString("ProjectFolderDocumentationCertificates", resourceCulture);
            }
        }
        
        public static string ProjectFolderDocumentationDrawings {
            get {
                return ResourceManager.GetString("ProjectFolderDocumentationDrawings", resourceCulture);
            }
        }
        
        public static string ProjectFolderDocumentationSitePhotos {
            get {
                return ResourceManager.GetString("ProjectFolderDocumentationSitePhotos", resourceCulture);
            }
        }
        
        public static string ProjectFolderDocumentationSpecifications {
            get {
                return ResourceManager.GetString("ProjectFolderDocumentationSpecifications", resourceCulture);
            }
        }
        
        public static string ProjectFolderEmails {
            get {
                return ResourceManager.GetString("ProjectFolderEmails", resourceCulture);
            }
        }
        
        public static string ProjectFolderProposal {
            get {
                return ResourceManager.GetString("ProjectFolderProposal", resourceCulture);
            }
        }
        
        public static string ProjectFolderReports {
            get {
                return ResourceManager.GetString("ProjectFolderReports", resourceCulture);
            }
        }
        
        public static string ProjectFolderSubContractors {
            get {
                return ResourceManager.GetString("ProjectFolderSubContractors", resourceCulture);
            }
        }
        
        public static string ProjectLeader {
            get {
                return ResourceManager.GetString("ProjectLeader", resourceCulture);
            }
        }
        
        public static string ProjectLetter {
            get {
                return ResourceManager.GetString("ProjectLetter", resourceCulture);
            }
        }
        
        public static string ProjectLink {
            get {
                return ResourceManager.GetString("ProjectLink", resourceCulture);
            }
        }
        
        public static string ProjectManagement {
            get {
                return ResourceManager.GetString("ProjectManagement", resourceCulture);
            }
        }
        
        public static string ProjectManager {
            get {
                return ResourceManager.GetString("ProjectManager", resourceCulture);
            }
        }
        
        public static string ProjectManagerDoesNotExistInSynergy {
            get {
                return ResourceManager.GetString("ProjectManagerDoesNotExistInSynergy", resourceCulture);
            }
        }
        
        public static string ProjectName {
            get {
                return ResourceManager.GetString("ProjectName", resourceCulture);
            }
        }
        
        public static string ProjectNameCannotBeBlankInExcel {
            get {
                return ResourceManager.GetString("ProjectNameCannotBeBlankInExcel", resourceCulture);
            }
        }
        
        public static string ProjectNamesAreUniqueAlreadyExists {
            get {
                return ResourceManager.GetString("ProjectNamesAreUniqueAlreadyExists", resourceCulture);
            }
        }
        
        public static string ProjectNumber {
            get {
                return ResourceManager.GetString("ProjectNumber", resourceCulture);
            }
        }
        
        public static string ProjectNumberIsUniqueAlreadyExists {
            get {
                return ResourceManager.GetString("ProjectNumberIsUniqueAlreadyExists", resourceCulture);
            }
        }
        
        public static string ProjectNumberString {
            get {
                return ResourceManager.GetString("ProjectNumberString", resourceCulture);
            }
        }
        
        public static string ProjectOffice {
            get {
                return ResourceManager.GetString("ProjectOffice", resourceCulture);
            }
        }
        
        public static string ProjectResourcingSummary {
            get {
                return ResourceManager.GetString("ProjectResourcingSummary", resourceCulture);
            }
        }
        
        public static string Projects {
            get {
                return ResourceManager.GetString("Projects", resourceCulture);
            }
        }
        
        public static string ProjectSatges {
            get {
                return ResourceManager.GetString("ProjectSatges", resourceCulture);
            }
        }
        
        public static string ProjectStatement {
            get {
                return ResourceManager.GetString("ProjectStatement", resourceCulture);
            }
        }
        
        public static string ProjectStatementDescription {
            get {
                return ResourceManager.GetString("ProjectStatementDescription", resourceCulture);
            }
        }
        
        public static string ProjectStatementDescriptionForeignCurrency {
            get {
                return ResourceManager.GetString("ProjectStatementDescriptionForeignCurrency", resourceCulture);
            }
        }
        
        public static string ProjectStatementForeignCurrency {
            get {
                return ResourceManager.GetString("ProjectStatementForeignCurrency", resourceCulture);
            }
        }
        
        public static string ProjectStatus {
            get {
                return ResourceManager.GetString("ProjectStatus", resourceCulture);
            }
        }
        
        public static string ProjectStatusChanges {
            get {
                return ResourceManager.GetString("ProjectStatusChanges", resourceCulture);
            }
        }
        
        public static string ProjectStatusDoesNotExistInSynergy {
            get {
                return ResourceManager.GetString("ProjectStatusDoesNotExistInSynergy", resourceCulture);
            }
        }
        
        public static string ProjectStatusXYZDoesNotAllowForEditTimesheets {
            get {
                return ResourceManager.GetString("ProjectStatusXYZDoesNotAllowForEditTimesheets", resourceCulture);
            }
        }
        
        public static string ProjectStatusXYZDoesNotAllowForNewTimesheets {
            get {
                return ResourceManager.GetString("ProjectStatusXYZDoesNotAllowForNewTimesheets", resourceCulture);
            }
        }
        
        public static string ProjectSummary {
            get {
                return ResourceManager.GetString("ProjectSummary", resourceCulture);
            }
        }
        
        public static string ProjectSummaryDescription {
            get {
                return ResourceManager.GetString("ProjectSummaryDescription", resourceCulture);
            }
        }
        
        public static string ProjectType {
            get {
                return ResourceManager.GetString("ProjectType", resourceCulture);
            }
        }
        
        public static string ProjectTypeAGED {
            get {
                return ResourceManager.GetString("ProjectTypeAGED", resourceCulture);
            }
        }
        
        public static string ProjectTypeCOMM {
            get {
                return ResourceManager.GetString("ProjectTypeCOMM", resourceCulture);
            }
        }
        
        public static string ProjectTypeDEFS {
            get {
                return ResourceManager.GetString("ProjectTypeDEFS", resourceCulture);
            }
        }
        
        public static string ProjectTypeDoesNotExistInSynergy {
            get {
                return ResourceManager.GetString("ProjectTypeDoesNotExistInSynergy", resourceCulture);
            }
        }
        
        public static string ProjectTypeEDUC {
            get {
                return ResourceManager.GetString("ProjectTypeEDUC", resourceCulture);
            }
        }
        
        public static string ProjectTypeENTS {
            get {
                return ResourceManager.GetString("ProjectTypeENTS", resourceCulture);
            }
        }
        
        public static string ProjectTypeGOVT {
            get {
                return ResourceManager.GetString("ProjectTypeGOVT", resourceCulture);
            }
        }
        
        public static string ProjectTypeHEAL {
            get {
                return ResourceManager.GetString("ProjectTypeHEAL", resourceCulture);
            }
        }
        
        public static string ProjectTypeHOSP {
            get {
                return ResourceManager.GetString("ProjectTypeHOSP", resourceCulture);
            }
        }
        
        public static string ProjectTypeINDS {
            get {
                return ResourceManager.GetString("ProjectTypeINDS", resourceCulture);
            }
        }
        
        public static string ProjectTypeJUST {
            get {
                return ResourceManager.GetString("ProjectTypeJUST", resourceCulture);
            }
        }
        
        public static string ProjectTypeMINE {
            get {
                return ResourceManager.GetString("ProjectTypeMINE", resourceCulture);
            }
        }
        
        public static string ProjectTypeMIXU {
            get {
                return ResourceManager.GetString("ProjectTypeMIXU", resourceCulture);
            }
        }
        
        public static string ProjectTypeNONB {
            get {
                return ResourceManager.GetString("ProjectTypeNONB", resourceCulture);
            }
        }
        
        public static string ProjectTypeRECR {
            get {
                return ResourceManager.GetString("ProjectTypeRECR", resourceCulture);
            }
        }
        
        public static string ProjectTypeRESI {
            get {
                return ResourceManager.GetString("ProjectTypeRESI", resourceCulture);
            }
        }
        
        public static string ProjectTypeRETL {
            get {
                return ResourceManager.GetString("ProjectTypeRETL", resourceCulture);
            }
        }
        
        public static string ProjectTypeSPRT {
            get {
                return ResourceManager.GetString("ProjectTypeSPRT", resourceCulture);
            }
        }
        
        public static string ProjectTypeTRAN {
            get {
                return ResourceManager.GetString("ProjectTypeTRAN", resourceCulture);
            }
        }
        
        public static string ProjectTypeUDEV {
            get {
                return ResourceManager.GetString("ProjectTypeUDEV", resourceCulture);
            }
        }
        
        public static string PropertyManager {
            get {
                return ResourceManager.GetString("PropertyManager", resourceCulture);
            }
        }
        
        public static string Proposal {
            get {
                return ResourceManager.GetString("Proposal", resourceCulture);
            }
        }
        
        public static string ProposalAndActive {
            get {
                return ResourceManager.GetString("ProposalAndActive", resourceCulture);
            }
        }
        
        public static string ProposalDocumentTemplateTypeDescription {
            get {
                return ResourceManager.GetString("ProposalDocumentTemplateTypeDescription", resourceCulture);
            }
        }
        
        public static string ProposalProjectsCannotHaveNonProposalOpenStages {
            get {
                return ResourceManager.GetString("ProposalProjectsCannotHaveNonProposalOpenStages", resourceCulture);
            }
        }
        
        public static string ProposalSummary {
            get {
                return ResourceManager.GetString("ProposalSummary", resourceCulture);
            }
        }
        
        public static string ProposalSummaryDescription {
            get {
                return ResourceManager.GetString("ProposalSummaryDescription", resourceCulture);
            }
        }
        
        public static string ProposalSummaryDescriptionForeignCurrencyFixedRate {
            get {
                return ResourceManager.GetString("ProposalSummaryDescriptionForeignCurrencyFixedRate", resourceCulture);
            }
        }
        
        public static string ProposalSummaryForeignCurrencyFixedRate {
            get {
                return ResourceManager.GetString("ProposalSummaryForeignCurrencyFixedRate", resourceCulture);
            }
        }
        
        public static string Prospect {
            get {
                return ResourceManager.GetString("Prospect", resourceCulture);
            }
        }
        
        public static string Published {
            get {
                return ResourceManager.GetString("Published", resourceCulture);
            }
        }
        
        public static string PurchasedStorage {
            get {
                return ResourceManager.GetString("PurchasedStorage", resourceCulture);
            }
        }
        
        public static string PurchaseHistoryNotFound {
            get {
                return ResourceManager.GetString("PurchaseHistoryNotFound", resourceCulture);
            }
        }
        
        public static string PurchaseOrder {
            get {
                return ResourceManager.GetString("PurchaseOrder", resourceCulture);
            }
        }
        
        public static string QA {
            get {
                return ResourceManager.GetString("QA", resourceCulture);
            }
        }
        
        public static string QAAssessment {
            get {
                return ResourceManager.GetString("QAAssessment", resourceCulture);
            }
        }
        
        public static string QboContacts {
            get {
                return ResourceManager.GetString("QboContacts", resourceCulture);
            }
        }
        
        public static string QBOIntegration {
            get {
                return ResourceManager.GetString("QBOIntegration", resourceCulture);
            }
        }
        
        public static string QboUsaAllowOnlyOneTaxRatePerInvoice {
            get {
                return ResourceManager.GetString("QboUsaAllowOnlyOneTaxRatePerInvoice", resourceCulture);
            }
        }
        
        public static string RevisionNumberAlreadyAssigned {
            get {
                return ResourceManager.GetString("RevisionNumberAlreadyAssigned", resourceCulture);
            }
        }
        
        public static string RevisionNumberMustBeGreaterThanX {
            get {
                return ResourceManager.GetString("RevisionNumberMustBeGreaterThanX", resourceCulture);
            }
        }
        
        public static string SampleDataCompany3StreetAddress2 {
            get {
                return ResourceManager.GetString("SampleDataCompany3StreetAddress2", resourceCulture);
            }
        }
        
        public static string SampleDataCompany3StreetCountry {
            get {
                return ResourceManager.GetString("SampleDataCompany3StreetCountry", resourceCulture);
            }
        }
        
        public static string SampleDataCompany3StreetState {
            get {
                return ResourceManager.GetString("SampleDataCompany3StreetState", resourceCulture);
            }
        }
        
        public static string SampleDataCompany3StreetTown {
            get {
                return ResourceManager.GetString("SampleDataCompany3StreetTown", resourceCulture);
            }
        }
        
        public static string SampleDataCompany3StreetZipCode {
            get {
                return ResourceManager.GetString("SampleDataCompany3StreetZipCode", resourceCulture);
            }
        }
        
        public static string SampleDataCompany3Website {
            get {
                return ResourceManager.GetString("SampleDataCompany3Website", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4ABN {
            get {
                return ResourceManager.GetString("SampleDataCompany4ABN", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4ACN {
            get {
                return ResourceManager.GetString("SampleDataCompany4ACN", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4Email {
            get {
                return ResourceManager.GetString("SampleDataCompany4Email", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4EmailDomain {
            get {
                return ResourceManager.GetString("SampleDataCompany4EmailDomain", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4Name {
            get {
                return ResourceManager.GetString("SampleDataCompany4Name", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4Phone {
            get {
                return ResourceManager.GetString("SampleDataCompany4Phone", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4PostalAddress1 {
            get {
                return ResourceManager.GetString("SampleDataCompany4PostalAddress1", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4PostalAddress2 {
            get {
                return ResourceManager.GetString("SampleDataCompany4PostalAddress2", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4PostalCountry {
            get {
                return ResourceManager.GetString("SampleDataCompany4PostalCountry", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4PostalState {
            get {
                return ResourceManager.GetString("SampleDataCompany4PostalState", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4PostalTown {
            get {
                return ResourceManager.GetString("SampleDataCompany4PostalTown", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4PostalZipCode {
            get {
                return ResourceManager.GetString("SampleDataCompany4PostalZipCode", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4StreetAddress1 {
            get {
                return ResourceManager.GetString("SampleDataCompany4StreetAddress1", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4StreetAddress2 {
            get {
                return ResourceManager.GetString("SampleDataCompany4StreetAddress2", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4StreetCountry {
            get {
                return ResourceManager.GetString("SampleDataCompany4StreetCountry", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4StreetState {
            get {
                return ResourceManager.GetString("SampleDataCompany4StreetState", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4StreetTown {
            get {
                return ResourceManager.GetString("SampleDataCompany4StreetTown", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4StreetZipCode {
            get {
                return ResourceManager.GetString("SampleDataCompany4StreetZipCode", resourceCulture);
            }
        }
        
        public static string SampleDataCompany4Website {
            get {
                return ResourceManager.GetString("SampleDataCompany4Website", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5ABN {
            get {
                return ResourceManager.GetString("SampleDataCompany5ABN", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5ACN {
            get {
                return ResourceManager.GetString("SampleDataCompany5ACN", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5Email {
            get {
                return ResourceManager.GetString("SampleDataCompany5Email", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5EmailDomain {
            get {
                return ResourceManager.GetString("SampleDataCompany5EmailDomain", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5Name {
            get {
                return ResourceManager.GetString("SampleDataCompany5Name", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5Phone {
            get {
                return ResourceManager.GetString("SampleDataCompany5Phone", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5PostalAddress1 {
            get {
                return ResourceManager.GetString("SampleDataCompany5PostalAddress1", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5PostalAddress2 {
            get {
                return ResourceManager.GetString("SampleDataCompany5PostalAddress2", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5PostalCountry {
            get {
                return ResourceManager.GetString("SampleDataCompany5PostalCountry", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5PostalState {
            get {
                return ResourceManager.GetString("SampleDataCompany5PostalState", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5PostalTown {
            get {
                return ResourceManager.GetString("SampleDataCompany5PostalTown", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5PostalZipCode {
            get {
                return ResourceManager.GetString("SampleDataCompany5PostalZipCode", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5StreetAddress1 {
            get {
                return ResourceManager.GetString("SampleDataCompany5StreetAddress1", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5StreetAddress2 {
            get {
                return ResourceManager.GetString("SampleDataCompany5StreetAddress2", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5StreetCountry {
            get {
                return ResourceManager.GetString("SampleDataCompany5StreetCountry", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5StreetState {
            get {
                return ResourceManager.GetString("SampleDataCompany5StreetState", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5StreetTown {
            get {
                return ResourceManager.GetString("SampleDataCompany5StreetTown", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5StreetZipCode {
            get {
                return ResourceManager.GetString("SampleDataCompany5StreetZipCode", resourceCulture);
            }
        }
        
        public static string SampleDataCompany5Website {
            get {
                return ResourceManager.GetString("SampleDataCompany5Website", resourceCulture);
            }
        }
        
        public static string SampleDataContact1Email {
            get {
                return ResourceManager.GetString("SampleDataContact1Email", resourceCulture);
            }
        }
        
        public static string SampleDataContact1FirstName {
            get {
                return ResourceManager.GetString("SampleDataContact1FirstName", resourceCulture);
            }
        }
        
        public static string SampleDataContact1LastName {
            get {
                return ResourceManager.GetString("SampleDataContact1LastName", resourceCulture);
            }
        }
        
        public static string SampleDataContact1Mobile {
            get {
                return ResourceManager.GetString("SampleDataContact1Mobile", resourceCulture);
            }
        }
        
        public static string SampleDataContact1Name {
            get {
                return ResourceManager.GetString("SampleDataContact1Name", resourceCulture);
            }
        }
        
        public static string SampleDataContact1Phone {
            get {
                return ResourceManager.GetString("SampleDataContact1Phone", resourceCulture);
            }
        }
        
        public static string SampleDataContact1Position {
            get {
                return ResourceManager.GetString("SampleDataContact1Position", resourceCulture);
            }
        }
        
        public static string SampleDataContact2Email {
            get {
                return ResourceManager.GetString("SampleDataContact2Email", resourceCulture);
            }
        }
        
        public static string SampleDataContact2FirstName {
            get {
                return ResourceManager.GetString("SampleDataContact2FirstName", resourceCulture);
            }
        }
        
        public static string SampleDataContact2LastName {
            get {
                return ResourceManager.GetString("SampleDataContact2LastName", resourceCulture);
            }
        }
        
        public static string SampleDataContact2Mobile {
            get {
                return ResourceManager.GetString("SampleDataContact2Mobile", resourceCulture);
            }
        }
        
        public static string SampleDataContact2Name {
            get {
                return ResourceManager.GetString("SampleDataContact2Name", resourceCulture);
            }
        }
        
        public static string SampleDataContact2Phone {
            get {
                return ResourceManager.GetString("SampleDataContact2Phone", resourceCulture);
            }
        }
        
        public static string SampleDataContact2Position {
            get {
                return ResourceManager.GetString("SampleDataContact2Position", resourceCulture);
            }
        }
        
        public static string SampleDataContact3Email {
            get {
                return ResourceManager.GetString("SampleDataContact3Email", resourceCulture);
            }
        }
        
        public static string SampleDataContact3FirstName {
            get {
                return ResourceManager.GetString("SampleDataContact3FirstName", resourceCulture);
            }
        }
        
        public static string SampleDataContact3LastName {
            get {
                return ResourceManager.GetString("SampleDataContact3LastName", resourceCulture);
            }
        }
        
        public static string SampleDataContact3Mobile {
            get {
                return ResourceManager.GetString("SampleDataContact3Mobile", resourceCulture);
            }
        }
        
        public static string SampleDataContact3Name {
            get {
                return ResourceManager.GetString("SampleDataContact3Name", resourceCulture);
            }
        }
        
        public static string SampleDataContact3Phone {
            get {
                return ResourceManager.GetString("SampleDataContact3Phone", resourceCulture);
            }
        }
        
        public static string SampleDataContact3Position {
            get {
                return ResourceManager.GetString("SampleDataContact3Position", resourceCulture);
            }
        }
        
        public static string SampleDataContact4Email {
            get {
                return ResourceManager.GetString("SampleDataContact4Email", resourceCulture);
            }
        }
        
        public static string SampleDataContact4FirstName {
            get {
                return ResourceManager.GetString("SampleDataContact4FirstName", resourceCulture);
            }
        }
        
        public static string SampleDataContact4LastName {
            get {
                return ResourceManager.GetString("SampleDataContact4LastName", resourceCulture);
            }
        }
        
        public static string SampleDataContact4Mobile {
            get {
                return ResourceManager.GetString("SampleDataContact4Mobile", resourceCulture);
            }
        }
        
        public static string SampleDataContact4Name {
            get {
                return ResourceManager.GetString("SampleDataContact4Name", resourceCulture);
            }
        }
        
        public static string SampleDataContact4Phone {
            get {
                return ResourceManager.GetString("SampleDataContact4Phone", resourceCulture);
            }
        }
        
        public static string SampleDataContact4Position {
            get {
                return ResourceManager.GetString("SampleDataContact4Position", resourceCulture);
            }
        }
        
        public static string SampleDataContact5Email {
            get {
                return ResourceManager.GetString("SampleDataContact5Email", resourceCulture);
            }
        }
        
        public static string SampleDataContact5FirstName {
            get {
                return ResourceManager.GetString("SampleDataContact5FirstName", resourceCulture);
            }
        }
        
        public static string SampleDataContact5LastName {
            get {
                return ResourceManager.GetString("SampleDataContact5LastName", resourceCulture);
            }
        }
        
        public static string SampleDataContact5Mobile {
            get {
                return ResourceManager.GetString("SampleDataContact5Mobile", resourceCulture);
            }
        }
        
        public static string SampleDataContact5Name {
            get {
                return ResourceManager.GetString("SampleDataContact5Name", resourceCulture);
            }
        }
        
        public static string SampleDataContact5Phone {
            get {
                return ResourceManager.GetString("SampleDataContact5Phone", resourceCulture);
            }
        }
        
        public static string SampleDataContact5Position {
            get {
                return ResourceManager.GetString("SampleDataContact5Position", resourceCulture);
            }
        }
        
        public static string SampleDataContact6Email {
            get {
                return ResourceManager.GetString("SampleDataContact6Email", resourceCulture);
            }
        }
        
        public static string SampleDataContact6FirstName {
            get {
                return ResourceManager.GetString("SampleDataContact6FirstName", resourceCulture);
            }
        }
        
        public static string SampleDataContact6LastName {
            get {
                return ResourceManager.GetString("SampleDataContact6LastName", resourceCulture);
            }
        }
        
        public static string SampleDataContact6Mobile {
            get {
                return ResourceManager.GetString("SampleDataContact6Mobile", resourceCulture);
            }
        }
        
        public static string SampleDataContact6Name {
            get {
                return ResourceManager.GetString("SampleDataContact6Name", resourceCulture);
            }
        }
        
        public static string SampleDataContact6Phone {
            get {
                return ResourceManager.GetString("SampleDataContact6Phone", resourceCulture);
            }
        }
        
        public static string SampleDataContact6Position {
            get {
                return ResourceManager.GetString("SampleDataContact6Position", resourceCulture);
            }
        }
        
        public static string SampleDataInvoiceText {
            get {
                return ResourceManager.GetString("SampleDataInvoiceText", resourceCulture);
            }
        }
        
        public static string SampleDataProjectName {
            get {
                return ResourceManager.GetString("SampleDataProjectName", resourceCulture);
            }
        }
        
        public static string SampleDataProjectScope {
            get {
                return ResourceManager.GetString("SampleDataProjectScope", resourceCulture);
            }
        }
        
        public static string SampleDataReferenceName {
            get {
                return ResourceManager.GetString("SampleDataReferenceName", resourceCulture);
            }
        }
        
        public static string SampleDataSiteAddress1 {
            get {
                return ResourceManager.GetString("SampleDataSiteAddress1", resourceCulture);
            }
        }
        
        public static string SampleDataSiteAddress2 {
            get {
                return ResourceManager.GetString("SampleDataSiteAddress2", resourceCulture);
            }
        }
        
        public static string SampleDataSiteCountry {
            get {
                return ResourceManager.GetString("SampleDataSiteCountry", resourceCulture);
            }
        }
        
        public static string SampleDataSiteState {
            get {
                return ResourceManager.GetString("SampleDataSiteState", resourceCulture);
            }
        }
        
        public static string SampleDataSiteTown {
            get {
                return ResourceManager.GetString("SampleDataSiteTown", resourceCulture);
            }
        }
        
        public static string SampleDataSiteZipCode {
            get {
                return ResourceManager.GetString("SampleDataSiteZipCode", resourceCulture);
            }
        }
        
        public static string SampleDataStaff1Email {
            get {
                return ResourceManager.GetString("SampleDataStaff1Email", resourceCulture);
            }
        }
        
        public static string SampleDataStaff1FirstName {
            get {
                return ResourceManager.GetString("SampleDataStaff1FirstName", resourceCulture);
            }
        }
        
        public static string SampleDataStaff1JobTitle {
            get {
                return ResourceManager.GetString("SampleDataStaff1JobTitle", resourceCulture);
            }
        }
        
        public static string SampleDataStaff1LastName {
            get {
                return ResourceManager.GetString("SampleDataStaff1LastName", resourceCulture);
            }
        }
        
        public static string SampleDataStaff1Mobile {
            get {
                return ResourceManager.GetString("SampleDataStaff1Mobile", resourceCulture);
            }
        }
        
        public static string SampleDataStaff1Name {
            get {
                return ResourceManager.GetString("SampleDataStaff1Name", resourceCulture);
            }
        }
        
        public static string SampleDataStaff1Phone {
            get {
                return ResourceManager.GetString("SampleDataStaff1Phone", resourceCulture);
            }
        }
        
        public static string SampleDataStaff1Phone2 {
            get {
                return ResourceManager.GetString("SampleDataStaff1Phone2", resourceCulture);
            }
        }
        
        public static string SampleDataStaff2Email {
            get {
                return ResourceManager.GetString("SampleDataStaff2Email", resourceCulture);
            }
        }
        
        public static string SampleDataStaff2FirstName {
            get {
                return ResourceManager.GetString("SampleDataStaff2FirstName", resourceCulture);
            }
        }
        
        public static string SampleDataStaff2JobTitle {
            get {
                return ResourceManager.GetString("SampleDataStaff2JobTitle", resourceCulture);
            }
        }
        
        public static string SampleDataStaff2LastName {
            get {
                return ResourceManager.GetString("SampleDataStaff2LastName", resourceCulture);
            }
        }
        
        public static string SampleDataStaff2Mobile {
            get {
                return ResourceManager.GetString("SampleDataStaff2Mobile", resourceCulture);
            }
        }
        
        public static string SampleDataStaff2Name {
            get {
                return ResourceManager.GetString("SampleDataStaff2Name", resourceCulture);
            }
        }
        
        public static string SampleDataStaff2Phone {
            get {
                return ResourceManager.GetString("SampleDataStaff2Phone", resourceCulture);
            }
        }
        
        public static string SampleDataStaff2Phone2 {
            get {
                return ResourceManager.GetString("SampleDataStaff2Phone2", resourceCulture);
            }
        }
        
        public static string SampleDataStage1Color {
            get {
                return ResourceManager.GetString("SampleDataStage1Color", resourceCulture);
            }
        }
        
        public static string SampleDataStage1Name {
            get {
                return ResourceManager.GetString("SampleDataStage1Name", resourceCulture);
            }
        }
        
        public static string SampleDataStage1Note {
            get {
                return ResourceManager.GetString("SampleDataStage1Note", resourceCulture);
            }
        }
        
        public static string SampleDataStage1Tags {
            get {
                return ResourceManager.GetString("SampleDataStage1Tags", resourceCulture);
            }
        }
        
        public static string SampleDataStage2Color {
            get {
                return ResourceManager.GetString("SampleDataStage2Color", resourceCulture);
            }
        }
        
        public static string SampleDataStage2Name {
            get {
                return ResourceManager.GetString("SampleDataStage2Name", resourceCulture);
            }
        }
        
        public static string SampleDataStage2Note {
            get {
                return ResourceManager.GetString("SampleDataStage2Note", resourceCulture);
            }
        }
        
        public static string SampleDataStage2Tags {
            get {
                return ResourceManager.GetString("SampleDataStage2Tags", resourceCulture);
            }
        }
        
        public static string SampleDataStage3Color {
            get {
                return ResourceManager.GetString("SampleDataStage3Color", resourceCulture);
            }
        }
        
        public static string SampleDataStage3Name {
            get {
                return ResourceManager.GetString("SampleDataStage3Name", resourceCulture);
            }
        }
        
        public static string SampleDataStage3Note {
            get {
                return ResourceManager.GetString("SampleDataStage3Note", resourceCulture);
            }
        }
        
        public static string SampleDataStage3Tags {
            get {
                return ResourceManager.GetString("SampleDataStage3Tags", resourceCulture);
            }
        }
        
        public static string SampleDataStage4Color {
            get {
                return ResourceManager.GetString("SampleDataStage4Color", resourceCulture);
            }
        }
        
        public static string SampleDataStage4Name {
            get {
                return ResourceManager.GetString("SampleDataStage4Name", resourceCulture);
            }
        }
        
        public static string SampleDataStage4Note {
            get {
                return ResourceManager.GetString("SampleDataStage4Note", resourceCulture);
            }
        }
        
        public static string SampleDataStage4Tags {
            get {
                return ResourceManager.GetString("SampleDataStage4Tags", resourceCulture);
            }
        }
        
        public static string SampleDataStage5Color {
            get {
                return ResourceManager.GetString("SampleDataStage5Color", resourceCulture);
            }
        }
        
        public static string SampleDataStage5Name {
            get {
                return ResourceManager.GetString("SampleDataStage5Name", resourceCulture);
            }
        }
        
        public static string SampleDataStage5Note {
            get {
                return ResourceManager.GetString("SampleDataStage5Note", resourceCulture);
            }
        }
        
        public static string SampleDataStage5Tags {
            get {
                return ResourceManager.GetString("SampleDataStage5Tags", resourceCulture);
            }
        }
        
        public static string SampleDataStage6Color {
            get {
                return ResourceManager.GetString("SampleDataStage6Color", resourceCulture);
            }
        }
        
        public static string SampleDataStage6Name {
            get {
                return ResourceManager.GetString("SampleDataStage6Name", resourceCulture);
            }
        }
        
        public static string SampleDataStage6Note {
            get {
                return ResourceManager.GetString("SampleDataStage6Note", resourceCulture);
            }
        }
        
        public static string SampleDataStage6Tags {
            get {
                return ResourceManager.GetString("SampleDataStage6Tags", resourceCulture);
            }
        }
        
        public static string SampleDataStage7Color {
            get {
                return ResourceManager.GetString("SampleDataStage7Color", resourceCulture);
            }
        }
        
        public static string SampleDataStage7Name {
            get {
                return ResourceManager.GetString("SampleDataStage7Name", resourceCulture);
            }
        }
        
        public static string SampleDataStage7Note {
            get {
                return ResourceManager.GetString("SampleDataStage7Note", resourceCulture);
            }
        }
        
        public static string SampleDataStage7Tags {
            get {
                return ResourceManager.GetString("SampleDataStage7Tags", resourceCulture);
            }
        }
        
        public static string SampleNotes1Subject {
            get {
                return ResourceManager.GetString("SampleNotes1Subject", resourceCulture);
            }
        }
        
        public static string SampleNotes1Text {
            get {
                return ResourceManager.GetString("SampleNotes1Text", resourceCulture);
            }
        }
        
        public static string SampleNotes2Subject {
            get {
                return ResourceManager.GetString("SampleNotes2Subject", resourceCulture);
            }
        }
        
        public static string SampleNotes2Text {
            get {
                return ResourceManager.GetString("SampleNotes2Text", resourceCulture);
            }
        }
        
        public static string Saturday {
            get {
                return ResourceManager.GetString("Saturday", resourceCulture);
            }
        }
        
        public static string SchedulePerformanceIndex {
            get {
                return ResourceManager.GetString("SchedulePerformanceIndex", resourceCulture);
            }
        }
        
        public static string ScheduleVariance {
            get {
                return ResourceManager.GetString("ScheduleVariance", resourceCulture);
            }
        }
        
        public static string ScheduleVariancePercentage {
            get {
                return ResourceManager.GetString("ScheduleVariancePercentage", resourceCulture);
            }
        }
        
        public static string SchematicDesign {
            get {
                return ResourceManager.GetString("SchematicDesign", resourceCulture);
            }
        }
        
        public static string Scope {
            get {
                return ResourceManager.GetString("Scope", resourceCulture);
            }
        }
        
        public static string ScopeCreep {
            get {
                return ResourceManager.GetString("ScopeCreep", resourceCulture);
            }
        }
        
        public static string ScopeOfWork {
            get {
                return ResourceManager.GetString("ScopeOfWork", resourceCulture);
            }
        }
        
        public static string Security {
            get {
                return ResourceManager.GetString("Security", resourceCulture);
            }
        }
        
        public static string SecurityAccessLevel {
            get {
                return ResourceManager.GetString("SecurityAccessLevel", resourceCulture);
            }
        }
        
        public static string SecurityLevel {
            get {
                return ResourceManager.GetString("SecurityLevel", resourceCulture);
            }
        }
        
        public static string SupplierName {
            get {
                return ResourceManager.GetString("SupplierName", resourceCulture);
            }
        }
        
        public static string TaxZero {
            get {
                return ResourceManager.GetString("TaxZero", resourceCulture);
            }
        }
        
        public static string Template {
            get {
                return ResourceManager.GetString("Template", resourceCulture);
            }
        }
        
        public static string TemporaryFiles {
            get {
                return ResourceManager.GetString("TemporaryFiles", resourceCulture);
            }
        }
        
        public static string Tender {
            get {
                return ResourceManager.GetString("Tender", resourceCulture);
            }
        }
        
        public static string Tendering {
            get {
                return ResourceManager.GetString("Tendering", resourceCulture);
            }
        }
        
        public static string Term {
            get {
                return ResourceManager.GetString("Term", resourceCulture);
            }
        }
        
        public static string TermDescription {
            get {
                return ResourceManager.GetString("TermDescription", resourceCulture);
            }
        }
        
        public static string TerminationDate {
            get {
                return ResourceManager.GetString("TerminationDate", resourceCulture);
            }
        }
        
        public static string Text {
            get {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }
        
        public static string TheDefaultRecordCannotBeDeleted {
            get {
                return ResourceManager.GetString("TheDefaultRecordCannotBeDeleted", resourceCulture);
            }
        }
        
        public static string TheFirstABCCannotBeDeleted {
            get {
                return ResourceManager.GetString("TheFirstABCCannotBeDeleted", resourceCulture);
            }
        }
        
        public static string TheFirstStandardVariationCannotBeRemoved {
            get {
                return ResourceManager.GetString("TheFirstStandardVariationCannotBeRemoved", resourceCulture);
            }
        }
        
        public static string TheManager {
            get {
                return ResourceManager.GetString("TheManager", resourceCulture);
            }
        }
        
        public static string TheNewEffectiveDatacannotBeEarlierThanTheCurrentEffectiveDate {
            get {
                return ResourceManager.GetString("TheNewEffectiveDatacannotBeEarlierThanTheCurrentEffectiveDate", resourceCulture);
            }
        }
        
        public static string TheNewVariationCannotBeEarlierThanAVariationWithTheSameCombination {
            get {
                return ResourceManager.GetString("TheNewVariationCannotBeEarlierThanAVariationWithTheSameCombination", resourceCulture);
            }
        }
        
        public static string TheNewVariationCannotBeEarlierThanXYZInvoicedOrWrittenOffTransactions {
            get {
                return ResourceManager.GetString("TheNewVariationCannotBeEarlierThanXYZInvoicedOrWrittenOffTransactions", resourceCulture);
            }
        }
        
        public static string ThereMustBeOneXYZTypeDocumentAsDefault {
            get {
                return ResourceManager.GetString("ThereMustBeOneXYZTypeDocumentAsDefault", resourceCulture);
            }
        }
        
        public static string TheStaffCostWasRolledBack {
            get {
                return ResourceManager.GetString("TheStaffCostWasRolledBack", resourceCulture);
            }
        }
        
        public static string TheStaffReportToNotExisting {
            get {
                return ResourceManager.GetString("TheStaffReportToNotExisting", resourceCulture);
            }
        }
        
        public static string TheTransactionHasAStatusOfXYZAndCannotBeModified {
            get {
                return ResourceManager.GetString("TheTransactionHasAStatusOfXYZAndCannotBeModified", resourceCulture);
            }
        }
        
        public static string TheTYPEXYZCannotBeDeletedBecauseStatusIsXX {
            get {
                return ResourceManager.GetString("TheTYPEXYZCannotBeDeletedBecauseStatusIsXX", resourceCulture);
            }
        }
        
        public static string ThisEmailAlreadyLinkedToAnotherProfile {
            get {
                return ResourceManager.GetString("ThisEmailAlreadyLinkedToAnotherProfile", resourceCulture);
            }
        }
        
        public static string ThisEmailAlreadyLinkedToThisProfile {
            get {
                return ResourceManager.GetString("ThisEmailAlreadyLinkedToThisProfile", resourceCulture);
            }
        }
        
        public static string ThisStaffRecordDoesNotHaveACostToRollBackTo {
            get {
                return ResourceManager.GetString("ThisStaffRecordDoesNotHaveACostToRollBackTo", resourceCulture);
            }
        }
        
        public static string ThisVariationHaveBeenUsedOnAnInvoicesAndCannotBeEdited {
            get {
                return ResourceManager.GetString("ThisVariationHaveBeenUsedOnAnInvoicesAndCannotBeEdited", resourceCulture);
            }
        }
        
        public static string Thursday {
            get {
                return ResourceManager.GetString("Thursday", resourceCulture);
            }
        }
        
        public static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }
        
        public static string TimeAndAHalf {
            get {
                return ResourceManager.GetString("TimeAndAHalf", resourceCulture);
            }
        }
        
        public static string Timesheets {
            get {
                return ResourceManager.GetString("Timesheets", resourceCulture);
            }
        }
        
        public static string Timezone {
            get {
                return ResourceManager.GetString("Timezone", resourceCulture);
            }
        }
        
        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        public static string TitleDr {
            get {
                return ResourceManager.GetString("TitleDr", resourceCulture);
            }
        }
        
        public static string TitleMiss {
            get {
                return ResourceManager.GetString("TitleMiss", resourceCulture);
            }
        }
        
        public static string TitleMr {
            get {
                return ResourceManager.GetString("TitleMr", resourceCulture);
            }
        }
        
        public static string TitleMrMrs {
            get {
                return ResourceManager.GetString("TitleMrMrs", resourceCulture);
            }
        }
        
        public static string TitleMrs {
            get {
                return ResourceManager.GetString("TitleMrs", resourceCulture);
            }
        }
        
        public static string TitleMs {
            get {
                return ResourceManager.GetString("TitleMs", resourceCulture);
            }
        }
        
        public static string To {
            get {
                return ResourceManager.GetString("To", resourceCulture);
            }
        }
        
        public static string ToDateCannotBeBeforeFromDate {
            get {
                return ResourceManager.GetString("ToDateCannotBeBeforeFromDate", resourceCulture);
            }
        }
        
        public static string ToDo {
            get {
                return ResourceManager.GetString("ToDo", resourceCulture);
            }
        }
        
        public static string ToDo_Notification_Additional_Info {
            get {
                return ResourceManager.GetString("ToDo_Notification_Additional_Info", resourceCulture);
            }
        }
        
        public static string ToDosExistForNoteRemoveBeforeDeletingNote {
            get {
                return ResourceManager.GetString("ToDosExistForNoteRemoveBeforeDeletingNote", resourceCulture);
            }
        }
        
        public static string TooMuchStorage {
            get {
                return ResourceManager.GetString("TooMuchStorage", resourceCulture);
            }
        }
        
        public static string ToStatus {
            get {
                return ResourceManager.GetString("ToStatus", resourceCulture);
            }
        }
        
        public static string ToStatusType {
            get {
                return ResourceManager.GetString("ToStatusType", resourceCulture);
            }
        }
        
        public static string Total {
            get {
                return ResourceManager.GetString("Total", resourceCulture);
            }
        }
        
        public static string TotalCap {
            get {
                return ResourceManager.GetString("TotalCap", resourceCulture);
            }
        }
        
        public static string TotalCharge {
            get {
                return ResourceManager.GetString("TotalCharge", resourceCulture);
            }
        }
        
        public static string TotalCost {
            get {
                return ResourceManager.GetString("TotalCost", resourceCulture);
            }
        }
        
        public static string TotalExTax {
            get {
                return ResourceManager.GetString("TotalExTax", resourceCulture);
            }
        }
        
        public static string TotalIncTax {
            get {
                return ResourceManager.GetString("TotalIncTax", resourceCulture);
            }
        }
        
        public static string Totals {
            get {
                return ResourceManager.GetString("Totals", resourceCulture);
            }
        }
        
        public static string TotalSpaceGb {
            get {
                return ResourceManager.GetString("TotalSpaceGb", resourceCulture);
            }
        }
        
        public static string TotalTax {
            get {
                return ResourceManager.GetString("TotalTax", resourceCulture);
            }
        }
        
        public static string Town {
            get {
                return ResourceManager.GetString("Town", resourceCulture);
            }
        }
        
        public static string TradingAs {
            get {
                return ResourceManager.GetString("TradingAs", resourceCulture);
            }
        }
        
        public static string Transaction {
            get {
                return ResourceManager.GetString("Transaction", resourceCulture);
            }
        }
        
        public static string TransactionActualCost {
            get {
                return ResourceManager.GetString("TransactionActualCost", resourceCulture);
            }
        }
        
        public static string TransactionActualInvoiceCost {
            get {
                return ResourceManager.GetString("TransactionActualInvoiceCost", resourceCulture);
            }
        }
        
        public static string TransactionActualNonCommittedCost {
            get {
                return ResourceManager.GetString("TransactionActualNonCommittedCost", resourceCulture);
            }
        }
        
        public static string TransactionActualWipCost {
            get {
                return ResourceManager.GetString("TransactionActualWipCost", resourceCulture);
            }
        }
        
        public static string TransactionActualWrittenOffCost {
            get {
                return ResourceManager.GetString("TransactionActualWrittenOffCost", resourceCulture);
            }
        }
        
        public static string TransactionBudgetCost {
            get {
                return ResourceManager.GetString("TransactionBudgetCost", resourceCulture);
            }
        }
        
        public static string TransactionBudgetInvoiceCost {
            get {
                return ResourceManager.GetString("TransactionBudgetInvoiceCost", resourceCulture);
            }
        }
        
        public static string TransactionBudgetNonCommittedCost {
            get {
                return ResourceManager.GetString("TransactionBudgetNonCommittedCost", resourceCulture);
            }
        }
        
        public static string TransactionBudgetWipCost {
            get {
                return ResourceManager.GetString("TransactionBudgetWipCost", resourceCulture);
            }
        }
        
        public static string TransactionBudgetWrittenOffCost {
            get {
                return ResourceManager.GetString("TransactionBudgetWrittenOffCost", resourceCulture);
            }
        }
        
        public static string TransactionDeletedXYZ {
            get {
                return ResourceManager.GetString("TransactionDeletedXYZ", resourceCulture);
            }
        }
        
        public static string TransactionFilterTravelExpenses {
            get {
                return ResourceManager.GetString("TransactionFilterTravelExpenses", resourceCulture);
            }
        }
        
        public static string TransactionNonCommittedValue {
            get {
                return ResourceManager.GetString("TransactionNonCommittedValue", resourceCulture);
            }
        }
        
        public static string TransactionOriginalValue {
            get {
                return ResourceManager.GetString("TransactionOriginalValue", resourceCulture);
            }
        }
        
        public static string TransactionRevenueAndWrittenValue {
            get {
                return ResourceManager.GetString("TransactionRevenueAndWrittenValue", resourceCulture);
            }
        }
        
        public static string TransactionRevenueMarkupValue {
            get {
                return ResourceManager.GetString("TransactionRevenueMarkupValue", resourceCulture);
            }
        }
        
        public static string TransactionRevenueValue {
            get {
                return ResourceManager.GetString("TransactionRevenueValue", resourceCulture);
            }
        }
        
        public static string Transactions {
            get {
                return ResourceManager.GetString("Transactions", resourceCulture);
            }
        }
        
        public static string TransactionsBeforeAndOnTheXYZAreLocked {
            get {
                return ResourceManager.GetString("TransactionsBeforeAndOnTheXYZAreLocked", resourceCulture);
            }
        }
        
        public static string TransactionsHeader {
            get {
                return ResourceManager.GetString("TransactionsHeader", resourceCulture);
            }
        }
        
        public static string TransactionType {
            get {
                return ResourceManager.GetString("TransactionType", resourceCulture);
            }
        }
        
        public static string TransactionValue {
            get {
                return ResourceManager.GetString("TransactionValue", resourceCulture);
            }
        }
        
        public static string TransactionWipAndRevenueValue {
            get {
                return ResourceManager.GetString("TransactionWipAndRevenueValue", resourceCulture);
            }
        }
        
        public static string TransactionWipExcludingDraftValue {
            get {
                return ResourceManager.GetString("TransactionWipExcludingDraftValue", resourceCulture);
            }
        }
        
        public static string TransactionWipOnDraftValue {
            get {
                return ResourceManager.GetString("TransactionWipOnDraftValue", resourceCulture);
            }
        }
        
        public static string TransactionWipValue {
            get {
                return ResourceManager.GetString("TransactionWipValue", resourceCulture);
            }
        }
        
        public static string TransactionWrittenOffValue {
            get {
                return ResourceManager.GetString("TransactionWrittenOffValue", resourceCulture);
            }
        }
        
        public static string Transmittal {
            get {
                return ResourceManager.GetString("Transmittal", resourceCulture);
            }
        }
        
        public static string TransmittalAndZipCreated {
            get {
                return ResourceManager.GetString("TransmittalAndZipCreated", resourceCulture);
            }
        }
        
        public static string TransmittalDescription {
            get {
                return ResourceManager.GetString("TransmittalDescription", resourceCulture);
            }
        }
        
        public static string TransmittalFiles {
            get {
                return ResourceManager.GetString("TransmittalFiles", resourceCulture);
            }
        }
        
        public static string TransmittalsRequireDocument {
            get {
                return ResourceManager.GetString("TransmittalsRequireDocument", resourceCulture);
            }
        }
        
        public static string TransmittalTemplateType {
            get {
                return ResourceManager.GetString("TransmittalTemplateType", resourceCulture);
            }
        }
        
        public static string Transparent40By40ImageLocation {
            get {
                return ResourceManager.GetString("Transparent40By40ImageLocation", resourceCulture);
            }
        }
        
        public static string Transport {
            get {
                return ResourceManager.GetString("Transport", resourceCulture);
            }
        }
        
        public static string Travel {
            get {
                return ResourceManager.GetString("Travel", resourceCulture);
            }
        }
        
        public static string TravelExpense {
            get {
                return ResourceManager.GetString("TravelExpense", resourceCulture);
            }
        }
        
        public static string TravelExpenses {
            get {
                return ResourceManager.GetString("TravelExpenses", resourceCulture);
            }
        }
        
        public static string Tuesday {
            get {
                return ResourceManager.GetString("Tuesday", resourceCulture);
            }
        }
        
        public static string Twitter {
            get {
                return ResourceManager.GetString("Twitter", resourceCulture);
            }
        }
        
        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        public static string TypeCode {
            get {
                return ResourceManager.GetString("TypeCode", resourceCulture);
            }
        }
        
        public static string TypeName {
            get {
                return ResourceManager.GetString("TypeName", resourceCulture);
            }
        }
        
        public static string UnableToDeleteABCAsThereAreLinkedDocuments {
            get {
                return ResourceManager.GetString("UnableToDeleteABCAsThereAreLinkedDocuments", resourceCulture);
            }
        }
        
        public static string UnableToDeleteXYZAsItHasLinkedPersonnel {
            get {
                return ResourceManager.GetString("UnableToDeleteXYZAsItHasLinkedPersonnel", resourceCulture);
            }
        }
        
        public static string UnableToLocateAContactStatusToSelect {
            get {
                return ResourceManager.GetString("UnableToLocateAContactStatusToSelect", resourceCulture);
            }
        }
        
        public static string Unavailable {
            get {
                return ResourceManager.GetString("Unavailable", resourceCulture);
            }
        }
        
        public static string UnderBudget {
            get {
                return ResourceManager.GetString("UnderBudget", resourceCulture);
            }
        }
        
        public static string UnearnedIncome {
            get {
                return ResourceManager.GetString("UnearnedIncome", resourceCulture);
            }
        }
        
        public static string UnearnedIncomeValue {
            get {
                return ResourceManager.GetString("UnearnedIncomeValue", resourceCulture);
            }
        }
        
        public static string Unit {
            get {
                return ResourceManager.GetString("Unit", resourceCulture);
            }
        }
        
        public static string UnitAmount {
            get {
                return ResourceManager.GetString("UnitAmount", resourceCulture);
            }
        }
        
        public static string Units {
            get {
                return ResourceManager.GetString("Units", resourceCulture);
            }
        }
        
        public static string Unpublished {
            get {
                return ResourceManager.GetString("Unpublished", resourceCulture);
            }
        }
        
        public static string Unsuccessful {
            get {
                return ResourceManager.GetString("Unsuccessful", resourceCulture);
            }
        }
        
        public static string UnsuccessfulAndComplete {
            get {
                return ResourceManager.GetString("UnsuccessfulAndComplete", resourceCulture);
            }
        }
        
        public static string UpdatedXZYABC {
            get {
                return ResourceManager.GetString("UpdatedXZYABC", resourceCulture);
            }
        }
        
        public static string UpdateNotAllowedThereMustBeOneDefault {
            get {
                return ResourceManager.GetString("UpdateNotAllowedThereMustBeOneDefault", resourceCulture);
            }
        }
        
        public static string UpdateNotAllowedThereMustBeOneStaffDefault {
            get {
                return ResourceManager.GetString("UpdateNotAllowedThereMustBeOneStaffDefault", resourceCulture);
            }
        }
        
        public static string UpdatesXYZFields {
            get {
                return ResourceManager.GetString("UpdatesXYZFields", resourceCulture);
            }
        }
        
        public static string UrbanDevelopment {
            get {
                return ResourceManager.GetString("UrbanDevelopment", resourceCulture);
            }
        }
        
        public static string UrbanPlanning {
            get {
                return ResourceManager.GetString("UrbanPlanning", resourceCulture);
            }
        }
        
        public static string UsedStaff {
            get {
                return ResourceManager.GetString("UsedStaff", resourceCulture);
            }
        }
        
        public static string UsedStorageInGigabytes {
            get {
                return ResourceManager.GetString("UsedStorageInGigabytes", resourceCulture);
            }
        }
        
        public static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        
        public static string UserName {
            get {
                return ResourceManager.GetString("UserName", resourceCulture);
            }
        }
        
        public static string USERSATLEASTERROR {
            get {
                return ResourceManager.GetString("USERSATLEASTERROR", resourceCulture);
            }
        }
        
        public static string UserXYZCreatedNoteABC {
            get {
                return ResourceManager.GetString("UserXYZCreatedNoteABC", resourceCulture);
            }
        }
        
        public static string UserXYZDeletedACommentOnNoteDEF {
            get {
                return ResourceManager.GetString("UserXYZDeletedACommentOnNoteDEF", resourceCulture);
            }
        }
        
        public static string UserXYZEditedCommentABCOnNoteDEF {
            get {
                return ResourceManager.GetString("UserXYZEditedCommentABCOnNoteDEF", resourceCulture);
            }
        }
        
        public static string UserXYZLikedNoteABC {
            get {
                return ResourceManager.GetString("UserXYZLikedNoteABC", resourceCulture);
            }
        }
        
        public static string UserXYZLikedNoteCommentABC {
            get {
                return ResourceManager.GetString("UserXYZLikedNoteCommentABC", resourceCulture);
            }
        }
        
        public static string UtilisationFactor {
            get {
                return ResourceManager.GetString("UtilisationFactor", resourceCulture);
            }
        }
        
        public static string Utilised {
            get {
                return ResourceManager.GetString("Utilised", resourceCulture);
            }
        }
        
        public static string UtilisedUnits {
            get {
                return ResourceManager.GetString("UtilisedUnits", resourceCulture);
            }
        }
        
        public static string Valuation {
            get {
                return ResourceManager.GetString("Valuation", resourceCulture);
            }
        }
        
        public static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }
        
        public static string ValueTotal {
            get {
                return ResourceManager.GetString("ValueTotal", resourceCulture);
            }
        }
        
        public static string ValueUnit {
            get {
                return ResourceManager.GetString("ValueUnit", resourceCulture);
            }
        }
        
        public static string Variance {
            get {
                return ResourceManager.GetString("Variance", resourceCulture);
            }
        }
        
        public static string Variation1 {
            get {
                return ResourceManager.GetString("Variation1", resourceCulture);
            }
        }
        
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        public static string ViewInPortal {
            get {
                return ResourceManager.GetString("ViewInPortal", resourceCulture);
            }
        }
        
        public static string ViewSubmittals {
            get {
                return ResourceManager.GetString("ViewSubmittals", resourceCulture);
            }
        }
        
        public static string Volunteer {
            get {
                return ResourceManager.GetString("Volunteer", resourceCulture);
            }
        }
        
        public static string Wages {
            get {
                return ResourceManager.GetString("Wages", resourceCulture);
            }
        }
        
        public static string WatercoursesAssessment {
            get {
                return ResourceManager.GetString("WatercoursesAssessment", resourceCulture);
            }
        }
        
        public static string WaterQualityAssessment {
            get {
                return ResourceManager.GetString("WaterQualityAssessment", resourceCulture);
            }
        }
        
        public static string Website {
            get {
                return ResourceManager.GetString("Website", resourceCulture);
            }
        }
        
        public static string WebsiteNotInValidFormat {
            get {
                return ResourceManager.GetString("WebsiteNotInValidFormat", resourceCulture);
            }
        }
        
        public static string Wednesday {
            get {
                return ResourceManager.GetString("Wednesday", resourceCulture);
            }
        }
        
        public static string Wip {
            get {
                return ResourceManager.GetString("Wip", resourceCulture);
            }
        }
        
        public static string XYZMustLessThanABC {
            get {
                return ResourceManager.GetString("XYZMustLessThanABC", resourceCulture);
            }
        }
    }
}
