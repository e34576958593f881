namespace Bralario.L10n {
    public partial class Strings {

        public static string BillingAddressTown {
            get {
                return ResourceManager.GetString("BillingAddressTown", resourceCulture);
            }
        }

        public static string BillingCountry {
            get {
                return ResourceManager.GetString("BillingCountry", resourceCulture);
            }
        }

        public static string BillingCountryNotSetForXYZ {
            get {
                return ResourceManager.GetString("BillingCountryNotSetForXYZ", resourceCulture);
            }
        }

        public static string BillingCurrency {
            get {
                return ResourceManager.GetString("BillingCurrency", resourceCulture);
            }
        }

        public static string BillingDetails {
            get {
                return ResourceManager.GetString("BillingDetails", resourceCulture);
            }
        }

        public static string BillLine {
            get {
                return ResourceManager.GetString("BillLine", resourceCulture);
            }
        }

        public static string BillLines {
            get {
                return ResourceManager.GetString("BillLines", resourceCulture);
            }
        }

        public static string BillNote {
            get {
                return ResourceManager.GetString("BillNote", resourceCulture);
            }
        }

        public static string BillNumber {
            get {
                return ResourceManager.GetString("BillNumber", resourceCulture);
            }
        }

        public static string BillOpen {
            get {
                return ResourceManager.GetString("BillOpen", resourceCulture);
            }
        }

        public static string BillOption {
            get {
                return ResourceManager.GetString("BillOption", resourceCulture);
            }
        }

        public static string BillPayments {
            get {
                return ResourceManager.GetString("BillPayments", resourceCulture);
            }
        }

        public static string Bills {
            get {
                return ResourceManager.GetString("Bills", resourceCulture);
            }
        }

        public static string BillSaveSuccess {
            get {
                return ResourceManager.GetString("BillSaveSuccess", resourceCulture);
            }
        }

        public static string BillTotalExTax {
            get {
                return ResourceManager.GetString("BillTotalExTax", resourceCulture);
            }
        }

        public static string BillType {
            get {
                return ResourceManager.GetString("BillType", resourceCulture);
            }
        }

        public static string BIM {
            get {
                return ResourceManager.GetString("BIM", resourceCulture);
            }
        }

        public static string BlankSchedule {
            get {
                return ResourceManager.GetString("BlankSchedule", resourceCulture);
            }
        }

        public static string Block {
            get {
                return ResourceManager.GetString("Block", resourceCulture);
            }
        }

        public static string BlockTimeOrExpenseEntriesOnOrBeforeThisDate {
            get {
                return ResourceManager.GetString("BlockTimeOrExpenseEntriesOnOrBeforeThisDate", resourceCulture);
            }
        }

        public static string BodyText_Learnmore {
            get {
                return ResourceManager.GetString("BodyText_Learnmore", resourceCulture);
            }
        }

        public static string BookmarkCommonABN {
            get {
                return ResourceManager.GetString("BookmarkCommonABN", resourceCulture);
            }
        }

        public static string BookmarkCommonAddress {
            get {
                return ResourceManager.GetString("BookmarkCommonAddress", resourceCulture);
            }
        }

        public static string BookmarkCommonCurrentDate {
            get {
                return ResourceManager.GetString("BookmarkCommonCurrentDate", resourceCulture);
            }
        }

        public static string BookmarkCommonCurrentDatedMMMyyyy {
            get {
                return ResourceManager.GetString("BookmarkCommonCurrentDatedMMMyyyy", resourceCulture);
            }
        }

        public static string BookmarkCommonCurrentLongDate {
            get {
                return ResourceManager.GetString("BookmarkCommonCurrentLongDate", resourceCulture);
            }
        }

        public static string BookmarkCommonEmail {
            get {
                return ResourceManager.GetString("BookmarkCommonEmail", resourceCulture);
            }
        }

        public static string BookmarkCommonFax {
            get {
                return ResourceManager.GetString("BookmarkCommonFax", resourceCulture);
            }
        }

        public static string BookmarkCommonName {
            get {
                return ResourceManager.GetString("BookmarkCommonName", resourceCulture);
            }
        }

        public static string BookmarkCommonPhone {
            get {
                return ResourceManager.GetString("BookmarkCommonPhone", resourceCulture);
            }
        }

        public static string BookmarkCommonWebsite {
            get {
                return ResourceManager.GetString("BookmarkCommonWebsite", resourceCulture);
            }
        }

        public static string BookmarkContactABN {
            get {
                return ResourceManager.GetString("BookmarkContactABN", resourceCulture);
            }
        }

        public static string BookmarkContactAccountCode {
            get {
                return ResourceManager.GetString("BookmarkContactAccountCode", resourceCulture);
            }
        }

        public static string BookmarkContactACN {
            get {
                return ResourceManager.GetString("BookmarkContactACN", resourceCulture);
            }
        }

        public static string BookmarkContactEmail {
            get {
                return ResourceManager.GetString("BookmarkContactEmail", resourceCulture);
            }
        }

        public static string BookmarkContactFirstName {
            get {
                return ResourceManager.GetString("BookmarkContactFirstName", resourceCulture);
            }
        }

        public static string BookmarkContactJobTitle {
            get {
                return ResourceManager.GetString("BookmarkContactJobTitle", resourceCulture);
            }
        }

        public static string BookmarkContactLastName {
            get {
                return ResourceManager.GetString("BookmarkContactLastName", resourceCulture);
            }
        }

        public static string BookmarkContactLinkedIn {
            get {
                return ResourceManager.GetString("BookmarkContactLinkedIn", resourceCulture);
            }
        }

        public static string BookmarkContactMobile {
            get {
                return ResourceManager.GetString("BookmarkContactMobile", resourceCulture);
            }
        }

        public static string BookmarkContactName {
            get {
                return ResourceManager.GetString("BookmarkContactName", resourceCulture);
            }
        }

        public static string BookmarkContactOther {
            get {
                return ResourceManager.GetString("BookmarkContactOther", resourceCulture);
            }
        }

        public static string BookmarkContactPhone {
            get {
                return ResourceManager.GetString("BookmarkContactPhone", resourceCulture);
            }
        }

        public static string BookmarkContactPostalAddress {
            get {
                return ResourceManager.GetString("BookmarkContactPostalAddress", resourceCulture);
            }
        }

        public static string BookmarkContactPostalAddress1 {
            get {
                return ResourceManager.GetString("BookmarkContactPostalAddress1", resourceCulture);
            }
        }

        public static string BookmarkContactPostalAddress2 {
            get {
                return ResourceManager.GetString("BookmarkContactPostalAddress2", resourceCulture);
            }
        }

        public static string BookmarkContactPostalCountry {
            get {
                return ResourceManager.GetString("BookmarkContactPostalCountry", resourceCulture);
            }
        }

        public static string BookmarkContactPostalPostCode {
            get {
                return ResourceManager.GetString("BookmarkContactPostalPostCode", resourceCulture);
            }
        }

        public static string BookmarkContactPostalState {
            get {
                return ResourceManager.GetString("BookmarkContactPostalState", resourceCulture);
            }
        }

        public static string BookmarkContactPostalTown {
            get {
                return ResourceManager.GetString("BookmarkContactPostalTown", resourceCulture);
            }
        }

        public static string BookmarkContactSkypeName {
            get {
                return ResourceManager.GetString("BookmarkContactSkypeName", resourceCulture);
            }
        }

        public static string BookmarkContactStatementCreditExTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementCreditExTax", resourceCulture);
            }
        }

        public static string BookmarkContactStatementCreditIncTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementCreditIncTax", resourceCulture);
            }
        }

        public static string BookmarkContactStatementCreditTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementCreditTax", resourceCulture);
            }
        }

        public static string BookmarkContactStatementCurrencyCode {
            get {
                return ResourceManager.GetString("BookmarkContactStatementCurrencyCode", resourceCulture);
            }
        }

        public static string BookmarkContactStatementCurrencySymbol {
            get {
                return ResourceManager.GetString("BookmarkContactStatementCurrencySymbol", resourceCulture);
            }
        }

        public static string BookmarkContactStatementInvoiceCreditExTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementInvoiceCreditExTax", resourceCulture);
            }
        }

        public static string BookmarkContactStatementInvoiceCreditIncTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementInvoiceCreditIncTax", resourceCulture);
            }
        }

        public static string BookmarkContactStatementInvoiceCreditTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementInvoiceCreditTax", resourceCulture);
            }
        }

        public static string BookmarkContactStatementInvoiceDate {
            get {
                return ResourceManager.GetString("BookmarkContactStatementInvoiceDate", resourceCulture);
            }
        }

        public static string BookmarkContactStatementInvoiceNumber {
            get {
                return ResourceManager.GetString("BookmarkContactStatementInvoiceNumber", resourceCulture);
            }
        }

        public static string BookmarkContactStatementInvoiceOwingIncTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementInvoiceOwingIncTax", resourceCulture);
            }
        }

        public static string BookmarkContactStatementInvoicePaymentsIncTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementInvoicePaymentsIncTax", resourceCulture);
            }
        }

        public static string BookmarkContactStatementInvoiceStatus {
            get {
                return ResourceManager.GetString("BookmarkContactStatementInvoiceStatus", resourceCulture);
            }
        }

        public static string BookmarkContactStatementInvoiceTotalExTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementInvoiceTotalExTax", resourceCulture);
            }
        }

        public static string BookmarkContactStatementInvoiceTotalIncTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementInvoiceTotalIncTax", resourceCulture);
            }
        }

        public static string BookmarkContactStatementInvoiceTotalTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementInvoiceTotalTax", resourceCulture);
            }
        }

        public static string BookmarkContactStatementOwingIncTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementOwingIncTax", resourceCulture);
            }
        }

        public static string BookmarkContactStatementPaymentsIncTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementPaymentsIncTax", resourceCulture);
            }
        }

        public static string BookmarkContactStatementProjectName {
            get {
                return ResourceManager.GetString("BookmarkContactStatementProjectName", resourceCulture);
            }
        }

        public static string BookmarkContactStatementProjectNumber {
            get {
                return ResourceManager.GetString("BookmarkContactStatementProjectNumber", resourceCulture);
            }
        }

        public static string BookmarkContactStatementTotalExTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementTotalExTax", resourceCulture);
            }
        }

        public static string BookmarkContactStatementTotalIncTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementTotalIncTax", resourceCulture);
            }
        }

        public static string BookmarkContactStatementTotalTax {
            get {
                return ResourceManager.GetString("BookmarkContactStatementTotalTax", resourceCulture);
            }
        }

        public static string BookmarkContactStreetAddress {
            get {
                return ResourceManager.GetString("BookmarkContactStreetAddress", resourceCulture);
            }
        }

        public static string BookmarkContactStreetAddress1 {
            get {
                return ResourceManager.GetString("BookmarkContactStreetAddress1", resourceCulture);
            }
        }

        public static string BookmarkContactStreetAddress2 {
            get {
                return ResourceManager.GetString("BookmarkContactStreetAddress2", resourceCulture);
            }
        }

        public static string BookmarkContactStreetCountry {
            get {
                return ResourceManager.GetString("BookmarkContactStreetCountry", resourceCulture);
            }
        }

        public static string BookmarkContactStreetPostCode {
            get {
                return ResourceManager.GetString("BookmarkContactStreetPostCode", resourceCulture);
            }
        }

        public static string BookmarkContactStreetState {
            get {
                return ResourceManager.GetString("BookmarkContactStreetState", resourceCulture);
            }
        }

        public static string BookmarkContactStreetTown {
            get {
                return ResourceManager.GetString("BookmarkContactStreetTown", resourceCulture);
            }
        }

        public static string BookmarkContactTitle {
            get {
                return ResourceManager.GetString("BookmarkContactTitle", resourceCulture);
            }
        }

        public static string BookmarkContactTwitter {
            get {
                return ResourceManager.GetString("BookmarkContactTwitter", resourceCulture);
            }
        }

        public static string BookmarkContactUniqueID {
            get {
                return ResourceManager.GetString("BookmarkContactUniqueID", resourceCulture);
            }
        }

        public static string BookmarkContactWebsite {
            get {
                return ResourceManager.GetString("BookmarkContactWebsite", resourceCulture);
            }
        }

        public static string BookmarkContactWork {
            get {
                return ResourceManager.GetString("BookmarkContactWork", resourceCulture);
            }
        }

        public static string BookmarkCreditCurrencyCode {
            get {
                return ResourceManager.GetString("BookmarkCreditCurrencyCode", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableAgreedFee {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableAgreedFee", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableAgreedFeeTotal {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableAgreedFeeTotal", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableBudget {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableBudget", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableBudgetForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableBudgetForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableCapAvailablePercent {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableCapAvailablePercent", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableCapUsedPercent {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableCapUsedPercent", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableCapValue {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableCapValue", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableCapValueForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableCapValueForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableClaimOfContractPercent {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableClaimOfContractPercent", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableContractValue {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableContractValue", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableContractValueForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableContractValueForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableCreditNumber {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableCreditNumber", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableCreditTaxTotal {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableCreditTaxTotal", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableCreditTaxTotalForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableCreditTaxTotalForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableCreditTotalExTax {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableCreditTotalExTax", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableCreditTotalExTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableCreditTotalExTaxForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableCreditTotalIncTax {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableCreditTotalIncTax", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableCreditTotalIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableCreditTotalIncTaxForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableCurrencySymbol {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableCurrencySymbol", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableCurrencySymbolForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableCurrencySymbolForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableFeeType {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableFeeType", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableInvoiceNumber {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableInvoiceNumber", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableInvoiceTaxTotal {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableInvoiceTaxTotal", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableInvoiceTaxTotalForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableInvoiceTaxTotalForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableInvoiceTotal {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableInvoiceTotal", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableInvoiceTotalForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableInvoiceTotalForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableInvoiceTotalIncTax {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableInvoiceTotalIncTax", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableInvoiceTotalIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableInvoiceTotalIncTaxForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableNewResidual {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableNewResidual", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableOverallClaim {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableOverallClaim", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseCapValue {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseCapValue", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseCapValueForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseCapValueForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseCharge {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseCharge", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseChargeForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseChargeForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseChargeIncTax {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseChargeIncTax", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseChargeIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseChargeIncTaxForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseCredit {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseCredit", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseCreditForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseCreditForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseCreditIncTax {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseCreditIncTax", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseCreditIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseCreditIncTaxForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseCreditTax {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseCreditTax", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseCreditTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseCreditTaxForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseName {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseName", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseNote {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseNote", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseTax {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseTax", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePhaseTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePhaseTaxForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTablePreviousClaims {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTablePreviousClaims", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableResidual {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableResidual", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageCharge {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageCharge", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageChargeForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageChargeForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageChargeIncTax {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageChargeIncTax", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageChargeIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageChargeIncTaxForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageCredit {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageCredit", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageCreditForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageCreditForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageCreditIncTax {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageCreditIncTax", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageCreditIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageCreditIncTaxForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageCreditTax {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageCreditTax", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageCreditTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageCreditTaxForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageDescription {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageDescription", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageManager {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageManager", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageName {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageName", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageStatus {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageStatus", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageTax {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageTax", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableStageTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableStageTaxForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableTax {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableTax", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableTaxForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableThisClaim {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableThisClaim", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableThisClaimForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableThisClaimForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableThisClaimIncTax {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableThisClaimIncTax", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableThisClaimIncTaxForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableThisClaimIncTaxForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkCreditFeeDetailTableTotalClaims {
            get {
                return ResourceManager.GetString("BookmarkCreditFeeDetailTableTotalClaims", resourceCulture);
            }
        }

        public static string BookmarkCurrencyCode {
            get {
                return ResourceManager.GetString("BookmarkCurrencyCode", resourceCulture);
            }
        }

        public static string BookmarkCurrencyCodeForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkCurrencyCodeForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkFeeDetailTableAgreedFee {
            get {
                return ResourceManager.GetString("BookmarkFeeDetailTableAgreedFee", resourceCulture);
            }
        }

        public static string BookmarkFeeDetailTableAgreedFeeAndCap {
            get {
                return ResourceManager.GetString("BookmarkFeeDetailTableAgreedFeeAndCap", resourceCulture);
            }
        }

        public static string BookmarkFeeDetailTableAgreedFeeForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkFeeDetailTableAgreedFeeForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkFeeDetailTableAgreedFeeTotal {
            get {
                return ResourceManager.GetString("BookmarkFeeDetailTableAgreedFeeTotal", resourceCulture);
            }
        }

        public static string BookmarkFeeDetailTableAgreedFeeTotalForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkFeeDetailTableAgreedFeeTotalForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkFeeDetailTableBudget {
            get {
                return ResourceManager.GetString("BookmarkFeeDetailTableBudget", resourceCulture);
            }
        }

        public static string BookmarkFeeDetailTableCapAvailablePercent {
            get {
                return ResourceManager.GetString("BookmarkFeeDetailTableCapAvailablePercent", resourceCulture);
            }
        }

        public static string BookmarkFeeDetailTableCapUsedPercent {
            get {
                return ResourceManager.GetString("BookmarkFeeDetailTableCapUsedPercent", resourceCulture);
            }
        }

        public static string BookmarkFeeDetailTableCapValue {
            get {
                return ResourceManager.GetString("BookmarkFeeDetailTableCapValue", resourceCulture);
            }
        }

        public static string BookmarkFeeDetailTableCapValueForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkFeeDetailTableCapValueForeignCurrency", resourceCulture);
            }
        }

        public static string BookmarkFeeDetailTableClaimOfContractPercent {
            get {
                return ResourceManager.GetString("BookmarkFeeDetailTableClaimOfContractPercent", resourceCulture);
            }
        }

        public static string BookmarkFeeDetailTableContractPercent {
            get {
                return ResourceManager.GetString("BookmarkFeeDetailTableContractPercent", resourceCulture);
            }
        }

        public static string BookmarkFeeDetailTableContractValue {
            get {
                return ResourceManager.GetString("BookmarkFeeDetailTableContractValue", resourceCulture);
            }
        }

        public static string BookmarkFeeDetailTableContractValueForeignCurrency {
            get {
                return ResourceManager.GetString("BookmarkFeeDetailTableContractValueForeignCurrency", resourceCulture);
            }
        }
    }
}
