/*
 * Builds the data for notification emails and hands each one to the email queue service instead of
 * sending mail itself. Each public method collects a string-keyed dictionary of values, usually
 * the current user's base URL plus sender, recipient and document or submittal details, and ends
 * with one SendQueueEmail call tagged with a JobQueueType. Document lists, communications and
 * submittals are first reduced to summary models and serialized to JSON strings, so the payload
 * holds only flat values. The per-contact methods queue one job per recipient, while the bulk and
 * attachment methods queue a single job with comma-joined addresses.
 */
using Newtonsoft.Json;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Models;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.Resources;
using Bralario.Resources.EmailTemplates;
using Bralario.Identity.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Web;
using Document = Bralario.Models.Document;
using Submittal = Bralario.Models.Submittal;
using Communication = Bralario.Models.Communication;
using ProjectContactInvitation = Bralario.Models.ProjectContactInvitation;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Business.Practice.Concrete
{
    public class EmailNotificationService : IEmailNotificationService
    {
        /// <summary>
        /// Used for the lookups behind each payload: contacts by user name or id, projects and
        /// their manager contact, staff, and the user profile token for portal invitations.
        /// </summary>
        private IDatabaseUnitOfWork _db;
        /// <summary>
        /// Supplies CurrentUser.BaseUrl, which goes into every payload this class builds except the
        /// staff template test.
        /// </summary>
        private ITableUnitOfWork _table;
        /// <summary>
        /// Every method ends by passing its dictionary and job type here; this class never sends
        /// mail directly.
        /// </summary>
        private IEmailQueueService _emailProcessorService;
        private IUserIdentityService _userIdentityService;

        public EmailNotificationService(IDatabaseUnitOfWork db, ITableUnitOfWork table, IEmailQueueService emailProcessor, IUserIdentityService userIdentityService)
        {
            _db = db;
            _table = table;
            _emailProcessorService = emailProcessor;
            _userIdentityService = userIdentityService;
        }

        #region External Portal

        /// <summary>
        /// Queues one separate job per contact, each with its own FirstName and Email, so an empty
        /// contact list queues nothing.
        /// </summary>
        public void SendEmailForExternalDocumentSharing(SynergyIdentity creator,
            string documentName, long projectId, IList<ContactHeader> contacts, string message)
        {
            foreach (ContactHeader contact in contacts)
            {
                // FirstName holds the contact's full Name when a first name is present, and an
                // empty string otherwise, so a contact known only by company or email gets no
                // personal name in the message.
                var values = new Dictionary<string, object>
                {
                    {"BaseUrl",  _table.CurrentUser.BaseUrl},
                    {"SenderName", creator.DisplayName},
                    {"DocumentName", documentName},
                    {"ProjectId", projectId},
                    {"FirstName",!string.IsNullOrEmpty(contact.FirstName) ? contact.Name : ""},
                    {"Email", contact.Email },
                    {"Message", message}
                };
                _emailProcessorService.SendQueueEmail(JobQueueType.EmailNotificationForExternalSharingOfDocument, values, creator);
            }
        }

        /// <summary>
        /// Queues a single job for all recipients at once, in contrast to the per-contact method
        /// above.
        /// </summary>
        public void SendEmailForExternalBulkDocumentSharing(SynergyIdentity creator, long projectId,
            List<ContactHeader> contactsToShareWith, IList<Document> documents, string message, string shareSetTitle, string projectName, Contact sender, List<string> replyTo = null, List<string> cc = null)
        {
            var values = new Dictionary<string, object>();

            var documentModels = new List<DocumentSummary>();
            // Each document is reduced to its Id, Name, OrganisationId and Extension, and the
            // whole list is stored as one JSON string under "Documents".
            foreach (var document in documents)
                documentModels.Add(new DocumentSummary
                {
                    Id = document.Id,
                    Name = document.Name,
                    OrganisationId = document.OrganisationId,
                    Extension = document.Extension
                });

            values.Add("BaseUrl", _table.CurrentUser.BaseUrl);
            values.Add("SenderName", creator.DisplayName);
            values.Add("Documents", JsonConvert.SerializeObject(documentModels));
            values.Add("ProjectId", projectId);
            // Addresses are joined with a bare comma, so two contacts give both emails separated
            // by one comma with no space; an empty contact list gives an empty RecipientEmails
            // value.
            var emails = contactsToShareWith.Select(eachContact => eachContact.Email).ToList();
            values.Add("RecipientEmails", string.Join(",", emails));
            values.Add("Message", message);
            values.Add("ShareSetTitle", shareSetTitle);
            values.Add("ProjectName", projectName);
            values.Add("SenderFirstName", sender.FirstName);
            values.Add("SenderLastName", sender.LastName);
            // Reads sender.Organisation.Name, so the sender contact must have its Organisation
            // loaded.
            values.Add("SenderOrganisationName", sender.Organisation.Name);
            values.Add("SenderEmail", sender.Email);
            values.Add("OrganisationId", sender.OrganisationId);
            // Cc is added only when the list has at least one entry, so an empty list leaves the
            // key out entirely.
            if (cc != null && cc.Count > 0)
            {
                var uniqueCCs = string.Join(",", cc);
                values.Add("Cc", uniqueCCs);
            }
            // ReplyTo is added whenever the list is non-null, so an empty list adds an empty
            // string rather than leaving the key out.
            if (replyTo != null)
            {
                var uniqueReplyTo = string.Join(",", replyTo);
                values.Add("ReplyTo", uniqueReplyTo);
            }
            _emailProcessorService.SendQueueEmail(JobQueueType.EmailNotificationForExternalShareSet, values, creator);
        }
        #endregion

        #region Internal Portal

        /// <summary>
        /// Same per-contact pattern as the external version, but the payload carries organisation
        /// slug and document id instead of a project id.
        /// </summary>
        public void SendEmailForInternalDocumentSharing(SynergyIdentity creator,
            string documentName, long organisationId, string organisationSlug, long documentId, IList<ContactHeader> contacts, string message)
        {
            foreach (ContactHeader contact in contacts)
            {
                var values = new Dictionary<string, object>
                {
                    {"BaseUrl",  _table.CurrentUser.BaseUrl},
                    {"SenderName", creator.DisplayName},
                    {"DocumentName", documentName},
                    {"OrganisationId", organisationId},
                    {"OrganisationSlug", organisationSlug},
                    {"DocumentId", documentId},
                    {"FirstName",!string.IsNullOrEmpty(contact.FirstName) ? contact.Name : ""},
                    {"Email", contact.Email },
                    {"Message", message}
                };
                _emailProcessorService.SendQueueEmail(JobQueueType.EmailNotificationInternalSharingOfDocument, values, creator);
            }
        }

        /// <summary>
        /// Sends the share set to one contact, putting that contact's own FirstName and Email into
        /// the payload rather than a joined address list.
        /// </summary>
        public void SendEmailForInternalBulkDocumentSharing(SynergyIdentity creator,
            long organisationId, string organisationSlug, ContactHeader contact, IList<Document> documents, string message, string shareSetTitle, string projectName, Contact sender)
        {
            var values = new Dictionary<string, object>();

            var documentModels = new List<DocumentSummary>();
            foreach (var document in documents)
                documentModels.Add(new DocumentSummary
                {
                    Id = document.Id,
                    Name = document.Name,
                    OrganisationId = document.OrganisationId,
                    Extension = document.Extension
                });

            values.Add("BaseUrl", _table.CurrentUser.BaseUrl);
            values.Add("SenderName", creator.DisplayName);
            values.Add("Documents", JsonConvert.SerializeObject(documentModels));
            values.Add("organisationId", organisationId);
            values.Add("OrganisationSlug", organisationSlug);
            values.Add("FirstName", contact.FirstName);
            values.Add("Email", contact.Email);
            values.Add("Message", message);
            values.Add("ShareSetTitle", shareSetTitle);
            values.Add("ProjectName", projectName);
            values.Add("SenderFirstName", sender.FirstName);
            values.Add("SenderLastName", sender.LastName);
            values.Add("SenderOrganisationName", sender.Organisation.Name);
            _emailProcessorService.SendQueueEmail(JobQueueType.EmailNotificationForInternalShareSet, values, creator);
        }

        /// <summary>
        /// Queues a test send of a stored template to one staff member; the whole Staff object goes
        /// into the values alongside its flattened name and email fields.
        /// </summary>
        public void SendStaffEmailTemplate(Staff staff, Template template)
        {
            var values = new Dictionary<string, object>
            {
                {"TemplateRazorSyntax",  template.RazorSyntax},
                {"TemplateName",  template.Name},
                {"Staff", staff },
                {"FirstName", staff.FirstName },
                {"LastName", staff.LastName },
                {"FullName", staff.FullName },
                {"Email", staff.Email }
            };

            // No sender identity is passed, and the template name is given as an extra argument to
            // the queue call.
            _emailProcessorService.SendQueueEmail(JobQueueType.EmailTestTemplate, values, null, template.Name);
        }

        /// <summary>
        /// Resends a portal invitation to one contact, with an access token read from the user
        /// profiles and no sender identity on the queued job.
        /// </summary>
        public void ResendPortalInvitation(SynergyIdentity sender, string senderOrganisationName, long projectId, string externalProjectTitle, Contact contact,
            string slug, string InvitationArea = null, string Subject = null)
        {
            // Companies are addressed by Name, people by first and last name joined with a space.
            var recipientName = contact.IsCompany
                ? contact.Name
                : $"{contact.FirstName} {contact.LastName}";
            // The token is placed in the payload as-is for the queue job to use.
            var userToken = _db.UserProfiles.GetToken(contact);

            var values = new Dictionary<string, object>
            {
                {"BaseUrl",  _table.CurrentUser.BaseUrl},
                {"SenderName", sender.FullName},
                {"SenderFirstName", sender.FirstName},
                {"SenderOrganisationName", senderOrganisationName},
                {"ProjectId", projectId},
                {"ExternalProjectTitle", externalProjectTitle},
                {"RecipientFullName",  recipientName},
                {"RecipientEmailAddress", contact.Email},
                {"Token", userToken},
                {"Slug",  slug},
                {"InvitationArea", InvitationArea },
                {"Subject", Subject }
            };
            _emailProcessorService.SendQueueEmail(JobQueueType.EmailNotificationForPortalInvitation, values, null);
        }

        /// <summary>
        /// Asks one contact to check a document back in; the document summary here also carries
        /// ProjectId, StaffId and ContactId so the message can refer to what the file belongs to.
        /// </summary>
        public void RequestCheckInDocument(SynergyIdentity creator, Contact contact, Document document, string message)
        {
            DocumentSummary documentModel = new DocumentSummary();
            documentModel = new DocumentSummary
            {
                Id = document.Id,
                Name = document.Name,
                OrganisationId = document.OrganisationId,
                Extension = document.Extension,
                ProjectId = document.ProjectId,
                StaffId = document.StaffId,
                ContactId = document.ContactId
            };

            // Unlike the sharing methods, FirstName here is the contact's FirstName itself, or an
            // empty string when it is blank.
            var values = new Dictionary<string, object>
            {
                {"BaseUrl",  _table.CurrentUser.BaseUrl},
                {"Slug",  document.Organisation.Slug},
                {"SenderName", creator.FullName},
                {"Document", JsonConvert.SerializeObject(documentModel)},
                {"FirstName", !string.IsNullOrEmpty(contact.FirstName) ? contact.FirstName : ""},
                {"Email", contact.Email},
                {"Message", message },
            };

            _emailProcessorService.SendQueueEmail(JobQueueType.RequestCheckInFile, values, creator);
        }

        /// <summary>
        /// Notifies one contact about a communication; the communication is wrapped in a
        /// CommunicationSummary and serialized as one JSON string.
        /// </summary>
        public void SendCommunicationNotification(SynergyIdentity sender, string senderOrganisationName, long projectId, long organisationId, string externalProjectTitle, Contact contact, Communication communication)
        {
            var values = new Dictionary<string, object>();
            var communicationModel = new CommunicationSummary(communication);

            values.Add("BaseUrl", _table.CurrentUser.BaseUrl);
            values.Add("Slug", communication.Organisation.Slug);
            values.Add("SenderName", sender.DisplayName);
            values.Add("SenderOrganisationName", senderOrganisationName);
            values.Add("ProjectId", projectId);
            values.Add("OrganisationId", organisationId);
            values.Add("ExternalProjectTitle", externalProjectTitle);
            values.Add("RecipientFullName", contact.Name);
            values.Add("RecipientEmailAddress", contact.Email);
            // IsStaff is passed through so the queued job can tell staff recipients from others.
            values.Add("IsStaff", contact.IsStaff);
            values.Add("CommunicationSummary", JsonConvert.SerializeObject(communicationModel, new JsonSerializerSettings { MaxDepth = 10 }));

            _emailProcessorService.SendQueueEmail(JobQueueType.CommunicationNotification, values, sender);
        }

        /// <summary>
        /// Queues one job that sends the given documents to every listed contact, with a subject
        /// taken from what the documents belong to.
        /// </summary>
        public void SendEmailWithAttachment(SynergyIdentity creator, List<Document> documents, string slug, List<ContactHeader> contactsToNotify, string message, long organisationId, List<string> replyTo = null, List<string> cc = null)
        {
            var values = new Dictionary<string, object>();
            var subject = string.Empty;
            var documentModel = new List<DocumentSummary>();
            foreach (var document in documents)
            {
                // Container and UniqueName carry the organisation slug and current version, which
                // the other summaries in this class do not include.
                documentModel.Add(new DocumentSummary
                {
                    Id = document.Id,
                    Name = document.Name,
                    OrganisationId = document.OrganisationId,
                    Extension = document.Extension,
                    Container = document.Organisation.Slug,
                    UniqueName = document.CurrentVersion
                });

                // Lookups happen only while subject is still blank, so the first document that
                // yields a name decides it; for example, if the first document has only ContactId
                // 5 and the second has ProjectId 7, contact 5's name becomes the subject and
                // project 7 is never read.
                if (string.IsNullOrWhiteSpace(subject))
                {
                    // Within one document the project is tried first, then the contact, then the
                    // staff member.
                    if (document.ProjectId.HasValue)
                    {
                        // A missing record gives null, which counts as blank, so the next document
                        // is tried; if none gives a name the subject stays empty or null.
                        subject = _db.Projects.GetById(document.ProjectId.GetValueOrDefault())?.Name;
                    }
                    else if (document.ContactId.HasValue)
                    {
                        subject = _db.Contacts.GetById(document.ContactId.GetValueOrDefault())?.Name;
                    }
                    else if (document.StaffId.HasValue)
                    {
                        subject = _db.Staff.GetById(organisationId, document.StaffId.GetValueOrDefault())?.Name;
                    }
                }
            }

            values.Add("BaseUrl", _table.CurrentUser.BaseUrl);
            values.Add("Slug", slug);
            values.Add("SenderName", creator.DisplayName);
            values.Add("SenderEmail", creator.Email);
            values.Add("Documents", JsonConvert.SerializeObject(documentModel));
            values.Add("Message", message);
            values.Add("OrganisationId", organisationId);
            values.Add("Subject", subject);
            // All recipients share one job, their emails joined by commas with no spaces.
            var emails = contactsToNotify.Select(eachContact => eachContact.Email).ToList();
            var uniqueEmailsAddress = string.Join(",", emails);
            values.Add("RecipientEmails", uniqueEmailsAddress);

            if (replyTo != null)
            {
                var uniqueReplyToEmails = string.Join(",", replyTo);
                values.Add("ReplyTo", uniqueReplyToEmails);
            }

            // Unlike the bulk share method, an empty but non-null cc list still adds an empty Cc
            // value.
            if (cc != null)
            {
                var uniqueCCs = string.Join(",", cc);
                values.Add("Cc", uniqueCCs);
            }

            _emailProcessorService.SendQueueEmail(JobQueueType.FileNotification, values, creator);
        }

        /// <summary>
        /// Tells the submittal's creator that it was accepted; the sender is whoever last updated
        /// the submittal, found by the UpdatedBy user name.
        /// </summary>
        public void SendEmailForSubmittalAccepted(SynergyIdentity recipient, Contact acceptedBy, string message, Submittal submittal)
        {
            var values = new Dictionary<string, object>();
            // Both contacts are looked up by user name within the project's organisation, and
            // their Name, Email and Organisation fields are read directly below.
            var createdToContact = _db.Contacts.GetContactByUserName(submittal.Project.OrganisationId, submittal.CreatedBy);
            var updatedByContact = _db.Contacts.GetContactByUserName(submittal.Project.OrganisationId, submittal.UpdatedBy);
            var submittalModel = prepareSubmittal(submittal);

            submittalModel.SenderName = updatedByContact.Name;
            submittalModel.SenderOrganisationName = updatedByContact.Organisation.Name;
            submittalModel.SenderFirstName = updatedByContact.FirstName;
            submittalModel.SenderLastName = updatedByContact.LastName;

            submittalModel.CommentsByName = updatedByContact.FirstName;
            submittalModel.CommentsByLastName = updatedByContact.LastName;
            submittalModel.CommentsByFullName = updatedByContact.Name;

            submittalModel.RecipientName = createdToContact.Name;
            submittalModel.RecipientEmail = createdToContact.Email;
            // Replaces the submittal note that prepareSubmittal put in Comments with the
            // acceptance message.
            submittalModel.Comments = message;

            values.Add("Submittal", JsonConvert.SerializeObject(submittalModel));
            values.Add("BaseUrl", _table.CurrentUser.BaseUrl);
            values.Add("Slug", submittal.Organisation.Slug);

            _emailProcessorService.SendQueueEmail(JobQueueType.EmailNotificationForSubmittalAccept, values, recipient);
        }

        /// <summary>
        /// Copies the fields shared by every submittal email into the template model; callers then
        /// fill in sender, recipient and comment fields, which differ per event.
        /// </summary>
        private Bralario.Resources.EmailTemplates.Submittal prepareSubmittal(Submittal submittal)
        {
            var submittalModel = new Bralario.Resources.EmailTemplates.Submittal();
            submittalModel.OrganisationId = submittal.OrganisationId;
            submittalModel.Slug = submittal.Organisation.Slug;
            submittalModel.ProjectId = submittal.ProjectId;
            // Comments starts as the submittal's own Note; the accept, decline and edit methods
            // overwrite it, while the new-submittal email keeps it.
            submittalModel.Comments = submittal.Note;
            submittalModel.Title = submittal.Title;
            submittalModel.Number = submittal.Number;
            // Numbers documents from 1 in enumeration order, so three attached documents get
            // FileOrder 1, 2 and 3.
            int fileOrder = 1;
            foreach (var document in submittal.SubmittalDocuments)
            {
                submittalModel.Documents.Add(new Bralario.Resources.EmailTemplates.Document
                {
                    FileOrder = fileOrder++,
                    Id = document.Document.Id,
                    FileName = document.Document.FileNameWithExtension
                });
            }
            return submittalModel;
        }

        /// <summary>
        /// Tells the submittal's To contact about a new submittal; sender and commenter are both
        /// the contact matching the CreatedBy user name.
        /// </summary>
        public void SendEmailForNewSubmittalCreated(SynergyIdentity creator, Submittal submittal)
        {
            var values = new Dictionary<string, object>();
            var toProfile = _db.Contacts.GetContactByUserName(submittal.Project.OrganisationId, submittal.CreatedBy);
            var submittalModel = prepareSubmittal(submittal);
            submittalModel.SenderName = toProfile.Name;
            // The sender's organisation name here comes from ParentContactNameDisplay rather than
            // from an Organisation object.
            submittalModel.SenderOrganisationName = toProfile.ParentContactNameDisplay;
            submittalModel.SenderFirstName = toProfile.FirstName;
            submittalModel.SenderLastName = toProfile.LastName;
            submittalModel.CommentsByName = toProfile.FirstName;
            submittalModel.CommentsByLastName = toProfile.LastName;
            submittalModel.CommentsByFullName = toProfile.Name;
            // RecipientName is left empty when the To contact has no first name, so a company-only
            // or email-only contact gets no personal name.
            submittalModel.RecipientName = string.IsNullOrEmpty(submittal.To.FirstName) ? "" : submittal.To.Name;
            submittalModel.RecipientEmail = submittal.To.Email;

            values.Add("Submittal", JsonConvert.SerializeObject(submittalModel));
            values.Add("BaseUrl", _table.CurrentUser.BaseUrl);
            values.Add("Slug", submittal.Organisation.Slug);

            _emailProcessorService.SendQueueEmail(JobQueueType.EmailNotificationForNewSubmittal, values, creator);
        }

        /// <summary>
        /// Notifies the contact with the given id about an edit or an approval/decline comment; the
        /// sender fields come from the UpdatedBy contact, while the commenter fields come from the
        /// calling identity.
        /// </summary>
        public void SendEmailForSubmittalNotification(SynergyIdentity creator, Submittal submittal, long contactId, string commentForApprovalOrDecline)
        {
            var values = new Dictionary<string, object>();
            // This lookup is by contact id within the project's organisation, not by user name as
            // in the other submittal methods.
            var notificationTo = _db.Contacts.GetById(submittal.Project.OrganisationId, contactId);
            var updatedByContact = _db.Contacts.GetContactByUserName(submittal.Project.OrganisationId, submittal.UpdatedBy);
            var submittalModel = prepareSubmittal(submittal);

            submittalModel.SenderName = updatedByContact.Name;
            submittalModel.SenderOrganisationName = updatedByContact.Organisation.Name;
            submittalModel.SenderFirstName = updatedByContact.FirstName;
            submittalModel.SenderLastName = updatedByContact.LastName;

            submittalModel.RecipientName = notificationTo.Name;
            submittalModel.RecipientEmail = notificationTo.Email;
            submittalModel.Comments = commentForApprovalOrDecline;

            submittalModel.CommentsByName = creator.FirstName;
            submittalModel.CommentsByLastName = creator.LastName;
            submittalModel.CommentsByFullName = creator.DisplayName;

            values.Add("Submittal", JsonConvert.SerializeObject(submittalModel));
            values.Add("BaseUrl", _table.CurrentUser.BaseUrl);
            values.Add("Slug", submittal.Organisation.Slug);

            _emailProcessorService.SendQueueEmail(JobQueueType.EmailNotificationForSubmittalEdit, values, creator);
        }

        /// <summary>
        /// Mirrors the acceptance email: it goes to the CreatedBy contact, is sent as the UpdatedBy
        /// contact, and uses the given message as the comment.
        /// </summary>
        public void SendEmailForSubmittalDeclined(SynergyIdentity creator, Contact contact, string message, Submittal submittal)
        {
            var values = new Dictionary<string, object>();
            var notificationTo = _db.Contacts.GetContactByUserName(submittal.Project.OrganisationId, submittal.CreatedBy);
            var updatedByContact = _db.Contacts.GetContactByUserName(submittal.Project.OrganisationId, submittal.UpdatedBy);
            var submittalModel = prepareSubmittal(submittal);

            submittalModel.SenderName = updatedByContact.Name;
            submittalModel.SenderOrganisationName = updatedByContact.Organisation.Name;
            submittalModel.SenderFirstName = updatedByContact.FirstName;
            submittalModel.SenderLastName = updatedByContact.LastName;

            submittalModel.Comments = message;
            submittalModel.CommentsByName = updatedByContact.FirstName;
            submittalModel.CommentsByLastName = updatedByContact.LastName;
            submittalModel.CommentsByFullName = updatedByContact.Name;
            submittalModel.RecipientName = notificationTo.Name;
            submittalModel.RecipientEmail = notificationTo.Email;

            values.Add("Submittal", JsonConvert.SerializeObject(submittalModel));
            values.Add("BaseUrl", _table.CurrentUser.BaseUrl);
            values.Add("Slug", submittal.Organisation.Slug);

            _emailProcessorService.SendQueueEmail(JobQueueType.EmailNotificationForSubmittalDeclne, values, creator);
        }

        /// <summary>
        /// Asks the project's manager contact to approve adding an invited person to the project
        /// portal.
        /// </summary>
        public void SendEmailForProjectContactInvitation(SynergyIdentity creator, ProjectContactInvitation projectContactInvitation)
        {
            // The manager contact is the recipient; its FirstName, Name and Email are read below.
            var contact = _db.Projects.GetManagerContact(projectContactInvitation.Project.OrganisationId, projectContactInvitation.Project.Id);
            var values = new Dictionary<string, object>();
            var message = string.Empty;

            // Missing first or last names become empty strings; the result is trimmed before use,
            // so a lone first name leaves no trailing space, and when both are missing the message
            // names only the email.
            var contactName = $"{(string.IsNullOrEmpty(projectContactInvitation.FirstName) ? "" : projectContactInvitation.FirstName)} {(string.IsNullOrEmpty(projectContactInvitation.LastName) ? "" : projectContactInvitation.LastName)}";
            // For example, with only a first name the message reads "<inviter> is requesting that
            // <first name> <email> be added to the <project> portal"; with no names it reads "...
            // requesting that <email> be added ...".
            message = $"{projectContactInvitation.InvitedBy.Name} is requesting that {(string.IsNullOrEmpty(contactName.Trim())? "" : contactName.Trim() + " ")}{projectContactInvitation.Email} be added to the {projectContactInvitation.Project.Name} portal";
            values.Add("BaseUrl", _table.CurrentUser.BaseUrl);
            values.Add("Slug", projectContactInvitation.Project.Organisation.Slug);
            values.Add("SenderName", projectContactInvitation.InvitedBy.Name);
            values.Add("ProjectId", projectContactInvitation.Project.Id);
            // Same rule as the sharing emails: the manager's full Name goes in when a first name
            // exists, and an empty string otherwise.
            values.Add("FirstName", !string.IsNullOrEmpty(contact.FirstName) ? contact.Name : "");
            values.Add("Email", contact.Email);
            values.Add("Message", message);

            _emailProcessorService.SendQueueEmail(JobQueueType.EmailNotificationForProjectContactInvitationRequest, values, creator);
        }
        #endregion
    }
}
