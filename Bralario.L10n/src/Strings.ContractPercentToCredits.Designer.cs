namespace Bralario.L10n {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Strings {
        
        /// <summary>
        ///   Looks up a localized string similar to Contract %.
        /// </summary>
        public static string ContractPercent {
            get {
                return ResourceManager.GetString("ContractPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contract Value.
        /// </summary>
        public static string ContractValue {
            get {
                return ResourceManager.GetString("ContractValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Convert Flat Work Breakdown.
        /// </summary>
        public static string ConvertFlatWorkBreakdown {
            get {
                return ResourceManager.GetString("ConvertFlatWorkBreakdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Convert to XYZ.
        /// </summary>
        public static string ConvertToXYZ {
            get {
                return ResourceManager.GetString("ConvertToXYZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy.
        /// </summary>
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Guid to Clipboard.
        /// </summary>
        public static string Copy_Guid_To_Clipboard {
            get {
                return ResourceManager.GetString("Copy_Guid_To_Clipboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Historical Data.
        /// </summary>
        public static string Copy_Historical_Data {
            get {
                return ResourceManager.GetString("Copy_Historical_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to copy the historical data? The data needs to be copied if your youâ€™re migrating data from other platforms into synergetic so people can reference your historical project metrics for budgeting and reporting..
        /// </summary>
        public static string Copy_Historical_Data_Txt1 {
            get {
                return ResourceManager.GetString("Copy_Historical_Data_Txt1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From now on, when you create new projects in synergetic they will become historical data..
        /// </summary>
        public static string Copy_Historical_Data_Txt2 {
            get {
                return ResourceManager.GetString("Copy_Historical_Data_Txt2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Key to Clipboard.
        /// </summary>
        public static string Copy_Key_To_Clipboard {
            get {
                return ResourceManager.GetString("Copy_Key_To_Clipboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Projects Created From.
        /// </summary>
        public static string Copy_Projects_Created_From {
            get {
                return ResourceManager.GetString("Copy_Projects_Created_From", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy and Customize.
        /// </summary>
        public static string CopyAndCustomise {
            get {
                return ResourceManager.GetString("CopyAndCustomise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy as Latest Version.
        /// </summary>
        public static string CopyAsLatestVersion {
            get {
                return ResourceManager.GetString("CopyAsLatestVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy from a contact.
        /// </summary>
        public static string CopyFromContact {
            get {
                return ResourceManager.GetString("CopyFromContact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Invoice Summary.
        /// </summary>
        public static string CopyInvoiceSummary {
            get {
                return ResourceManager.GetString("CopyInvoiceSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to By making a copy of this Timesheet you might not be using the latest information available in the system..
        /// </summary>
        public static string CopyInvoiceSummaryModalText {
            get {
                return ResourceManager.GetString("CopyInvoiceSummaryModalText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Invoice Text.
        /// </summary>
        public static string CopyInvoiceText {
            get {
                return ResourceManager.GetString("CopyInvoiceText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy last Timesheet.
        /// </summary>
        public static string CopyLastTimesheet {
            get {
                return ResourceManager.GetString("CopyLastTimesheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy on New.
        /// </summary>
        public static string CopyOnNew {
            get {
                return ResourceManager.GetString("CopyOnNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Purchase Order.
        /// </summary>
        public static string CopyPurchaseOrder {
            get {
                return ResourceManager.GetString("CopyPurchaseOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Report.
        /// </summary>
        public static string CopyReport {
            get {
                return ResourceManager.GetString("CopyReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copyright.
        /// </summary>
        public static string Copyright {
            get {
                return ResourceManager.GetString("Copyright", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Stage.
        /// </summary>
        public static string CopyStage {
            get {
                return ResourceManager.GetString("CopyStage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Timesheet.
        /// </summary>
        public static string CopyTimesheet {
            get {
                return ResourceManager.GetString("CopyTimesheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to copy this timesheet?.
        /// </summary>
        public static string CopyTimesheetDialogContent {
            get {
                return ResourceManager.GetString("CopyTimesheetDialogContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Timesheet.
        /// </summary>
        public static string CopyTimesheetDialogHeader {
            get {
                return ResourceManager.GetString("CopyTimesheetDialogHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to copy this timesheet?&lt;br/&gt;&lt;strong&gt;By making a copy of this Timesheet you might not be using the latest information available in the system.&lt;/strong&gt;.
        /// </summary>
        public static string CopyTimesheetDialogHTMLContent {
            get {
                return ResourceManager.GetString("CopyTimesheetDialogHTMLContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Timesheets.
        /// </summary>
        public static string CopyTimesheets {
            get {
                return ResourceManager.GetString("CopyTimesheets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to create a copy of these timesheet(s)?.
        /// </summary>
        public static string CopyTimesheetsDescription {
            get {
                return ResourceManager.GetString("CopyTimesheetsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Timesheets.
        /// </summary>
        public static string CopyTimesheetsTooltipText {
            get {
                return ResourceManager.GetString("CopyTimesheetsTooltipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Core HR.
        /// </summary>
        public static string CoreHR {
            get {
                return ResourceManager.GetString("CoreHR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Corporate Services.
        /// </summary>
        public static string CorporateServices {
            get {
                return ResourceManager.GetString("CorporateServices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Correspondence.
        /// </summary>
        public static string Correspondence {
            get {
                return ResourceManager.GetString("Correspondence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost.
        /// </summary>
        public static string Cost {
            get {
                return ResourceManager.GetString("Cost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Amount Matrix.
        /// </summary>
        public static string CostAmountMatrix {
            get {
                return ResourceManager.GetString("CostAmountMatrix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Centre.
        /// </summary>
        public static string CostCenter {
            get {
                return ResourceManager.GetString("CostCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Centre.
        /// </summary>
        public static string CostCentre {
            get {
                return ResourceManager.GetString("CostCentre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Centre Expense Account Code.
        /// </summary>
        public static string CostCentreAccountCode {
            get {
                return ResourceManager.GetString("CostCentreAccountCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Centre Code.
        /// </summary>
        public static string CostCentreCode {
            get {
                return ResourceManager.GetString("CostCentreCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Problems adding the Cost Centre Code.
        /// </summary>
        public static string CostCentreCodeFailed {
            get {
                return ResourceManager.GetString("CostCentreCodeFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Centre Code successfully added.
        /// </summary>
        public static string CostCentreCodeSuccess {
            get {
                return ResourceManager.GetString("CostCentreCodeSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Centre Code Description is not set.
        /// </summary>
        public static string CostCentreDescriptionIsNotSet {
            get {
                return ResourceManager.GetString("CostCentreDescriptionIsNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Centre Liability Account Code.
        /// </summary>
        public static string CostCentreLiabilityAccountCode {
            get {
                return ResourceManager.GetString("CostCentreLiabilityAccountCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Centre Code is not set.
        /// </summary>
        public static string CostCentreNameIsNotSetYet {
            get {
                return ResourceManager.GetString("CostCentreNameIsNotSetYet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Centres.
        /// </summary>
        public static string CostCentres {
            get {
                return ResourceManager.GetString("CostCentres", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Factor (%).
        /// </summary>
        public static string CostFactor {
            get {
                return ResourceManager.GetString("CostFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Per Hour.
        /// </summary>
        public static string CostPerHour {
            get {
                return ResourceManager.GetString("CostPerHour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Per Hour will allow you to set an amount per hour.  Cost will come off of your charges in reports to help create project costing..
        /// </summary>
        public static string CostPerHourHelp {
            get {
                return ResourceManager.GetString("CostPerHourHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Plus.
        /// </summary>
        public static string CostPlus {
            get {
                return ResourceManager.GetString("CostPlus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Rate.
        /// </summary>
        public static string CostRate {
            get {
                return ResourceManager.GetString("CostRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Rates.
        /// </summary>
        public static string CostRates {
            get {
                return ResourceManager.GetString("CostRates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Rate Variation.
        /// </summary>
        public static string CostRateVariation {
            get {
                return ResourceManager.GetString("CostRateVariation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Rate Variations.
        /// </summary>
        public static string CostRateVariations {
            get {
                return ResourceManager.GetString("CostRateVariations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Costs.
        /// </summary>
        public static string COSTS {
            get {
                return ResourceManager.GetString("COSTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Settings.
        /// </summary>
        public static string CostSettings {
            get {
                return ResourceManager.GetString("CostSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not assign staff to project role.
        /// </summary>
        public static string CouldNotAssignStaffToAllRolesInProject {
            get {
                return ResourceManager.GetString("CouldNotAssignStaffToAllRolesInProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Council.
        /// </summary>
        public static string Council {
            get {
                return ResourceManager.GetString("Council", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Country.
        /// </summary>
        public static string Country {
            get {
                return ResourceManager.GetString("Country", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Country is required.
        /// </summary>
        public static string CountryIsRequired {
            get {
                return ResourceManager.GetString("CountryIsRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Couriers And Mail.
        /// </summary>
        public static string CouriersAndMail {
            get {
                return ResourceManager.GetString("CouriersAndMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create.
        /// </summary>
        public static string Create {
            get {
                return ResourceManager.GetString("Create", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Bill.
        /// </summary>
        public static string Create_Bill {
            get {
                return ResourceManager.GetString("Create_Bill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Draft Invoice(s).
        /// </summary>
        public static string Create_Draft_Invoices {
            get {
                return ResourceManager.GetString("Create_Draft_Invoices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to After creating the draft invoices, they will all be in the same workflow step. You can always change the step by editing the invoices..
        /// </summary>
        public static string Create_Draft_Invoices_Step2_Copy_1 {
            get {
                return ResourceManager.GetString("Create_Draft_Invoices_Step2_Copy_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can select different invoice view display options, such as changing the visibility of the invoice recipient, invoice legends, stage details, footer, and bank account details..
        /// </summary>
        public static string Create_Draft_Invoices_Step2_Copy_2 {
            get {
                return ResourceManager.GetString("Create_Draft_Invoices_Step2_Copy_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to These decisions can be updated later for an individual invoice by clicking to edit.
        /// </summary>
        public static string Create_Draft_Invoices_Step2_Copy_3 {
            get {
                return ResourceManager.GetString("Create_Draft_Invoices_Step2_Copy_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Invoice Number.
        /// </summary>
        public static string Create_Invoice_Number {
            get {
                return ResourceManager.GetString("Create_Invoice_Number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected project(s) have a different setting to the general setting for enabling {Multi Currency}. This might impact how an invoice is paid. .
        /// </summary>
        public static string Create_Invoice_Payment_Message_Has_Multi_Currency {
            get {
                return ResourceManager.GetString("Create_Invoice_Payment_Message_Has_Multi_Currency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To use multi currency in an invoice you need to enable {Multi Currency} at the project level or at project type level..
        /// </summary>
        public static string Create_Invoice_Payment_Message_No_Multi_Currency {
            get {
                return ResourceManager.GetString("Create_Invoice_Payment_Message_No_Multi_Currency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Invoice(s).
        /// </summary>
        public static string Create_Invoices {
            get {
                return ResourceManager.GetString("Create_Invoices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create New {Connect}.
        /// </summary>
        public static string Create_New_Connect {
            get {
                return ResourceManager.GetString("Create_New_Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Project Number.
        /// </summary>
        public static string Create_Project_Number {
            get {
                return ResourceManager.GetString("Create_Project_Number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can still add staff without setting up the full cost structure by clicking the Add button.&lt;br /&gt;You can always go back at a later stage.&lt;br&gt;We recommend creating your cost centres, rates, variations and costs first to get the data added against the relevant designations..
        /// </summary>
        public static string Create_Staff_No_Cost_Warning {
            get {
                return ResourceManager.GetString("Create_Staff_No_Cost_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No cost setup.
        /// </summary>
        public static string Create_Staff_No_Cost_Warning_Title {
            get {
                return ResourceManager.GetString("Create_Staff_No_Cost_Warning_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a.
        /// </summary>
        public static string CreateA {
            get {
                return ResourceManager.GetString("CreateA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a budget or add transactions to populate this graph.
        /// </summary>
        public static string CreateABudgetOrAddTransactionsToPopulateThisGraph {
            get {
                return ResourceManager.GetString("CreateABudgetOrAddTransactionsToPopulateThisGraph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a Copy.
        /// </summary>
        public static string CreateACopy {
            get {
                return ResourceManager.GetString("CreateACopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create an Application.
        /// </summary>
        public static string CreateAnApplication {
            get {
                return ResourceManager.GetString("CreateAnApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a new Project to track when they are proposed, won, or lost.
        /// </summary>
        public static string CreateANewProjectToTrackWhenTheyAreProposedWonOrLost {
            get {
                return ResourceManager.GetString("CreateANewProjectToTrackWhenTheyAreProposedWonOrLost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Auto Budgets.
        /// </summary>
        public static string CreateAutoBudgets {
            get {
                return ResourceManager.GetString("CreateAutoBudgets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Bill.
        /// </summary>
        public static string CreateBill {
            get {
                return ResourceManager.GetString("CreateBill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Bills.
        /// </summary>
        public static string CreateBills {
            get {
                return ResourceManager.GetString("CreateBills", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Document.
        /// </summary>
        public static string CreateContactDocument {
            get {
                return ResourceManager.GetString("CreateContactDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make an organisation and/or staff specific contact rate overule..
        /// </summary>
        public static string CreateContactRatePageHelpText {
            get {
                return ResourceManager.GetString("CreateContactRatePageHelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Charge Rate Variation.
        /// </summary>
        public static string CreateContactRatePageTitle {
            get {
                return ResourceManager.GetString("CreateContactRatePageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Contact Variation.
        /// </summary>
        public static string CreateContactVariation {
            get {
                return ResourceManager.GetString("CreateContactVariation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created.
        /// </summary>
        public static string Created {
            get {
                return ResourceManager.GetString("Created", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created by me.
        /// </summary>
        public static string Created_by_me {
            get {
                return ResourceManager.GetString("Created_by_me", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created at.
        /// </summary>
        public static string CreatedAt {
            get {
                return ResourceManager.GetString("CreatedAt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created By.
        /// </summary>
        public static string CreatedBy {
            get {
                return ResourceManager.GetString("CreatedBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created by me.
        /// </summary>
        public static string CreatedByMe {
            get {
                return ResourceManager.GetString("CreatedByMe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created Date.
        /// </summary>
        public static string CreatedDate {
            get {
                return ResourceManager.GetString("CreatedDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created.
        /// </summary>
        public static string CreatedDisplay {
            get {
                return ResourceManager.GetString("CreatedDisplay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Submitted leave will not be reflected until approved, but you can see your schedules to avoid creating duplicates..
        /// </summary>
        public static string CreateLeaveDialogDetail {
            get {
                return ResourceManager.GetString("CreateLeaveDialogDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Does this look right?.
        /// </summary>
        public static string CreateLeaveDialogHeader {
            get {
                return ResourceManager.GetString("CreateLeaveDialogHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Leave Policy.
        /// </summary>
        public static string CreateLeavePolicy {
            get {
                return ResourceManager.GetString("CreateLeavePolicy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Letter.
        /// </summary>
        public static string CreateLetter {
            get {
                return ResourceManager.GetString("CreateLetter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create New.
        /// </summary>
        public static string CreateNew {
            get {
                return ResourceManager.GetString("CreateNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create new calendar.
        /// </summary>
        public static string CreateNewCalendar {
            get {
                return ResourceManager.GetString("CreateNewCalendar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create New office expense.
        /// </summary>
        public static string CreateNewOfficeExpense {
            get {
                return ResourceManager.GetString("CreateNewOfficeExpense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create new policy.
        /// </summary>
        public static string CreateNewPolicy {
            get {
                return ResourceManager.GetString("CreateNewPolicy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Problem adding a credit to purchase now with {XYZ Purchase Credit}.
        /// </summary>
        public static string CreateNewPurchaseHistoryFailed {
            get {
                return ResourceManager.GetString("CreateNewPurchaseHistoryFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A credit has been applied to this {XYZ Purchase Credit}. Balance is now: :Credit.
        /// </summary>
        public static string CreateNewPurchaseHistorySuccessXYZ {
            get {
                return ResourceManager.GetString("CreateNewPurchaseHistorySuccessXYZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create New Purchase Order.
        /// </summary>
        public static string CreateNewPurchaseOrder {
            get {
                return ResourceManager.GetString("CreateNewPurchaseOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Non Licensed Staff.
        /// </summary>
        public static string CreateNonLicensedStaff {
            get {
                return ResourceManager.GetString("CreateNonLicensedStaff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Note.
        /// </summary>
        public static string CreateNote {
            get {
                return ResourceManager.GetString("CreateNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create organization.
        /// </summary>
        public static string CreateOrganisation {
            get {
                return ResourceManager.GetString("CreateOrganisation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Organization Variation.
        /// </summary>
        public static string CreateOrganizationVariation {
            get {
                return ResourceManager.GetString("CreateOrganizationVariation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Password.
        /// </summary>
        public static string CreatePassword {
            get {
                return ResourceManager.GetString("CreatePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Pattern.
        /// </summary>
        public static string CreatePattern {
            get {
                return ResourceManager.GetString("CreatePattern", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Staff.
        /// </summary>
        public static string CreatePersonnel {
            get {
                return ResourceManager.GetString("CreatePersonnel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Someone to Manage Records.
        /// </summary>
        public static string CreatePersonnelOrOffice {
            get {
                return ResourceManager.GetString("CreatePersonnelOrOffice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a new price line.
        /// </summary>
        public static string CreatePriceLine {
            get {
                return ResourceManager.GetString("CreatePriceLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Document.
        /// </summary>
        public static string CreateProjectDocument {
            get {
                return ResourceManager.GetString("CreateProjectDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Invoice(s) to populate this graph.
        /// </summary>
        public static string CreateProjectInvoicesToPopulateThisGraph {
            get {
                return ResourceManager.GetString("CreateProjectInvoicesToPopulateThisGraph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Invoice(s) to see project profit totals.
        /// </summary>
        public static string CreateProjectInvoicesToSeeTheProfitTotals {
            get {
                return ResourceManager.GetString("CreateProjectInvoicesToSeeTheProfitTotals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Letter.
        /// </summary>
        public static string CreateProjectLetter {
            get {
                return ResourceManager.GetString("CreateProjectLetter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Charge Rate Variation.
        /// </summary>
        public static string CreateProjectRate {
            get {
                return ResourceManager.GetString("CreateProjectRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set a rate for people (with a designation) that are working on a project..
        /// </summary>
        public static string CreateProjectRatePageHelpText {
            get {
                return ResourceManager.GetString("CreateProjectRatePageHelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Project Rate.
        /// </summary>
        public static string CreateProjectRateTitle {
            get {
                return ResourceManager.GetString("CreateProjectRateTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Project Type(s).
        /// </summary>
        public static string CreateProjectTypes {
            get {
                return ResourceManager.GetString("CreateProjectTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Project Variation.
        /// </summary>
        public static string CreateProjectVariation {
            get {
                return ResourceManager.GetString("CreateProjectVariation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Document.
        /// </summary>
        public static string CreateProposalDocument {
            get {
                return ResourceManager.GetString("CreateProposalDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Purchase Order.
        /// </summary>
        public static string CreatePurchaseOrder {
            get {
                return ResourceManager.GetString("CreatePurchaseOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Rate Group.
        /// </summary>
        public static string CreateRateGroup {
            get {
                return ResourceManager.GetString("CreateRateGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The % is being ignored on the initial rates..
        /// </summary>
        public static string CreateRateGroup_AdjustmentMethodHelpText {
            get {
                return ResourceManager.GetString("CreateRateGroup_AdjustmentMethodHelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An initial % can be applied to all rates to influence pricing. It can be a percentage increase or decrease..
        /// </summary>
        public static string CreateRateGroup_InitialPercentHelpText {
            get {
                return ResourceManager.GetString("CreateRateGroup_InitialPercentHelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A starting rate will be globally assigned to all designations.  You can over-rule this on a per designation level..
        /// </summary>
        public static string CreateRateGroup_RateHelpText {
            get {
                return ResourceManager.GetString("CreateRateGroup_RateHelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make a staff designation specific rate overule..
        /// </summary>
        public static string CreateRatePageHelpText {
            get {
                return ResourceManager.GetString("CreateRatePageHelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Charge Rate Variation.
        /// </summary>
        public static string CreateRatePageTitle {
            get {
                return ResourceManager.GetString("CreateRatePageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select the effective date to create the new rate group..
        /// </summary>
        public static string CreateRateVariationEffectiveDateMandatory {
            get {
                return ResourceManager.GetString("CreateRateVariationEffectiveDateMandatory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Report.
        /// </summary>
        public static string CreateReport {
            get {
                return ResourceManager.GetString("CreateReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Report Schedule.
        /// </summary>
        public static string CreateReportSchedule {
            get {
                return ResourceManager.GetString("CreateReportSchedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Document.
        /// </summary>
        public static string CreateStaffDocument {
            get {
                return ResourceManager.GetString("CreateStaffDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Stage.
        /// </summary>
        public static string CreateStage {
            get {
                return ResourceManager.GetString("CreateStage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Stage Rate.
        /// </summary>
        public static string CreateStageRate {
            get {
                return ResourceManager.GetString("CreateStageRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Stage Specific Rate.
        /// </summary>
        public static string CreateStageSpecificRate {
            get {
                return ResourceManager.GetString("CreateStageSpecificRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Document.
        /// </summary>
        public static string CreateSubmittal {
            get {
                return ResourceManager.GetString("CreateSubmittal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Task.
        /// </summary>
        public static string CreateTask {
            get {
                return ResourceManager.GetString("CreateTask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Team.
        /// </summary>
        public static string CreateTeam {
            get {
                return ResourceManager.GetString("CreateTeam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Teams.
        /// </summary>
        public static string CreateTeams {
            get {
                return ResourceManager.GetString("CreateTeams", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a new Template..
        /// </summary>
        public static string CreateTemplate {
            get {
                return ResourceManager.GetString("CreateTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create the default project structure: Bills,Costs,Credits,Invoices, and Letters..
        /// </summary>
        public static string CreateTheDefaultProjectStructure {
            get {
                return ResourceManager.GetString("CreateTheDefaultProjectStructure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create using.
        /// </summary>
        public static string CreateUsing {
            get {
                return ResourceManager.GetString("CreateUsing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Work Breakdown Template.
        /// </summary>
        public static string CreateWorkBreakdownTemplate {
            get {
                return ResourceManager.GetString("CreateWorkBreakdownTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Workspace.
        /// </summary>
        public static string CreateWorkspace {
            get {
                return ResourceManager.GetString("CreateWorkspace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a Workspace Connects to know who has access..
        /// </summary>
        public static string CreateWorkspaceTooltip {
            get {
                return ResourceManager.GetString("CreateWorkspaceTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creating.
        /// </summary>
        public static string Creating {
            get {
                return ResourceManager.GetString("Creating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creation Date.
        /// </summary>
        public static string CreationDate {
            get {
                return ResourceManager.GetString("CreationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creator.
        /// </summary>
        public static string Creator {
            get {
                return ResourceManager.GetString("Creator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit.
        /// </summary>
        public static string Credit {
            get {
                return ResourceManager.GetString("Credit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Number.
        /// </summary>
        public static string Credit_Number {
            get {
                return ResourceManager.GetString("Credit_Number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Applied.
        /// </summary>
        public static string CreditApplied {
            get {
                return ResourceManager.GetString("CreditApplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You Cannot Credit a greater amount than is Owing on the Invoice.
        /// </summary>
        public static string CreditCannotBeMoreThanOwingInvoice {
            get {
                return ResourceManager.GetString("CreditCannotBeMoreThanOwingInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit cannot be modified.
        /// </summary>
        public static string CreditCannotModify {
            get {
                return ResourceManager.GetString("CreditCannotModify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Card.
        /// </summary>
        public static string CreditCard {
            get {
                return ResourceManager.GetString("CreditCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Card Details.
        /// </summary>
        public static string CreditCardDetails {
            get {
                return ResourceManager.GetString("CreditCardDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Card details was not updated. Try Again.
        /// </summary>
        public static string CreditCardDetailsUpdatedFail {
            get {
                return ResourceManager.GetString("CreditCardDetailsUpdatedFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Card details were successfully updated..
        /// </summary>
        public static string CreditCardDetailsUpdatedSuccess {
            get {
                return ResourceManager.GetString("CreditCardDetailsUpdatedSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is a problem connecting to the Credit Card Payment Gateway..
        /// </summary>
        public static string CreditCardFailed {
            get {
                return ResourceManager.GetString("CreditCardFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Card Fee.
        /// </summary>
        public static string CreditCardFee {
            get {
                return ResourceManager.GetString("CreditCardFee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Date.
        /// </summary>
        public static string CreditDate {
            get {
                return ResourceManager.GetString("CreditDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Date cannot be before Invoice Lock Date.
        /// </summary>
        public static string CreditDateCannotBeBeforeInvoiceLockDate {
            get {
                return ResourceManager.GetString("CreditDateCannotBeBeforeInvoiceLockDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Credit Date cannot be earlier than the invoice date..
        /// </summary>
        public static string CreditDateCannotBeEarlierThanInvoiceDateError {
            get {
                return ResourceManager.GetString("CreditDateCannotBeEarlierThanInvoiceDateError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the credit date cannot be greater than the invoice date.
        /// </summary>
        public static string CreditDateCannotBeGreaterThanTheInvoiceDate {
            get {
                return ResourceManager.GetString("CreditDateCannotBeGreaterThanTheInvoiceDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Details.
        /// </summary>
        public static string CreditDetails {
            get {
                return ResourceManager.GetString("CreditDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Note.
        /// </summary>
        public static string CreditDocumentName {
            get {
                return ResourceManager.GetString("CreditDocumentName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credits against Invoices.
        /// </summary>
        public static string CreditDocumentTemplateTypeDescription {
            get {
                return ResourceManager.GetString("CreditDocumentTemplateTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credited.
        /// </summary>
        public static string Credited {
            get {
                return ResourceManager.GetString("Credited", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credited Total (Ex Tax).
        /// </summary>
        public static string CreditedTotalExTax {
            get {
                return ResourceManager.GetString("CreditedTotalExTax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credited Total (Inc Tax).
        /// </summary>
        public static string CreditedTotalIncTax {
            get {
                return ResourceManager.GetString("CreditedTotalIncTax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit end date.
        /// </summary>
        public static string CreditEndDate {
            get {
                return ResourceManager.GetString("CreditEndDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit (Ex Tax).
        /// </summary>
        public static string CreditExTax {
            get {
                return ResourceManager.GetString("CreditExTax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Hold.
        /// </summary>
        public static string CreditHold {
            get {
                return ResourceManager.GetString("CreditHold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit (Inc Tax).
        /// </summary>
        public static string CreditIncTax {
            get {
                return ResourceManager.GetString("CreditIncTax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice.
        /// </summary>
        public static string CreditInvoice {
            get {
                return ResourceManager.GetString("CreditInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Address.
        /// </summary>
        public static string CreditInvoiceAddress {
            get {
                return ResourceManager.GetString("CreditInvoiceAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Adjusted Tax Total.
        /// </summary>
        public static string CreditInvoiceAdjustedInvoiceTaxTotal {
            get {
                return ResourceManager.GetString("CreditInvoiceAdjustedInvoiceTaxTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Adjusted Tax Total (Foreign Currency).
        /// </summary>
        public static string CreditInvoiceAdjustedInvoiceTaxTotalForeignCurrency {
            get {
                return ResourceManager.GetString("CreditInvoiceAdjustedInvoiceTaxTotalForeignCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Adjusted Total (Ex Tax).
        /// </summary>
        public static string CreditInvoiceAdjustedInvoiceTotal {
            get {
                return ResourceManager.GetString("CreditInvoiceAdjustedInvoiceTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Adjusted Total (Ex Tax) (Foreign Currency).
        /// </summary>
        public static string CreditInvoiceAdjustedInvoiceTotalForeignCurrency {
            get {
                return ResourceManager.GetString("CreditInvoiceAdjustedInvoiceTotalForeignCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Adjusted Total (Inc Tax).
        /// </summary>
        public static string CreditInvoiceAdjustedTotalIncludingTax {
            get {
                return ResourceManager.GetString("CreditInvoiceAdjustedTotalIncludingTax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Adjusted Total (Inc Tax) (Foreign Currency).
        /// </summary>
        public static string CreditInvoiceAdjustedTotalIncludingTaxForeignCurrency {
            get {
                return ResourceManager.GetString("CreditInvoiceAdjustedTotalIncludingTaxForeignCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Contact Name.
        /// </summary>
        public static string CreditInvoiceContactName {
            get {
                return ResourceManager.GetString("CreditInvoiceContactName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Currency Symbol.
        /// </summary>
        public static string CreditInvoiceCurrencySymbol {
            get {
                return ResourceManager.GetString("CreditInvoiceCurrencySymbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Currency Symbol (Foreign Currency).
        /// </summary>
        public static string CreditInvoiceCurrencySymbolForeignCurrency {
            get {
                return ResourceManager.GetString("CreditInvoiceCurrencySymbolForeignCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Date.
        /// </summary>
        public static string CreditInvoiceDate {
            get {
                return ResourceManager.GetString("CreditInvoiceDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Date (dd/mm/yyyy).
        /// </summary>
        public static string CreditInvoiceDateddmmyyyy {
            get {
                return ResourceManager.GetString("CreditInvoiceDateddmmyyyy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Date (long format).
        /// </summary>
        public static string CreditInvoiceDateLong {
            get {
                return ResourceManager.GetString("CreditInvoiceDateLong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Invoice Total (Inc Tax).
        /// </summary>
        public static string CreditInvoiceInvoiceTotal {
            get {
                return ResourceManager.GetString("CreditInvoiceInvoiceTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Invoice Total (Inc Tax) (Foreign Currency).
        /// </summary>
        public static string CreditInvoiceInvoiceTotalForeignCurrency {
            get {
                return ResourceManager.GetString("CreditInvoiceInvoiceTotalForeignCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Number.
        /// </summary>
        public static string CreditInvoiceNumber {
            get {
                return ResourceManager.GetString("CreditInvoiceNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Original Invoice Number.
        /// </summary>
        public static string CreditInvoiceOriginalInvoiceNumber {
            get {
                return ResourceManager.GetString("CreditInvoiceOriginalInvoiceNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Tax Total.
        /// </summary>
        public static string CreditInvoiceTaxTotal {
            get {
                return ResourceManager.GetString("CreditInvoiceTaxTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Tax Total (Foreign Currency).
        /// </summary>
        public static string CreditInvoiceTaxTotalForeignCurrency {
            get {
                return ResourceManager.GetString("CreditInvoiceTaxTotalForeignCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Text.
        /// </summary>
        public static string CreditInvoiceText {
            get {
                return ResourceManager.GetString("CreditInvoiceText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Total (Ex Tax).
        /// </summary>
        public static string CreditInvoiceTotal {
            get {
                return ResourceManager.GetString("CreditInvoiceTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Total (Ex Tax) (Foreign Currency).
        /// </summary>
        public static string CreditInvoiceTotalForeignCurrency {
            get {
                return ResourceManager.GetString("CreditInvoiceTotalForeignCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Total (Inc Tax).
        /// </summary>
        public static string CreditInvoiceTotalIncludingTax {
            get {
                return ResourceManager.GetString("CreditInvoiceTotalIncludingTax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Total (Inc Tax) (Foreign Currency).
        /// </summary>
        public static string CreditInvoiceTotalIncludingTaxForeignCurrency {
            get {
                return ResourceManager.GetString("CreditInvoiceTotalIncludingTaxForeignCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Invoice Type.
        /// </summary>
        public static string CreditInvoiceType {
            get {
                return ResourceManager.GetString("CreditInvoiceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Note.
        /// </summary>
        public static string CreditNote {
            get {
                return ResourceManager.GetString("CreditNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Note (summary).
        /// </summary>
        public static string CreditNoteSummary {
            get {
                return ResourceManager.GetString("CreditNoteSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Note (single line that details the total amount of the credit (ex tax)..
        /// </summary>
        public static string CreditNoteSummaryDescription {
            get {
                return ResourceManager.GetString("CreditNoteSummaryDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Note (Summary) (Foreign Currency).
        /// </summary>
        public static string CreditNoteSummaryForeignCurrency {
            get {
                return ResourceManager.GetString("CreditNoteSummaryForeignCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Note (Summary) for Multi-Currency site with LOC (Foreign) ie. $1000 (US $800).
        /// </summary>
        public static string CreditNoteSummaryForeignCurrencyDescription {
            get {
                return ResourceManager.GetString("CreditNoteSummaryForeignCurrencyDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Note (Text).
        /// </summary>
        public static string CreditNoteText {
            get {
                return ResourceManager.GetString("CreditNoteText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Note With Stage Breakdown.
        /// </summary>
        public static string CreditNoteWithStageBreakdown {
            get {
                return ResourceManager.GetString("CreditNoteWithStageBreakdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Note with Stage Breakdown (Summary &amp; Works Completed).
        /// </summary>
        public static string CreditNoteWithStageBreakdownDescription {
            get {
                return ResourceManager.GetString("CreditNoteWithStageBreakdownDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Number.
        /// </summary>
        public static string CreditNumber {
            get {
                return ResourceManager.GetString("CreditNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Numbers.
        /// </summary>
        public static string CreditNumbers {
            get {
                return ResourceManager.GetString("CreditNumbers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Note(s).
        /// </summary>
        public static string CreditOrCancelInvoice {
            get {
                return ResourceManager.GetString("CreditOrCancelInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit %.
        /// </summary>
        public static string CreditPercent {
            get {
                return ResourceManager.GetString("CreditPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Remaining.
        /// </summary>
        public static string CreditRemaining {
            get {
                return ResourceManager.GetString("CreditRemaining", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Returning Fee.
        /// </summary>
        public static string CreditReturningFee {
            get {
                return ResourceManager.GetString("CreditReturningFee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Returning Fee Has Tax Total.
        /// </summary>
        public static string CreditReturningFeeTotalExTax {
            get {
                return ResourceManager.GetString("CreditReturningFeeTotalExTax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credit Returning Fee inc Tax Total.
        /// </summary>
        public static string CreditReturningFeeTotalIncTax {
            get {
                return ResourceManager.GetString("CreditReturningFeeTotalIncTax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credits.
        /// </summary>
        public static string Credits {
            get {
                return ResourceManager.GetString("Credits", resourceCulture);
            }
        }
    }
}
