/*
 * Declares builders that turn recipient, sender, link and content values into an EmailSend for
 * each kind of notification: account setup, password reset, document sharing, portal invitations,
 * billing and trial warnings, submittals, application approval, invoices and storage usage. None
 * of the builders takes a mail sender, so the EmailSend they return can be queued through
 * IEmailScheduleRepository.ScheduleForStandalone. The last five members read, create, update and
 * delete stored EmailTemplate records, and each one is scoped by organisationId.
 */
using System;
using System.Linq;
using Bralario.Models;
using ExternalResources = Bralario.Resources;
using Bralario.Resources.EmailTemplates;
using Submittal = Bralario.Resources.EmailTemplates.Submittal;

namespace Bralario.Data.Abstract
{
    public interface IEmailTemplateRepository
    {
        EmailSend NewOrganisationSetup(string baseUrl, string userName, string OrganisationName, string ownerEmail, string slug);
        EmailSend NewUser(string baseUrl, string userName, string email, string token, string slug);
        EmailSend NewLinkEmail(string baseUrl, string userName, string email, string token);
        EmailSend ForgotPassword(string baseUrl, string email, string token, string userFromEmail);
        EmailSend NewStaff(string baseUrl, string senderName, string orgName, string email, string firstName, string userName, string token, string slug);
        /// <summary>
        /// The external sharing builders take a projectId. The internal ones take organisationId,
        /// an organisation slug and, for a single document, a documentId.
        /// </summary>
        EmailSend SendExternalDocumentSharing(string baseUrl, string senderName, string documentName, long projectId, string firstName, string email, string message);

        EmailSend SendInternalDocumentSharing(string baseUrl, string senderName, string documentName, long organisationId, string organisationSlug, long documentId, string firstName, string email, string message);
        EmailSend StaffTemplate(string templateRazorSyntax, string templateName, string firstName, string lastName, string fullName, string email);
        /// <summary>
        /// InvitationArea and Subject are optional and default to null, so callers that don't need
        /// them can leave them out.
        /// </summary>
        EmailSend PortalInvitation(string baseUrl, string senderName, string senderFirstName, string senderOrganisationName, long projectId, string externalProjectTitle, string recipientFullName, string recipientEmailAddress, string token, string slug, string InvitationArea = null, string Subject =null);

        /// <summary>
        /// expiryDate is nullable while subscriptionExpiryDate is required, so this warning can be
        /// built even when no card expiry date is known.
        /// </summary>
        EmailSend CreditCardExpiresSoon(string baseUrl, string senderName, string orgName, string slug, string email, DateTime? expiryDate, DateTime subscriptionExpiryDate);
        EmailSend TrialAccountExpiresSoon(string baseUrl, string senderName, string orgName, string email, DateTime expiry, string orgSlug);
        /// <summary>
        /// The bulk variants take a List of DocumentSummary plus a share-set title and project
        /// name, instead of one documentName. Only the external variant takes a LogoUrl.
        /// </summary>
        EmailSend SendInternalDocumentBulkSharing(string baseUrl, string senderName, System.Collections.Generic.List<DocumentSummary> documents, long organisationId, string organisationSlug, string firstName, string email, string message, string shareSetTitle, string projectName, string SenderFirstName, string SenderLastName, string SenderOrganisationName);
        EmailSend SendExternalBulkDocumentSharing(string baseUrl, string senderName, long projectId, System.Collections.Generic.List<DocumentSummary> documents, string firstName, string email, string message, string shareSetTitle, string projectName, string SenderFirstName, string SenderLastName, string SenderOrganisationName, string LogoUrl);

        EmailSend RequestCheckInDocument(string baseUrl, string slug, string senderName, DocumentSummary document, string firstName, string email, string message, string projectName);
        EmailSend SendCommunicationNotification(string baseUrl, string slug, string senderName, string organisationName, long projectId, long organisationId, string externalProjectName, string recipientName, bool isStaff, string recipientEmail, CommunicationSummary communicationSummary);

        EmailSend SendEmailWithAttachment(string baseUrl, string senderName, string documentName, string slug, string firstName, string email, string message, long fileCount, string orgName, string subject, string senderEmail);
        EmailSend SubmittalAccepted(string baseUrl, Submittal submittal);
        EmailSend SubmittalCreated(string baseUrl, Submittal submittal);
        EmailSend SubmittalDeclined(string baseUrl, Submittal submittal);
        EmailSend SubmittalEmailNotification(string baseUrl, Submittal submittal);
        EmailSend SendEmailForProjectContactInvitation(string baseUrl, string slug, string senderName, long projectId, string firstName, string email, string message);

        EmailSend ApplicationApproval(string baseUrl, string sendTo, string ownerEmail, string companyName, string applicationId, string applicationUrl, string applicationName);
        /// <summary>
        /// This builder takes baseDeveloperUrl rather than the baseUrl taken by most other
        /// builders.
        /// </summary>
        EmailSend ApplicationApproved(string baseDeveloperUrl, string sendTo, string applicationName);

        EmailSend SendEmailForInvoiceShareOnPortal(string baseUrl, string senderName, string orgName, string logoURL, string invoiceNumber, string projectName, long projectId, string projectNumber, string invoiceTotalIncTax, string portalUrl);
        EmailSend SendEmailForInvoiceShareEmailPdf(string baseUrl, string senderName, string senderFirstName, string senderEmail, string orgName, string logoURL, string invoiceNumber, string projectName, long projectId, string projectNumber, string message, string invoiceTotalIncTax);

        /// <summary>
        /// SendGenericSimpleEmail and SendDocument take no base URL, unlike most other builders.
        /// </summary>
        EmailSend SendGenericSimpleEmail(string recipientEmail, string subject, string message);
        EmailSend SendDocument(string senderName, string firstName, string email, string message, string orgName, string subject, string logoURL);

        /// <summary>
        /// allocatedStorageGB is a whole number while usedStorageGB is a decimal, so a value such
        /// as 12.5 used of 20 allocated can be passed.
        /// </summary>
        EmailSend SendStorageUsageWarning(string recipientName, string subscriptionPageUrl, string organisationName, long allocatedStorageGB, decimal usedStorageGB);

        /// <summary>
        /// The result is IQueryable, so a caller can add further filtering or paging before the
        /// query is run.
        /// </summary>
        IQueryable<EmailTemplate> GetTemplates(long organisationId, EmailTemplatesCriteria criteria);
        EmailTemplate GetById(long organisationId, long id);
        /// <summary>
        /// Create and Update also take a callback that receives the EmailTemplate.
        /// </summary>
        EmailTemplate Create(long organisationId, EmailTemplate template, Action<EmailTemplate> onCreate);
        EmailTemplate Update(long organisationId, EmailTemplate template, Action<EmailTemplate> onUpdate);
        EmailTemplate Delete(long organisationId, long id);
    }
}
