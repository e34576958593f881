namespace Bralario.L10n {
    public partial class Strings {

        public static string ImportExcelContactsTemplatePageDescriptionLine1 {
            get {
                return ResourceManager.GetString("ImportExcelContactsTemplatePageDescriptionLine1", resourceCulture);
            }
        }
        
        public static string ImportExcelContactsTemplatePageDescriptionLine2 {
            get {
                return ResourceManager.GetString("ImportExcelContactsTemplatePageDescriptionLine2", resourceCulture);
            }
        }
        
        public static string ImportExcelContactsTemplatePageDescriptionLine3 {
            get {
                return ResourceManager.GetString("ImportExcelContactsTemplatePageDescriptionLine3", resourceCulture);
            }
        }
        
        public static string ImportExcelContactsTemplatePageDescriptionLine4 {
            get {
                return ResourceManager.GetString("ImportExcelContactsTemplatePageDescriptionLine4", resourceCulture);
            }
        }
        
        public static string ImportExcelContactsTemplatePageDescriptionLine5 {
            get {
                return ResourceManager.GetString("ImportExcelContactsTemplatePageDescriptionLine5", resourceCulture);
            }
        }
        
        public static string ImportExcelContactsTemplatePageDescriptionLine6 {
            get {
                return ResourceManager.GetString("ImportExcelContactsTemplatePageDescriptionLine6", resourceCulture);
            }
        }
        
        public static string ImportExcelContactsTemplatePageDescriptionLine7 {
            get {
                return ResourceManager.GetString("ImportExcelContactsTemplatePageDescriptionLine7", resourceCulture);
            }
        }

        public static string ImportExcelContactsUploadPageDescriptionLine1 {
            get {
                return ResourceManager.GetString("ImportExcelContactsUploadPageDescriptionLine1", resourceCulture);
            }
        }
        
        public static string ImportExcelContactsUploadPageDescriptionLine2 {
            get {
                return ResourceManager.GetString("ImportExcelContactsUploadPageDescriptionLine2", resourceCulture);
            }
        }
        
        public static string ImportExcelContactsUploadPageDescriptionLine3 {
            get {
                return ResourceManager.GetString("ImportExcelContactsUploadPageDescriptionLine3", resourceCulture);
            }
        }
        
        public static string ImportExcelContactsUploadPageDescriptionLine4 {
            get {
                return ResourceManager.GetString("ImportExcelContactsUploadPageDescriptionLine4", resourceCulture);
            }
        }
        
        public static string ImportExcelContactsUploadPageDescriptionLine5 {
            get {
                return ResourceManager.GetString("ImportExcelContactsUploadPageDescriptionLine5", resourceCulture);
            }
        }
        
        public static string ImportExcelContactsUploadPageDescriptionLine6 {
            get {
                return ResourceManager.GetString("ImportExcelContactsUploadPageDescriptionLine6", resourceCulture);
            }
        }
        
        public static string ImportExcelContactsUploadPageDescriptionLine7 {
            get {
                return ResourceManager.GetString("ImportExcelContactsUploadPageDescriptionLine7", resourceCulture);
            }
        }

        public static string ImportExcelCustomFieldsTemplatePageDescriptionLine1 {
            get {
                return ResourceManager.GetString("ImportExcelCustomFieldsTemplatePageDescriptionLine1", resourceCulture);
            }
        }
        
        public static string ImportExcelCustomFieldsTemplatePageDescriptionLine2 {
            get {
                return ResourceManager.GetString("ImportExcelCustomFieldsTemplatePageDescriptionLine2", resourceCulture);
            }
        }
        
        public static string ImportExcelCustomFieldsTemplatePageDescriptionLine3 {
            get {
                return ResourceManager.GetString("ImportExcelCustomFieldsTemplatePageDescriptionLine3", resourceCulture);
            }
        }
        
        public static string ImportExcelCustomFieldsTemplatePageDescriptionLine4 {
            get {
                return ResourceManager.GetString("ImportExcelCustomFieldsTemplatePageDescriptionLine4", resourceCulture);
            }
        }
        
        public static string ImportExcelCustomFieldsTemplatePageDescriptionLine5 {
            get {
                return ResourceManager.GetString("ImportExcelCustomFieldsTemplatePageDescriptionLine5", resourceCulture);
            }
        }
        
        public static string ImportExcelCustomFieldsTemplatePageDescriptionLine6 {
            get {
                return ResourceManager.GetString("ImportExcelCustomFieldsTemplatePageDescriptionLine6", resourceCulture);
            }
        }
        
        public static string ImportExcelCustomFieldsTemplatePageDescriptionLine7 {
            get {
                return ResourceManager.GetString("ImportExcelCustomFieldsTemplatePageDescriptionLine7", resourceCulture);
            }
        }

        public static string IMPORTEXCELCUSTOMFIELDSTEMPLATEPAGEWARNING {
            get {
                return ResourceManager.GetString("IMPORTEXCELCUSTOMFIELDSTEMPLATEPAGEWARNING", resourceCulture);
            }
        }

        public static string IMPORTEXCELCUSTOMFIELDSUPLOADPAGEDESCRIPTIONLINE1 {
            get {
                return ResourceManager.GetString("IMPORTEXCELCUSTOMFIELDSUPLOADPAGEDESCRIPTIONLINE1", resourceCulture);
            }
        }
        
        public static string IMPORTEXCELCUSTOMFIELDSUPLOADPAGEDESCRIPTIONLINE2 {
            get {
                return ResourceManager.GetString("IMPORTEXCELCUSTOMFIELDSUPLOADPAGEDESCRIPTIONLINE2", resourceCulture);
            }
        }
        
        public static string IMPORTEXCELCUSTOMFIELDSUPLOADPAGEDESCRIPTIONLINE3 {
            get {
                return ResourceManager.GetString("IMPORTEXCELCUSTOMFIELDSUPLOADPAGEDESCRIPTIONLINE3", resourceCulture);
            }
        }
        
        public static string IMPORTEXCELCUSTOMFIELDSUPLOADPAGEDESCRIPTIONLINE4 {
            get {
                return ResourceManager.GetString("IMPORTEXCELCUSTOMFIELDSUPLOADPAGEDESCRIPTIONLINE4", resourceCulture);
            }
        }
        
        public static string IMPORTEXCELCUSTOMFIELDSUPLOADPAGEDESCRIPTIONLINE5 {
            get {
                return ResourceManager.GetString("IMPORTEXCELCUSTOMFIELDSUPLOADPAGEDESCRIPTIONLINE5", resourceCulture);
            }
        }
        
        public static string IMPORTEXCELCUSTOMFIELDSUPLOADPAGEDESCRIPTIONLINE6 {
            get {
                return ResourceManager.GetString("IMPORTEXCELCUSTOMFIELDSUPLOADPAGEDESCRIPTIONLINE6", resourceCulture);
            }
        }
        
        public static string IMPORTEXCELCUSTOMFIELDSUPLOADPAGEDESCRIPTIONLINE7 {
            get {
                return ResourceManager.GetString("IMPORTEXCELCUSTOMFIELDSUPLOADPAGEDESCRIPTIONLINE7", resourceCulture);
            }
        }

        public static string ImportExcelInvoicesTemplatePageDescriptionLine1 {
            get {
                return ResourceManager.GetString("ImportExcelInvoicesTemplatePageDescriptionLine1", resourceCulture);
            }
        }
        
        public static string ImportExcelInvoicesTemplatePageDescriptionLine2 {
            get {
                return ResourceManager.GetString("ImportExcelInvoicesTemplatePageDescriptionLine2", resourceCulture);
            }
        }
        
        public static string ImportExcelInvoicesTemplatePageDescriptionLine3 {
            get {
                return ResourceManager.GetString("ImportExcelInvoicesTemplatePageDescriptionLine3", resourceCulture);
            }
        }
        
        public static string ImportExcelInvoicesTemplatePageDescriptionLine4 {
            get {
                return ResourceManager.GetString("ImportExcelInvoicesTemplatePageDescriptionLine4", resourceCulture);
            }
        }
        
        public static string ImportExcelInvoicesTemplatePageDescriptionLine5 {
            get {
                return ResourceManager.GetString("ImportExcelInvoicesTemplatePageDescriptionLine5", resourceCulture);
            }
        }
        
        public static string ImportExcelInvoicesTemplatePageDescriptionLine6 {
            get {
                return ResourceManager.GetString("ImportExcelInvoicesTemplatePageDescriptionLine6", resourceCulture);
            }
        }
        
        public static string ImportExcelInvoicesTemplatePageDescriptionLine7 {
            get {
                return ResourceManager.GetString("ImportExcelInvoicesTemplatePageDescriptionLine7", resourceCulture);
            }
        }

        public static string ImportExcelInvoicesUploadPageDescriptionLine1 {
            get {
                return ResourceManager.GetString("ImportExcelInvoicesUploadPageDescriptionLine1", resourceCulture);
            }
        }
        
        public static string ImportExcelInvoicesUploadPageDescriptionLine2 {
            get {
                return ResourceManager.GetString("ImportExcelInvoicesUploadPageDescriptionLine2", resourceCulture);
            }
        }
        
        public static string ImportExcelInvoicesUploadPageDescriptionLine3 {
            get {
                return ResourceManager.GetString("ImportExcelInvoicesUploadPageDescriptionLine3", resourceCulture);
            }
        }
        
        public static string ImportExcelInvoicesUploadPageDescriptionLine4 {
            get {
                return ResourceManager.GetString("ImportExcelInvoicesUploadPageDescriptionLine4", resourceCulture);
            }
        }
        
        public static string ImportExcelInvoicesUploadPageDescriptionLine5 {
            get {
                return ResourceManager.GetString("ImportExcelInvoicesUploadPageDescriptionLine5", resourceCulture);
            }
        }
        
        public static string ImportExcelInvoicesUploadPageDescriptionLine6 {
            get {
                return ResourceManager.GetString("ImportExcelInvoicesUploadPageDescriptionLine6", resourceCulture);
            }
        }
        
        public static string ImportExcelInvoicesUploadPageDescriptionLine7 {
            get {
                return ResourceManager.GetString("ImportExcelInvoicesUploadPageDescriptionLine7", resourceCulture);
            }
        }

        public static string ImportExcelLeaveBalancesTemplatePageDescriptionLine1 {
            get {
                return ResourceManager.GetString("ImportExcelLeaveBalancesTemplatePageDescriptionLine1", resourceCulture);
            }
        }
        
        public static string ImportExcelLeaveBalancesTemplatePageDescriptionLine2 {
            get {
                return ResourceManager.GetString("ImportExcelLeaveBalancesTemplatePageDescriptionLine2", resourceCulture);
            }
        }
        
        public static string ImportExcelLeaveBalancesTemplatePageDescriptionLine3 {
            get {
                return ResourceManager.GetString("ImportExcelLeaveBalancesTemplatePageDescriptionLine3", resourceCulture);
            }
        }
        
        public static string ImportExcelLeaveBalancesTemplatePageDescriptionLine4 {
            get {
                return ResourceManager.GetString("ImportExcelLeaveBalancesTemplatePageDescriptionLine4", resourceCulture);
            }
        }
        
        public static string ImportExcelLeaveBalancesTemplatePageDescriptionLine5 {
            get {
                return ResourceManager.GetString("ImportExcelLeaveBalancesTemplatePageDescriptionLine5", resourceCulture);
            }
        }
        
        public static string ImportExcelLeaveBalancesTemplatePageDescriptionLine6 {
            get {
                return ResourceManager.GetString("ImportExcelLeaveBalancesTemplatePageDescriptionLine6", resourceCulture);
            }
        }
        
        public static string ImportExcelLeaveBalancesTemplatePageDescriptionLine7 {
            get {
                return ResourceManager.GetString("ImportExcelLeaveBalancesTemplatePageDescriptionLine7", resourceCulture);
            }
        }

        public static string ImportExcelLeaveBalancesUploadPageDescriptionLine1 {
            get {
                return ResourceManager.GetString("ImportExcelLeaveBalancesUploadPageDescriptionLine1", resourceCulture);
            }
        }
        
        public static string ImportExcelLeaveBalancesUploadPageDescriptionLine2 {
            get {
                return ResourceManager.GetString("ImportExcelLeaveBalancesUploadPageDescriptionLine2", resourceCulture);
            }
        }
        
        public static string ImportExcelLeaveBalancesUploadPageDescriptionLine3 {
            get {
                return ResourceManager.GetString("ImportExcelLeaveBalancesUploadPageDescriptionLine3", resourceCulture);
            }
        }
        
        public static string ImportExcelLeaveBalancesUploadPageDescriptionLine4 {
            get {
                return ResourceManager.GetString("ImportExcelLeaveBalancesUploadPageDescriptionLine4", resourceCulture);
            }
        }
        
        public static string ImportExcelLeaveBalancesUploadPageDescriptionLine5 {
            get {
                return ResourceManager.GetString("ImportExcelLeaveBalancesUploadPageDescriptionLine5", resourceCulture);
            }
        }
        
        public static string ImportExcelLeaveBalancesUploadPageDescriptionLine6 {
            get {
                return ResourceManager.GetString("ImportExcelLeaveBalancesUploadPageDescriptionLine6", resourceCulture);
            }
        }
        
        public static string ImportExcelLeaveBalancesUploadPageDescriptionLine7 {
            get {
                return ResourceManager.GetString("ImportExcelLeaveBalancesUploadPageDescriptionLine7", resourceCulture);
            }
        }

        public static string ImportExcelPaymentsTemplatePageDescriptionLine1 {
            get {
                return ResourceManager.GetString("ImportExcelPaymentsTemplatePageDescriptionLine1", resourceCulture);
            }
        }
        
        public static string ImportExcelPaymentsTemplatePageDescriptionLine2 {
            get {
                return ResourceManager.GetString("ImportExcelPaymentsTemplatePageDescriptionLine2", resourceCulture);
            }
        }
        
        public static string ImportExcelPaymentsTemplatePageDescriptionLine3 {
            get {
                return ResourceManager.GetString("ImportExcelPaymentsTemplatePageDescriptionLine3", resourceCulture);
            }
        }
        
        public static string ImportExcelPaymentsTemplatePageDescriptionLine4 {
            get {
                return ResourceManager.GetString("ImportExcelPaymentsTemplatePageDescriptionLine4", resourceCulture);
            }
        }
        
        public static string ImportExcelPaymentsTemplatePageDescriptionLine5 {
            get {
                return ResourceManager.GetString("ImportExcelPaymentsTemplatePageDescriptionLine5", resourceCulture);
            }
        }
        
        public static string ImportExcelPaymentsTemplatePageDescriptionLine6 {
            get {
                return ResourceManager.GetString("ImportExcelPaymentsTemplatePageDescriptionLine6", resourceCulture);
            }
        }
        
        public static string ImportExcelPaymentsTemplatePageDescriptionLine7 {
            get {
                return ResourceManager.GetString("ImportExcelPaymentsTemplatePageDescriptionLine7", resourceCulture);
            }
        }

        public static string ImportExcelPaymentsUploadPageDescriptionLine1 {
            get {
                return ResourceManager.GetString("ImportExcelPaymentsUploadPageDescriptionLine1", resourceCulture);
            }
        }
        
        public static string ImportExcelPaymentsUploadPageDescriptionLine2 {
            get {
                return ResourceManager.GetString("ImportExcelPaymentsUploadPageDescriptionLine2", resourceCulture);
            }
        }
        
        public static string ImportExcelPaymentsUploadPageDescriptionLine3 {
            get {
                return ResourceManager.GetString("ImportExcelPaymentsUploadPageDescriptionLine3", resourceCulture);
            }
        }
        
        public static string ImportExcelPaymentsUploadPageDescriptionLine4 {
            get {
                return ResourceManager.GetString("ImportExcelPaymentsUploadPageDescriptionLine4", resourceCulture);
            }
        }
        
        public static string ImportExcelPaymentsUploadPageDescriptionLine5 {
            get {
                return ResourceManager.GetString("ImportExcelPaymentsUploadPageDescriptionLine5", resourceCulture);
            }
        }
        
        public static string ImportExcelPaymentsUploadPageDescriptionLine6 {
            get {
                return ResourceManager.GetString("ImportExcelPaymentsUploadPageDescriptionLine6", resourceCulture);
            }
        }

        public static string ImportExcelProjectsTemplatePageDescriptionLine1 {
            get {
                return ResourceManager.GetString("ImportExcelProjectsTemplatePageDescriptionLine1", resourceCulture);
            }
        }
        
        public static string ImportExcelProjectsTemplatePageDescriptionLine2 {
            get {
                return ResourceManager.GetString("ImportExcelProjectsTemplatePageDescriptionLine2", resourceCulture);
            }
        }
        
        public static string ImportExcelProjectsTemplatePageDescriptionLine3 {
            get {
                return ResourceManager.GetString("ImportExcelProjectsTemplatePageDescriptionLine3", resourceCulture);
            }
        }
        
        public static string ImportExcelProjectsTemplatePageDescriptionLine4 {
            get {
                return ResourceManager.GetString("ImportExcelProjectsTemplatePageDescriptionLine4", resourceCulture);
            }
        }
        
        public static string ImportExcelProjectsTemplatePageDescriptionLine5 {
            get {
                return ResourceManager.GetString("ImportExcelProjectsTemplatePageDescriptionLine5", resourceCulture);
            }
        }
        
        public static string ImportExcelProjectsTemplatePageDescriptionLine6 {
            get {
                return ResourceManager.GetString("ImportExcelProjectsTemplatePageDescriptionLine6", resourceCulture);
            }
        }
        
        public static string ImportExcelProjectsTemplatePageDescriptionLine7 {
            get {
                return ResourceManager.GetString("ImportExcelProjectsTemplatePageDescriptionLine7", resourceCulture);
            }
        }

        public static string ImportExcelProjectsUploadPageDescriptionLine1 {
            get {
                return ResourceManager.GetString("ImportExcelProjectsUploadPageDescriptionLine1", resourceCulture);
            }
        }
        
        public static string ImportExcelProjectsUploadPageDescriptionLine2 {
            get {
                return ResourceManager.GetString("ImportExcelProjectsUploadPageDescriptionLine2", resourceCulture);
            }
        }
        
        public static string ImportExcelProjectsUploadPageDescriptionLine3 {
            get {
                return ResourceManager.GetString("ImportExcelProjectsUploadPageDescriptionLine3", resourceCulture);
            }
        }
        
        public static string ImportExcelProjectsUploadPageDescriptionLine4 {
            get {
                return ResourceManager.GetString("ImportExcelProjectsUploadPageDescriptionLine4", resourceCulture);
            }
        }
        
        public static string ImportExcelProjectsUploadPageDescriptionLine5 {
            get {
                return ResourceManager.GetString("ImportExcelProjectsUploadPageDescriptionLine5", resourceCulture);
            }
        }
        
        public static string ImportExcelProjectsUploadPageDescriptionLine6 {
            get {
                return ResourceManager.GetString("ImportExcelProjectsUploadPageDescriptionLine6", resourceCulture);
            }
        }
        
        public static string ImportExcelProjectsUploadPageDescriptionLine7 {
            get {
                return ResourceManager.GetString("ImportExcelProjectsUploadPageDescriptionLine7", resourceCulture);
            }
        }

        public static string ImportExcelStaffTemplatePageDescriptionLine1 {
            get {
                return ResourceManager.GetString("ImportExcelStaffTemplatePageDescriptionLine1", resourceCulture);
            }
        }
        
        public static string ImportExcelStaffTemplatePageDescriptionLine2 {
            get {
                return ResourceManager.GetString("ImportExcelStaffTemplatePageDescriptionLine2", resourceCulture);
            }
        }
        
        public static string ImportExcelStaffTemplatePageDescriptionLine3 {
            get {
                return ResourceManager.GetString("ImportExcelStaffTemplatePageDescriptionLine3", resourceCulture);
            }
        }
        
        public static string ImportExcelStaffTemplatePageDescriptionLine4 {
            get {
                return ResourceManager.GetString("ImportExcelStaffTemplatePageDescriptionLine4", resourceCulture);
            }
        }
        
        public static string ImportExcelStaffTemplatePageDescriptionLine5 {
            get {
                return ResourceManager.GetString("ImportExcelStaffTemplatePageDescriptionLine5", resourceCulture);
            }
        }
        
        public static string ImportExcelStaffTemplatePageDescriptionLine6 {
            get {
                return ResourceManager.GetString("ImportExcelStaffTemplatePageDescriptionLine6", resourceCulture);
            }
        }
        
        public static string ImportExcelStaffTemplatePageDescriptionLine7 {
            get {
                return ResourceManager.GetString("ImportExcelStaffTemplatePageDescriptionLine7", resourceCulture);
            }
        }

        public static string IMPORTEXCELSTAFFUPLOADPAGEDESCRIPTIONLINE1 {
            get {
                return ResourceManager.GetString("IMPORTEXCELSTAFFUPLOADPAGEDESCRIPTIONLINE1", resourceCulture);
            }
        }
        
        public static string IMPORTEXCELSTAFFUPLOADPAGEDESCRIPTIONLINE2 {
            get {
                return ResourceManager.GetString("IMPORTEXCELSTAFFUPLOADPAGEDESCRIPTIONLINE2", resourceCulture);
            }
        }
        
        public static string IMPORTEXCELSTAFFUPLOADPAGEDESCRIPTIONLINE3 {
            get {
                return ResourceManager.GetString("IMPORTEXCELSTAFFUPLOADPAGEDESCRIPTIONLINE3", resourceCulture);
            }
        }
        
        public static string IMPORTEXCELSTAFFUPLOADPAGEDESCRIPTIONLINE4 {
            get {
                return ResourceManager.GetString("IMPORTEXCELSTAFFUPLOADPAGEDESCRIPTIONLINE4", resourceCulture);
            }
        }
        
        public static string IMPORTEXCELSTAFFUPLOADPAGEDESCRIPTIONLINE5 {
            get {
                return ResourceManager.GetString("IMPORTEXCELSTAFFUPLOADPAGEDESCRIPTIONLINE5", resourceCulture);
            }
        }
        
        public static string IMPORTEXCELSTAFFUPLOADPAGEDESCRIPTIONLINE6 {
            get {
                return ResourceManager.GetString("IMPORTEXCELSTAFFUPLOADPAGEDESCRIPTIONLINE6", resourceCulture);
            }
        }
        
        public static string IMPORTEXCELSTAFFUPLOADPAGEDESCRIPTIONLINE7 {
            get {
                return ResourceManager.GetString("IMPORTEXCELSTAFFUPLOADPAGEDESCRIPTIONLINE7", resourceCulture);
            }
        }

        public static string ImportExcelUploadCheckDataInProgress {
            get {
                return ResourceManager.GetString("ImportExcelUploadCheckDataInProgress", resourceCulture);
            }
        }
        
        public static string ImportExcelUploadInProgressMessage {
            get {
                return ResourceManager.GetString("ImportExcelUploadInProgressMessage", resourceCulture);
            }
        }

        public static string ImportFinancialColumn_ContractPercentage {
            get {
                return ResourceManager.GetString("ImportFinancialColumn_ContractPercentage", resourceCulture);
            }
        }
        
        public static string ImportFinancialColumn_ContractValue {
            get {
                return ResourceManager.GetString("ImportFinancialColumn_ContractValue", resourceCulture);
            }
        }
        
        public static string ImportFinancialColumn_CostCentreName {
            get {
                return ResourceManager.GetString("ImportFinancialColumn_CostCentreName", resourceCulture);
            }
        }
        
        public static string ImportFinancialColumn_CostsExTax {
            get {
                return ResourceManager.GetString("ImportFinancialColumn_CostsExTax", resourceCulture);
            }
        }
        
        public static string ImportFinancialColumn_DisciplineName {
            get {
                return ResourceManager.GetString("ImportFinancialColumn_DisciplineName", resourceCulture);
            }
        }
        
        public static string ImportFinancialColumn_FeeType {
            get {
                return ResourceManager.GetString("ImportFinancialColumn_FeeType", resourceCulture);
            }
        }
        
        public static string ImportFinancialColumn_InvoicedExTax {
            get {
                return ResourceManager.GetString("ImportFinancialColumn_InvoicedExTax", resourceCulture);
            }
        }
        
        public static string ImportFinancialColumn_PhaseName {
            get {
                return ResourceManager.GetString("ImportFinancialColumn_PhaseName", resourceCulture);
            }
        }
        
        public static string ImportFinancialColumn_ProjectName {
            get {
                return ResourceManager.GetString("ImportFinancialColumn_ProjectName", resourceCulture);
            }
        }
        
        public static string ImportFinancialColumn_RateGroupName {
            get {
                return ResourceManager.GetString("ImportFinancialColumn_RateGroupName", resourceCulture);
            }
        }
        
        public static string ImportFinancialColumn_StageFeeExTax {
            get {
                return ResourceManager.GetString("ImportFinancialColumn_StageFeeExTax", resourceCulture);
            }
        }
        
        public static string ImportFinancialColumn_StageName {
            get {
                return ResourceManager.GetString("ImportFinancialColumn_StageName", resourceCulture);
            }
        }
        
        public static string ImportFinancialColumn_StageStatus {
            get {
                return ResourceManager.GetString("ImportFinancialColumn_StageStatus", resourceCulture);
            }
        }
        
        public static string ImportFinancialColumn_TaxCode {
            get {
                return ResourceManager.GetString("ImportFinancialColumn_TaxCode", resourceCulture);
            }
        }
        
        public static string ImportFinancials_Error_Stages_With_And_Without_Phase {
            get {
                return ResourceManager.GetString("ImportFinancials_Error_Stages_With_And_Without_Phase", resourceCulture);
            }
        }

        public static string ImportFinancialsIndonesiaMinimumCostExTax {
            get {
                return ResourceManager.GetString("ImportFinancialsIndonesiaMinimumCostExTax", resourceCulture);
            }
        }

        public static string ImportFromExcel {
            get {
                return ResourceManager.GetString("ImportFromExcel", resourceCulture);
            }
        }
        
        public static string ImportFromSubscription {
            get {
                return ResourceManager.GetString("ImportFromSubscription", resourceCulture);
            }
        }

        public static string Importing {
            get {
                return ResourceManager.GetString("Importing", resourceCulture);
            }
        }
        
        public static string ImportingSelvefen {
            get {
                return ResourceManager.GetString("ImportingSelvefen", resourceCulture);
            }
        }
        
        public static string ImportingContacts {
            get {
                return ResourceManager.GetString("ImportingContacts", resourceCulture);
            }
        }
        
        public static string ImportingToSynergy {
            get {
                return ResourceManager.GetString("ImportingToSynergy", resourceCulture);
            }
        }

        public static string ImportInvoicedTransactions_BillContactName {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_BillContactName", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_BillItemDescription {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_BillItemDescription", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_BillNumber {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_BillNumber", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_Cost {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_Cost", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_CreditValue {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_CreditValue", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_Date {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_Date", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_ExpenseType {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_ExpenseType", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_InvoicedValue {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_InvoicedValue", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_InvoiceNumber {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_InvoiceNumber", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_Note {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_Note", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_PhaseName {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_PhaseName", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_Quantity {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_Quantity", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_RateName {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_RateName", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_RateValue {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_RateValue", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_StaffName {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_StaffName", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_StageName {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_StageName", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_TaskName {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_TaskName", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_TaxRule {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_TaxRule", resourceCulture);
            }
        }
        
        public static string ImportInvoicedTransactions_Type {
            get {
                return ResourceManager.GetString("ImportInvoicedTransactions_Type", resourceCulture);
            }
        }

        public static string ImportInvoicePaymentColumn_AmountIncTax {
            get {
                return ResourceManager.GetString("ImportInvoicePaymentColumn_AmountIncTax", resourceCulture);
            }
        }
        
        public static string ImportInvoicePaymentColumn_InvoiceNumber {
            get {
                return ResourceManager.GetString("ImportInvoicePaymentColumn_InvoiceNumber", resourceCulture);
            }
        }
        
        public static string ImportInvoicePaymentColumn_Note {
            get {
                return ResourceManager.GetString("ImportInvoicePaymentColumn_Note", resourceCulture);
            }
        }
        
        public static string ImportInvoicePaymentColumn_PaymentDate {
            get {
                return ResourceManager.GetString("ImportInvoicePaymentColumn_PaymentDate", resourceCulture);
            }
        }
        
        public static string ImportInvoicePaymentColumn_PaymentType {
            get {
                return ResourceManager.GetString("ImportInvoicePaymentColumn_PaymentType", resourceCulture);
            }
        }

        public static string ImportInvoices_Address {
            get {
                return ResourceManager.GetString("ImportInvoices_Address", resourceCulture);
            }
        }
        
        public static string ImportInvoices_AttentionName {
            get {
                return ResourceManager.GetString("ImportInvoices_AttentionName", resourceCulture);
            }
        }
        
        public static string ImportInvoices_ContactName {
            get {
                return ResourceManager.GetString("ImportInvoices_ContactName", resourceCulture);
            }
        }
        
        public static string ImportInvoices_CreditSubTotal {
            get {
                return ResourceManager.GetString("ImportInvoices_CreditSubTotal", resourceCulture);
            }
        }
        
        public static string ImportInvoices_CreditTax {
            get {
                return ResourceManager.GetString("ImportInvoices_CreditTax", resourceCulture);
            }
        }
        
        public static string ImportInvoices_CreditTotal {
            get {
                return ResourceManager.GetString("ImportInvoices_CreditTotal", resourceCulture);
            }
        }
        
        public static string ImportInvoices_Date {
            get {
                return ResourceManager.GetString("ImportInvoices_Date", resourceCulture);
            }
        }
        
        public static string ImportInvoices_EndDate {
            get {
                return ResourceManager.GetString("ImportInvoices_EndDate", resourceCulture);
            }
        }
        
        public static string ImportInvoices_InvoiceDate {
            get {
                return ResourceManager.GetString("ImportInvoices_InvoiceDate", resourceCulture);
            }
        }
        
        public static string ImportInvoices_InvoiceNumber {
            get {
                return ResourceManager.GetString("ImportInvoices_InvoiceNumber", resourceCulture);
            }
        }
    }
}
