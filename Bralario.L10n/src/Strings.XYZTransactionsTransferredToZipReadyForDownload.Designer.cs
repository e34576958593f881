namespace Bralario.L10n
{
    public partial class Strings {
        
        public static string XYZTransactionsTransferredFromProjectABCToPQRProjectSTUStage {
            get {
                return ResourceManager.GetString("XYZTransactionsTransferredFromProjectABCToPQRProjectSTUStage", resourceCulture);
            }
        }
        
        public static string XYZTransactionsTransferredToABCStage {
            get {
                return ResourceManager.GetString("XYZTransactionsTransferredToABCStage", resourceCulture);
            }
        }
        
        public static string XYZTransactionsWereLocked {
            get {
                return ResourceManager.GetString("XYZTransactionsWereLocked", resourceCulture);
            }
        }
        
        public static string XYZTransactionsWereManuallyChangedtToApproved {
            get {
                return ResourceManager.GetString("XYZTransactionsWereManuallyChangedtToApproved", resourceCulture);
            }
        }
        
        public static string XYZTransactionsWereQueried {
            get {
                return ResourceManager.GetString("XYZTransactionsWereQueried", resourceCulture);
            }
        }
        
        public static string XYZTransactionsWereReturnedToWip {
            get {
                return ResourceManager.GetString("XYZTransactionsWereReturnedToWip", resourceCulture);
            }
        }
        
        public static string XYZTransactionsWereWrittenOff {
            get {
                return ResourceManager.GetString("XYZTransactionsWereWrittenOff", resourceCulture);
            }
        }
        
        public static string XYZWasAdded {
            get {
                return ResourceManager.GetString("XYZWasAdded", resourceCulture);
            }
        }
        
        public static string XYZWasAddedToProjectContacts {
            get {
                return ResourceManager.GetString("XYZWasAddedToProjectContacts", resourceCulture);
            }
        }
        
        public static string XYZWasChangedEffectiveFrom {
            get {
                return ResourceManager.GetString("XYZWasChangedEffectiveFrom", resourceCulture);
            }
        }
        
        public static string XYZWasChangedToABC {
            get {
                return ResourceManager.GetString("XYZWasChangedToABC", resourceCulture);
            }
        }
        
        public static string XYZWasCreated {
            get {
                return ResourceManager.GetString("XYZWasCreated", resourceCulture);
            }
        }
        
        public static string XYZWasDeleted {
            get {
                return ResourceManager.GetString("XYZWasDeleted", resourceCulture);
            }
        }
        
        public static string XYZWasNotDeletedAsABC {
            get {
                return ResourceManager.GetString("XYZWasNotDeletedAsABC", resourceCulture);
            }
        }
        
        public static string XYZWasProcessed {
            get {
                return ResourceManager.GetString("XYZWasProcessed", resourceCulture);
            }
        }
        
        public static string XYZWasRemoved {
            get {
                return ResourceManager.GetString("XYZWasRemoved", resourceCulture);
            }
        }
        
        public static string XYZWasSetAsABC {
            get {
                return ResourceManager.GetString("XYZWasSetAsABC", resourceCulture);
            }
        }
        
        public static string XYZWasUpdated {
            get {
                return ResourceManager.GetString("XYZWasUpdated", resourceCulture);
            }
        }
        
        public static string XYZWasUpdatedToBe {
            get {
                return ResourceManager.GetString("XYZWasUpdatedToBe", resourceCulture);
            }
        }
        
        public static string XZYWasImported {
            get {
                return ResourceManager.GetString("XZYWasImported", resourceCulture);
            }
        }
        
        public static string Year {
            get {
                return ResourceManager.GetString("Year", resourceCulture);
            }
        }
        
        public static string Years {
            get {
                return ResourceManager.GetString("Years", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        public static string YesCommaDelete {
            get {
                return ResourceManager.GetString("YesCommaDelete", resourceCulture);
            }
        }
        
        public static string Yesterday {
            get {
                return ResourceManager.GetString("Yesterday", resourceCulture);
            }
        }
        
        public static string You {
            get {
                return ResourceManager.GetString("You", resourceCulture);
            }
        }
        
        public static string YouAreCurrentlyViewingThePortalAs {
            get {
                return ResourceManager.GetString("YouAreCurrentlyViewingThePortalAs", resourceCulture);
            }
        }
        
        public static string YouAreNotAllowedToViewOrganisationBecause {
            get {
                return ResourceManager.GetString("YouAreNotAllowedToViewOrganisationBecause", resourceCulture);
            }
        }
        
        public static string YouAreNotLinkedToAnyOrganisations {
            get {
                return ResourceManager.GetString("YouAreNotLinkedToAnyOrganisations", resourceCulture);
            }
        }
        
        public static string YouCanCopyAndPasteTagsWithCommaDelimitedForMultipleTags {
            get {
                return ResourceManager.GetString("YouCanCopyAndPasteTagsWithCommaDelimitedForMultipleTags", resourceCulture);
            }
        }
        
        public static string YouCannotDeleteProfileIfSubscriptionOwner {
            get {
                return ResourceManager.GetString("YouCannotDeleteProfileIfSubscriptionOwner", resourceCulture);
            }
        }
        
        public static string YouCannotHaveMoreStaffThanLicenses {
            get {
                return ResourceManager.GetString("YouCannotHaveMoreStaffThanLicenses", resourceCulture);
            }
        }
        
        public static string YouCannotPutMoreThanOneDayLeave {
            get {
                return ResourceManager.GetString("YouCannotPutMoreThanOneDayLeave", resourceCulture);
            }
        }
        
        public static string YouCantBulkFinaliseCredits {
            get {
                return ResourceManager.GetString("YouCantBulkFinaliseCredits", resourceCulture);
            }
        }
        
        public static string YouDoNotHavePermissionToActivateStaff {
            get {
                return ResourceManager.GetString("YouDoNotHavePermissionToActivateStaff", resourceCulture);
            }
        }
        
        public static string YouDoNotHavePermissionToDeactivateStaff {
            get {
                return ResourceManager.GetString("YouDoNotHavePermissionToDeactivateStaff", resourceCulture);
            }
        }
        
        public static string YouDontHaveAccessPermissionToUpdateThisDocument {
            get {
                return ResourceManager.GetString("YouDontHaveAccessPermissionToUpdateThisDocument", resourceCulture);
            }
        }
        
        public static string YouDontHavePermissionToCopyLastTimesheet {
            get {
                return ResourceManager.GetString("YouDontHavePermissionToCopyLastTimesheet", resourceCulture);
            }
        }
        
        public static string YouDontHavePermissionToCreatePurchaseOrder {
            get {
                return ResourceManager.GetString("YouDontHavePermissionToCreatePurchaseOrder", resourceCulture);
            }
        }
        
        public static string YouDontHavePermissionToEditPurchaseOrder {
            get {
                return ResourceManager.GetString("YouDontHavePermissionToEditPurchaseOrder", resourceCulture);
            }
        }
        
        public static string YouDontHavePermissionToFinalisePurchaseOrder {
            get {
                return ResourceManager.GetString("YouDontHavePermissionToFinalisePurchaseOrder", resourceCulture);
            }
        }
        
        public static string YouDontHavePermissionToPerformThisAction {
            get {
                return ResourceManager.GetString("YouDontHavePermissionToPerformThisAction", resourceCulture);
            }
        }
        
        public static string YouHaveAttemptedToAccessAPageOrPerformAnActionOutsideYourPermissions {
            get {
                return ResourceManager.GetString("YouHaveAttemptedToAccessAPageOrPerformAnActionOutsideYourPermissions", resourceCulture);
            }
        }
        
        public static string YouHaveBeenAddedToProject {
            get {
                return ResourceManager.GetString("YouHaveBeenAddedToProject", resourceCulture);
            }
        }
        
        public static string YouHaveBeenGrantedPortalAccessForProject {
            get {
                return ResourceManager.GetString("YouHaveBeenGrantedPortalAccessForProject", resourceCulture);
            }
        }
        
        public static string YouHaveBeenLoggedOutLogInToTheProfileAttachedToTheInvitation {
            get {
                return ResourceManager.GetString("YouHaveBeenLoggedOutLogInToTheProfileAttachedToTheInvitation", resourceCulture);
            }
        }
        
        public static string YouHaveUnsavedChanges {
            get {
                return ResourceManager.GetString("YouHaveUnsavedChanges", resourceCulture);
            }
        }
        
        public static string Your_Connects {
            get {
                return ResourceManager.GetString("Your_Connects", resourceCulture);
            }
        }
        
        public static string Your_organization_is_being_created {
            get {
                return ResourceManager.GetString("Your_organization_is_being_created", resourceCulture);
            }
        }
        
        public static string YourBillsTotalExceedPOTotal {
            get {
                return ResourceManager.GetString("YourBillsTotalExceedPOTotal", resourceCulture);
            }
        }
        
        public static string YourBulkInvoicesHaveCompletedFinalising {
            get {
                return ResourceManager.GetString("YourBulkInvoicesHaveCompletedFinalising", resourceCulture);
            }
        }
        
        public static string YourBulkInvoicesHaveCompletedFinalisingAndSending {
            get {
                return ResourceManager.GetString("YourBulkInvoicesHaveCompletedFinalisingAndSending", resourceCulture);
            }
        }
        
        public static string YourBulkInvoicesHaveCompletedSending {
            get {
                return ResourceManager.GetString("YourBulkInvoicesHaveCompletedSending", resourceCulture);
            }
        }
        
        public static string YourCalendarHasAdjustedHours {
            get {
                return ResourceManager.GetString("YourCalendarHasAdjustedHours", resourceCulture);
            }
        }
        
        public static string YourDraftInvoicesHaveBeenSuccessfullyCreated {
            get {
                return ResourceManager.GetString("YourDraftInvoicesHaveBeenSuccessfullyCreated", resourceCulture);
            }
        }
        
        public static string YourSubscriptionWithAValidCreditCard {
            get {
                return ResourceManager.GetString("YourSubscriptionWithAValidCreditCard", resourceCulture);
            }
        }
        
        public static string ZendeskValidateAllEmails {
            get {
                return ResourceManager.GetString("ZendeskValidateAllEmails", resourceCulture);
            }
        }
        
        public static string Zipcode {
            get {
                return ResourceManager.GetString("Zipcode", resourceCulture);
            }
        }
        
        public static string ZipFailed {
            get {
                return ResourceManager.GetString("ZipFailed", resourceCulture);
            }
        }
        
        public static string ZipNotReady {
            get {
                return ResourceManager.GetString("ZipNotReady", resourceCulture);
            }
        }
        
        public static string ZipReadyForDownload {
            get {
                return ResourceManager.GetString("ZipReadyForDownload", resourceCulture);
            }
        }
    }
}
