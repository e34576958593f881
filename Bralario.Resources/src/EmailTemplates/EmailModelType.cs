namespace Bralario.Resources.EmailTemplates
{
    /// <summary>
    /// Names the model class that an email's JSON model is read into before its template is
    /// rendered; one member per model class of this folder.
    /// </summary>
    public enum EmailModelType
    {
        DailyNotificationEmailType,
        ImmediateNotificationEmailType,
        SubscriptionPaymentType,
        SubscriptionPaymentDetailsType,
        NewUserType,
        EmailDomainValidationType,
        NewLinkEmailType,
        CreditCardExpiresSoonType,
        ForgotPasswordType,
        StaffInvitationType,
        DocSharingType,
        BulkDocumentSharingType,
        PortalInvitationType,
        NewOrganisationSetupType,
        ApplicationApprovalType,
        ApplicationApprovedType,
        TrialAccountExpiresSoonType,
        RequestToCheckInDocumentType,
        CommunicationNotificationType,
        SendDocumentType,
        submittalType,
        ProjectContactInvitationType,
        InvoicePortalSharingType,
        InvoiceSharingEmailPdfType,
        GenericSimpleEmailType,
        StorageUsageWarningType,
        SubscriptionsCreditsExpiresType,
        SubscriptionAddonExpiresType
    }
}
