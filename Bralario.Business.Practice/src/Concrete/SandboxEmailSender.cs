/*
 * Stands in for a real mail sender: no mail is sent. Each send overload reduces its arguments to a
 * recipient string, a subject and an HTML body, then hands them to one private helper, which
 * stores the body as a new HTML blob in the notification store. Reply-to, cc, bcc, attachments,
 * headers, sender and merge-language arguments are accepted and ignored. The domain methods return
 * at once with settings that carry only the domain name.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Mandrill.Model;
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading.Tasks;

namespace Bralario.Business.Practice.Concrete
{
    public class SandboxEmailSender : IEmailSender
    {
        private ITableUnitOfWork tableUnitOfWork;
        private IDatabaseUnitOfWork databaseUnitOfWork;
        private IPracticeBlobContext blobContext;

        public SandboxEmailSender(ITableUnitOfWork tableUnitOfWork, IDatabaseUnitOfWork databaseUnitOfWork, IPracticeBlobContext blobContext)
        {
            this.tableUnitOfWork = tableUnitOfWork;
            this.databaseUnitOfWork = databaseUnitOfWork;
            this.blobContext = blobContext;
        }

        /// <summary>
        /// The plain-text body goes through the same helper, so it is stored with the text/html
        /// content type like the HTML overloads.
        /// </summary>
        public void Send(long organisationId, string slug, string emailTo, string subject, string body, List<string> replyTo)
        {
            saveToStorageAndCreateNotification(organisationId, slug, emailTo, subject, body);
        }

        public void SendHTML(long organisationId, string slug, EmailSend emailSend, List<string> replyTo = null, List<string> cc = null, string fromDisplayName = null, string fromAddress = null, MandrillMessageMergeLanguage? mergeLanguage = null)
        {
            // The recipient, subject and body are read from the Email, Title and Content fields of
            // the EmailSend.
            saveToStorageAndCreateNotification(organisationId, slug, emailSend.Email, emailSend.Title, emailSend.Content);
        }

        public void SendHTML(long organisationId, string slug, List<string> emailTo, string subject, EmailBodyDetails body, List<string> replyTo = null, List<string> cc = null, string fromDisplayName = null, string fromAddress = null, MandrillMessageMergeLanguage? mergeLanguage = null)
        {
            var emailTos = emailTo == null ? string.Empty : string.Join(",", emailTo);
            // A null body object passes a null body on to the helper instead of throwing here.
            saveToStorageAndCreateNotification(organisationId, slug, emailTos, subject, body?.Body);
        }

        public void SendHTML(long organisationId, string slug, string emailTo, string subject, EmailBodyDetails body, List<string> replyTo = null, List<string> cc = null, string fromDisplayName = null, string fromAddress = null, MandrillMessageMergeLanguage? mergeLanguage = null, bool sendAsBcc = false)
        {
            saveToStorageAndCreateNotification(organisationId, slug, emailTo, subject, body?.Body);
        }

        public void SendHTML(long organisationId, string slug, List<string> emailTo, string subject, EmailBodyDetails body, List<Attachment> attachments, List<string> cc = null, string bcc = null, List<string> replyTo = null, string fromDisplayName = null, string fromAddress = null, MandrillMessageMergeLanguage? mergeLanguage = null)
        {
            var emailTos = emailTo == null ? string.Empty : string.Join(",", emailTo);
            saveToStorageAndCreateNotification(organisationId, slug, emailTos, subject, body?.Body);
        }

        public void SendHTMLNoTemplate(long organisationId, string slug, List<string> emailTo, string subject, string body, List<Attachment> attachments, Dictionary<string, string> internetHeaders, List<string> cc = null, string bcc = null, List<string> replyTo = null, string fromDisplayName = null, string fromAddress = null)
        {
            var emailTos = emailTo == null ? string.Empty : string.Join(",", emailTo);
            saveToStorageAndCreateNotification(organisationId, slug, emailTos, subject, body);
        }

        /// <summary>
        /// No mail provider is asked: the domain comes back as never verified.
        /// </summary>
        public Task<DomainSettings> CheckEmailDomainAsync(string domain)
        {
            return System.Threading.Tasks.Task.FromResult(new DomainSettings { Domain = domain });
        }

        /// <summary>
        /// Nothing is registered anywhere: the completed task carries settings with only Domain
        /// set, and every other property keeps its default.
        /// </summary>
        public Task<DomainSettings> AddDomainAsync(string domain)
        {
            return System.Threading.Tasks.Task.FromResult(new DomainSettings { Domain = domain });
        }

        public void SendHTML(long organisationId, string slug, List<string> emailTo, string subject, string body, AttachmentCollection attachmentCollection, List<string> replyTo, string fromDisplayName = null, string fromAddress = null)
        {
            var emailTos = emailTo == null ? string.Empty : string.Join(",", emailTo);
            saveToStorageAndCreateNotification(organisationId, slug, emailTos, subject, body);
        }

        private void saveToStorageAndCreateNotification(long organisationId, string slug, string emailTo, string subject, string body)
        {
            // A zero organisation id or a null or empty slug ends the call before anything is
            // stored, so a call such as slug "" leaves no blob and raises no error.
            if (organisationId == 0 || string.IsNullOrEmpty(slug)){
                return;
            }

            // A fresh GUID per call gives each stored message its own blob name, so repeated sends
            // of identical content never overwrite one another.
            var fileName = Guid.NewGuid().ToString() + ".html";
            // The same generated name is passed as both name arguments, and the blob holds only
            // the body; the recipient and subject are not written with it.
            blobContext.NotificationSet().UploadText(fileName, fileName, body, "text/html");
        }
    }
}
