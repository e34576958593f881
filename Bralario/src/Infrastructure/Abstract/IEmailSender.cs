/*
 * Declares the contract for sending email and managing sender domains. There are four SendHTML
 * overloads, which differ in how recipients and the message are passed. SendHTMLNoTemplate takes a
 * raw body string with attachments and a header map. Two async calls each return DomainSettings
 * for a domain name. Every send takes a numeric id and a slug, plus optional reply-to, cc, sender
 * display name and sender address. Only the SendHTML overloads take an optional Mandrill merge
 * language.
 */
using Mandrill.Model;
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading.Tasks;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Infrastructure.Abstract
{
    public interface IEmailSender
    {
        /// <summary>
        /// Takes the whole message as one EmailSend value instead of separate recipient, subject
        /// and body arguments.
        /// </summary>
        void SendHTML(long organisationId, string slug, EmailSend emailSend, List<string> replyTo = null, List<string> cc = null, string fromDisplayName = null, string fromAddress = null, MandrillMessageMergeLanguage? mergeLanguage = null);
        /// <summary>
        /// Takes one recipient as a plain string, and is the only overload with a sendAsBcc switch,
        /// which defaults to false.
        /// </summary>
        void SendHTML(long organisationId, string slug, string emailTo, string subject, EmailBodyDetails bodyDetails, List<string> replyTo = null, List<string> cc= null, string fromDisplayName = null, string fromAddress=null, MandrillMessageMergeLanguage? mergeLanguage = null, bool sendAsBcc = false);
        /// <summary>
        /// Identified by userId rather than organisation id, and the only SendHTML overload that
        /// takes attachments and a single bcc address.
        /// </summary>
        void SendHTML(long userId, string organisationSlug, List<string> toAddresses, string subject, EmailBodyDetails message, List<System.Net.Mail.Attachment> attachments, List<string> cc = null, string bcc = null, List<string> replyTo = null, string fromDisplayName = null, string fromAddress = null, MandrillMessageMergeLanguage? mergeLanguage = null);
        /// <summary>
        /// Several visible recipients, no attachments.
        /// </summary>
        void SendHTML(long organisationId, string slug, List<string> emailTo, string subject, EmailBodyDetails bodyDetails, List<string> replyTo = null, List<string> cc = null, string fromDisplayName = null, string fromAddress = null, MandrillMessageMergeLanguage? mergeLanguage = null);
        /// <summary>
        /// Takes the body as a finished string, with no EmailBodyDetails and no merge language, and
        /// takes internetHeaders as a name-to-value map.
        /// </summary>
        void SendHTMLNoTemplate(long organisationId, string slug, List<string> emailTo, string subject, string body, List<Attachment> attachments, Dictionary<string, string> internetHeaders, List<string> cc = null, string bcc = null, List<string> replyTo = null, string fromDisplayName = null, string fromAddress = null);
        /// <summary>
        /// Both domain calls are async and return DomainSettings, unlike the void send methods, so
        /// callers must await them.
        /// </summary>
        Task<DomainSettings> CheckEmailDomainAsync(string domain);
        Task<DomainSettings> AddDomainAsync(string domain);
    }
}
