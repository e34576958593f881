namespace Bralario.L10n {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Strings {
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Total.
        /// </summary>
        public static string StandardCostTotal {
            get {
                return ResourceManager.GetString("StandardCostTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Daily, Hrly, Unit.
        /// </summary>
        public static string StandardCostUnit {
            get {
                return ResourceManager.GetString("StandardCostUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Standard Leave.
        /// </summary>
        public static string StandardLeavePolicy {
            get {
                return ResourceManager.GetString("StandardLeavePolicy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Standard (incl sub-projects).
        /// </summary>
        public static string StandardProjectTasks {
            get {
                return ResourceManager.GetString("StandardProjectTasks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - What is my staff&apos;s role.
        /// </summary>
        public static string StandardRateGroup {
            get {
                return ResourceManager.GetString("StandardRateGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - Standard Roles &amp; Rates.
        /// </summary>
        public static string StandardRateGroupName {
            get {
                return ResourceManager.GetString("StandardRateGroupName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Standard.
        /// </summary>
        public static string StandardSummary {
            get {
                return ResourceManager.GetString("StandardSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start.
        /// </summary>
        public static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy.
        /// </summary>
        public static string Start_Copy {
            get {
                return ResourceManager.GetString("Start_Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email Template.
        /// </summary>
        public static string Start_From_A_Template {
            get {
                return ResourceManager.GetString("Start_From_A_Template", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start a chat.
        /// </summary>
        public static string StartAChat {
            get {
                return ResourceManager.GetString("StartAChat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start a FREE trial.
        /// </summary>
        public static string StartAFreeTrial {
            get {
                return ResourceManager.GetString("StartAFreeTrial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start a trial.
        /// </summary>
        public static string StartATrial {
            get {
                return ResourceManager.GetString("StartATrial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start date.
        /// </summary>
        public static string StartDate {
            get {
                return ResourceManager.GetString("StartDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Free Trial.
        /// </summary>
        public static string StartFreeTrial {
            get {
                return ResourceManager.GetString("StartFreeTrial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start from.
        /// </summary>
        public static string StartFrom {
            get {
                return ResourceManager.GetString("StartFrom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start from {0} should be 1 at the minimum..
        /// </summary>
        public static string StartFromShouldBe1AtTheMinimum {
            get {
                return ResourceManager.GetString("StartFromShouldBe1AtTheMinimum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to For organisations which have been operating for longer than 12 months on an anniversary basis.
        /// </summary>
        public static string StartLeaveAccruementTooltip1 {
            get {
                return ResourceManager.GetString("StartLeaveAccruementTooltip1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Leave Accrument.
        /// </summary>
        public static string StartLeaveAccrument {
            get {
                return ResourceManager.GetString("StartLeaveAccrument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WBD will be saved to the source location.
        /// </summary>
        public static string StartSaveWBD {
            get {
                return ResourceManager.GetString("StartSaveWBD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Subscription.
        /// </summary>
        public static string StartSubscription {
            get {
                return ResourceManager.GetString("StartSubscription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Trial.
        /// </summary>
        public static string StartTrial {
            get {
                return ResourceManager.GetString("StartTrial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your Synergy trial has ended.
        /// </summary>
        public static string StartTrialDescription {
            get {
                return ResourceManager.GetString("StartTrialDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synergy Trial.
        /// </summary>
        public static string StartTrialTitle {
            get {
                return ResourceManager.GetString("StartTrialTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start your FREE Trial.
        /// </summary>
        public static string StartYourFreeTrial {
            get {
                return ResourceManager.GetString("StartYourFreeTrial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to State.
        /// </summary>
        public static string State {
            get {
                return ResourceManager.GetString("State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stationery.
        /// </summary>
        public static string Stationery {
            get {
                return ResourceManager.GetString("Stationery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status cannot be changed on the project until all open transactions are approved.
        /// </summary>
        public static string StatusCannotBeChangedOnTheProjectUntilAllOpenTransactionsAreApproved {
            get {
                return ResourceManager.GetString("StatusCannotBeChangedOnTheProjectUntilAllOpenTransactionsAreApproved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status cannot be changed on the sub-project until all open transactions are approved.
        /// </summary>
        public static string StatusCannotBeChangedOnTheStageUntilAllOpenTransactionsAreApproved {
            get {
                return ResourceManager.GetString("StatusCannotBeChangedOnTheStageUntilAllOpenTransactionsAreApproved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date changed.
        /// </summary>
        public static string StatusChangedDate {
            get {
                return ResourceManager.GetString("StatusChangedDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From:.
        /// </summary>
        public static string StatusChangedFrom {
            get {
                return ResourceManager.GetString("StatusChangedFrom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To:.
        /// </summary>
        public static string StatusChangedTo {
            get {
                return ResourceManager.GetString("StatusChangedTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string StatusDescription {
            get {
                return ResourceManager.GetString("StatusDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From {0} to {1}.
        /// </summary>
        public static string StatusNote {
            get {
                return ResourceManager.GetString("StatusNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status of Project {XYZ} was changed from {ABC} to {DEF}.
        /// </summary>
        public static string StatusOfProjectXYZWasChangedFromABCtoDEF {
            get {
                return ResourceManager.GetString("StatusOfProjectXYZWasChangedFromABCtoDEF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status of Sub-project {XYZ} was changed from {ABC} to {DEF}.
        /// </summary>
        public static string StatusOfStageXYZWasChangedFromABCtoDEF {
            get {
                return ResourceManager.GetString("StatusOfStageXYZWasChangedFromABCtoDEF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status Summary.
        /// </summary>
        public static string StatusSummary {
            get {
                return ResourceManager.GetString("StatusSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status Type.
        /// </summary>
        public static string StatusType {
            get {
                return ResourceManager.GetString("StatusType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Statutory Planning.
        /// </summary>
        public static string StatutoryPlanning {
            get {
                return ResourceManager.GetString("StatutoryPlanning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop timers at end of day.
        /// </summary>
        public static string StopTimersAtEndOfDay {
            get {
                return ResourceManager.GetString("StopTimersAtEndOfDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storage.
        /// </summary>
        public static string Storage {
            get {
                return ResourceManager.GetString("Storage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Storage.
        /// </summary>
        public static string Storage_connect {
            get {
                return ResourceManager.GetString("Storage_connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connecting Synergy to your storage is coming soon! You&apos;ll be able to store and share files directly through Synergy.
        ///
        ///This feature isn&apos;t currently available, but we&apos;re working hard to launch it as soon as possible. We&apos;ll update you as soon as it&apos;s live..
        /// </summary>
        public static string Storage_connect_preview_message {
            get {
                return ResourceManager.GetString("Storage_connect_preview_message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GB.
        /// </summary>
        public static string Storage_GB {
            get {
                return ResourceManager.GetString("Storage_GB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storage must be at least 5GB.
        /// </summary>
        public static string STORAGEATLEASTERROR {
            get {
                return ResourceManager.GetString("STORAGEATLEASTERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storage Coming Soon.
        /// </summary>
        public static string StorageComingSoon {
            get {
                return ResourceManager.GetString("StorageComingSoon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storage Price (ex GST) $.
        /// </summary>
        public static string StoragePrice {
            get {
                return ResourceManager.GetString("StoragePrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Storage Value.
        /// </summary>
        public static string StorageValue {
            get {
                return ResourceManager.GetString("StorageValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email.
        /// </summary>
        public static string Store_Email {
            get {
                return ResourceManager.GetString("Store_Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stormwater.
        /// </summary>
        public static string Stormwater {
            get {
                return ResourceManager.GetString("Stormwater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stormwater Services.
        /// </summary>
        public static string StormwaterServices {
            get {
                return ResourceManager.GetString("StormwaterServices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Strata Plans.
        /// </summary>
        public static string StrataPlans {
            get {
                return ResourceManager.GetString("StrataPlans", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Strategic Advise.
        /// </summary>
        public static string StrategicAdvise {
            get {
                return ResourceManager.GetString("StrategicAdvise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Strategic Planning.
        /// </summary>
        public static string StrategicPlanning {
            get {
                return ResourceManager.GetString("StrategicPlanning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Strategic Plans.
        /// </summary>
        public static string StrategicPlans {
            get {
                return ResourceManager.GetString("StrategicPlans", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Strategy.
        /// </summary>
        public static string Strategy {
            get {
                return ResourceManager.GetString("Strategy", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Street.
        /// </summary>
        public static string Street {
            get {
                return ResourceManager.GetString("Street", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Street 2.
        /// </summary>
        public static string Street2 {
            get {
                return ResourceManager.GetString("Street2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Street Address.
        /// </summary>
        public static string StreetAddress {
            get {
                return ResourceManager.GetString("StreetAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Street Address Country.
        /// </summary>
        public static string StreetAddressCountry {
            get {
                return ResourceManager.GetString("StreetAddressCountry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Street Address Post Code.
        /// </summary>
        public static string StreetAddressPostCode {
            get {
                return ResourceManager.GetString("StreetAddressPostCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Street Address State.
        /// </summary>
        public static string StreetAddressState {
            get {
                return ResourceManager.GetString("StreetAddressState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Street Address Street.
        /// </summary>
        public static string StreetAddressStreet {
            get {
                return ResourceManager.GetString("StreetAddressStreet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Street Address Street 2.
        /// </summary>
        public static string StreetAddressStreet2 {
            get {
                return ResourceManager.GetString("StreetAddressStreet2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Street Address Suburb.
        /// </summary>
        public static string StreetAddressTown {
            get {
                return ResourceManager.GetString("StreetAddressTown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Title.
        /// </summary>
        public static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string String19 {
            get {
                return ResourceManager.GetString("String19", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First Name.
        /// </summary>
        public static string String2 {
            get {
                return ResourceManager.GetString("String2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Name.
        /// </summary>
        public static string String3 {
            get {
                return ResourceManager.GetString("String3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First Name /or/ Preferred Name /and/ Surname.
        /// </summary>
        public static string String36 {
            get {
                return ResourceManager.GetString("String36", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First.
        /// </summary>
        public static string String4 {
            get {
                return ResourceManager.GetString("String4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mobile Phone.
        /// </summary>
        public static string String5 {
            get {
                return ResourceManager.GetString("String5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} Contact(s) selected.
        /// </summary>
        public static string String6 {
            get {
                return ResourceManager.GetString("String6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update.
        /// </summary>
        public static string String7 {
            get {
                return ResourceManager.GetString("String7", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Structural.
        /// </summary>
        public static string Structural {
            get {
                return ResourceManager.GetString("Structural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Structural Engineering.
        /// </summary>
        public static string StructuralEngineering {
            get {
                return ResourceManager.GetString("StructuralEngineering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sub-Consultants.
        /// </summary>
        public static string SubConsultants {
            get {
                return ResourceManager.GetString("SubConsultants", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sub-Consultant Work.
        /// </summary>
        public static string SubConsultantWork {
            get {
                return ResourceManager.GetString("SubConsultantWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sub Contact Of.
        /// </summary>
        public static string SubContactOf {
            get {
                return ResourceManager.GetString("SubContactOf", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sub-Contractor.
        /// </summary>
        public static string SubContractor {
            get {
                return ResourceManager.GetString("SubContractor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sub-Contractor and/or Supplier Fee Payment.
        /// </summary>
        public static string SubcontractorSupplierFee {
            get {
                return ResourceManager.GetString("SubcontractorSupplierFee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subject.
        /// </summary>
        public static string Subject {
            get {
                return ResourceManager.GetString("Subject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Submission.
        /// </summary>
        public static string Submission {
            get {
                return ResourceManager.GetString("Submission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Submissions.
        /// </summary>
        public static string Submissions {
            get {
                return ResourceManager.GetString("Submissions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Submit.
        /// </summary>
        public static string Submit {
            get {
                return ResourceManager.GetString("Submit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make sure you click the &apos;Submit&apos; button to finalise your timesheet for a payperiod. You can select to either save it or submit it at any time.
        /// </summary>
        public static string Submit_Timesheet_Message {
            get {
                return ResourceManager.GetString("Submit_Timesheet_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Submittal.
        /// </summary>
        public static string Submittal {
            get {
                return ResourceManager.GetString("Submittal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Submittals.
        /// </summary>
        public static string Submittals {
            get {
                return ResourceManager.GetString("Submittals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Submitted.
        /// </summary>
        public static string Submitted {
            get {
                return ResourceManager.GetString("Submitted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Submit Timer.
        /// </summary>
        public static string SubmitTimer {
            get {
                return ResourceManager.GetString("SubmitTimer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Submitting.
        /// </summary>
        public static string Submitting {
            get {
                return ResourceManager.GetString("Submitting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sub-Office.
        /// </summary>
        public static string SubOffice {
            get {
                return ResourceManager.GetString("SubOffice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sub-Offices.
        /// </summary>
        public static string SubOffices {
            get {
                return ResourceManager.GetString("SubOffices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sub-project.
        /// </summary>
        public static string SubProject {
            get {
                return ResourceManager.GetString("SubProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subscription.
        /// </summary>
        public static string Subscription {
            get {
                return ResourceManager.GetString("Subscription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subscription Manager.
        /// </summary>
        public static string Subscription_Manager {
            get {
                return ResourceManager.GetString("Subscription_Manager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subscription Account Manager.
        /// </summary>
        public static string SubscriptionAccountManager {
            get {
                return ResourceManager.GetString("SubscriptionAccountManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fieldbook.
        /// </summary>
        public static string SubscriptionAddonTypeNameFieldbook {
            get {
                return ResourceManager.GetString("SubscriptionAddonTypeNameFieldbook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SharePoint File Link.
        /// </summary>
        public static string SubscriptionAddonTypeNameSharepoint {
            get {
                return ResourceManager.GetString("SubscriptionAddonTypeNameSharepoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subscription Details.
        /// </summary>
        public static string SubscriptionDetails {
            get {
                return ResourceManager.GetString("SubscriptionDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your Subscription has expired.
        /// </summary>
        public static string SubscriptionExpired {
            get {
                return ResourceManager.GetString("SubscriptionExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subscription has expired.
        /// </summary>
        public static string SubscriptionExpiredForNonOwner {
            get {
                return ResourceManager.GetString("SubscriptionExpiredForNonOwner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} Subscription for ({1}) Failed.
        /// </summary>
        public static string SubscriptionForXFailed {
            get {
                return ResourceManager.GetString("SubscriptionForXFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} Subscription for ({1}) Success.
        /// </summary>
        public static string SubscriptionForXSuccess {
            get {
                return ResourceManager.GetString("SubscriptionForXSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to subscription invoice.
        /// </summary>
        public static string SubscriptionInvoice {
            get {
                return ResourceManager.GetString("SubscriptionInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subscription Invoices.
        /// </summary>
        public static string SubscriptionInvoices {
            get {
                return ResourceManager.GetString("SubscriptionInvoices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to subscription.
        /// </summary>
        public static string subscriptionLowerCase {
            get {
                return ResourceManager.GetString("subscriptionLowerCase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} Payment for ({1}) Failed.
        /// </summary>
        public static string SubscriptionPaymentFailed {
            get {
                return ResourceManager.GetString("SubscriptionPaymentFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Payments.
        /// </summary>
        public static string SubscriptionPayments {
            get {
                return ResourceManager.GetString("SubscriptionPayments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subscription.
        /// </summary>
        public static string Subscriptions {
            get {
                return ResourceManager.GetString("Subscriptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subscription was Updated.
        /// </summary>
        public static string SubscriptionUpdated {
            get {
                return ResourceManager.GetString("SubscriptionUpdated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sub Total.
        /// </summary>
        public static string SubTotal {
            get {
                return ResourceManager.GetString("SubTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sub Totals.
        /// </summary>
        public static string SubTotals {
            get {
                return ResourceManager.GetString("SubTotals", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sub Type.
        /// </summary>
        public static string SubType {
            get {
                return ResourceManager.GetString("SubType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Suburb/Town.
        /// </summary>
        public static string SuburbOrTown {
            get {
                return ResourceManager.GetString("SuburbOrTown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Suburb/Town.
        /// </summary>
        public static string SuburbTown {
            get {
                return ResourceManager.GetString("SuburbTown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success.
        /// </summary>
        public static string Success {
            get {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verification email has be resent to {0}. Please check your inbox and follow the instructions to verify your email address. .
        /// </summary>
        public static string Success_SendVerificationEmail {
            get {
                return ResourceManager.GetString("Success_SendVerificationEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The email address {0} has been successfully verified. {1} has been successfully connected with your organisation&apos;s Synergy domain. You can now make invoice payments directly from your own bank account..
        /// </summary>
        public static string Success_VerifyEmailAddress {
            get {
                return ResourceManager.GetString("Success_VerifyEmailAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to @{0} domain has been verified successfully! Please feel free to contact support if you have any enquiry..
        /// </summary>
        public static string Success_VerifyEmailDomain {
            get {
                return ResourceManager.GetString("Success_VerifyEmailDomain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your email domain is now connected!.
        /// </summary>
        public static string Success_YourEmailDomainIsNowConnected {
            get {
                return ResourceManager.GetString("Success_YourEmailDomainIsNowConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Successfully Deleted {ABC} {XYZ}.
        /// </summary>
        public static string SuccessfullyDeletedABCXYZ {
            get {
                return ResourceManager.GetString("SuccessfullyDeletedABCXYZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Successfully Deleted Document &apos;{X}&apos;.
        /// </summary>
        public static string SuccessfullyDeletedDocumentX {
            get {
                return ResourceManager.GetString("SuccessfullyDeletedDocumentX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Successfully Deleted Draft Credit Note {X}.
        /// </summary>
        public static string SuccessfullyDeletedDraftCreditNote {
            get {
                return ResourceManager.GetString("SuccessfullyDeletedDraftCreditNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Successfully Deleted Image &apos;{X}&apos;.
        /// </summary>
        public static string SuccessfullyDeletedImageX {
            get {
                return ResourceManager.GetString("SuccessfullyDeletedImageX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Successfully Saved {XYZ} For {ABC}.
        /// </summary>
        public static string SuccessfullySavedXYZForABC {
            get {
                return ResourceManager.GetString("SuccessfullySavedXYZForABC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Summary.
        /// </summary>
        public static string Summary {
            get {
                return ResourceManager.GetString("Summary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to sum WIP.
        /// </summary>
        public static string SumWIP {
            get {
                return ResourceManager.GetString("SumWIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sun.
        /// </summary>
        public static string Sun {
            get {
                return ResourceManager.GetString("Sun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sunday.
        /// </summary>
        public static string Sunday {
            get {
                return ResourceManager.GetString("Sunday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sunday Hours.
        /// </summary>
        public static string SundayHours {
            get {
                return ResourceManager.GetString("SundayHours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sun.
        /// </summary>
        public static string SundayShort {
            get {
                return ResourceManager.GetString("SundayShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Super.
        /// </summary>
        public static string Super {
            get {
                return ResourceManager.GetString("Super", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Superannuation.
        /// </summary>
        public static string Superannuation {
            get {
                return ResourceManager.GetString("Superannuation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Superannuation.
        /// </summary>
        public static string SuperannuationDescription {
            get {
                return ResourceManager.GetString("SuperannuationDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Super.
        /// </summary>
        public static string SuperHelp {
            get {
                return ResourceManager.GetString("SuperHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Super Total [no award penalties].
        /// </summary>
        public static string SuperTotal {
            get {
                return ResourceManager.GetString("SuperTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supplier.
        /// </summary>
        public static string Supplier {
            get {
                return ResourceManager.GetString("Supplier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supplier Expense.
        /// </summary>
        public static string SupplierExpense {
            get {
                return ResourceManager.GetString("SupplierExpense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supplier Item.
        /// </summary>
        public static string SupplierItem {
            get {
                return ResourceManager.GetString("SupplierItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supplier.
        /// </summary>
        public static string SupplierOnly {
            get {
                return ResourceManager.GetString("SupplierOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Support.
        /// </summary>
        public static string Support {
            get {
                return ResourceManager.GetString("Support", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Support Access.
        /// </summary>
        public static string SupportAccess {
            get {
                return ResourceManager.GetString("SupportAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supported Regex Group Names: date, day, month, year.
        /// </summary>
        public static string SupportedRegexGroupNames {
            get {
                return ResourceManager.GetString("SupportedRegexGroupNames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Surface Water Monitoring.
        /// </summary>
        public static string SurfaceWaterMonitoring {
            get {
                return ResourceManager.GetString("SurfaceWaterMonitoring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Survey.
        /// </summary>
        public static string Survey {
            get {
                return ResourceManager.GetString("Survey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Survey Day Rate.
        /// </summary>
        public static string SurveyDayRate {
            get {
                return ResourceManager.GetString("SurveyDayRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Survey Equipment Hire.
        /// </summary>
        public static string SurveyEquipmentHire {
            get {
                return ResourceManager.GetString("SurveyEquipmentHire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Surveying.
        /// </summary>
        public static string Surveying {
            get {
                return ResourceManager.GetString("Surveying", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Surveyor.
        /// </summary>
        public static string Surveyor {
            get {
                return ResourceManager.GetString("Surveyor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Surveyor Registered.
        /// </summary>
        public static string SurveyorRegistered {
            get {
                return ResourceManager.GetString("SurveyorRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Surveyor&apos;s Assistant.
        /// </summary>
        public static string SurveyorsAssistant {
            get {
                return ResourceManager.GetString("SurveyorsAssistant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sustainability.
        /// </summary>
        public static string Sustainability {
            get {
                return ResourceManager.GetString("Sustainability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to About Tasks and Milestones.
        /// </summary>
        public static string Switch_To_Task_Milestone {
            get {
                return ResourceManager.GetString("Switch_To_Task_Milestone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch Design.
        /// </summary>
        public static string SwitchDesign {
            get {
                return ResourceManager.GetString("SwitchDesign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch Layout.
        /// </summary>
        public static string SwitchLayout {
            get {
                return ResourceManager.GetString("SwitchLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch the product level anytime during the trial from the top-right menu..
        /// </summary>
        public static string SwitchTheProductLevelAnytimeDuringTheTrialFromThe {
            get {
                return ResourceManager.GetString("SwitchTheProductLevelAnytimeDuringTheTrialFromThe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch to AutoBudget.
        /// </summary>
        public static string SwitchToAutoBudget {
            get {
                return ResourceManager.GetString("SwitchToAutoBudget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch to planning mode.
        /// </summary>
        public static string SwitchToPlanningMode {
            get {
                return ResourceManager.GetString("SwitchToPlanningMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Symbol.
        /// </summary>
        public static string Symbol {
            get {
                return ResourceManager.GetString("Symbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sync Outlook Project Folders.
        /// </summary>
        public static string SyncOutlookProjectFolders {
            get {
                return ResourceManager.GetString("SyncOutlookProjectFolders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synergy.
        /// </summary>
        public static string Synergy {
            get {
                return ResourceManager.GetString("Synergy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synergy &amp; Microsoft Teams.
        /// </summary>
        public static string SynergyAndMSTeams {
            get {
                return ResourceManager.GetString("SynergyAndMSTeams", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synergy &amp; Microsoft SharePoint.
        /// </summary>
        public static string SynergyAndSharepoint {
            get {
                return ResourceManager.GetString("SynergyAndSharepoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact&apos;s Name.
        /// </summary>
        public static string SynergyContactName {
            get {
                return ResourceManager.GetString("SynergyContactName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synergy Default.
        /// </summary>
        public static string SynergyDefault {
            get {
                return ResourceManager.GetString("SynergyDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document Name.
        /// </summary>
        public static string SynergyDocumentName {
            get {
                return ResourceManager.GetString("SynergyDocumentName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synergy HR.
        /// </summary>
        public static string SynergyHR {
            get {
                return ResourceManager.GetString("SynergyHR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Staff Name.
        /// </summary>
        public static string SynergyStaffName {
            get {
                return ResourceManager.GetString("SynergyStaffName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sub-Project Name.
        /// </summary>
        public static string SynergyStageName {
            get {
                return ResourceManager.GetString("SynergyStageName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Rate.
        /// </summary>
        public static string SynergyTaxRate {
            get {
                return ResourceManager.GetString("SynergyTaxRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unique ID.
        /// </summary>
        public static string SynergyUniqueID {
            get {
                return ResourceManager.GetString("SynergyUniqueID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synergy version.
        /// </summary>
        public static string SynergyVersion {
            get {
                return ResourceManager.GetString("SynergyVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System.
        /// </summary>
        public static string System {
            get {
                return ResourceManager.GetString("System", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to About the selected table.
        /// </summary>
        public static string TableInformation {
            get {
                return ResourceManager.GetString("TableInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table Selected.
        /// </summary>
        public static string TableSelected {
            get {
                return ResourceManager.GetString("TableSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tables Selected.
        /// </summary>
        public static string TablesSelected {
            get {
                return ResourceManager.GetString("TablesSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tags.
        /// </summary>
        public static string Tags {
            get {
                return ResourceManager.GetString("Tags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Take me to Synergy.
        /// </summary>
        public static string TakeMeToSynergy {
            get {
                return ResourceManager.GetString("TakeMeToSynergy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target.
        /// </summary>
        public static string Target {
            get {
                return ResourceManager.GetString("Target", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target Charge.
        /// </summary>
        public static string TargetCharge {
            get {
                return ResourceManager.GetString("TargetCharge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target Charge Total.
        /// </summary>
        public static string TargetChargeTotal {
            get {
                return ResourceManager.GetString("TargetChargeTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A target contact is required.
        /// </summary>
        public static string TargetContactIsRequired {
            get {
                return ResourceManager.GetString("TargetContactIsRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target Margin.
        /// </summary>
        public static string TargetMargin {
            get {
                return ResourceManager.GetString("TargetMargin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your expected target income for the entity.
        /// </summary>
        public static string TargetMarginDescription {
            get {
                return ResourceManager.GetString("TargetMarginDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target Profit.
        /// </summary>
        public static string TargetProfit {
            get {
                return ResourceManager.GetString("TargetProfit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Income not per staff.
        /// </summary>
        public static string TargetProfitDescription {
            get {
                return ResourceManager.GetString("TargetProfitDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target Utilisation.
        /// </summary>
        public static string TargetUtilisation {
            get {
                return ResourceManager.GetString("TargetUtilisation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only time registered on billable tasks is considered for workload and utilisation.
        /// </summary>
        public static string TargetUtilisationHelp {
            get {
                return ResourceManager.GetString("TargetUtilisationHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task.
        /// </summary>
        public static string Task {
            get {
                return ResourceManager.GetString("Task", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assign filters are already applied to the Progress Tab.
        /// </summary>
        public static string TaskAssignProgresses {
            get {
                return ResourceManager.GetString("TaskAssignProgresses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This operation cannot be carried out for this task or staff as both were not selected.
        /// </summary>
        public static string TaskAssignRequiresTaskAndStaff {
            get {
                return ResourceManager.GetString("TaskAssignRequiresTaskAndStaff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assigned.
        /// </summary>
        public static string TaskAssigns {
            get {
                return ResourceManager.GetString("TaskAssigns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task Assigns.
        /// </summary>
        public static string TaskAssignsDisplayName {
            get {
                return ResourceManager.GetString("TaskAssignsDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task Budget has been allocated.
        /// </summary>
        public static string TaskBudgetHasBeenAllocated {
            get {
                return ResourceManager.GetString("TaskBudgetHasBeenAllocated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task end date cannot be earlier than sub-project start date.
        /// </summary>
        public static string TaskEndDateCannotBeEarlierThanStageStartDate {
            get {
                return ResourceManager.GetString("TaskEndDateCannotBeEarlierThanStageStartDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task end date cannot be earlier than task start date.
        /// </summary>
        public static string TaskEndDateCannotBeEarlierThanTaskStartDate {
            get {
                return ResourceManager.GetString("TaskEndDateCannotBeEarlierThanTaskStartDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task Name.
        /// </summary>
        public static string TaskName {
            get {
                return ResourceManager.GetString("TaskName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task name must be unique within the sub-project..
        /// </summary>
        public static string TaskNameMustBeUniqueWithinStage {
            get {
                return ResourceManager.GetString("TaskNameMustBeUniqueWithinStage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tasks.
        /// </summary>
        public static string Tasks {
            get {
                return ResourceManager.GetString("Tasks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tasks attached to invoices cannot be moved to another sub-project.
        /// </summary>
        public static string TasksAttachedToInvoicesCannotBeMovedToAnotherSubProject {
            get {
                return ResourceManager.GetString("TasksAttachedToInvoicesCannotBeMovedToAnotherSubProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to tasks in month.
        /// </summary>
        public static string TasksInMonth {
            get {
                return ResourceManager.GetString("TasksInMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to tasks in week.
        /// </summary>
        public static string TasksInWeek {
            get {
                return ResourceManager.GetString("TasksInWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to tasks this week.
        /// </summary>
        public static string TasksThisWeek {
            get {
                return ResourceManager.GetString("TasksThisWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax.
        /// </summary>
        public static string Tax {
            get {
                return ResourceManager.GetString("Tax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Adjustment.
        /// </summary>
        public static string TaxAdjustment {
            get {
                return ResourceManager.GetString("TaxAdjustment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Adjustment (can be negative).
        /// </summary>
        public static string TaxAdjustmentDescription {
            get {
                return ResourceManager.GetString("TaxAdjustmentDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Amount.
        /// </summary>
        public static string TaxAmount {
            get {
                return ResourceManager.GetString("TaxAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Applicable.
        /// </summary>
        public static string TaxApplicable {
            get {
                return ResourceManager.GetString("TaxApplicable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Code.
        /// </summary>
        public static string TaxCode {
            get {
                return ResourceManager.GetString("TaxCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Free.
        /// </summary>
        public static string TaxCodeFree {
            get {
                return ResourceManager.GetString("TaxCodeFree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GST.
        /// </summary>
        public static string TaxCodeGST {
            get {
                return ResourceManager.GetString("TaxCodeGST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reduced.
        /// </summary>
        public static string TaxCodeReduced {
            get {
                return ResourceManager.GetString("TaxCodeReduced", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to About the different tax modes.
        /// </summary>
        public static string TaxCodesHelpHeading {
            get {
                return ResourceManager.GetString("TaxCodesHelpHeading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are different tax code modes:.
        /// </summary>
        public static string TaxCodesHelpIntro {
            get {
                return ResourceManager.GetString("TaxCodesHelpIntro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Free for tax-free transactions.
        /// </summary>
        public static string TaxCodesHelpLine1 {
            get {
                return ResourceManager.GetString("TaxCodesHelpLine1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GST for transactions with VAT/GST/Sales Tax including normal rates.
        /// </summary>
        public static string TaxCodesHelpLine2 {
            get {
                return ResourceManager.GetString("TaxCodesHelpLine2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reduced for a reduced VAT/GST/Sales Tax.
        /// </summary>
        public static string TaxCodesHelpLine3 {
            get {
                return ResourceManager.GetString("TaxCodesHelpLine3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exempt for tax-exempt transactions (where the user may see the VAT/GST/Sales Tax rate but it is not charged).
        /// </summary>
        public static string TaxCodesHelpLine4 {
            get {
                return ResourceManager.GetString("TaxCodesHelpLine4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zero-rated for transactions which are taxed by do not charge VAT/GST/Sales Tax.
        /// </summary>
        public static string TaxCodesHelpLine5 {
            get {
                return ResourceManager.GetString("TaxCodesHelpLine5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zero-rated.
        /// </summary>
        public static string TaxCodeZero {
            get {
                return ResourceManager.GetString("TaxCodeZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Component.
        /// </summary>
        public static string TaxComponent {
            get {
                return ResourceManager.GetString("TaxComponent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal Name / Description.
        /// </summary>
        public static string TaxComponentDescription {
            get {
                return ResourceManager.GetString("TaxComponentDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Components.
        /// </summary>
        public static string TaxComponents {
            get {
                return ResourceManager.GetString("TaxComponents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To edit {0} &quot;rates&quot; (not &quot;tax rates&quot;), click &apos;Transactions&apos; &gt; &apos;List of {0} &quot;Rates&quot;&apos;.
        /// </summary>
        public static string TaxComponentsAddEditContent {
            get {
                return ResourceManager.GetString("TaxComponentsAddEditContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To edit {0} &quot;rates&quot; (not &quot;tax rates&quot;), click &apos;Add {0} &quot;Rate&quot;&apos;.
        /// </summary>
        public static string TaxComponentsAddHelpContent {
            get {
                return ResourceManager.GetString("TaxComponentsAddHelpContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax components may contain any characters. Common tax components are like, Super 9.5%, Sales Tax (GST) 15%, VAT 4.5%, Withholding 33%, etc. Tax components can be used for different entities simultaneously.
        /// </summary>
        public static string TaxComponentsExtraInfo {
            get {
                return ResourceManager.GetString("TaxComponentsExtraInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Exception Component.
        /// </summary>
        public static string TaxExceptionComponent {
            get {
                return ResourceManager.GetString("TaxExceptionComponent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exempt.
        /// </summary>
        public static string TaxExempt {
            get {
                return ResourceManager.GetString("TaxExempt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Free.
        /// </summary>
        public static string TaxFree {
            get {
                return ResourceManager.GetString("TaxFree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Line.
        /// </summary>
        public static string TaxLine {
            get {
                return ResourceManager.GetString("TaxLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Lines.
        /// </summary>
        public static string TaxLines {
            get {
                return ResourceManager.GetString("TaxLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Rates.
        /// </summary>
        public static string TaxRates {
            get {
                return ResourceManager.GetString("TaxRates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NOTE: The actual tax rate is made by adding the &apos;tax rates&apos; which applies at the time of invoicing.
        /// </summary>
        public static string TaxRatesCompoundingHelp {
            get {
                return ResourceManager.GetString("TaxRatesCompoundingHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reduced.
        /// </summary>
        public static string TaxReduced {
            get {
                return ResourceManager.GetString("TaxReduced", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Rule.
        /// </summary>
        public static string TaxRule {
            get {
                return ResourceManager.GetString("TaxRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Rule Code.
        /// </summary>
        public static string TaxRuleCode {
            get {
                return ResourceManager.GetString("TaxRuleCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Rules.
        /// </summary>
        public static string TaxRules {
            get {
                return ResourceManager.GetString("TaxRules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Total.
        /// </summary>
        public static string TaxTotal {
            get {
                return ResourceManager.GetString("TaxTotal", resourceCulture);
            }
        }
    }
}
