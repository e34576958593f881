namespace Bralario.L10n {
    public partial class Strings {
        
        public static string ApiRequestRateLimitExceeded {
            get {
                return ResourceManager.GetString("ApiRequestRateLimitExceeded", resourceCulture);
            }
        }
        
        public static string ApiRequestRateLimitWithAddonExceeded {
            get {
                return ResourceManager.GetString("ApiRequestRateLimitWithAddonExceeded", resourceCulture);
            }
        }
        
        public static string ApiUsageMessage {
            get {
                return ResourceManager.GetString("ApiUsageMessage", resourceCulture);
            }
        }
        
        public static string ApiUsageMessageForTransactions {
            get {
                return ResourceManager.GetString("ApiUsageMessageForTransactions", resourceCulture);
            }
        }
        
        public static string ApiUsageToday {
            get {
                return ResourceManager.GetString("ApiUsageToday", resourceCulture);
            }
        }
        
        public static string ApiUsageTodayForTransactions {
            get {
                return ResourceManager.GetString("ApiUsageTodayForTransactions", resourceCulture);
            }
        }
        
        public static string Append {
            get {
                return ResourceManager.GetString("Append", resourceCulture);
            }
        }
        
        public static string AppendColumnToExpression {
            get {
                return ResourceManager.GetString("AppendColumnToExpression", resourceCulture);
            }
        }
        
        public static string Application {
            get {
                return ResourceManager.GetString("Application", resourceCulture);
            }
        }
        
        public static string ApplicationApproved {
            get {
                return ResourceManager.GetString("ApplicationApproved", resourceCulture);
            }
        }
        
        public static string ApplicationCompanyName {
            get {
                return ResourceManager.GetString("ApplicationCompanyName", resourceCulture);
            }
        }
        
        public static string ApplicationImage {
            get {
                return ResourceManager.GetString("ApplicationImage", resourceCulture);
            }
        }
        
        public static string ApplicationName {
            get {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }
        
        public static string ApplicationNumber {
            get {
                return ResourceManager.GetString("ApplicationNumber", resourceCulture);
            }
        }
        
        public static string ApplicationNumberMustBeUnique {
            get {
                return ResourceManager.GetString("ApplicationNumberMustBeUnique", resourceCulture);
            }
        }
        
        public static string Applications {
            get {
                return ResourceManager.GetString("Applications", resourceCulture);
            }
        }
        
        public static string ApplicationSent {
            get {
                return ResourceManager.GetString("ApplicationSent", resourceCulture);
            }
        }
        
        public static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        
        public static string Apply_Template {
            get {
                return ResourceManager.GetString("Apply_Template", resourceCulture);
            }
        }
        
        public static string ApplyFilter {
            get {
                return ResourceManager.GetString("ApplyFilter", resourceCulture);
            }
        }
        
        public static string ApplyTemplate {
            get {
                return ResourceManager.GetString("ApplyTemplate", resourceCulture);
            }
        }
        
        public static string Approval {
            get {
                return ResourceManager.GetString("Approval", resourceCulture);
            }
        }
        
        public static string ApprovalApproved {
            get {
                return ResourceManager.GetString("ApprovalApproved", resourceCulture);
            }
        }
        
        public static string ApprovalCreated {
            get {
                return ResourceManager.GetString("ApprovalCreated", resourceCulture);
            }
        }
        
        public static string ApprovalDeleted {
            get {
                return ResourceManager.GetString("ApprovalDeleted", resourceCulture);
            }
        }
        
        public static string ApprovalDetails {
            get {
                return ResourceManager.GetString("ApprovalDetails", resourceCulture);
            }
        }
        
        public static string APPROVALNOTFINALISEDCONTENT {
            get {
                return ResourceManager.GetString("APPROVALNOTFINALISEDCONTENT", resourceCulture);
            }
        }
        
        public static string APPROVALNOTFINALISEDHEADER {
            get {
                return ResourceManager.GetString("APPROVALNOTFINALISEDHEADER", resourceCulture);
            }
        }
        
        public static string ApprovalRejected {
            get {
                return ResourceManager.GetString("ApprovalRejected", resourceCulture);
            }
        }
        
        public static string ApprovalResolutionUpdated {
            get {
                return ResourceManager.GetString("ApprovalResolutionUpdated", resourceCulture);
            }
        }
        
        public static string Approvals {
            get {
                return ResourceManager.GetString("Approvals", resourceCulture);
            }
        }
        
        public static string ApprovalsCreated {
            get {
                return ResourceManager.GetString("ApprovalsCreated", resourceCulture);
            }
        }
        
        public static string ApprovalSetToOptional {
            get {
                return ResourceManager.GetString("ApprovalSetToOptional", resourceCulture);
            }
        }
        
        public static string ApprovalSetToPending {
            get {
                return ResourceManager.GetString("ApprovalSetToPending", resourceCulture);
            }
        }
        
        public static string ApprovalSetToRequired {
            get {
                return ResourceManager.GetString("ApprovalSetToRequired", resourceCulture);
            }
        }
        
        public static string ApprovalStatusType {
            get {
                return ResourceManager.GetString("ApprovalStatusType", resourceCulture);
            }
        }
        
        public static string Approve {
            get {
                return ResourceManager.GetString("Approve", resourceCulture);
            }
        }
        
        public static string Approve_Only_Expenses {
            get {
                return ResourceManager.GetString("Approve_Only_Expenses", resourceCulture);
            }
        }
        
        public static string Approve_permissions {
            get {
                return ResourceManager.GetString("Approve_permissions", resourceCulture);
            }
        }
        
        public static string Approve_permissions_description {
            get {
                return ResourceManager.GetString("Approve_permissions_description", resourceCulture);
            }
        }
        
        public static string Approved {
            get {
                return ResourceManager.GetString("Approved", resourceCulture);
            }
        }
        
        public static string ApprovedBy {
            get {
                return ResourceManager.GetString("ApprovedBy", resourceCulture);
            }
        }
        
        public static string ApprovedDate {
            get {
                return ResourceManager.GetString("ApprovedDate", resourceCulture);
            }
        }
        
        public static string ApprovedLeaveModalHeader {
            get {
                return ResourceManager.GetString("ApprovedLeaveModalHeader", resourceCulture);
            }
        }
        
        public static string ApprovedLeaveModalMessage {
            get {
                return ResourceManager.GetString("ApprovedLeaveModalMessage", resourceCulture);
            }
        }
        
        public static string ApprovedTransactionCannotBeEdited {
            get {
                return ResourceManager.GetString("ApprovedTransactionCannotBeEdited", resourceCulture);
            }
        }
        
        public static string ApprovedWIP {
            get {
                return ResourceManager.GetString("ApprovedWIP", resourceCulture);
            }
        }
        
        public static string Approver {
            get {
                return ResourceManager.GetString("Approver", resourceCulture);
            }
        }
        
        public static string ApproverAlreadyAddedErrorMessage {
            get {
                return ResourceManager.GetString("ApproverAlreadyAddedErrorMessage", resourceCulture);
            }
        }
        
        public static string Approvers {
            get {
                return ResourceManager.GetString("Approvers", resourceCulture);
            }
        }
        
        public static string APrimaryRateMustBeSelected {
            get {
                return ResourceManager.GetString("APrimaryRateMustBeSelected", resourceCulture);
            }
        }
        
        public static string AProjectMustContainAtLeastOneActiveProjectBeforeAProposalCanBeGenerated {
            get {
                return ResourceManager.GetString("AProjectMustContainAtLeastOneActiveProjectBeforeAProposalCanBeGenerated", resourceCulture);
            }
        }
        
        public static string AProjectMustHaveAProjectManagerBeforeAnInvoiceCanBeRaised {
            get {
                return ResourceManager.GetString("AProjectMustHaveAProjectManagerBeforeAnInvoiceCanBeRaised", resourceCulture);
            }
        }
        
        public static string AProjectMustHaveAtLeastOneContactBeforeAnInvoiceCanBeRaised {
            get {
                return ResourceManager.GetString("AProjectMustHaveAtLeastOneContactBeforeAnInvoiceCanBeRaised", resourceCulture);
            }
        }
        
        public static string AProjectThatContainsActiveOrDraftInvoicesCannotBeChangedToProposal {
            get {
                return ResourceManager.GetString("AProjectThatContainsActiveOrDraftInvoicesCannotBeChangedToProposal", resourceCulture);
            }
        }
        
        public static string AProjectWithStatusProposalDoesNotAllowInvoicing {
            get {
                return ResourceManager.GetString("AProjectWithStatusProposalDoesNotAllowInvoicing", resourceCulture);
            }
        }
        
        public static string AProjectWithStatusXYZDoesNotAllowInvoicing {
            get {
                return ResourceManager.GetString("AProjectWithStatusXYZDoesNotAllowInvoicing", resourceCulture);
            }
        }
        
        public static string AquaticEcology {
            get {
                return ResourceManager.GetString("AquaticEcology", resourceCulture);
            }
        }
        
        public static string Arboriculture {
            get {
                return ResourceManager.GetString("Arboriculture", resourceCulture);
            }
        }
        
        public static string Architect {
            get {
                return ResourceManager.GetString("Architect", resourceCulture);
            }
        }
        
        public static string Architect5Percent {
            get {
                return ResourceManager.GetString("Architect5Percent", resourceCulture);
            }
        }
        
        public static string ArchitectInteriorDesign {
            get {
                return ResourceManager.GetString("ArchitectInteriorDesign", resourceCulture);
            }
        }
        
        public static string ArchitectLandscape {
            get {
                return ResourceManager.GetString("ArchitectLandscape", resourceCulture);
            }
        }
        
        public static string ArchitectsInstructions {
            get {
                return ResourceManager.GetString("ArchitectsInstructions", resourceCulture);
            }
        }
        
        public static string ArchitectTemplate {
            get {
                return ResourceManager.GetString("ArchitectTemplate", resourceCulture);
            }
        }
        
        public static string Architectural {
            get {
                return ResourceManager.GetString("Architectural", resourceCulture);
            }
        }
        
        public static string ArchitecturalWork {
            get {
                return ResourceManager.GetString("ArchitecturalWork", resourceCulture);
            }
        }
        
        public static string Architecture {
            get {
                return ResourceManager.GetString("Architecture", resourceCulture);
            }
        }
        
        public static string Archive {
            get {
                return ResourceManager.GetString("Archive", resourceCulture);
            }
        }
        
        public static string Archived {
            get {
                return ResourceManager.GetString("Archived", resourceCulture);
            }
        }
        
        public static string ArchiveLocation {
            get {
                return ResourceManager.GetString("ArchiveLocation", resourceCulture);
            }
        }
        
        public static string ArchiveNote {
            get {
                return ResourceManager.GetString("ArchiveNote", resourceCulture);
            }
        }
        
        public static string Arent {
            get {
                return ResourceManager.GetString("Arent", resourceCulture);
            }
        }
        
        public static string AreYouSureThatYouWantToDelete {
            get {
                return ResourceManager.GetString("AreYouSureThatYouWantToDelete", resourceCulture);
            }
        }
        
        public static string AreYouSureThatYouWantToRollbackToThePreviousSettings {
            get {
                return ResourceManager.GetString("AreYouSureThatYouWantToRollbackToThePreviousSettings", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteThisX {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteThisX", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToDeleteX {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToDeleteX", resourceCulture);
            }
        }
        
        public static string AreYouSureYouWantToProceed {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToProceed", resourceCulture);
            }
        }
        
        public static string ARPU {
            get {
                return ResourceManager.GetString("ARPU", resourceCulture);
            }
        }
        
        public static string Ascending {
            get {
                return ResourceManager.GetString("Ascending", resourceCulture);
            }
        }
        
        public static string AssetRecording {
            get {
                return ResourceManager.GetString("AssetRecording", resourceCulture);
            }
        }
        
        public static string Assign {
            get {
                return ResourceManager.GetString("Assign", resourceCulture);
            }
        }
        
        public static string Assign_Contact {
            get {
                return ResourceManager.GetString("Assign_Contact", resourceCulture);
            }
        }
        
        public static string Assign_Staff_Leave_Policy_Intro {
            get {
                return ResourceManager.GetString("Assign_Staff_Leave_Policy_Intro", resourceCulture);
            }
        }
        
        public static string Assign_Staff_Member {
            get {
                return ResourceManager.GetString("Assign_Staff_Member", resourceCulture);
            }
        }
        
        public static string Assign_Staff_Public_Holidays_Intro {
            get {
                return ResourceManager.GetString("Assign_Staff_Public_Holidays_Intro", resourceCulture);
            }
        }
        
        public static string Assign_Wip_Postbill_Saving_Message {
            get {
                return ResourceManager.GetString("Assign_Wip_Postbill_Saving_Message", resourceCulture);
            }
        }
        
        public static string Assigned {
            get {
                return ResourceManager.GetString("Assigned", resourceCulture);
            }
        }
        
        public static string AssignedContact {
            get {
                return ResourceManager.GetString("AssignedContact", resourceCulture);
            }
        }

        public static string AssignedTo {
            get {
                return ResourceManager.GetString("AssignedTo", resourceCulture);
            }
        }

        public static string AssignHigherLevel {
            get {
                return ResourceManager.GetString("AssignHigherLevel", resourceCulture);
            }
        }

        public static string AssignStaffForMoreHours {
            get {
                return ResourceManager.GetString("AssignStaffForMoreHours", resourceCulture);
            }
        }

        public static string AssignToInvoice {
            get {
                return ResourceManager.GetString("AssignToInvoice", resourceCulture);
            }
        }

        public static string AssignToTasks {
            get {
                return ResourceManager.GetString("AssignToTasks", resourceCulture);
            }
        }

        public static string AssignWIP {
            get {
                return ResourceManager.GetString("AssignWIP", resourceCulture);
            }
        }

        public static string AssistantPM {
            get {
                return ResourceManager.GetString("AssistantPM", resourceCulture);
            }
        }

        public static string AssistantProjectManager {
            get {
                return ResourceManager.GetString("AssistantProjectManager", resourceCulture);
            }
        }

        public static string Associate {
            get {
                return ResourceManager.GetString("Associate", resourceCulture);
            }
        }

        public static string AStageThatContainsActiveOrDraftInvoicesCannotBeChangedToProposal {
            get {
                return ResourceManager.GetString("AStageThatContainsActiveOrDraftInvoicesCannotBeChangedToProposal", resourceCulture);
            }
        }

        public static string AStageWithFeeTypeXYZDoesNotAllowInvoicing {
            get {
                return ResourceManager.GetString("AStageWithFeeTypeXYZDoesNotAllowInvoicing", resourceCulture);
            }
        }

        public static string At {
            get {
                return ResourceManager.GetString("At", resourceCulture);
            }
        }

        public static string AtCouncil {
            get {
                return ResourceManager.GetString("AtCouncil", resourceCulture);
            }
        }

        public static string AtLeastOneCustomFieldOptionIsRequired {
            get {
                return ResourceManager.GetString("AtLeastOneCustomFieldOptionIsRequired", resourceCulture);
            }
        }

        public static string AtLeastOneRateMustBeSelected {
            get {
                return ResourceManager.GetString("AtLeastOneRateMustBeSelected", resourceCulture);
            }
        }

        public static string AttachedTo {
            get {
                return ResourceManager.GetString("AttachedTo", resourceCulture);
            }
        }

        public static string AttachFile {
            get {
                return ResourceManager.GetString("AttachFile", resourceCulture);
            }
        }

        public static string Attachment {
            get {
                return ResourceManager.GetString("Attachment", resourceCulture);
            }
        }

        public static string Attachments {
            get {
                return ResourceManager.GetString("Attachments", resourceCulture);
            }
        }

        public static string AttachTheUpdatedFileToBeCheckedIn {
            get {
                return ResourceManager.GetString("AttachTheUpdatedFileToBeCheckedIn", resourceCulture);
            }
        }

        public static string AttemptedToPerformAnUnauthorizedOperation {
            get {
                return ResourceManager.GetString("AttemptedToPerformAnUnauthorizedOperation", resourceCulture);
            }
        }

        public static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }

        public static string AttentionContactName {
            get {
                return ResourceManager.GetString("AttentionContactName", resourceCulture);
            }
        }

        public static string AttentionEmail {
            get {
                return ResourceManager.GetString("AttentionEmail", resourceCulture);
            }
        }

        public static string AttentionOf {
            get {
                return ResourceManager.GetString("AttentionOf", resourceCulture);
            }
        }

        public static string AttentionTo {
            get {
                return ResourceManager.GetString("AttentionTo", resourceCulture);
            }
        }

        public static string AttentionToContactEmail {
            get {
                return ResourceManager.GetString("AttentionToContactEmail", resourceCulture);
            }
        }

        public static string AttentionToContactPhone {
            get {
                return ResourceManager.GetString("AttentionToContactPhone", resourceCulture);
            }
        }

        public static string Audit {
            get {
                return ResourceManager.GetString("Audit", resourceCulture);
            }
        }

        public static string AuditDeleteOfficeExpenseNote {
            get {
                return ResourceManager.GetString("AuditDeleteOfficeExpenseNote", resourceCulture);
            }
        }

        public static string AuditDeleteTransactionNote {
            get {
                return ResourceManager.GetString("AuditDeleteTransactionNote", resourceCulture);
            }
        }

        public static string AuditEditOfficeExpenseNote {
            get {
                return ResourceManager.GetString("AuditEditOfficeExpenseNote", resourceCulture);
            }
        }

        public static string AuditLog {
            get {
                return ResourceManager.GetString("AuditLog", resourceCulture);
            }
        }

        public static string AuditNewOfficeExpenseNote {
            get {
                return ResourceManager.GetString("AuditNewOfficeExpenseNote", resourceCulture);
            }
        }

        public static string AuditNewTransactionNote {
            get {
                return ResourceManager.GetString("AuditNewTransactionNote", resourceCulture);
            }
        }

        public static string AuditUpdateTransactionNote {
            get {
                return ResourceManager.GetString("AuditUpdateTransactionNote", resourceCulture);
            }
        }

        public static string AustralianGST {
            get {
                return ResourceManager.GetString("AustralianGST", resourceCulture);
            }
        }

        public static string AUTHORISE_ACCESS {
            get {
                return ResourceManager.GetString("AUTHORISE_ACCESS", resourceCulture);
            }
        }

        public static string Authority {
            get {
                return ResourceManager.GetString("Authority", resourceCulture);
            }
        }

        public static string AuthorityFees {
            get {
                return ResourceManager.GetString("AuthorityFees", resourceCulture);
            }
        }

        public static string AuthorityFees0Percent {
            get {
                return ResourceManager.GetString("AuthorityFees0Percent", resourceCulture);
            }
        }

        public static string Auto_Approval {
            get {
                return ResourceManager.GetString("Auto_Approval", resourceCulture);
            }
        }

        public static string Autoapproval_Tooltip {
            get {
                return ResourceManager.GetString("Autoapproval_Tooltip", resourceCulture);
            }
        }

        public static string AutoAssignCardId {
            get {
                return ResourceManager.GetString("AutoAssignCardId", resourceCulture);
            }
        }

        public static string AutoAssignStaffId {
            get {
                return ResourceManager.GetString("AutoAssignStaffId", resourceCulture);
            }
        }

        public static string AutoConfirm {
            get {
                return ResourceManager.GetString("AutoConfirm", resourceCulture);
            }
        }

        public static string AutoFill {
            get {
                return ResourceManager.GetString("AutoFill", resourceCulture);
            }
        }

        public static string AutomaticallyAddToProjectWhenCreated {
            get {
                return ResourceManager.GetString("AutomaticallyAddToProjectWhenCreated", resourceCulture);
            }
        }

        public static string AutoRenewOnXYZ {
            get {
                return ResourceManager.GetString("AutoRenewOnXYZ", resourceCulture);
            }
        }

        public static string Availability {
            get {
                return ResourceManager.GetString("Availability", resourceCulture);
            }
        }

        public static string Availability_Approvals {
            get {
                return ResourceManager.GetString("Availability_Approvals", resourceCulture);
            }
        }

        public static string AvailabilityApprovals {
            get {
                return ResourceManager.GetString("AvailabilityApprovals", resourceCulture);
            }
        }

        public static string AvailabilityApprovalsDescription {
            get {
                return ResourceManager.GetString("AvailabilityApprovalsDescription", resourceCulture);
            }
        }

        public static string AvailabilityFactor {
            get {
                return ResourceManager.GetString("AvailabilityFactor", resourceCulture);
            }
        }

        public static string AvailabilityFactorDescription {
            get {
                return ResourceManager.GetString("AvailabilityFactorDescription", resourceCulture);
            }
        }

        public static string AvailabilityUpdate {
            get {
                return ResourceManager.GetString("AvailabilityUpdate", resourceCulture);
            }
        }

        public static string AvailabilityUpdated {
            get {
                return ResourceManager.GetString("AvailabilityUpdated", resourceCulture);
            }
        }

        public static string Available {
            get {
                return ResourceManager.GetString("Available", resourceCulture);
            }
        }

        public static string AvailableWithThePIMAddon {
            get {
                return ResourceManager.GetString("AvailableWithThePIMAddon", resourceCulture);
            }
        }

        public static string Availablilty {
            get {
                return ResourceManager.GetString("Availablilty", resourceCulture);
            }
        }

        public static string AvailabliltyHelp {
            get {
                return ResourceManager.GetString("AvailabliltyHelp", resourceCulture);
            }
        }

        public static string Average_Payment_Days {
            get {
                return ResourceManager.GetString("Average_Payment_Days", resourceCulture);
            }
        }

        public static string Average_Value {
            get {
                return ResourceManager.GetString("Average_Value", resourceCulture);
            }
        }

        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }

        public static string Back_To_Edit {
            get {
                return ResourceManager.GetString("Back_To_Edit", resourceCulture);
            }
        }

        public static string Background_MergeContact_AuditMessage {
            get {
                return ResourceManager.GetString("Background_MergeContact_AuditMessage", resourceCulture);
            }
        }

        public static string Background_MergeContact_AuditMessage_Alternate {
            get {
                return ResourceManager.GetString("Background_MergeContact_AuditMessage_Alternate", resourceCulture);
            }
        }

        public static string BackgroundJobBoxMessage_DraftSaved {
            get {
                return ResourceManager.GetString("BackgroundJobBoxMessage_DraftSaved", resourceCulture);
            }
        }

        public static string BackgroundJobBoxMessage_Error_NoException {
            get {
                return ResourceManager.GetString("BackgroundJobBoxMessage_Error_NoException", resourceCulture);
            }
        }

        public static string BackgroundJobBoxMessage_Error_WithException {
            get {
                return ResourceManager.GetString("BackgroundJobBoxMessage_Error_WithException", resourceCulture);
            }
        }

        public static string BackgroundJobBoxMessage_InvoiceFinalised {
            get {
                return ResourceManager.GetString("BackgroundJobBoxMessage_InvoiceFinalised", resourceCulture);
            }
        }

        public static string BackgroundJobBoxMessage_InvoiceInProgress {
            get {
                return ResourceManager.GetString("BackgroundJobBoxMessage_InvoiceInProgress", resourceCulture);
            }
        }

        public static string BackgroundJobBoxMessage_MergeContact_Error_NoException {
            get {
                return ResourceManager.GetString("BackgroundJobBoxMessage_MergeContact_Error_NoException", resourceCulture);
            }
        }

        public static string BackgroundJobBoxMessage_MergeContact_Error_WithException {
            get {
                return ResourceManager.GetString("BackgroundJobBoxMessage_MergeContact_Error_WithException", resourceCulture);
            }
        }

        public static string BackgroundJobBoxMessage_MergeContactFinalized {
            get {
                return ResourceManager.GetString("BackgroundJobBoxMessage_MergeContactFinalized", resourceCulture);
            }
        }

        public static string BackgroundJobBoxMessage_MergeContactInitialize {
            get {
                return ResourceManager.GetString("BackgroundJobBoxMessage_MergeContactInitialize", resourceCulture);
            }
        }

        public static string BackgroundJobBoxMessage_MergeContactInProgress {
            get {
                return ResourceManager.GetString("BackgroundJobBoxMessage_MergeContactInProgress", resourceCulture);
            }
        }

        public static string BackgroundJobBoxMessage_MergeContactInProgress_Related {
            get {
                return ResourceManager.GetString("BackgroundJobBoxMessage_MergeContactInProgress_Related", resourceCulture);
            }
        }

        public static string BackgroundJobMessage_CreateTimesheetFromLeaveFinalised {
            get {
                return ResourceManager.GetString("BackgroundJobMessage_CreateTimesheetFromLeaveFinalised", resourceCulture);
            }
        }

        public static string BackgroundJobMessage_CreateTimesheetFromLeaveHeading {
            get {
                return ResourceManager.GetString("BackgroundJobMessage_CreateTimesheetFromLeaveHeading", resourceCulture);
            }
        }

        public static string BackgroundJobMessage_CreateTimesheetFromLeaveInProgress {
            get {
                return ResourceManager.GetString("BackgroundJobMessage_CreateTimesheetFromLeaveInProgress", resourceCulture);
            }
        }

        public static string BackgroundJobMessage_CreateUnifiedWorkspaceAddingChannels {
            get {
                return ResourceManager.GetString("BackgroundJobMessage_CreateUnifiedWorkspaceAddingChannels", resourceCulture);
            }
        }

        public static string BackgroundJobMessage_CreateUnifiedWorkspaceAddingMembers {
            get {
                return ResourceManager.GetString("BackgroundJobMessage_CreateUnifiedWorkspaceAddingMembers", resourceCulture);
            }
        }

        public static string BackgroundJobMessage_CreateUnifiedWorkspaceFinalised {
            get {
                return ResourceManager.GetString("BackgroundJobMessage_CreateUnifiedWorkspaceFinalised", resourceCulture);
            }
        }

        public static string BackgroundJobMessage_CreateUnifiedWorkspaceStart {
            get {
                return ResourceManager.GetString("BackgroundJobMessage_CreateUnifiedWorkspaceStart", resourceCulture);
            }
        }

        public static string BackTo {
            get {
                return ResourceManager.GetString("BackTo", resourceCulture);
            }
        }

        public static string BackToContacts {
            get {
                return ResourceManager.GetString("BackToContacts", resourceCulture);
            }
        }

        public static string BackToGettingStarted {
            get {
                return ResourceManager.GetString("BackToGettingStarted", resourceCulture);
            }
        }

        public static string BackToSubscription {
            get {
                return ResourceManager.GetString("BackToSubscription", resourceCulture);
            }
        }

        public static string BadDebt {
            get {
                return ResourceManager.GetString("BadDebt", resourceCulture);
            }
        }

        public static string Balance {
            get {
                return ResourceManager.GetString("Balance", resourceCulture);
            }
        }

        public static string Balance_Forward_Date {
            get {
                return ResourceManager.GetString("Balance_Forward_Date", resourceCulture);
            }
        }

        public static string Balance_Forward_Date_Help {
            get {
                return ResourceManager.GetString("Balance_Forward_Date_Help", resourceCulture);
            }
        }

        public static string Balance_remaining {
            get {
                return ResourceManager.GetString("Balance_remaining", resourceCulture);
            }
        }

        public static string BasedOnInvoiceDueDate {
            get {
                return ResourceManager.GetString("BasedOnInvoiceDueDate", resourceCulture);
            }
        }

        public static string Basic {
            get {
                return ResourceManager.GetString("Basic", resourceCulture);
            }
        }

        public static string BasicSetup {
            get {
                return ResourceManager.GetString("BasicSetup", resourceCulture);
            }
        }

        public static string BasicSetupTooltipText {
            get {
                return ResourceManager.GetString("BasicSetupTooltipText", resourceCulture);
            }
        }

        public static string BatchRequests {
            get {
                return ResourceManager.GetString("BatchRequests", resourceCulture);
            }
        }

        public static string BatchUpdateFavorites {
            get {
                return ResourceManager.GetString("BatchUpdateFavorites", resourceCulture);
            }
        }

        public static string BatchUpdateUniqueIds {
            get {
                return ResourceManager.GetString("BatchUpdateUniqueIds", resourceCulture);
            }
        }

        public static string BeforeTimessheetsCanBeCreatedYourStaffRecordMustContactADefaultRate {
            get {
                return ResourceManager.GetString("BeforeTimessheetsCanBeCreatedYourStaffRecordMustContactADefaultRate", resourceCulture);
            }
        }

        public static string Below {
            get {
                return ResourceManager.GetString("Below", resourceCulture);
            }
        }

        public static string Bereavement {
            get {
                return ResourceManager.GetString("Bereavement", resourceCulture);
            }
        }

        public static string BidTwnetyFivePercent {
            get {
                return ResourceManager.GetString("BidTwnetyFivePercent", resourceCulture);
            }
        }

        public static string BidUnsuccessful {
            get {
                return ResourceManager.GetString("BidUnsuccessful", resourceCulture);
            }
        }

        public static string BidWithdrawn {
            get {
                return ResourceManager.GetString("BidWithdrawn", resourceCulture);
            }
        }

        public static string Bill {
            get {
                return ResourceManager.GetString("Bill", resourceCulture);
            }
        }

        public static string Bill_Date {
            get {
                return ResourceManager.GetString("Bill_Date", resourceCulture);
            }
        }

        public static string Bill_Number {
            get {
                return ResourceManager.GetString("Bill_Number", resourceCulture);
            }
        }

        public static string Bill_Page_Office_Tooltip {
            get {
                return ResourceManager.GetString("Bill_Page_Office_Tooltip", resourceCulture);
            }
        }

        public static string Billable {
            get {
                return ResourceManager.GetString("Billable", resourceCulture);
            }
        }

        public static string BillableAndUtilisedInMonth {
            get {
                return ResourceManager.GetString("BillableAndUtilisedInMonth", resourceCulture);
            }
        }

        public static string BillableAndUtilisedInWeek {
            get {
                return ResourceManager.GetString("BillableAndUtilisedInWeek", resourceCulture);
            }
        }

        public static string BillableAndUtilisedThisWeek {
            get {
                return ResourceManager.GetString("BillableAndUtilisedThisWeek", resourceCulture);
            }
        }

        public static string BillableHours {
            get {
                return ResourceManager.GetString("BillableHours", resourceCulture);
            }
        }

        public static string BillableProjectColumnCannotBeBlank {
            get {
                return ResourceManager.GetString("BillableProjectColumnCannotBeBlank", resourceCulture);
            }
        }

        public static string BillableProjectColumnShouldBeYesOrNo {
            get {
                return ResourceManager.GetString("BillableProjectColumnShouldBeYesOrNo", resourceCulture);
            }
        }

        public static string BillCancelled {
            get {
                return ResourceManager.GetString("BillCancelled", resourceCulture);
            }
        }

        public static string BillContact {
            get {
                return ResourceManager.GetString("BillContact", resourceCulture);
            }
        }

        public static string BillDate {
            get {
                return ResourceManager.GetString("BillDate", resourceCulture);
            }
        }

        public static string Billing {
            get {
                return ResourceManager.GetString("Billing", resourceCulture);
            }
        }

        public static string BillingAddress {
            get {
                return ResourceManager.GetString("BillingAddress", resourceCulture);
            }
        }

        public static string BillingAddressCountry {
            get {
                return ResourceManager.GetString("BillingAddressCountry", resourceCulture);
            }
        }

        public static string BillingAddressPostCode {
            get {
                return ResourceManager.GetString("BillingAddressPostCode", resourceCulture);
            }
        }

        public static string BillingAddressState {
            get {
                return ResourceManager.GetString("BillingAddressState", resourceCulture);
            }
        }

        public static string BillingAddressStreet {
            get {
                return ResourceManager.GetString("BillingAddressStreet", resourceCulture);
            }
        }

        public static string BillingAddressStreet2 {
            get {
                return ResourceManager.GetString("BillingAddressStreet2", resourceCulture);
            }
        }
    }
}
