/*
 * Builds outgoing email messages and manages stored per-organisation email templates. Each builder
 * method fills a template model from its arguments, composes links from the base URL and path
 * segments, and renders the named embedded template through TemplateBuilder.RenderFromResource,
 * with a layout name when one is given. It then wraps recipient, subject and HTML body in an
 * EmailSend; nothing is sent here. Staff templates are the exception: their body comes from stored
 * Razor-like text and is filled by simple token substitution in RenderStaffTemplate. The query and
 * CRUD members work on the context's EmailTemplates set, always filtered by organisation id, and
 * only Create saves changes itself.
 */
using Bralario.Models;
using Bralario.Resources.EmailTemplates;
using ProjectContactInvitation = Bralario.Resources.EmailTemplates.ProjectContactInvitation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Repository over EmailTemplate entities built on the generic EF base, which also acts as a
    /// factory for rendered messages; the rendering methods read nothing from the context.
    /// </summary>
    public class EmailTemplateRepository : EfRepository<IPracticeDbContext, EmailTemplate>, IEmailTemplateRepository
    {
        /// <summary>
        /// Same context instance handed to the base class, kept here so the query methods can reach
        /// the EmailTemplates set directly.
        /// </summary>
        private IPracticeDbContext _db;

        public EmailTemplateRepository(IPracticeDbContext context) : base(context) { _db = context; }

        /// <summary>
        /// Confirmation email for a new account. When slug is null or whitespace, the conditional
        /// yields null and string.Format prints it as nothing, so the link ends in
        /// /account/confirm/abc with no query. With slug acme it becomes
        /// /account/confirm/abc?slug=acme. The token and slug are inserted as given, with no URL
        /// encoding.
        /// </summary>
        public EmailSend NewUser(string baseUrl, string userName, string email, string token, string slug)
        {
            string title = "Welcome to Synergy";

            var model = new NewUser
            {
                UserName = userName,
                Url = string.Format("{0}/account/confirm/{1}{2}", baseUrl, token,
                string.IsNullOrWhiteSpace(slug) ? null : "?slug=" + slug),
            };

            var template = TemplateBuilder.RenderFromResource("NewUser", model, "_BaseLayout");

            return new EmailSend { Email = email, Title = title, Content = template };
        }

        /// <summary>
        /// Confirmation for a changed address: the mail goes to the new address passed as email,
        /// which the body also shows, and the link carries only the token.
        /// </summary>
        public EmailSend NewLinkEmail(string baseUrl, string userName, string email, string token)
        {
            string title = "(Synergy) - Confirm your email address";

            var model = new NewLinkEmail
            {
                Name = userName,
                newEmail = email,
                Url = string.Format("{0}/Profile/ConfirmEmail/{1}", baseUrl, token)
            };

            var template = TemplateBuilder.RenderFromResource("NewLinkEmail", model, "_BaseLayout");

            return new EmailSend { Email = email, Title = title, Content = template };
        }

        /// <summary>
        /// Reminder that the stored card expires. A null expiryDate gives an empty message rather
        /// than a formatted month, while the subscription end is always shown as day, month name
        /// and year. Both dates use the current culture because no format provider is passed.
        /// </summary>
        public EmailSend CreditCardExpiresSoon(string baseUrl, string senderName, string orgName, string slug, string email, DateTime? expiryDate, DateTime subscriptionExpiryDate)
        {

            var model = new CreditCardExpiresSoon
            {
                Name = senderName,
                OrganisationName = orgName,
                Url = string.Format("{0}/organisation/{1}/Subscription", baseUrl, slug),
                ExpiryDateMessage = expiryDate == null ? "" : expiryDate.Value.ToString("MMMM yyyy"),
                SubscriptionExpiryDate = subscriptionExpiryDate.ToString("dd MMMM yyyy")
            };

            var template = TemplateBuilder.RenderFromResource("CreditCardExpiresSoon", model, "_BaseLayoutWithCenterImage");

            return new EmailSend { Email = email, Title = "Synergy - Credit card is expiring for " + orgName, Content = template };
        }

        /// <summary>
        /// Password reset mail. The token becomes a path segment after /Account/ResetPassword,
        /// userFromEmail is only the greeting name, and email decides the recipient.
        /// </summary>
        public EmailSend ForgotPassword(string baseUrl, string email, string token, string userFromEmail)
        {
            string title = "[Synergy] Reset your password";

            var model = new ForgotPassword
            {
                Url = string.Format("{0}/Account/ResetPassword/{1}", baseUrl, token),
                Name = userFromEmail
            };

            var template = TemplateBuilder.RenderFromResource("ForgotPassword", model, "_BaseLayout");

            return new EmailSend { Email = email, Title = title, Content = template };
        }

        /// <summary>
        /// Invitation for a new staff member. The same organisation name fills both
        /// OrganisationName and SenderOrganisation, and the slug appears both in the model and in
        /// the confirmation link query next to invitation=staff. Any exception from rendering
        /// reaches the caller.
        /// </summary>
        public EmailSend NewStaff(string baseUrl, string senderName, string orgName, string email, string firstName, string userName, string token, string slug)
        {
            try
            {
                string title = "[Synergy] Staff Invitation";

                var model = new StaffInvitation
                {
                    SenderName = senderName,
                    OrganisationName = orgName,
                    Name = firstName,
                    Slug = slug,
                    SenderOrganisation = orgName,
                    AdvertURL = "http://www.practice-suite.example",
                    Url = string.Format("{0}/Account/ConfirmInvitation/{1}?invitation=staff&slug={2}", baseUrl, token, slug)
                };

                var template = TemplateBuilder.RenderFromResource("StaffInvitation", model, "_BaseLayout");

                return new EmailSend { Email = email, Title = title, Content = template };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Notice that one document was shared with an external recipient; the link opens the
        /// project in the portal rather than downloading the file. When firstName is null, the
        /// greeting falls back to the email address, but an empty firstName is kept as it is.
        /// </summary>
        public EmailSend SendExternalDocumentSharing(string baseUrl, string senderName, string documentName, long projectId, string firstName, string email, string message)
        {
            var subject = "[Synergy] Document have been shared";
            var model = new DocSharing
            {
                Title = subject,
                Direction = $"{senderName} shared {documentName} file",
                Url = string.Format("{0}/Portal/Project/{1}", baseUrl, projectId),
                UserName = firstName ?? email,
                Message = message               
            };

            var template = TemplateBuilder.RenderFromResource("DocSharing", model, "_BaseLayout");

            return new EmailSend { Email = email, Title = subject, Content = template };
        }

        /// <summary>
        /// Portal share of several documents at once. Every document gets its own download link
        /// built from its id and organisation id, while the main link opens the project portal. The
        /// heading is extended after the initializer, so share set Drawings and project Tower give
        /// Shared documents - Drawings - Tower as the subject. A null documents list makes Select
        /// throw; an empty one yields an empty Documents list.
        /// </summary>
        public EmailSend SendExternalBulkDocumentSharing(string baseUrl, string senderName, long projectId, List<DocumentSummary> documents, string firstName, string email, string message, 
            string shareSetTitle,string projectName,string SenderFirstName, string SenderLastName ,string SenderOrganisationName, string LogoUrl)
        {
            var model = new BulkDocumentSharing
            {
                Title = "Shared documents",
                PromoText = $"<b>{string.Format("{0} {1}", SenderFirstName, SenderLastName)}</b> from <b>{SenderOrganisationName}</b> has shared some files with you.",
                UserName = firstName ?? email,
                Url = string.Format("{0}/Portal/{1}", baseUrl, projectId),
                ForPortalAccess = true,
                Message = message,
                SenderName = senderName,
                ShareSetTitle = shareSetTitle,
                ProjectName = projectName,
                SenderFirstName = SenderFirstName,
                SenderLastName = SenderLastName ,
                SenderOrganisationName = SenderOrganisationName,
                LogoUrl = LogoUrl
                
            };
            // Must run after the initializer so ShareSetTitle and ProjectName are already set; the
            // resulting text is also the subject of the returned EmailSend.
            model.Title = $"{model.Title} - {model.ShareSetTitle} - {model.ProjectName}";

            // Maps each summary to the template's document row; the download URL repeats the id
            // and organisation id stored in the same row.
            model.Documents = documents.Select(a => new Resources.EmailTemplates.Document
            {
                Id = a.Id,
                FileName = a.FileNameWithExtension,
                OrgansiationId = a.OrganisationId,
                DownloadURL = string.Format("{0}/api/documents/Download?id={1}&organisationId={2}", baseUrl, a.Id, a.OrganisationId)
            }).ToList();
            // Rendered with null as the layout argument, unlike the single-document variants,
            // which pass _BaseLayout.
            var template = TemplateBuilder.RenderFromResource("BulkDocumentSharing", model, null);
            
            return new EmailSend { Email = email, Title = model.Title, Content = template };
        }

        /// <summary>
        /// Internal counterpart of the single share: the link downloads the document directly
        /// through the documents API using documentId and organisationId instead of opening a
        /// project page.
        /// </summary>
        public EmailSend SendInternalDocumentSharing(string baseUrl, string senderName, string documentName, long organisationId, string organisationSlug, long documentId, string firstName, string email, string message)
        {
            var subject = "[Synergy] Document have been shared";
            var model = new DocSharing
            {
                Title = subject,
                Direction = $"{senderName} shared {documentName} file",
                Url = string.Format("{0}/api/documents/Download?id={1}&organisationId={2}", baseUrl, documentId, organisationId),
                UserName = firstName ?? email,
                Message = message
            };

            var template = TemplateBuilder.RenderFromResource("DocSharing", model, "_BaseLayout");

            return new EmailSend { Email = email, Title = subject, Content = template };
        }

        /// <summary>
        /// Internal bulk share with ForPortalAccess off, unlike the external variant; each document
        /// still carries its own download URL. The subject takes the fixed heading and appends the
        /// set and project names in parentheses, for example heading - (Drawings) - (Tower).
        /// </summary>
        public EmailSend SendInternalDocumentBulkSharing(string baseUrl, string senderName, List<DocumentSummary> documents, long organisationId, string organisationSlug,
            string firstName, string email, string message, string shareSetTitle, string projectName, string SenderFirstName , string SenderLastName, string SenderOrganisationName)
        {
            var model = new BulkDocumentSharing
            {
                Title = "[Synergy] Document have been shared",
                PromoText = $"Files have been shared with you by <strong>{ string.Format("{0} {1}", SenderFirstName, SenderLastName) }</strong> from <strong>{SenderOrganisationName}</strong>.",
                UserName = firstName ?? email,                
                ForPortalAccess = false,
                Message = message,
                ShareSetTitle = shareSetTitle,
                ProjectName = projectName,
                SenderName = senderName,
                SenderFirstName = SenderFirstName,
                SenderLastName = SenderLastName,
                SenderOrganisationName = SenderOrganisationName
            };
            model.Title = $"{model.Title} - ({model.ShareSetTitle}) - ({model.ProjectName})";

            model.Documents = documents.Select(a => new Resources.EmailTemplates.Document
            {
                Id = a.Id,
                FileName = a.FileNameWithExtension,
                OrgansiationId = a.OrganisationId,
                DownloadURL = string.Format("{0}/api/documents/Download?id={1}&organisationId={2}", baseUrl, a.Id, a.OrganisationId)
            }).ToList();

            var template = TemplateBuilder.RenderFromResource("BulkDocumentSharing", model, null);

            return new EmailSend { Email = email, Title = model.Title, Content = template };
        }

        /// <summary>
        /// Builds a staff email from stored template text rather than an embedded resource.
        /// templateName becomes the subject, and RenderStaffTemplate fills the body with the names
        /// and a fixed link. The email argument only sets the recipient and is not offered to the
        /// template.
        /// </summary>
        public EmailSend StaffTemplate(string templateRazorSyntax ,string templateName, string firstName, string lastName, string fullName, string email)
        {
             var model = new NewStaff
            {
                FirstName= firstName,
                LastName= lastName,
                FullName= fullName,
                Url = "http://www.practice-suite.example"
                
            };

            var template = RenderStaffTemplate(templateRazorSyntax, model);

            return new EmailSend { Email = email, Title = templateName, Content = template };
        }

        private static string RenderStaffTemplate(string templateText, NewStaff model)
        {
            if (string.IsNullOrEmpty(templateText))
                return templateText;

            // The @model line that ConvertTemplateBodyToRazor puts first is a directive, not text.
            templateText = Regex.Replace(templateText, @"^@model [^\r\n]*\r?\n?", string.Empty);

            // These are the only names a stored template can use. Lookups use the default
            // case-sensitive comparer, so @Model.firstname is not matched and stays in the output
            // as written.
            var values = new Dictionary<string, string>
            {
                { "FirstName", model.FirstName },
                { "LastName", model.LastName },
                { "FullName", model.FullName },
                { "Url", model.Url }
            };

            // Matches both @(Model.Name) and @Model.Name; \w+ stops at the first non-word
            // character, so the dot in @Model.FirstName. stays outside the match. With FirstName
            // Ann, Hi @Model.FirstName becomes Hi Ann, while @Model.Email is left untouched
            // because it is not in the dictionary.
            return Regex.Replace(templateText, @"@(?:\(Model\.(\w+)\)|Model\.(\w+))", m =>
            {
                // Group 1 holds the name from the parenthesised form and group 2 the bare form;
                // exactly one of them succeeds for each match.
                string name = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
                string value;
                // Encoding the value keeps a name such as A&B from being read as markup in the
                // HTML body.
                return values.TryGetValue(name, out value) ? WebUtility.HtmlEncode(value ?? "") : m.Value;
            });
        }

        /// <summary>
        /// Portal invitation for a client on one project. The recipient's full name is shown when
        /// present, otherwise the address. The confirmation link marks the invitation as client and
        /// carries the project id, while the slug reaches the template only through the model. The
        /// optional area and subject are handed on unchanged and may be null.
        /// </summary>
        public EmailSend PortalInvitation(string baseUrl, string senderName, string senderFirstName, string senderOrganisationName, long projectId, string externalProjectTitle, string recipientFullName, string recipientEmailAddress, string token, string slug, string InvitationArea = null , string Subject = null)
        {
            string title = "Portal Access for " + externalProjectTitle;

            var model = new PortalInvitation
            {
                InvitationArea = InvitationArea,
                Title = title,
                RecipientName = recipientFullName ?? recipientEmailAddress,
                SenderName = senderName,
                SenderFirstName = senderFirstName,
                SenderOrganisationName = senderOrganisationName,
                ExternalProjectTitle = externalProjectTitle,
                Subject = Subject,
                Slug = slug,
                Url = string.Format("{0}/Account/ConfirmInvitation/{1}?invitation=client&project={2}", baseUrl, token, projectId)
            };
             
            var template = TemplateBuilder.RenderFromResource("PortalInvitation", model, "_BaseLayout");

            return new EmailSend { Email = recipientEmailAddress, Title = title, Content = template };
        }

        /// <summary>
        /// Welcome mail to the owner of a new organisation. Both links start from the organisation
        /// page, and the second has /gettingstarted appended. RenderFromResource is called without
        /// a layout name, as the submittal builders do.
        /// </summary>
        public EmailSend NewOrganisationSetup(string baseUrl, string userName, string OrganisationName, string ownerEmail, string slug)
        {
            string title = "Welcome to Synergy";

            var model = new NewOrganisationSetup
            {
                RecipientName = userName,
                OrganisationName = OrganisationName,
                Url = string.Format("{0}/Organisation/{1}", baseUrl, slug),
                GettingStartedUrl = string.Format("{0}/Organisation/{1}", baseUrl, slug) + "/gettingstarted",
                AdvertURL = "http://www.practice-suite.example"
            };
            
            var template = TemplateBuilder.RenderFromResource("NewOrganisationSetup", model);

            return new EmailSend { Email = ownerEmail, Title = title, Content = template };
        }

        /// <summary>
        /// Request sent to an administrator to review a developer application. The admin link
        /// points at the application by the id given; sendTo is the administrator, while ownerEmail
        /// only appears in the body.
        /// </summary>
        public EmailSend ApplicationApproval(string baseUrl, string sendTo, string ownerEmail, string companyName, string applicationId, string applicationUrl, string applicationName)
        {
            string title = "Developer application request";

            var model = new ApplicationApproval
            {
                CompanyName = companyName,
                OwnerEmail = ownerEmail,
                AdminUrl = string.Format("{0}/Admin/Applications/Item/{1}", baseUrl, applicationId),
                ApplicationUrl = applicationUrl,
                ApplicationName = applicationName
            };

            var template = TemplateBuilder.RenderFromResource("ApplicationApproval", model, "_BaseLayout");

            return new EmailSend { Email = sendTo, Title = title, Content = template };
        }

        /// <summary>
        /// Tells the developer the application was approved. The base URL is joined to Applications
        /// with no separator, so base/ gives base/Applications while base gives baseApplications.
        /// </summary>
        public EmailSend ApplicationApproved(string baseDeveloperUrl, string sendTo, string applicationName)
        {
            string title = applicationName + " approved";

            var model = new ApplicationApproved
            {
                ApplicationName = applicationName,
                ApplicationUrl = string.Format("{0}Applications", baseDeveloperUrl)
            };

            var template = TemplateBuilder.RenderFromResource("ApplicationApproved", model, "_BaseLayout");

            return new EmailSend { Email = sendTo, Title = title, Content = template };
        }

        /// <summary>
        /// Reminder that the trial ends. The expiry reaches the template as a DateTime, so the
        /// template decides its display format, unlike CreditCardExpiresSoon, which formats its
        /// dates here.
        /// </summary>
        public EmailSend TrialAccountExpiresSoon(string baseUrl, string senderName, string orgName, string email, DateTime expiry, string orgSlug)
        {
            var model = new TrialAccountExpiresSoon
            {
                Name = senderName,
                OrganisationName = orgName,
                Url = string.Format("{0}/organisation/{1}/Subscription", baseUrl, orgSlug),
                Expiry = expiry
            };

            var template = TemplateBuilder.RenderFromResource("TrialAccountExpiresSoon", model, "_BaseLayoutWithCenterImage");

            return new EmailSend { Email = email, Title = "Synergy - Continue the " + orgName + " subscription", Content = template };
        }

        /// <summary>
        /// Asks the person who has a document checked out to check it in. The link depends on what
        /// the document belongs to, as decided by the checks that follow.
        /// </summary>
        public EmailSend RequestCheckInDocument(string baseUrl, string slug, string senderName, DocumentSummary document, string firstName, string email, string message, string projectName)
        {
            string title = string.Format("[Synergy] - Document check-in request for [{0}]", projectName);

            // The message is pre-built HTML holding file name, project and sender, and the
            // template receives it as one string.
            var model = new RequestToCheckInDocument
            {
                Message =  string.Format("The document <strong>{0}</strong> for <strong>{1}</strong> is checked-out to you for editing.<br><br><strong>{2}</strong> needs you check-in the file to allow them to make further edits or updates.<br><br>Open the link below to check-in the file, or upload the new file version.",document.FileNameWithExtension, projectName,senderName)
                
            };

            // The organisation-level link is used only when none of the three owner ids is set.
            if (!document.ContactId.HasValue && !document.StaffId.HasValue && !document.ProjectId.HasValue)
                model.Url = string.Format("{0}/Organisation/{1}/Documents/view/{2}", baseUrl,slug,document.Id);

            // These checks are not exclusive, so later ones win, giving project, then staff, then
            // contact precedence. A document with ContactId 5 and ProjectId 9 first gets the
            // contact link and then the project link, which is the one the mail uses.
            if (document.ContactId.HasValue)
                model.Url = string.Format("{0}/Contact/{1}/{2}/Documents/view/{3}", baseUrl,slug,document.ContactId,document.Id);

            if (document.StaffId.HasValue)
                model.Url = string.Format("{0}/Staff/{1}/{2}/Documents/view/{3}", baseUrl,slug,document.StaffId, document.Id);

            if (document.ProjectId.HasValue)
                model.Url = string.Format("{0}/Project/{1}/{2}/Documents/view/{3}", baseUrl, slug, document.ProjectId, document.Id);

            model.FirstName = firstName;
            
            var template = TemplateBuilder.RenderFromResource("RequestToCheckInDocument", model, "_BaseLayout");

            return new EmailSend { Email = email, Title = title, Content = template };
        }

        /// <summary>
        /// Notice that a project communication awaits a response; the subject carries the
        /// communication number. Staff get the in-app project link, which needs the organisation
        /// slug, and others get the portal link by project id; both end with the communication id.
        /// </summary>
        public EmailSend SendCommunicationNotification(string baseUrl, string slug, string senderName, string organisationName, long projectId, long organisationId, string externalProjectName, string recipientName, bool isStaff, string recipientEmail, CommunicationSummary communicationSummary)
        {
            string title = $"[Synergy] - Project Communication Notification - #{communicationSummary.Number}";

            var model = new CommunicationNotification
            {
                UserName = recipientName,
                ForPortalAccess = true,
                Communication = communicationSummary,
            };

            if (isStaff)
            {
                model.Url = string.Format("{0}/Project/{1}/{2}/Communication/view/{3}", baseUrl,slug,projectId,communicationSummary.CommunicationId);
            }
            else
            {
                model.Url = string.Format("{0}/Portal/Project/{1}/Communications/view/{2}", baseUrl,projectId, communicationSummary.CommunicationId);
            }

            // Set after the link is chosen and the same for both audiences; the word for
            // communication comes from the localized Strings resource.
            model.Message = $"The {Strings.Communication} - '#{communicationSummary.Number} - {communicationSummary.Subject}' has been sent to you for response.<br> You can view this Communication by clicking the View button.";
            var template = TemplateBuilder.RenderFromResource("CommunicationNotification", model, "_BaseLayout");
            return new EmailSend { Email = recipientEmail, Title = title, Content = template };

        }

        /// <summary>
        /// Cover mail for a document sent by a user. The subject appends the given topic to a fixed
        /// prefix, and the user-emails layout is used instead of the base one.
        /// </summary>
        public EmailSend SendDocument(string senderName, string firstName,string email,string message,string orgName,string subject, string logoURL)
        {
            
            var model = new SendDocument
            {
                Message = message,
                SenderOrganisationName= orgName,
                logoURL = logoURL,
                SenderName = senderName,
                RelatedTo=subject
                
            };
            

            var template = TemplateBuilder.RenderFromResource("SendDocument", model, "_BaseLayoutUserEmails");

            return new EmailSend { Email = email, Title = "Sent document - "+subject, Content = template };
        }

        /// <summary>
        /// Mail that accompanies a file sent as an attachment. The subject is built from the
        /// organisation and the topic, and the button link opens a new mail addressed to the
        /// sender. The greeting uses the first name or, when that is null, the address.
        /// </summary>
        public EmailSend SendEmailWithAttachment(string baseUrl, string senderName, string documentName, string slug, string firstName, string email, string message, long fileCount, string orgName, string subject, string senderEmail)
        {
            var subj = "Sent document from " + orgName + " about " + subject;
            
            var model = new DocSharing
            {
                Title = subj,
                Direction = "<strong>"+senderName+"</strong> from <strong>"+orgName+"</strong> has sent you a file.<br><br>",
                UserName = firstName ?? email,
                
            };
            // The comment heading is added only when a message exists, but the question line below
            // is always appended; a null message leaves just that line, because string
            // concatenation treats null as empty.
            if(!string.IsNullOrWhiteSpace(message))
                model.Direction += "<p><u>Send Comment:</u><p>";
            model.Url = "mailto:" + senderEmail;
            model.Message = message+"<br><br><i>Any questions about the file?</i>";
            model.SenderName = senderName;
            var template = TemplateBuilder.RenderFromResource("DocSharing", model, "_BaseLayout");

            return new EmailSend { Email = email, Title = model.Title, Content = template };
        }

        /// <summary>
        /// The submittal builders share one pattern. They write button, message and header fields
        /// onto the passed Submittal itself, because model is the same instance, so the caller's
        /// object changes and a later builder call overwrites these fields. This one links staff to
        /// the project's submittals list by slug and project id.
        /// </summary>
        public EmailSend SubmittalCreated(string baseUrl, Resources.EmailTemplates.Submittal submittal)
        {

            var model = submittal;

            model.ShowOneButton = true;
            model.Url = string.Format("{0}/Project/{1}/{2}/Submittals", baseUrl, submittal.Slug, submittal.ProjectId);
            model.ButtonText = Strings.ViewSubmittals;
            // The sender's organisation is added, as the lower-cased localized word for from plus
            // the name, only when it is non-empty; with no organisation the sentence goes straight
            // from the sender name to the verb.
            model.Message = $"{submittal.SenderName}{(string.IsNullOrEmpty(submittal.SenderOrganisationName) ? "" : (" " + Strings.From.ToLower() + " " + submittal.SenderOrganisationName))} submitted the following file(s) for approval.";
            // The singular word is used only for exactly one document; zero or many use the
            // plural. Count is read directly, so Documents must not be null. Three documents
            // titled Plans with number 12 give 3, the plural word and submitted as (Plans – 12):
            model.DocumentHeaderText = $"{submittal.Documents.Count} {(submittal.Documents.Count == 1 ? Strings.File.ToLower() : Strings.Files.ToLower())} submitted as ({(submittal.Title + " – " + submittal.Number)}):";
            model.FooterText = "If buttons don't work, try the link(s) below:";

            var template = TemplateBuilder.RenderFromResource("Submittal", model);

            return new EmailSend
            {
                Email = submittal.RecipientEmail,
                Title = $"[Synergy] Document Submittal {submittal.Number} has been submitted ",
                Content = template
            };
        }

        /// <summary>
        /// Tells the submitter their files were accepted and links to the portal project page; the
        /// button text comes from the localized resources.
        /// </summary>
        public EmailSend SubmittalAccepted(string baseUrl, Resources.EmailTemplates.Submittal submittal)
        {
            var model = submittal;

            model.ShowOneButton = true;
            model.Url = string.Format("{0}/Portal/Project/{1}", baseUrl, submittal.ProjectId);
            model.ButtonText = Strings.ViewInPortal;
            model.Message = $"{submittal.SenderName}{(string.IsNullOrEmpty(submittal.SenderOrganisationName) ? "" : (" " + Strings.From.ToLower() + " " + submittal.SenderOrganisationName))} has accepted the file(s) you submitted. ";
            model.DocumentHeaderText = $"{submittal.Documents.Count} {(submittal.Documents.Count == 1 ? Strings.File.ToLower() : Strings.Files.ToLower())} submitted as ({(submittal.Title + " – " + submittal.Number)}):";
            model.FooterText = "If buttons don't work, try the link(s) below:";

            var template = TemplateBuilder.RenderFromResource("Submittal", model);

            return new EmailSend
            {
                Email = submittal.RecipientEmail,
                Title = $"[Synergy] Document Submittal {submittal.Number} has been accepted ",
                Content = template
            };
        }

        /// <summary>
        /// Rejection notice that sends the submitter back to the portal; the message ends by
        /// introducing the comments, naming the sender by SenderFirstName.
        /// </summary>
        public EmailSend SubmittalDeclined(string baseUrl, Resources.EmailTemplates.Submittal submittal)
        {
            var model = submittal;

            model.ShowOneButton = true;
            model.Url = string.Format("{0}/Portal/Project/{1}", baseUrl, submittal.ProjectId);
            model.ButtonText = Strings.ViewInPortal;
            model.Message = $"{submittal.SenderName}{(string.IsNullOrEmpty(submittal.SenderOrganisationName) ? "" : (" " + Strings.From.ToLower() + " " + submittal.SenderOrganisationName))} has rejected the file(s) you submitted.<br>Re-submit the files in the portal based on {submittal.SenderFirstName}’s comments below:";
            model.DocumentHeaderText = $"{submittal.Documents.Count} {(submittal.Documents.Count == 1 ? Strings.File.ToLower() : Strings.Files.ToLower())} submitted as ({(submittal.Title + " – " + submittal.Number)}):";
            model.FooterText = "If buttons don't work, try the link(s) below:";

            var template = TemplateBuilder.RenderFromResource("Submittal", model);

            return new EmailSend
            {
                Email = submittal.RecipientEmail,
                Title = $"[Synergy] Document Submittal {submittal.Number} has been rejected ",
                Content = template
            };
        }

        /// <summary>
        /// The only submittal mail with two buttons. The first opens the portal project; the second
        /// opens the project documents searched by set name, with the submittal title placed in the
        /// setName query.
        /// </summary>
        public EmailSend SubmittalEmailNotification(string baseUrl, Resources.EmailTemplates.Submittal submittal)
        {
            var model = submittal;

            model.ShowTwoButtons = true;
            model.Url = string.Format("{0}/Portal/Project/{1}", baseUrl, submittal.ProjectId);
            model.ButtonText = Strings.ViewInPortal;
            model.Url2 = string.Format("{0}/Project/{1}/{2}/Documents?setName={3}&viewname=search", baseUrl, submittal.Slug, submittal.ProjectId, submittal.Title);
            model.ButtonText2 = Strings.OpenProject;
            model.Message = $"Submittal {submittal.Number} has been accepted for the file(s) submitted by {submittal.SenderName}{(string.IsNullOrEmpty(submittal.SenderOrganisationName) ? "" : (" " + Strings.From.ToLower() + " " + submittal.SenderOrganisationName))}.<br>You can view the files using the project documents tab or in the project portal.";
            model.DocumentHeaderText = $"{submittal.Documents.Count} {(submittal.Documents.Count == 1 ? Strings.File.ToLower() : Strings.Files.ToLower())} submitted as ({(submittal.Title + " – " + submittal.Number)}):";
            model.FooterText = "If buttons don't work, try the link(s) below:";
            
            var template = TemplateBuilder.RenderFromResource("Submittal", model);

            return new EmailSend
            {
                Email = submittal.RecipientEmail,
                Title = $"[Synergy] Document Submittal {submittal.Number} has been accepted ",
                Content = template
            };
        }

        /// <summary>
        /// Invitation to join a project's contacts. Direction is set to empty text rather than left
        /// null, and the link uses slug and project id to reach the contacts list.
        /// </summary>
        public EmailSend SendEmailForProjectContactInvitation(string baseUrl,string slug, string senderName, long projectId, string firstName, string email, string message)
        {
            var subject = "[Synergy] Project contact invitation";
            var model = new ProjectContactInvitation
            {
                Title = subject,
                Direction = "",
                Url = string.Format("{0}/Project/{1}/{2}/Contacts", baseUrl,slug,projectId),
                UserName = firstName ?? email,
                Message = message
               
            };
            
            var template = TemplateBuilder.RenderFromResource("ProjectContactInvitation", model, "_BaseLayout");

            return new EmailSend { Email = email, Title = model.Title, Content = template };
        }

        /// <summary>
        /// Notice that an invoice is available in the portal. The portal link comes whole from the
        /// caller instead of being built from baseUrl, and the subject combines invoice number,
        /// project number and project name. The returned EmailSend carries subject and body but no
        /// recipient.
        /// </summary>
        public EmailSend SendEmailForInvoiceShareOnPortal(string baseUrl, string senderName, string orgName, string logoURL, string invoiceNumber,
            string projectName, long projectId, string projectNumber, string invoiceTotalIncTax, string portalUrl)
        {
            var model = new InvoicePortalSharing {
                SenderName = senderName,
                SenderOrganisationName = orgName,
                logoURL = logoURL,
                InvoiceNumber = invoiceNumber,
                ProjectName = projectName,
                InvoiceTotalIncTax = invoiceTotalIncTax,
                PortalUrl = portalUrl
            };

            var template = TemplateBuilder.RenderFromResource("InvoicePortalSharing", model, "_BaseLayoutUserEmails");
            return  new EmailSend    { Content = template, Title = $"Invoice #{invoiceNumber} for { projectNumber } - { projectName }" };


        }

        /// <summary>
        /// Cover text for an invoice sent as a PDF. The caller's message and the total including
        /// tax go into the template, and, as in the portal variant, the result carries subject and
        /// body but no recipient.
        /// </summary>
        public EmailSend SendEmailForInvoiceShareEmailPdf(string baseUrl, string senderName, string senderFirstName, string senderEmail, string orgName, string logoURL,
         string invoiceNumber, string projectName, long projectId, string projectNumber, string message, string invoiceTotalIncTax)
        {
            var model = new InvoiceSharingEmailPdf
            {
                logoURL = logoURL,
                SenderName = senderName,
                SenderOrganisationName = orgName,
                InvoiceNumber = invoiceNumber,
                ProjectName = projectName,
                Message = message,
                InvoiceTotalIncTax = invoiceTotalIncTax
            };

            var template = TemplateBuilder.RenderFromResource("InvoiceSharingEmailPdf", model, "_BaseLayoutUserEmails");
            return new EmailSend { Content = template, Title = $"Invoice #{invoiceNumber} for { projectNumber } - { projectName }" };
        }
        
        /// <summary>
        /// Minimal mail in which the subject serves as both the email title and a model field; the
        /// message is passed through as given.
        /// </summary>
        public EmailSend SendGenericSimpleEmail(string recipientEmail, string subject, string message)
        {
            var model = new GenericSimpleEmail
            {
                Message = message,
                Subject = subject
            };
            var template = TemplateBuilder.RenderFromResource("GenericSimple", model, "_BaseLayout");
            return new EmailSend {Email = recipientEmail, Title = subject, Content = template};
        }

        /// <summary>
        /// Warning about storage use. The custom format 0.## shows at most two decimals and drops
        /// trailing zeros, so a used size of 12.5 prints as 12.5 and 3.14159 as 3.14, while the
        /// whole-number allocation prints without decimals. The subject reads the organisation name
        /// back from the model.
        /// </summary>
        public EmailSend SendStorageUsageWarning(string recipientName, string subscriptionPageUrl, string organisationName, long allocatedStorageGB, decimal usedStorageGB)
        {
            var model = new StorageUsageWarning
            {
                AllocatedStorageInGB = allocatedStorageGB.ToString("0.##"),
                UsedStorageInGB = usedStorageGB.ToString("0.##"),
                RecipientName = recipientName,
                SubscriptionPageUrl = subscriptionPageUrl,
                OrganisationName = organisationName
            };
            var template = TemplateBuilder.RenderFromResource("StorageUsageWarning", model, "_BaseLayoutSystemEmails");
            return new EmailSend { Content = template, Title = $"[Synergy] Storage usage warning for {model.OrganisationName}"};
        }

        /// <summary>
        /// Builds a query for one organisation's templates without running it. A null criteria
        /// returns all of them; each criterion that is set adds another Where, so they combine with
        /// AND. CreatedBy and UpdatedBy match as substrings, and both dates are inclusive lower
        /// bounds.
        /// </summary>
        public IQueryable<EmailTemplate> GetTemplates(long organisationId, EmailTemplatesCriteria criteria)
        {
            // The organisation filter is always applied first, so no criterion can reach another
            // organisation's rows.
            IQueryable<EmailTemplate> query = _db.EmailTemplates.Where(p => p.OrganisationId == organisationId);
            if (criteria != null)
            {
                if (criteria.Id.HasValue)
                {
                    query = query.Where(p => p.Id == criteria.Id.Value);
                }
                if (criteria.IsDefault.HasValue)
                {
                    query = query.Where(p => p.IsDefault == criteria.IsDefault);
                }
                if (criteria.TypeId.HasValue)
                {
                    query = query.Where(p => p.TypeId == criteria.TypeId);
                }
                if (!string.IsNullOrWhiteSpace(criteria.CreatedBy))
                {
                    query = query.Where(d => d.CreatedBy.Contains(criteria.CreatedBy));
                }
                if (criteria.CreatedDate.HasValue)
                {
                    query = query.Where(x => x.CreatedDate >= criteria.CreatedDate.Value);
                }
                if (!string.IsNullOrWhiteSpace(criteria.UpdatedBy))
                {
                    query = query.Where(d => d.UpdatedBy.Contains(criteria.UpdatedBy));
                }
                if (criteria.UpdatedDate.HasValue)
                {
                    query = query.Where(x => x.UpdatedDate >= criteria.UpdatedDate.Value);
                }
            }
            return query;
        }

        /// <summary>
        /// Returns null when the id does not exist or belongs to another organisation; Update and
        /// Delete rely on this to treat both cases as not found.
        /// </summary>
        public EmailTemplate GetById(long organisationId, long id)
        {
            return _db.EmailTemplates.Where(t => t.Id == id && t.OrganisationId == organisationId).FirstOrDefault();
        }

        /// <summary>
        /// Creates a fresh entity, lets the callback fill it, then adds and saves it at once. Only
        /// the callback sets the new entity's values, including its organisation id.
        /// </summary>
        public EmailTemplate Create(long organisationId, EmailTemplate template, Action<EmailTemplate> onCreate)
        {
            EmailTemplate newTemplate = new EmailTemplate();

            //invoke calling method
            onCreate(newTemplate);
            if (newTemplate == null)
            {
                throw new ArgumentException("Create failed. Couldn't create email template.");
            }

            // SaveChanges runs here, so the returned entity carries any values the store generates
            // on insert, such as its key.
            _db.EmailTemplates.Add(newTemplate);
            _db.SaveChanges();

            return newTemplate;
        }

        /// <summary>
        /// Loads the tracked entity through GetById, so a template from another organisation is
        /// reported as not found, then lets the callback change it. Nothing is saved here, and the
        /// changes stay in the context until it is saved.
        /// </summary>
        public EmailTemplate Update(long organisationId, EmailTemplate template, Action<EmailTemplate> onUpdate)
        {
            EmailTemplate itemToUpdate = GetById(organisationId, template.Id);
            if (itemToUpdate == null)
            {
                throw new ArgumentException(string.Format("Update failed. Couldn't find email template with Id: {0}.", template.Id));
            }

            //invoke calling method
            onUpdate(itemToUpdate);

            return itemToUpdate;
        }

        /// <summary>
        /// Returns null instead of throwing when nothing matches. Otherwise it marks the entity for
        /// removal in the context and returns it, without calling SaveChanges.
        /// </summary>
        public EmailTemplate Delete(long organisationId, long id)
        {
            var template = GetById(organisationId, id);
            if (template == null)
            {
                return null;
            }
            _db.EmailTemplates.Remove(template);
            return template;
        }
    }
}
