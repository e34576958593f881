/*
 * Renders queued email jobs into HTML emails and hands them to IEmailSender. Each public Send
 * method takes one EmailQueueMessage and reads named values from its Attributes. Most also look up
 * the organisation by message.OrganisationId through the unit of work. The method then asks
 * IEmailTemplateRepository for an EmailSend holding the address, title and content, and calls
 * SendHTML with the organisation id and slug, or 0 and an empty string when no organisation is
 * found. The invoice methods let the organisation's default template override the subject and
 * sender name through InvoiceTemplateReplacements and TokenReplacementForMessage.
 * SendCommunicationNotification is the one method that also writes to the database, and it does so
 * only after the send has returned.
 */
using Newtonsoft.Json;
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;

using Bralario.Identity.Abstract;

using Bralario.Identity.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Bralario.Resources.EmailTemplates;
using Submittal = Bralario.Resources.EmailTemplates.Submittal;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;

namespace Bralario.Business.Common.Concrete
{
    /// <summary>
    /// Turns one queued EmailQueueMessage into a rendered HTML email and passes it to IEmailSender.
    /// Each Send method reads named entries from message.Attributes. A missing key or a null value
    /// that is dereferenced ends in an exception. Every try/catch logs the exception and rethrows
    /// it, so the caller sees the failure. A successful send returns true.
    /// </summary>
    public class EmailProcessorService :IEmailProcessorService
    {
        /// <summary>
        /// Called as the last step of every send path. It receives the organisation id and slug
        /// together with the rendered title and content.
        /// </summary>
        private IEmailSender _mailSender;
        /// <summary>
        /// Renders each EmailSend from attribute values. For the invoice emails it also supplies
        /// the organisation's stored templates.
        /// </summary>
        private IEmailTemplateRepository _emailTemplateRepository;
        /// <summary>
        /// Gives repository access to organisations, staff, contacts, user profiles and
        /// communications. Most send paths begin with an organisation lookup through it.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfwork;
        private IPracticeQueueContext _practiceQueueContext;
        private IPracticeDbContext _dbContext;
        private IStaffRepository _staffRepository;
        private IUserIdentityService _userIdentityService;
        /// <summary>
        /// Only RequestToCheckInDocument reads this field, and only for its project lookup.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;


        //Constructor here
        public EmailProcessorService(IEmailTemplateRepository emailTemplateRepository, IEmailSender mailSender,
            IDatabaseUnitOfWork unitofWork, IPracticeQueueContext practiceQueueContext, IPracticeDbContext dbContext,
            IUserIdentityService userIdentityService, IStaffRepository staffRepository, IDatabaseUnitOfWork unitOfWork)
        {
            this._mailSender = mailSender;
            this._emailTemplateRepository = emailTemplateRepository;
            this._staffRepository = staffRepository;
            this._unitOfwork = unitofWork;
            this._practiceQueueContext = practiceQueueContext;
            this._dbContext = dbContext;
            // Filled from unitofWork, the same argument that fills _unitOfwork, so both fields
            // refer to one instance.
            this._unitOfWork = unitofWork;
            this._userIdentityService = userIdentityService;
        }

        /// <summary>
        /// Looks up the invited contact and the inviting staff member, then sends the invitation
        /// with the recipient's token.
        /// </summary>
        public bool SendStaffInvitationEmail(EmailQueueMessage message)
        {

            try
            {
                // Loads the invited contact by organisation and contact id. Its email, first name
                // and user name fill the template, and the same contact object is the key for the
                // token lookup below.
                Contact recipient = this._unitOfwork.Staff.GetById(message.OrganisationId, message.ContactId);
                // Converts OrganisationId through its string form to long. A null id turns into an
                // empty string and then a FormatException.
                long organisationId = Convert.ToInt64(message.OrganisationId.ToString());

                // The inviting staff member is found by the user name of the message's creator. A
                // null CreatedUser throws here. If GetContactByUserName returns null, the template
                // call below throws on staffSendingEmail.Name.
                string invitingStaffUserName = message.CreatedUser.UserName.ToString();
                Contact staffSendingEmail = _unitOfwork.Contacts.GetContactByUserName(organisationId, invitingStaffUserName);
                // The template call below reads orgSettings.Name and orgSettings.Slug directly. An
                // organisation id that finds nothing therefore throws there, before any mail is
                // sent.
                Organisation orgSettings = this._unitOfwork.Organisations.GetById(message.OrganisationId);
                // The token is taken from the recipient's user profile and is passed to the
                // template together with the recipient's user name.
                string token = _unitOfwork.UserProfiles.GetToken(recipient);
                var invitationEmail =
                    this._emailTemplateRepository.NewStaff(message.Attributes["BaseUrl"].ToString(), staffSendingEmail.Name, orgSettings.Name, recipient.Email, recipient.FirstName, recipient.UserName, token, orgSettings.Slug);

                // The To address is whatever the template placed in invitationEmail.Email. The
                // four trailing nulls leave reply-to, cc and sender overrides unset.
                this._mailSender.SendHTML(orgSettings == null ? 0 : orgSettings.Id, orgSettings == null ? "" : orgSettings.Slug, invitationEmail.Email,
                    invitationEmail.Title, invitationEmail.Content, null, null,null,null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Traces each step and the serialised organisation and email, which helps show which
        /// attribute lookup failed. The template uses only attributes; the organisation is used
        /// only for the sender id and slug.
        /// </summary>
        public bool SendNewOrganisationEmail(EmailQueueMessage message)
        {
            TraceLogger.LogTrace("SendNewOrganisationEmail - STEP 1");

            // The whole message is traced as JSON before the try. It therefore reaches the log
            // even when the organisation lookup throws.
            TraceLogger.LogTrace("SendNewOrganisationEmail - EmailQueueMessage: " + message.ToJsonString());

            try
            {
                // A null organisation causes no error in this method, because it is read only
                // through the null checks in the SendHTML call.
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                TraceLogger.LogTrace("SendNewOrganisationEmail - STEP 2");

                var organisationSerialised = JsonConvert.SerializeObject(organisation);

                TraceLogger.LogTrace("SendNewOrganisationEmail - organisationSerialised: " + organisationSerialised);

                // Each ContainsKey result is traced before the indexer reads below. A missing key
                // shows up as False in the log ahead of the failing read.
                TraceLogger.LogTrace("SendNewOrganisationEmail - message.Attributes.ContainsKey(\"BaseUrl\"): " + message.Attributes.ContainsKey("BaseUrl"));
                TraceLogger.LogTrace("SendNewOrganisationEmail - message.Attributes.ContainsKey(\"UserName\"): " + message.Attributes.ContainsKey("UserName"));
                TraceLogger.LogTrace("SendNewOrganisationEmail - message.Attributes.ContainsKey(\"OrganisationName\"): " + message.Attributes.ContainsKey("OrganisationName"));
                TraceLogger.LogTrace("SendNewOrganisationEmail - message.Attributes.ContainsKey(\"OwnerEmail\"): " + message.Attributes.ContainsKey("OwnerEmail"));
                TraceLogger.LogTrace("SendNewOrganisationEmail - message.Attributes.ContainsKey(\"Slug\"): " + message.Attributes.ContainsKey("Slug"));

                // All five attributes must be present and non-null, because each one is converted
                // with ToString without a null check.
                var emailSend = this._emailTemplateRepository.NewOrganisationSetup(message.Attributes["BaseUrl"].ToString(), message.Attributes["UserName"].ToString(),
                    message.Attributes["OrganisationName"].ToString(), message.Attributes["OwnerEmail"].ToString(), message.Attributes["Slug"].ToString());

                TraceLogger.LogTrace("SendNewOrganisationEmail - STEP 3");

                var emailSendSerialised = JsonConvert.SerializeObject(emailSend);

                TraceLogger.LogTrace("SendNewOrganisationEmail - emailSendSerialised: " + emailSendSerialised);

                // Sends only to emailSend.Email. The four nulls leave reply-to, cc and sender
                // overrides unset.
                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null, null, null);

                TraceLogger.LogTrace("SendNewOrganisationEmail - STEP 3");

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Has no organisation context, so it sends with id 0 and an empty slug.
        /// </summary>
        public bool SendApplicationApprovalEmail(EmailQueueMessage message)
        {
            try
            {
                // None of the seven attributes is null-checked, so each must exist and hold a
                // value.
                var emailSend = this._emailTemplateRepository.ApplicationApproval(message.Attributes["BaseUrl"].ToString(), message.Attributes["Email"].ToString(), 
                    message.Attributes["OwnerEmail"].ToString(), message.Attributes["CompanyName"].ToString(), message.Attributes["ApplicationId"].ToString(), message.Attributes["ApplicationUrl"].ToString(), message.Attributes["ApplicationName"].ToString());
                
                // Id 0 and an empty slug are the same values the other methods pass when no
                // organisation is found.
                this._mailSender.SendHTML(0, "", emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null, null, null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Sends the approval notice without organisation context. It reads BaseDeveloperUrl
        /// instead of BaseUrl, so the queued message must carry that key.
        /// </summary>
        public bool SendApplicationApprovedEmail(EmailQueueMessage message)
        {
            try
            {
                var emailSend = this._emailTemplateRepository.ApplicationApproved(message.Attributes["BaseDeveloperUrl"].ToString(), message.Attributes["Email"].ToString(), message.Attributes["ApplicationName"].ToString());
                this._mailSender.SendHTML(0, "", emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null, null, null);
                
                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Shares one document with an outside recipient identified by FirstName and Email. Message
        /// is the only optional value: a null becomes an empty string. The key is still read
        /// through the indexer, not through ContainsKey.
        /// </summary>
        public bool SendEmailForExternalDocumentSharing(EmailQueueMessage message)
        {
            try
            {
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);
                var emailSend = this._emailTemplateRepository.SendExternalDocumentSharing(message.Attributes["BaseUrl"].ToString(), message.Attributes["SenderName"].ToString(),
                     message.Attributes["DocumentName"].ToString(), message.ProjectId, message.Attributes["FirstName"].ToString(), message.Attributes["Email"].ToString(), message.Attributes["Message"] == null ? "" : message.Attributes["Message"].ToString());
                
                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null, null, null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Sends one email about several shared documents to every collected address. A null
        /// "Documents" attribute throws before anything is sent.
        /// </summary>
        public bool SendEmailForExternalBulkDocumentSharing(EmailQueueMessage message)
        {
            try
            {
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                // A JSON array of DocumentSummary objects is expected. An empty array "[]" passes
                // the null check and reaches the template with no documents.
                var documents = new List<DocumentSummary>();
                if (message.Attributes["Documents"] != null)
                {
                    documents = JsonConvert.DeserializeObject<List<DocumentSummary>>(message.Attributes["Documents"].ToString());
                }
                else
                {
                    throw new Exception("Documents List is empty, can't sent email if there are no shared documents.");
                }

                // The two string.Empty arguments sit where the single-document variant passes
                // FirstName and Email; recipients are gathered separately below. Message is
                // required here, while ShareSetTitle and ProjectName fall back to empty strings.
                // organisation.HasLogo is read without a null check, so an unknown organisation
                // throws on this call.
                var emailSend = this._emailTemplateRepository.SendExternalBulkDocumentSharing(message.Attributes["BaseUrl"].ToString(), message.Attributes["SenderName"].ToString(),
                     message.ProjectId, documents, string.Empty, string.Empty, message.Attributes["Message"].ToString(), message.Attributes["ShareSetTitle"] == null ? "" : message.Attributes["ShareSetTitle"].ToString(), message.Attributes["ProjectName"] == null ? "" : message.Attributes["ProjectName"].ToString(),
                     message.Attributes["SenderFirstName"].ToString(), message.Attributes["SenderLastName"].ToString(), message.Attributes["SenderOrganisationName"].ToString(), !organisation.HasLogo ? string.Empty :  organisation.LogoUrl );

                List<string> replyTos = null;
                if (message.Attributes.ContainsKey("ReplyTo") && message.Attributes["ReplyTo"] != null)
                {
                    // ReplyTo and Cc are comma-separated lists. A missing or null attribute leaves
                    // them null, not empty.
                    replyTos = ((string)message.Attributes["ReplyTo"].ToString()).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                }

                List<string> ccs = null;
                if (message.Attributes.ContainsKey("Cc") && message.Attributes["Cc"] != null)
                {
                    ccs = ((string)message.Attributes["Cc"].ToString()).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                }

                // Recipients are added in order: Email, then each RecipientEmails entry, then the
                // sender. Duplicates are kept. Example: Email "a@x", RecipientEmails "b@x,a@x" and
                // SenderEmail "s@x" give [a@x, b@x, a@x, s@x].
                var emails = new List<string>();

                // The Email key is only checked for presence. A null value there throws on
                // ToString.
                if (message.Attributes.ContainsKey("Email"))
                {
                    emails.Add(message.Attributes["Email"].ToString());
                }

                if (message.Attributes.ContainsKey("RecipientEmails") && message.Attributes["RecipientEmails"] != null )
                {
                    // Entries are not trimmed. "b@x, c@x" yields "b@x" and " c@x". Only fully
                    // empty entries are dropped.
                    string[] splitEmails = message.Attributes["RecipientEmails"].ToString().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    emails.AddRange(splitEmails);
                }

                // The sender is copied on the mail only when SenderEmail holds a non-blank value.
                if (message.Attributes.ContainsKey("SenderEmail") && message.Attributes["SenderEmail"] != null)
                {
                    string senderEmail = message.Attributes["SenderEmail"].ToString();
                    if (!string.IsNullOrWhiteSpace(senderEmail))
                    {
                        emails.Add(senderEmail);
                    }
                }

                // Uses the list overload: every collected address is a recipient, and replyTos and
                // ccs are passed as built, either of which may be null.
                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug,
                    emails, emailSend.Title, emailSend.Content, replyTos, ccs, null, null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Reads "SenderOrganisationNme", a different key from the one SendPortalInvitationEmail
        /// reads. Queued messages must use this spelling.
        /// </summary>
        public bool ResendPortalInvitationEmail(EmailQueueMessage message)
        {
            try
            {
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                // The final two template arguments are null. SendPortalInvitationEmail fills those
                // places from InvitationArea and Subject.
                var emailSend = this._emailTemplateRepository.PortalInvitation(message.Attributes["BaseUrl"].ToString(), message.Attributes["SenderName"].ToString(),
                     message.Attributes["SenderFirstName"].ToString(), message.Attributes["SenderOrganisationNme"].ToString(), message.ProjectId, message.Attributes["ExternalProjectTitle"].ToString(),
                     message.Attributes["RecipientFullName"].ToString(), message.Attributes["RecipientEmailAddress"].ToString(), message.Attributes["Token"].ToString(), message.Attributes["Slug"].ToString(), null, null);
                
                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null, null, null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// The Staff attribute is JSON for a Staff object. The template body comes from
        /// TemplateRazorSyntax in the message itself.
        /// </summary>
        public bool SendStaffEmailTemplate(EmailQueueMessage message)
        {
            try
            {
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                // The Staff attribute must be non-null. JSON that deserialises to null makes the
                // template call below throw on staff.FirstName.
                var staff = JsonConvert.DeserializeObject<Staff>(message.Attributes["Staff"].ToString());

                // The template text and its name come from the message. The staff record supplies
                // the names and the address the email goes to.
                var emailSend = this._emailTemplateRepository.StaffTemplate(message.Attributes["TemplateRazorSyntax"].ToString(), message.Attributes["TemplateName"].ToString(), staff.FirstName, staff.LastName, staff.FullName, staff.Email);
                
                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null,null,null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Shares one document with an internal user. Two organisation values are in play:
        /// message.OrganisationId chooses the sender id and slug, while the organisationId
        /// attribute and OrganisationSlug go into the template.
        /// </summary>
        public bool SendEmailForInternalDocumentSharing(EmailQueueMessage message)
        {
            try
            {
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                // Takes "organisationId" in lowercase from attributes. Both it and DocumentId must
                // parse as Int64.
                var emailSend = this._emailTemplateRepository.SendInternalDocumentSharing(message.Attributes["BaseUrl"].ToString(), message.Attributes["SenderName"].ToString(),
                     message.Attributes["DocumentName"].ToString(), Int64.Parse(message.Attributes["organisationId"].ToString()), 
                     message.Attributes["OrganisationSlug"].ToString(), Int64.Parse(message.Attributes["DocumentId"].ToString()), 
                     message.Attributes["FirstName"].ToString(), message.Attributes["Email"].ToString(), message.Attributes["Message"] == null ? "" : message.Attributes["Message"].ToString());

                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null,null,null,null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Warns that a trial account expires soon. The expiry moment comes from the DateTime
        /// attribute, and the organisation's own slug goes into the template.
        /// </summary>
        public bool SendTrialExpiringSoonEmail(EmailQueueMessage message)
        {
            try
            {
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                // Dereferences organisation.Slug, so an unknown organisation throws. The DateTime
                // attribute is parsed with the current culture.
                var emailSend = this._emailTemplateRepository.TrialAccountExpiresSoon(message.Attributes["BaseUrl"].ToString(),
                    message.Attributes["SenderName"].ToString(), message.Attributes["OrgName"].ToString(), message.Attributes["Email"].ToString(), Convert.ToDateTime(message.Attributes["DateTime"].ToString()), organisation.Slug);

                // Organisation is non-null by this point, because the template call above already
                // read its Slug. The null checks here therefore always take the organisation
                // branch.
                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null,null,null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Sends a new link to a user. BaseUrl, UserName, Email and Token are all required and
        /// non-null.
        /// </summary>
        public bool SendNewLinkEmail(EmailQueueMessage message)
        {
            try
            {
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                var emailSend = this._emailTemplateRepository.NewLinkEmail(message.Attributes["BaseUrl"].ToString(), message.Attributes["UserName"].ToString(),
                    message.Attributes["Email"].ToString(), message.Attributes["Token"].ToString());

                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null,null,null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Warns that the stored card expires soon. The card expiry may be null, but the
        /// subscription expiry may not.
        /// </summary>
        public bool SendCreditCardExpiringEmail(EmailQueueMessage message)
        {
            try
            {
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                // The expiry attributes are cast directly rather than parsed. They must already be
                // boxed DateTime values, or null for expiryDate only. A string value throws
                // InvalidCastException.
                var emailSend = this._emailTemplateRepository.CreditCardExpiresSoon(message.Attributes["BaseUrl"].ToString(),
                    message.Attributes["SenderName"].ToString(), message.Attributes["OrganisationName"].ToString(), message.Attributes["Slug"].ToString(),
                    message.Attributes["Email"].ToString(), (DateTime?)message.Attributes["expiryDate"], (DateTime)message.Attributes["subscriptionExpiryDate"]);

                // Sends to the template's address with the organisation id and slug, or 0 and an
                // empty string when the lookup found nothing.
                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null,null,null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Builds the reset email from BaseUrl, Email, Token and userFromEmail. All four must be
        /// present and non-null, and userFromEmail is a separate key from Email.
        /// </summary>
        public bool SendForgottenPasswordEmail(EmailQueueMessage message)
        {
            try
            {
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);


                var emailSend = this._emailTemplateRepository.ForgotPassword(message.Attributes["BaseUrl"].ToString(),
                    message.Attributes["Email"].ToString(), message.Attributes["Token"].ToString(), message.Attributes["userFromEmail"].ToString());

                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null,null,null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// First-send path for a portal invitation. InvitationArea and Subject are optional and
        /// become empty strings when null. All other attributes, including SenderOrganisationName,
        /// are required.
        /// </summary>
        public bool SendPortalInvitationEmail(EmailQueueMessage message)
        {
            try
            {
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                var emailSend = this._emailTemplateRepository.PortalInvitation(message.Attributes["BaseUrl"].ToString(), message.Attributes["SenderName"].ToString(),
                     message.Attributes["SenderFirstName"].ToString(), message.Attributes["SenderOrganisationName"].ToString(), message.ProjectId, message.Attributes["ExternalProjectTitle"].ToString(),
                     message.Attributes["RecipientFullName"].ToString(), message.Attributes["RecipientEmailAddress"].ToString(), message.Attributes["Token"].ToString(), message.Attributes["Slug"].ToString(), 
                     message.Attributes["InvitationArea"] == null ? "" : message.Attributes["InvitationArea"].ToString(), message.Attributes["Subject"] == null ? "" : message.Attributes["Subject"].ToString());

                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null,null,null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Emails a newly created user. All five attributes are required and non-null, and the slug
        /// comes from the Slug attribute, not from the organisation record.
        /// </summary>
        public bool SendNewUserEmail(EmailQueueMessage message)
        {
            try
            {
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                var emailSend = this._emailTemplateRepository.NewUser(message.Attributes["BaseUrl"].ToString(), message.Attributes["UserName"].ToString(),
                    message.Attributes["Email"].ToString(), message.Attributes["Token"].ToString(), message.Attributes["Slug"].ToString());

                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null,null,null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Sends one email listing several documents to an internal recipient. Like the external
        /// bulk variant it needs a Documents JSON array, but it does not read ReplyTo, Cc,
        /// RecipientEmails or SenderEmail.
        /// </summary>
        public bool SendEmailForInternalDocumentBulkSharing(EmailQueueMessage message)
        {
            try
            {
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                var documents = new List<DocumentSummary>();
                if (message.Attributes["Documents"] != null)
                {
                    documents = JsonConvert.DeserializeObject<List<DocumentSummary>>(message.Attributes["Documents"].ToString());
                }
                else
                {
                    throw new Exception("Documents List is empty, can't sent email if there are no shared documents.");
                }

                // Unlike the per-document variant, this takes a required Message. A null value
                // throws on ToString.
                var emailSend = this._emailTemplateRepository.SendInternalDocumentBulkSharing(message.Attributes["BaseUrl"].ToString(), message.Attributes["SenderName"].ToString(),
                    documents, Convert.ToInt64(message.Attributes["organisationId"].ToString()),
                     message.Attributes["OrganisationSlug"].ToString(), message.Attributes["FirstName"].ToString(), message.Attributes["Email"].ToString(), message.Attributes["Message"].ToString(), message.Attributes["ShareSetTitle"] == null ? "" : message.Attributes["ShareSetTitle"].ToString(), message.Attributes["ProjectName"] == null ? "" : message.Attributes["ProjectName"].ToString(),
                     message.Attributes["SenderFirstName"].ToString(), message.Attributes["SenderLastName"].ToString(), message.Attributes["SenderOrganisationName"].ToString());

                // The only recipient is the template's emailSend.Email. No reply-to or cc lists
                // are passed.
                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug,
                    emailSend.Email, emailSend.Title, emailSend.Content, null, null, null, null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Has no try/catch. Exceptions reach the caller without going through TraceLogger.
        /// </summary>
        public bool RequestToCheckInDocument(EmailQueueMessage message)
        {
            // Document is a single JSON DocumentSummary, not a list. A null attribute throws
            // before any repository lookup runs.
            DocumentSummary document = null;
            if (message.Attributes["Document"] != null)
            {
                document = JsonConvert.DeserializeObject<DocumentSummary>(message.Attributes["Document"].ToString());
            }
            else
            {
                throw new Exception("Documents List is empty, can't sent email if there are no shared documents.");
            }

            // This lookup feeds only the SendHTML id and slug, so a null organisation is
            // tolerated.
            var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);
            // The document must carry a ProjectId. A null one throws InvalidOperationException
            // from Value.
            Project project = this._unitOfWork.Projects.GetById(document.ProjectId.Value);

            // The empty string fills the message argument. The project name comes from the project
            // loaded above, so if GetById returns null, project.Name throws before sending.
            var emailSend = this._emailTemplateRepository.RequestCheckInDocument(message.Attributes["BaseUrl"].ToString(),
                message.Attributes["Slug"].ToString(), message.Attributes["SenderName"].ToString(), document,
                message.Attributes["FirstName"].ToString(), message.Attributes["Email"].ToString(), "", project.Name);

            this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                emailSend.Title, emailSend.Content, null, null, null, null);

            return true;

        }

        /// <summary>
        /// Sends the notification and then marks the communication as Sent. There is no try/catch,
        /// so a send failure leaves the status unchanged.
        /// </summary>
        public bool SendCommunicationNotification(EmailQueueMessage message)
        {
            // CommunicationSummary must arrive as JSON. After sending, its CommunicationId locates
            // the stored record whose status is updated.
            CommunicationSummary communication = null;
            if (message.Attributes["CommunicationSummary"] != null)
            {
                communication = JsonConvert.DeserializeObject<CommunicationSummary>(message.Attributes["CommunicationSummary"].ToString());
            }
            else
            {
                throw new Exception("Communication Summary is emtpy, the queue item was not retrieved properly.");
            }

            var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);
            string baseUrl = message.Attributes["BaseUrl"].ToString();
            // ProjectId and OrganisationId are read from attributes, not from the message's own
            // properties, and must be numeric text. IsStaff must be boolean text such as "True" or
            // "false", in any letter case.
            var emailSend = this._emailTemplateRepository.SendCommunicationNotification(
                baseUrl,
                message.Attributes["Slug"].ToString(),
                message.Attributes["SenderName"].ToString(),
                message.Attributes["SenderOrganisationName"].ToString(),
                Convert.ToInt64(message.Attributes["ProjectId"].ToString()),
                Convert.ToInt64(message.Attributes["OrganisationId"].ToString()),
                message.Attributes["ExternalProjectTitle"].ToString(),
                message.Attributes["RecipientFullName"].ToString(),
                Convert.ToBoolean(message.Attributes["IsStaff"].ToString()),
                message.Attributes["RecipientEmailAddress"].ToString(),
                communication);

            this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, 
                organisation == null ? "" : organisation.Slug, 
                emailSend.Email,
                emailSend.Title,
                emailSend.Content, 
                null, 
                null, 
                null, 
                null);
            // The record is read after the send. If this lookup or the save fails, the mail has
            // gone out but the status is not updated.
            var comm = _unitOfwork.Communication.GetById(Convert.ToInt64(message.Attributes["OrganisationId"].ToString()),
                Convert.ToInt64(message.Attributes["ProjectId"].ToString()), communication.CommunicationId);

            // Marks the communication as issued, using the server's local time.
            comm.Status = "Sent";
            comm.IssuedDate = DateTime.Now;

            // A reply also updates its parent. The first reply sets InitialResponseDate and later
            // replies set only LatestResponseDate.
            if (comm.ParentCommunication != null)
            {
                comm.ParentCommunication.Status = "Responded";
                if (!comm.ParentCommunication.InitialResponseDate.HasValue)
                {
                    comm.ParentCommunication.InitialResponseDate = DateTime.Now;
                }
                else
                {
                    comm.ParentCommunication.LatestResponseDate = DateTime.Now;
                }
            }

            _unitOfwork.Communication.Update(comm);
            // Status and dates on the communication and its parent are persisted in this single
            // save.
            _unitOfwork.SaveChanges();
            return true;
        }

        /// <summary>
        /// Expands [token] placeholders in a template's Subject and From. Blank fields are left
        /// out, so the result may lack "subject" or "from". A null template gives an empty
        /// dictionary.
        /// </summary>
        public Dictionary<string, string> TokenReplacementForMessage(EmailTemplate emailTemplate, Func<string, string> getPropValue)
        {
            // Only Subject and From are gathered, under the lowercase keys "subject" and "from".
            // The invoice callers read those keys back.
            var dict = new Dictionary<string, string>();
            if (emailTemplate == null) return dict;

            if (!string.IsNullOrWhiteSpace(emailTemplate.Subject))
            {
                dict["subject"] = emailTemplate.Subject;
            }

            if (!string.IsNullOrWhiteSpace(emailTemplate.From))
            {
                dict["from"] = emailTemplate.From;
            }

            // Results go into a second dictionary so that dict is not modified while the loop
            // enumerates it, which would throw.
            var processedDictionary = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> item in dict)
            {
                string message = item.Value;
                // The lazy pattern takes the shortest bracketed run. "[a] and [b]" yields two
                // matches, "[a]" and "[b]".
                var matches = new Regex(@"\[(.*?)\]");
                // The matches come from the original text, while message is rewritten on each
                // pass. Example: "Invoice [InvoiceNumber] for [ProjectName]", with a getter that
                // returns 42 and Site, becomes "Invoice 42 for Site".
                foreach (Match item1 in matches.Matches(message))
                {
                    // When any [currentdate[...]] form is present, the whole string is handled by
                    // ReplaceDatePlaceHolders. Other tokens in the same string are not resolved on
                    // that pass.
                    if (message.Contains("[currentdate["))
                    {
                        message = message.ReplaceDatePlaceHolders("[currentdate[", "]]", DateTime.Now);
                    }
                    else
                    {
                        // Stripping every bracket gives the token name. "[ProjectName]" becomes
                        // "ProjectName".
                        var val = item1.Value.Replace("[", string.Empty)
                            .Replace("]", string.Empty);

                        // A plain [currentdate] matches in any letter case, and the Replace
                        // below swaps the matched text as it is written.
                        if (string.Compare(val, "currentdate", ignoreCase: true) == 0)
                        {
                            
                            // Inserts only the date part, in the current culture's short date
                            // format.
                            message = message.Replace(item1.Value, DateTime.Now.Date.ToShortDateString());
                        }
                        else
                        {
                            // getPropValue chooses the replacement text. A null return makes
                            // string.Replace remove the token from the text.
                            var value = getPropValue.Invoke(val);
                            // Replace swaps every copy of the matched token. A later match of the
                            // same token then finds nothing left to replace.
                            message = message.Replace(item1.Value, value);
                        }
                    }
                }

                processedDictionary[item.Key] = message;
            }

            return processedDictionary;
        }


        /// <summary>
        /// Sends the given attachments to the comma-separated RecipientEmails, plus the sender. The
        /// Documents list is required, but its file names feed only an unused string.
        /// </summary>
        public bool SendEmailWithAttachment(EmailQueueMessage message, List<Attachment> attachments)
        {
            try
            {
                var documents = new List<DocumentSummary>();

                StringBuilder attachmentString = new StringBuilder();
                if (message.Attributes["Documents"] != null)
                {
                    documents = JsonConvert.DeserializeObject<List<DocumentSummary>>(message.Attributes["Documents"].ToString());
                }
                else
                {
                    throw new Exception("Documents List is empty, can't sent email if there are no shared documents.");
                }

                foreach (var doc in documents)
                {
                    attachmentString.Append(string.Format("{0}, ",doc.FileNameWithExtension));
                }
 
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                // Dereferences organisation for its name and logo, so an unknown organisation id
                // throws here.
                var emailSend = this._emailTemplateRepository.SendDocument(message.Attributes["SenderName"].ToString(), string.Empty,
                       string.Empty, message.Attributes["Message"] == null ? "" : message.Attributes["Message"].ToString(), organisation.Name, message.Attributes["Subject"].ToString(),!organisation.HasLogo ? string.Empty : organisation.LogoUrl );

                // Reply-to and cc lists are built the same way as in
                // SendEmailForExternalBulkDocumentSharing: comma-split with empty entries dropped,
                // and left null when the attribute is missing.
                List<string> replyTos = null;
                if (message.Attributes.ContainsKey("ReplyTo") && message.Attributes["ReplyTo"] != null)
                {
                    replyTos = ((string)message.Attributes["ReplyTo"].ToString()).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                }

                List<string> ccs = null;
                if (message.Attributes.ContainsKey("Cc") && message.Attributes["Cc"] != null)
                {
                    ccs = ((string)message.Attributes["Cc"].ToString()).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                }

                // There is no single Email key here. Recipients come only from RecipientEmails and
                // SenderEmail. If neither is present, an empty list is still passed on to
                // SendHTML.
                var emails = new List<string>();

                if (message.Attributes.ContainsKey("RecipientEmails") && message.Attributes["RecipientEmails"] != null)
                {
                    emails = ((string)message.Attributes["RecipientEmails"].ToString()).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                }

                // A SenderEmail key with a null value throws on this ToString. The
                // null-conditional on the next line does not reach it.
                if (message.Attributes.ContainsKey("SenderEmail") && !string.IsNullOrWhiteSpace(message.Attributes["SenderEmail"].ToString()))
                {
                    var senderEmail = message.Attributes["SenderEmail"]?.ToString();
                    if (!string.IsNullOrWhiteSpace(senderEmail))
                    {
                        emails.Add(senderEmail);
                    }
                }

                // The attachment overload takes ccs right after the attachments, and replyTos two
                // places later.
                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, 
                    emails, emailSend.Title, emailSend.Content, attachments, ccs, null, replyTos, null, null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// The new Submittal is replaced either by the deserialized one or by the throw, so a
        /// default Submittal is never sent.
        /// </summary>
        public bool SendEmailForSubmittalAccepted(EmailQueueMessage message)
        {
            try
            {
                Submittal submittal = new Submittal();
                if (message.Attributes["Submittal"] != null)
                {
                    submittal = JsonConvert.DeserializeObject<Submittal>(message.Attributes["Submittal"].ToString());
                }
                else
                {
                    throw new Exception("Submittal is empty, can't sent email if there is not submittal.");
                }
                
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                // The whole deserialized submittal goes to the template. BaseUrl is the only other
                // attribute read.
                var emailSend = this._emailTemplateRepository.SubmittalAccepted(message.Attributes["BaseUrl"].ToString(), submittal);

                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null, null, null);
                
                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same flow as SendEmailForSubmittalAccepted, except that the SubmittalCreated template
        /// renders the email.
        /// </summary>
        public bool SendEmailForNewSubmittal(EmailQueueMessage message)
        {
            try
            {
                Submittal submittal = new Submittal();
                if (message.Attributes["Submittal"] != null)
                {
                    submittal = JsonConvert.DeserializeObject<Submittal>(message.Attributes["Submittal"].ToString());
                }
                else
                {
                    throw new Exception("Submittal is empty, can't sent email if there is not submittal.");
                }

                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                // As in the other submittal methods, the recipient comes from the template result,
                // not from an attribute.
                var emailSend = this._emailTemplateRepository.SubmittalCreated(message.Attributes["BaseUrl"].ToString(), submittal);

                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null, null, null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same flow as the other submittal methods, rendered with the SubmittalDeclined template.
        /// </summary>
        public bool SendEmailForSubmittalDeclined(EmailQueueMessage message)
        {
            try
            {
                Submittal submittal = new Submittal();
                if (message.Attributes["Submittal"] != null)
                {
                    submittal = JsonConvert.DeserializeObject<Submittal>(message.Attributes["Submittal"].ToString());
                }
                else
                {
                    throw new Exception("Submittal is empty, can't sent email if there is not submittal.");
                }

                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                var emailSend = this._emailTemplateRepository.SubmittalDeclined(message.Attributes["BaseUrl"].ToString(), submittal);

                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null, null, null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same flow as the other submittal methods, rendered with the SubmittalEmailNotification
        /// template.
        /// </summary>
        public bool SendEmailForSubmittalNotification(EmailQueueMessage message)
        {
            try
            {
                Submittal submittal = new Submittal();
                if(message.Attributes["Submittal"] != null)
                {
                    submittal = JsonConvert.DeserializeObject<Submittal>(message.Attributes["Submittal"].ToString());
                }
                else
                {
                    throw new Exception("Submittal is empty, can't sent email if there is not submittal.");
                }

                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                var emailSend = this._emailTemplateRepository.SubmittalEmailNotification(message.Attributes["BaseUrl"].ToString(), submittal);

                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null, null, null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Invites a contact to the project given by message.ProjectId. Message is optional and
        /// becomes an empty string when null; Slug, SenderName, FirstName and Email are required.
        /// </summary>
        public bool SendEmailForProjectContactInvitation(EmailQueueMessage message)
        {
            try
            {
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                var emailSend = this._emailTemplateRepository.SendEmailForProjectContactInvitation(message.Attributes["BaseUrl"].ToString(), message.Attributes["Slug"].ToString(),
                     message.Attributes["SenderName"].ToString(), message.ProjectId, message.Attributes["FirstName"].ToString(), message.Attributes["Email"].ToString(), message.Attributes["Message"] == null ? "" : message.Attributes["Message"].ToString());

                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id, organisation == null ? "" : organisation.Slug, emailSend.Email,
                    emailSend.Title, emailSend.Content, null, null, null, null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Returns false without sending when RecipientEmail is missing or blank. That is the only
        /// non-exception failure path in this class.
        /// </summary>
        public bool SendEmailForInvoiceShareOnPortal(EmailQueueMessage message)
        {
            try
            {
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);
                // The null-conditional lets a null RecipientEmail reach the blank check and return
                // false instead of throwing.
                string recipientEmail = message.Attributes["RecipientEmail"]?.ToString();
                if (string.IsNullOrWhiteSpace(recipientEmail))
                {
                    return false;
                }

                // organisation.Name and HasLogo are read here, so an unknown organisation throws
                // before the organisation == null branch further down. ProjectId goes through
                // Convert.ToInt64 on the raw value, which accepts a boxed number or numeric text
                // and turns null into 0.
                var emailSend = this._emailTemplateRepository.SendEmailForInvoiceShareOnPortal(
                    message.Attributes["BaseUrl"].ToString(), 
                    message.Attributes["SenderName"]?.ToString(), 
                    organisation.Name, 
                    !organisation.HasLogo ? string.Empty : organisation.LogoUrl,
                    message.Attributes["InvoiceNumber"].ToString(), 
                    message.Attributes["ProjectName"].ToString(), 
                    Convert.ToInt64(message.Attributes["ProjectId"]), 
                    message.Attributes["ProjectNumber"].ToString(), message.Attributes["InvoiceTotalIncTax"].ToString(), message.Attributes["PortalUrl"].ToString());

                // always send to the sender with the target email.
                List<string> ReplyToEmails = new List<string>();

                // RecipientEmail may hold several comma-separated addresses. Empty entries such as
                // "a@x,,b@x" are dropped.
                var toAddresess = recipientEmail.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();

                // A missing SenderEmail key gives null and skips the sender. A key that is present
                // with a null value throws on ToString.
                var senderEmail = message.Attributes.ContainsKey("SenderEmail") ? message.Attributes["SenderEmail"].ToString() : null;

                // The sender receives a copy and is also the reply-to address, but only when
                // SenderEmail is present and not blank.
                if (!string.IsNullOrWhiteSpace(senderEmail))
                {
                    ReplyToEmails.Add(senderEmail);
                    toAddresess.Add(senderEmail);
                }

                // The subject starts as the template title. InvoiceTemplateReplacements may
                // replace it and the display name with the organisation's default template values.
                var dictionaryValues = new Dictionary<string, string>();
                dictionaryValues["subject"] = emailSend.Title;
                // The display name is "First Last". A template "from" replaces it.
                dictionaryValues["from"] = message.Attributes["SenderFirstName"].ToString() + " " + message.Attributes["SenderLastName"].ToString();

                dictionaryValues = InvoiceTemplateReplacements(message, organisation, dictionaryValues);

                // With no organisation, a null slug is passed, whereas other methods pass "".
                if (organisation == null )
                {
                    this._mailSender.SendHTML(0, null, toAddresess, dictionaryValues["subject"],
                         emailSend.Content, ReplyToEmails, null, dictionaryValues["from"], "mailer@notifications.example");
                }
                else
                {
                    this._mailSender.SendHTML(organisation.Id, organisation.Slug, toAddresess, dictionaryValues["subject"],
                         emailSend.Content, ReplyToEmails, null, dictionaryValues["from"], "mailer@notifications.example");
                }
                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }


        /// <summary>
        /// Sends the invoice PDF as the only attachment. SenderEmail is required here, and the
        /// sender is always added as a recipient and as reply-to.
        /// </summary>
        public bool SendEmailForInvoiceSharingPdf(EmailQueueMessage message, Attachment invoicePdf)
        {
            try
            {
                var organisation = this._unitOfwork.Organisations.GetById(message.OrganisationId);

                // Read through the indexer with no ContainsKey check, so this method needs
                // SenderEmail. The same value goes to the template, the recipient list and the
                // reply-to list.
                var senderEmail = message.Attributes["SenderEmail"].ToString();

                // Message is optional by key: a missing key passes null, but a key that is present
                // with a null value throws on ToString.
                var emailSend = this._emailTemplateRepository.SendEmailForInvoiceShareEmailPdf(
                    message.Attributes["BaseUrl"].ToString(), 
                    message.Attributes["SenderName"].ToString(), 
                    message.Attributes["SenderFirstName"].ToString(), 
                    senderEmail,
                    organisation.Name, 
                    !organisation.HasLogo ? string.Empty : organisation.LogoUrl, 
                    message.Attributes["InvoiceNumber"].ToString(), 
                    message.Attributes["ProjectName"].ToString(), 
                    Convert.ToInt64(message.Attributes["ProjectId"]), 
                    message.Attributes["ProjectNumber"].ToString(), 
                    message.Attributes.ContainsKey("Message") ? message.Attributes["Message"].ToString() : null, 
                    message.Attributes["InvoiceTotalIncTax"].ToString());

                // Parsed but not read again in this method. A non-numeric value still throws.
                int emailOption = int.Parse(message.Attributes["EmailOption"].ToString());

               
                // for now always send to the sender with the target email.
                    var toAddresess = ((string)message.Attributes["RecipientEmail"].ToString()).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    // The sender is appended after the split recipients. If the sender is already
                    // among them, the address appears twice.
                    toAddresess.Add(senderEmail);

                var dictionaryValues = new Dictionary<string, string>();
                dictionaryValues["subject"] = emailSend.Title;
                dictionaryValues["from"] = message.Attributes["SenderFirstName"].ToString() + " " +  message.Attributes["SenderLastName"].ToString();

                dictionaryValues = InvoiceTemplateReplacements(message, organisation, dictionaryValues);

                // The caller supplies the PDF as one Attachment, wrapped here in a one-item list
                // for the attachment overload.
                List<Attachment> attachments = new List<Attachment>();
                attachments.Add(invoicePdf);

                if (organisation == null )
                {
                    // Reply-to is a new list holding just the sender, passed in the reply-to
                    // position of the attachment overload. The template "from" and the fixed
                    // sender address follow it.
                    this._mailSender.SendHTML(0, null, toAddresess, dictionaryValues["subject"],
                        emailSend.Content, attachments, null, null, new List<string>() { senderEmail }, dictionaryValues["from"], "mailer@notifications.example");
                }
                else
                {
                    this._mailSender.SendHTML(organisation.Id, organisation.Slug, toAddresess, dictionaryValues["subject"],
                        emailSend.Content, attachments, null, null, new List<string>() { senderEmail }, dictionaryValues["from"], "mailer@notifications.example");
                }
                return true;
            }
            catch (Exception ex)
            {
                // Null message and stack trace values become empty strings so the trace line can
                // be built.
                var stackTrace = ex.StackTrace == null ? string.Empty : ex.StackTrace;
                var message1 = ex.Message == null ? string.Empty : ex.Message;
                var stackTraceMesage = "stack trace- $" + stackTrace + " message - $" + message1;
                TraceLogger.LogTrace($"InvoiceEmailPdfShare - Exception ${stackTraceMesage}");
                TraceLogger.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Builds the subject and "from" for invoice emails. When the organisation has a default
        /// template, its tokens are replaced with invoice values; keys from originalValues only
        /// fill gaps the template leaves. Example: the template has subject "Invoice
        /// [InvoiceNumber]" and no From. The result is the subject "Invoice 42" plus the caller's
        /// "from" of "Jane Smith".
        /// </summary>
        Dictionary<string, string> InvoiceTemplateReplacements(EmailQueueMessage message, Organisation organisation, Dictionary<string, string> originalValues)
        {
            // With no default template this stays empty, so the result is a copy of
            // originalValues.
            var dictionaryValues = new Dictionary<string, string>();

            var criteria = new EmailTemplatesCriteria();
            criteria.IsDefault = true;
            // TypeId 1 together with IsDefault picks the default template used here. Only the
            // first match is used.
            criteria.TypeId = 1;

            // Reads the organisation id from the "OrganisationId" attribute, not from
            // message.OrganisationId. Both must be set for the lookup to run.
            EmailTemplate defaultTemplate = _emailTemplateRepository.GetTemplates(Convert.ToInt64((string)message.Attributes["OrganisationId"].ToString()), criteria).FirstOrDefault();
            if (defaultTemplate != null)
            {
                // The lambda captures message and organisation. Each token is resolved against the
                // current invoice when TokenReplacementForMessage calls it.
                dictionaryValues = TokenReplacementForMessage(defaultTemplate, (string token) =>
                {
                    // Token names are matched without regard to case, so [projectname] and
                    // [ProjectName] both resolve.
                    switch (token.ToUpperInvariant())
                    {
                        case "ORGANISATIONNAME":
                            // Throws when organisation is null and the template contains
                            // [OrganisationName]. The null checks made later in the caller happen
                            // after this call.
                            return organisation.Name;
                        case "PROJECTNUMBER":
                            // Read only when the template uses the token. A null ProjectNumber,
                            // ProjectName or InvoiceNumber throws only in that case.
                            return message.Attributes["ProjectNumber"].ToString();
                        case "PROJECTNAME":
                            return message.Attributes["ProjectName"].ToString();
                        case "INVOICENUMBER":
                            return message.Attributes["InvoiceNumber"].ToString();
                        default:
                            break;
                    }

                    // An unknown token returns its bare name, so "[Foo]" becomes "Foo" in the
                    // output rather than being left unchanged.
                    return token;
                });
            }

            // Template values win. A caller value is added only for a key the template did not
            // produce.
            foreach (var item in originalValues)
            {
                if (!dictionaryValues.ContainsKey(item.Key))
                {
                    dictionaryValues.Add(item.Key, item.Value);
                }
            }

            return dictionaryValues;
        }

        /// <summary>
        /// Sends free-form content: RecipientEmail, Subject and FullMessage go straight to the
        /// template, whose EmailSend supplies the address, title and body.
        /// </summary>
        public bool SendGenericSimpleEmail(EmailQueueMessage message)
        {
            try
            {
                // A null organisation is tolerated, because it is read only through the null
                // checks in the SendHTML call.
                Organisation organisation = _unitOfwork.Organisations.GetById(message.OrganisationId);

                string recipientEmail = message.Attributes["RecipientEmail"].ToString();
                string subject = message.Attributes["Subject"].ToString();
                string fullMessage = message.Attributes["FullMessage"].ToString();

                EmailSend emailSend = this._emailTemplateRepository.SendGenericSimpleEmail(recipientEmail, subject, fullMessage);

                this._mailSender.SendHTML(organisation == null ? 0 : organisation.Id,
                    organisation == null ? "" : organisation.Slug,
                    emailSend.Email,
                    emailSend.Title, 
                    emailSend.Content, 
                    null,
                    null,
                    null,
                    null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }

        }

        /// <summary>
        /// Always sends without organisation context. UsedStorage is converted with
        /// Convert.ToDecimal, and AllocatedStorage must parse as Int64.
        /// </summary>
        public bool SendStorageUsageWarningEmail(EmailQueueMessage message)
        {
            try
            {
                // A null RecipientName becomes an empty string instead of throwing.
                string recipientName = message.Attributes["RecipientName"] == null ? string.Empty : message.Attributes["RecipientName"].ToString();

                // AllocatedStorage must be whole-number text. UsedStorage is converted from the
                // raw value, so a null UsedStorage becomes 0 instead of throwing.
                EmailSend emailSend = this._emailTemplateRepository.SendStorageUsageWarning(
                    recipientName, 
                    message.Attributes["SubscriptionPageUrl"].ToString(), message.Attributes["OrganisationName"].ToString(), 
                    Int64.Parse(message.Attributes["AllocatedStorage"].ToString()), 
                    Convert.ToDecimal(message.Attributes["UsedStorage"]));

                // A single recipient taken from "To". No splitting is done here.
                string to = message.Attributes["To"].ToString();

                // The address comes from To, while RecipientName appears only inside the rendered
                // body. The two are never compared.
                this._mailSender.SendHTML(0,
                        string.Empty,
                        to,
                        emailSend.Title,
                        emailSend.Content,
                        null,
                        null,
                        null,
                        null);

                return true;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                throw ex;
            }
        }
    }
}
