/*
 * Declares email notifications for document sharing, portal invitations, staff templates, check-in
 * requests, communications, submittals and project contact invitations. Every method except
 * SendStaffEmailTemplate takes a SynergyIdentity for the sender or creator.
 */
using System.Collections.Generic;
using Bralario.Business.Practice.Models;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Communication = Bralario.Models.Communication;

namespace Bralario.Business.Practice.Abstract
{
    public interface IEmailNotificationService
    {
        /// <summary>
        /// The internal sharing variants take an organisation id and slug, while the external ones
        /// take a project id instead.
        /// </summary>
        void SendEmailForInternalDocumentSharing(SynergyIdentity creator, string documentName, long organisationId, string organisationSlug, long documentId, IList<ContactHeader> contacts, string message);

        void SendEmailForExternalDocumentSharing(SynergyIdentity creator, string documentName, long projectId, IList<ContactHeader> contacts, string message);

        void SendStaffEmailTemplate(Staff staff, Template template);

        /// <summary>
        /// InvitationArea and Subject default to null; because they are capitalised, named
        /// arguments must use that exact casing.
        /// </summary>
        void ResendPortalInvitation(SynergyIdentity sender, string senderOrganisationName, long projectId, string externalProjectTitle, Contact contact, string slug, string InvitationArea=null, string Subject=null);

        void SendEmailForInternalBulkDocumentSharing(SynergyIdentity creator, long organisationId, string organisationSlug, ContactHeader contact, IList<Document> documents, string message, string shareSetTitle, string projectName, Contact sender);

        /// <summary>
        /// replyTo and cc default to null here, as they also do on SendEmailWithAttachment.
        /// </summary>
        void SendEmailForExternalBulkDocumentSharing(SynergyIdentity creator, long projectId, List<ContactHeader> contactsToShareWith, IList<Document> documents, string message, string shareSetTitle, string projectName, Contact sender, List<string> replyTo = null, List<string> cc = null);

        void RequestCheckInDocument(SynergyIdentity creator, Contact contact, Document document, string message);

        void SendCommunicationNotification(SynergyIdentity sender, string senderOrganisationName, long projectId, long organisationId, string externalProjectTitle, Contact contact, Communication communication);

        void SendEmailWithAttachment(SynergyIdentity creator, List<Document> documents, string slug, List<ContactHeader> contactsToNotify, string message, long organisationId, List<string> replyTo = null, List<string> cc = null);

        void SendEmailForSubmittalAccepted(SynergyIdentity creator, Contact contact, string message, Submittal submittal);

        void SendEmailForNewSubmittalCreated(SynergyIdentity creator, Submittal submittal);

        /// <summary>
        /// Takes a single contact id and a comment string for the approval or decline.
        /// </summary>
        void SendEmailForSubmittalNotification(SynergyIdentity creator, Submittal submittal, long ContactId, string commentForApprovalOrDecline);

        void SendEmailForSubmittalDeclined(SynergyIdentity creator, Contact acceptedBy, string message, Submittal submittal);

        void SendEmailForProjectContactInvitation(SynergyIdentity creator, ProjectContactInvitation projectContactInvitation);
    }
}
