/*
 * Declares one send operation for each kind of email, such as invitations, document sharing,
 * submittals, invoices, password resets and storage warnings. Every member takes an
 * EmailQueueMessage and returns a bool, so callers get only success or failure back. This is the
 * same EmailQueueMessage type that IEmailQueueService queues and processes. Two members take
 * System.Net.Mail attachments in addition to the message.
 */
using System.Collections.Generic;
using System.Net.Mail;
using Bralario.Data.Concrete.Jobs;

namespace Bralario.Business.Common.Abstract
{
    public interface IEmailProcessorService
    {
        bool SendStaffInvitationEmail(EmailQueueMessage message);
        bool SendNewOrganisationEmail(EmailQueueMessage message);
        bool SendEmailForExternalDocumentSharing(EmailQueueMessage message);
        bool SendEmailForExternalBulkDocumentSharing(EmailQueueMessage message);
        bool ResendPortalInvitationEmail(EmailQueueMessage message);
        bool SendStaffEmailTemplate(EmailQueueMessage message);
        bool SendEmailForInternalDocumentSharing(EmailQueueMessage message);
        bool SendEmailForInternalDocumentBulkSharing(EmailQueueMessage message);
        bool SendTrialExpiringSoonEmail(EmailQueueMessage message);
        bool SendCreditCardExpiringEmail(EmailQueueMessage message);
        bool SendForgottenPasswordEmail(EmailQueueMessage message);
        bool SendPortalInvitationEmail(EmailQueueMessage message);
        bool SendNewUserEmail(EmailQueueMessage message);
        bool SendNewLinkEmail(EmailQueueMessage message);
        bool SendApplicationApprovalEmail(EmailQueueMessage message);
        bool SendApplicationApprovedEmail(EmailQueueMessage message);
        /// <summary>
        /// Its name reads as a request rather than a send, but it has the same shape as the other
        /// members: a message in and a bool out.
        /// </summary>
        bool RequestToCheckInDocument(EmailQueueMessage message);
        bool SendCommunicationNotification(EmailQueueMessage message);
        /// <summary>
        /// Takes a List of Attachment objects alongside the message, while
        /// SendEmailForInvoiceSharingPdf takes a single Attachment.
        /// </summary>
        bool SendEmailWithAttachment(EmailQueueMessage message, List<Attachment> attachments);
        bool SendEmailForSubmittalAccepted(EmailQueueMessage message);
        bool SendEmailForNewSubmittal(EmailQueueMessage message);
        bool SendEmailForSubmittalDeclined(EmailQueueMessage message);
        bool SendEmailForSubmittalNotification(EmailQueueMessage message);
        bool SendEmailForProjectContactInvitation(EmailQueueMessage message);
        bool SendEmailForInvoiceShareOnPortal(EmailQueueMessage message);
        bool SendEmailForInvoiceSharingPdf(EmailQueueMessage message, Attachment invoicePdf);
        bool SendGenericSimpleEmail(EmailQueueMessage message);
        bool SendStorageUsageWarningEmail(EmailQueueMessage message);
    }
}
