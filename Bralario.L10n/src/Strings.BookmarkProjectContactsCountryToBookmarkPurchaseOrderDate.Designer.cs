namespace Bralario.L10n {
    public partial class Strings {
        
        public static string BookmarkProjectContactsContactPostalCountry {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactPostalCountry", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactPostalPostCode {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactPostalPostCode", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactPostalState {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactPostalState", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactPostalTown {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactPostalTown", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactSkypeName {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactSkypeName", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactStreetAddress {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactStreetAddress", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactStreetAddress1 {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactStreetAddress1", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactStreetAddress2 {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactStreetAddress2", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactStreetCountry {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactStreetCountry", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactStreetPostCode {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactStreetPostCode", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactStreetState {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactStreetState", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactStreetTown {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactStreetTown", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactTitle {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactTitle", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactTwitter {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactTwitter", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactUniqueId {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactUniqueId", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactWebsite {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactWebsite", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsContactWork {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsContactWork", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelAccountCode {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelAccountCode", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelEmail {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelEmail", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelFirstName {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelFirstName", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelJobTitle {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelJobTitle", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelLastName {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelLastName", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelLinkedIn {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelLinkedIn", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelMobile {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelMobile", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelName {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelName", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelOther {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelOther", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelPhone {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelPhone", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelPostalAddress {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelPostalAddress", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelPostalAddress1 {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelPostalAddress1", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelPostalAddress2 {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelPostalAddress2", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelPostalCountry {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelPostalCountry", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelPostalPostCode {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelPostalPostCode", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelPostalState {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelPostalState", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelPostalTown {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelPostalTown", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelSkypeName {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelSkypeName", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelStreetAddress {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelStreetAddress", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelStreetAddress1 {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelStreetAddress1", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelStreetAddress2 {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelStreetAddress2", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelStreetCountry {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelStreetCountry", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelStreetPostCode {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelStreetPostCode", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelStreetState {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelStreetState", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelStreetTown {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelStreetTown", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelTitle {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelTitle", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelTwitter {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelTwitter", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelUniqueId {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelUniqueId", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelWebsite {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelWebsite", resourceCulture);
            }
        }
        
        public static string BookmarkProjectContactsPersonnelWork {
            get {
                return ResourceManager.GetString("BookmarkProjectContactsPersonnelWork", resourceCulture);
            }
        }
        
        public static string BookmarkProjectCurrencyCode {
            get {
                return ResourceManager.GetString("BookmarkProjectCurrencyCode", resourceCulture);
            }
        }
        
        public static string BookmarkProjectCurrencyCodeForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectCurrencyCodeForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectCurrencyDescription {
            get {
                return ResourceManager.GetString("BookmarkProjectCurrencyDescription", resourceCulture);
            }
        }
        
        public static string BookmarkProjectCurrencyDescriptionForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectCurrencyDescriptionForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectCurrencyRate {
            get {
                return ResourceManager.GetString("BookmarkProjectCurrencyRate", resourceCulture);
            }
        }
        
        public static string BookmarkProjectCurrencyRateForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectCurrencyRateForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectCurrencySymbol {
            get {
                return ResourceManager.GetString("BookmarkProjectCurrencySymbol", resourceCulture);
            }
        }
        
        public static string BookmarkProjectCurrencySymbolForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectCurrencySymbolForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectEndDate {
            get {
                return ResourceManager.GetString("BookmarkProjectEndDate", resourceCulture);
            }
        }
        
        public static string BookmarkProjectEndDateDMMMYYYY {
            get {
                return ResourceManager.GetString("BookmarkProjectEndDateDMMMYYYY", resourceCulture);
            }
        }
        
        public static string BookmarkProjectEndDateLong {
            get {
                return ResourceManager.GetString("BookmarkProjectEndDateLong", resourceCulture);
            }
        }
        
        public static string BookmarkProjectNotesCreatedBy {
            get {
                return ResourceManager.GetString("BookmarkProjectNotesCreatedBy", resourceCulture);
            }
        }
        
        public static string BookmarkProjectNotesCreatedDate {
            get {
                return ResourceManager.GetString("BookmarkProjectNotesCreatedDate", resourceCulture);
            }
        }
        
        public static string BookmarkProjectNotesNoteCount {
            get {
                return ResourceManager.GetString("BookmarkProjectNotesNoteCount", resourceCulture);
            }
        }
        
        public static string BookmarkProjectNotesNoteSubject {
            get {
                return ResourceManager.GetString("BookmarkProjectNotesNoteSubject", resourceCulture);
            }
        }
        
        public static string BookmarkProjectNotesNoteText {
            get {
                return ResourceManager.GetString("BookmarkProjectNotesNoteText", resourceCulture);
            }
        }
        
        public static string BookmarkProjectNumber {
            get {
                return ResourceManager.GetString("BookmarkProjectNumber", resourceCulture);
            }
        }
        
        public static string BookmarkProjectProjectType {
            get {
                return ResourceManager.GetString("BookmarkProjectProjectType", resourceCulture);
            }
        }
        
        public static string BookmarkProjectReferenceName {
            get {
                return ResourceManager.GetString("BookmarkProjectReferenceName", resourceCulture);
            }
        }
        
        public static string BookmarkProjectScopeOfWork {
            get {
                return ResourceManager.GetString("BookmarkProjectScopeOfWork", resourceCulture);
            }
        }
        
        public static string BookmarkProjectSiteAddress {
            get {
                return ResourceManager.GetString("BookmarkProjectSiteAddress", resourceCulture);
            }
        }
        
        public static string BookmarkProjectSiteAddress1 {
            get {
                return ResourceManager.GetString("BookmarkProjectSiteAddress1", resourceCulture);
            }
        }
        
        public static string BookmarkProjectSiteAddress2 {
            get {
                return ResourceManager.GetString("BookmarkProjectSiteAddress2", resourceCulture);
            }
        }
        
        public static string BookmarkProjectSiteCountry {
            get {
                return ResourceManager.GetString("BookmarkProjectSiteCountry", resourceCulture);
            }
        }
        
        public static string BookmarkProjectSiteLatitude {
            get {
                return ResourceManager.GetString("BookmarkProjectSiteLatitude", resourceCulture);
            }
        }
        
        public static string BookmarkProjectSiteLongitude {
            get {
                return ResourceManager.GetString("BookmarkProjectSiteLongitude", resourceCulture);
            }
        }
        
        public static string BookmarkProjectSitePostCode {
            get {
                return ResourceManager.GetString("BookmarkProjectSitePostCode", resourceCulture);
            }
        }
        
        public static string BookmarkProjectSiteState {
            get {
                return ResourceManager.GetString("BookmarkProjectSiteState", resourceCulture);
            }
        }
        
        public static string BookmarkProjectSiteTown {
            get {
                return ResourceManager.GetString("BookmarkProjectSiteTown", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStartDate {
            get {
                return ResourceManager.GetString("BookmarkProjectStartDate", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStartDateDMMMYYYY {
            get {
                return ResourceManager.GetString("BookmarkProjectStartDateDMMMYYYY", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStartDateLong {
            get {
                return ResourceManager.GetString("BookmarkProjectStartDateLong", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementCreditExTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementCreditExTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementCreditExTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementCreditExTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementCreditIncTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementCreditIncTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementCreditIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementCreditIncTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementCreditTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementCreditTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementCreditTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementCreditTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementCurrencySymbol {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementCurrencySymbol", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementCurrencySymbolForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementCurrencySymbolForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceCreditExTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceCreditExTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceCreditExTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceCreditExTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceCreditIncTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceCreditIncTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceCreditIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceCreditIncTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceCreditTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceCreditTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceCreditTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceCreditTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceDate {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceDate", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceNumber {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceNumber", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceOwingExTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceOwingExTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceOwingExTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceOwingExTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceOwingIncTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceOwingIncTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceOwingIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceOwingIncTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceOwingTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceOwingTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceOwingTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceOwingTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoicePaymentsIncTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoicePaymentsIncTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoicePaymentsIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoicePaymentsIncTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceStatus {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceStatus", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceTotalExTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceTotalExTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceTotalExTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceTotalExTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceTotalIncTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceTotalIncTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceTotalIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceTotalIncTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceTotalTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceTotalTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementInvoiceTotalTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementInvoiceTotalTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementOwingExTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementOwingExTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementOwingExTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementOwingExTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementOwingIncTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementOwingIncTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementOwingIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementOwingIncTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementPaymentsIncTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementPaymentsIncTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementPaymentsIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementPaymentsIncTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementTotalExTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementTotalExTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementTotalExTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementTotalExTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementTotalIncTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementTotalIncTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementTotalIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementTotalIncTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementTotalTax {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementTotalTax", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatementTotalTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProjectStatementTotalTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProjectStatus {
            get {
                return ResourceManager.GetString("BookmarkProjectStatus", resourceCulture);
            }
        }
        
        public static string BookmarkProjectTitle {
            get {
                return ResourceManager.GetString("BookmarkProjectTitle", resourceCulture);
            }
        }
        
        public static string BookmarkProjectTotalConstructionValue {
            get {
                return ResourceManager.GetString("BookmarkProjectTotalConstructionValue", resourceCulture);
            }
        }
        
        public static string BookmarkProjectWBDOverviewCostCenter {
            get {
                return ResourceManager.GetString("BookmarkProjectWBDOverviewCostCenter", resourceCulture);
            }
        }
        
        public static string BookmarkProjectWBDOverviewDiscipline {
            get {
                return ResourceManager.GetString("BookmarkProjectWBDOverviewDiscipline", resourceCulture);
            }
        }
        
        public static string BookmarkProjectWBDOverviewFeeType {
            get {
                return ResourceManager.GetString("BookmarkProjectWBDOverviewFeeType", resourceCulture);
            }
        }
        
        public static string BookmarkProjectWBDOverviewPhaseDescription {
            get {
                return ResourceManager.GetString("BookmarkProjectWBDOverviewPhaseDescription", resourceCulture);
            }
        }
        
        public static string BookmarkProjectWBDOverviewPhaseName {
            get {
                return ResourceManager.GetString("BookmarkProjectWBDOverviewPhaseName", resourceCulture);
            }
        }
        
        public static string BookmarkProjectWBDOverviewStageClientReference {
            get {
                return ResourceManager.GetString("BookmarkProjectWBDOverviewStageClientReference", resourceCulture);
            }
        }
        
        public static string BookmarkProjectWBDOverviewStageDescription {
            get {
                return ResourceManager.GetString("BookmarkProjectWBDOverviewStageDescription", resourceCulture);
            }
        }
        
        public static string BookmarkProjectWBDOverviewStageManager {
            get {
                return ResourceManager.GetString("BookmarkProjectWBDOverviewStageManager", resourceCulture);
            }
        }
        
        public static string BookmarkProjectWBDOverviewStageManagerTitle {
            get {
                return ResourceManager.GetString("BookmarkProjectWBDOverviewStageManagerTitle", resourceCulture);
            }
        }
        
        public static string BookmarkProjectWBDOverviewStageName {
            get {
                return ResourceManager.GetString("BookmarkProjectWBDOverviewStageName", resourceCulture);
            }
        }
        
        public static string BookmarkProjectWBDOverviewStageStatus {
            get {
                return ResourceManager.GetString("BookmarkProjectWBDOverviewStageStatus", resourceCulture);
            }
        }
        
        public static string BookmarkProposalAddress {
            get {
                return ResourceManager.GetString("BookmarkProposalAddress", resourceCulture);
            }
        }
        
        public static string BookmarkProposalAttentionEmail {
            get {
                return ResourceManager.GetString("BookmarkProposalAttentionEmail", resourceCulture);
            }
        }
        
        public static string BookmarkProposalAttentionFullName {
            get {
                return ResourceManager.GetString("BookmarkProposalAttentionFullName", resourceCulture);
            }
        }
        
        public static string BookmarkProposalAttentionJobTitle {
            get {
                return ResourceManager.GetString("BookmarkProposalAttentionJobTitle", resourceCulture);
            }
        }
        
        public static string BookmarkProposalAttentionMobile {
            get {
                return ResourceManager.GetString("BookmarkProposalAttentionMobile", resourceCulture);
            }
        }
        
        public static string BookmarkProposalAttentionPhone {
            get {
                return ResourceManager.GetString("BookmarkProposalAttentionPhone", resourceCulture);
            }
        }
        
        public static string BookmarkProposalContactAddress {
            get {
                return ResourceManager.GetString("BookmarkProposalContactAddress", resourceCulture);
            }
        }
        
        public static string BookmarkProposalContactName {
            get {
                return ResourceManager.GetString("BookmarkProposalContactName", resourceCulture);
            }
        }
        
        public static string BookmarkProposalCurrencySymbol {
            get {
                return ResourceManager.GetString("BookmarkProposalCurrencySymbol", resourceCulture);
            }
        }
        
        public static string BookmarkProposalCurrencySymbolForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProposalCurrencySymbolForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProposalGivenName {
            get {
                return ResourceManager.GetString("BookmarkProposalGivenName", resourceCulture);
            }
        }
        
        public static string BookmarkProposalProposalFee {
            get {
                return ResourceManager.GetString("BookmarkProposalProposalFee", resourceCulture);
            }
        }
        
        public static string BookmarkProposalProposalFeeForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProposalProposalFeeForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProposalProposalFeeIncTax {
            get {
                return ResourceManager.GetString("BookmarkProposalProposalFeeIncTax", resourceCulture);
            }
        }
        
        public static string BookmarkProposalProposalFeeIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProposalProposalFeeIncTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProposalProposalTax {
            get {
                return ResourceManager.GetString("BookmarkProposalProposalTax", resourceCulture);
            }
        }
        
        public static string BookmarkProposalProposalTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkProposalProposalTaxForeignCurrency", resourceCulture);
            }
        }
        
        public static string BookmarkProposalStagesTableCostCentre {
            get {
                return ResourceManager.GetString("BookmarkProposalStagesTableCostCentre", resourceCulture);
            }
        }
        
        public static string BookmarkProposalStagesTableDiscipline {
            get {
                return ResourceManager.GetString("BookmarkProposalStagesTableDiscipline", resourceCulture);
            }
        }
        
        public static string BookmarkProposalStagesTablePhaseDescription {
            get {
                return ResourceManager.GetString("BookmarkProposalStagesTablePhaseDescription", resourceCulture);
            }
        }
        
        public static string BookmarkProposalStagesTablePhaseName {
            get {
                return ResourceManager.GetString("BookmarkProposalStagesTablePhaseName", resourceCulture);
            }
        }
        
        public static string BookmarkProposalStagesTableStageDescription {
            get {
                return ResourceManager.GetString("BookmarkProposalStagesTableStageDescription", resourceCulture);
            }
        }
        
        public static string BookmarkProposalStagesTableStageManager {
            get {
                return ResourceManager.GetString("BookmarkProposalStagesTableStageManager", resourceCulture);
            }
        }
        
        public static string BookmarkProposalStagesTableStageName {
            get {
                return ResourceManager.GetString("BookmarkProposalStagesTableStageName", resourceCulture);
            }
        }
        
        public static string BookmarkProposalStagesTableStageStatus {
            get {
                return ResourceManager.GetString("BookmarkProposalStagesTableStageStatus", resourceCulture);
            }
        }
        
        public static string BookmarkProposalStagesTableStageTags {
            get {
                return ResourceManager.GetString("BookmarkProposalStagesTableStageTags", resourceCulture);
            }
        }
        
        public static string BookmarkPurchaseOrderAddress {
            get {
                return ResourceManager.GetString("BookmarkPurchaseOrderAddress", resourceCulture);
            }
        }
        
        public static string BookmarkPurchaseOrderCurrencySymbol {
            get {
                return ResourceManager.GetString("BookmarkPurchaseOrderCurrencySymbol", resourceCulture);
            }
        }
        
        public static string BookmarkPurchaseOrderDate {
            get {
                return ResourceManager.GetString("BookmarkPurchaseOrderDate", resourceCulture);
            }
        }
        
        public static string BookmarkPurchaseOrderDateDMMMYYYY {
            get {
                return ResourceManager.GetString("BookmarkPurchaseOrderDateDMMMYYYY", resourceCulture);
            }
        }
        
        public static string BookmarkPurchaseOrderDateLong {
            get {
                return ResourceManager.GetString("BookmarkPurchaseOrderDateLong", resourceCulture);
            }
        }
        
        public static string BookmarkPurchaseOrderDeliveryDate {
            get {
                return ResourceManager.GetString("BookmarkPurchaseOrderDeliveryDate", resourceCulture);
            }
        }
        
        public static string BookmarkPurchaseOrderDeliveryDateDMMMYYYY {
            get {
                return ResourceManager.GetString("BookmarkPurchaseOrderDeliveryDateDMMMYYYY", resourceCulture);
            }
        }
        
        public static string BookmarkPurchaseOrderDeliveryDateLong {
            get {
                return ResourceManager.GetString("BookmarkPurchaseOrderDeliveryDateLong", resourceCulture);
            }
        }
    }
}
