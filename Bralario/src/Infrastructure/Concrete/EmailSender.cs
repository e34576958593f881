/*
 * Every SendHTML overload and SendHTMLNoTemplate first asks CreateMessage for a MailMessage. That
 * message already carries the sender, subject, HTML body, copy and reply-to lists and the X-MC
 * headers. Each caller then adds its own recipients, attachments or headers and passes the message
 * to Send. Send reads host and port from the SMTP settings and opens a fresh SmtpClient for that
 * one message. Messages are disposed when their using block ends, so attachments are cleared first
 * to leave them with the caller.
 */
using Mandrill;
using Mandrill.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Sends HTML e-mail through the SMTP server of the SMTP settings (Mandrill's SMTP relay, whose
    /// password is the API key). The organisation and the merge language travel in Mandrill's
    /// X-MC-Metadata and X-MC-MergeLanguage headers; sender domains go through the Mandrill API.
    /// </summary>
    public class EmailSender : IEmailSender
    {
        /// <summary>
        /// Read anew on every call: Send takes the address, user name and password, CreateMessage
        /// takes the user name as the default sender, and the domain methods take the password as
        /// the API key.
        /// </summary>
        private readonly ISmtpSetting _smtpSetting;

        public EmailSender(ISmtpSetting smtpSetting)
        {
            _smtpSetting = smtpSetting;
        }

        public void SendHTML(long organisationId, string slug, EmailSend emailSend, List<string> replyTo = null, List<string> cc = null, string fromDisplayName = null, string fromAddress = null, MandrillMessageMergeLanguage? mergeLanguage = null)
        {
            // Passes EmailSend's Email, Title and Content on as recipient, subject and body
            // details. A null emailSend throws NullReferenceException here, and the recipient
            // always goes on the To line because sendAsBcc keeps its default of false.
            SendHTML(organisationId, slug, emailSend.Email, emailSend.Title, emailSend.Content, replyTo, cc, fromDisplayName, fromAddress, mergeLanguage);
        }

        public void SendHTML(long organisationId, string slug, string emailTo, string subject, EmailBodyDetails bodyDetails, List<string> replyTo = null, List<string> cc = null, string fromDisplayName = null, string fromAddress = null, MandrillMessageMergeLanguage? mergeLanguage = null, bool sendAsBcc = false)
        {
            // A null bodyDetails gives a null body rather than an error. Bcc is passed as null, so
            // a hidden copy only arises from sendAsBcc below.
            using (var message = CreateMessage(organisationId, slug, subject, bodyDetails?.Body, cc, null, replyTo, fromDisplayName, fromAddress, mergeLanguage))
            {
                // With sendAsBcc the one address goes on Bcc only, so it does not appear in the
                // delivered headers and the message has no To recipient.
                if (sendAsBcc)
                {
                    message.Bcc.Add(emailTo);
                }
                else
                {
                    // MailAddressCollection.Add parses the string, so a comma-separated string
                    // adds several recipients, and a null, empty or malformed address throws
                    // before anything is sent.
                    message.To.Add(emailTo);
                }
                Send(message);
            }
        }

        /// <summary>
        /// The userId argument fills CreateMessage's organisation id parameter, so for mail sent
        /// through this overload it is the value the X-MC-Metadata header carries as
        /// organisation_id.
        /// </summary>
        public void SendHTML(long userId, string organisationSlug, List<string> toAddresses, string subject, EmailBodyDetails message, List<Attachment> attachments, List<string> cc = null, string bcc = null, List<string> replyTo = null, string fromDisplayName = null, string fromAddress = null, MandrillMessageMergeLanguage? mergeLanguage = null)
        {
            using (var mailMessage = CreateMessage(userId, organisationSlug, subject, message?.Body, cc, bcc, replyTo, fromDisplayName, fromAddress, mergeLanguage))
            {
                // Blank entries are skipped. If no To, CC or Bcc address remains at all,
                // SmtpClient.Send throws InvalidOperationException.
                AddAll(mailMessage.To, toAddresses);
                // The caller owns the attachments and disposes them after the send.
                attachments?.ForEach(a => mailMessage.Attachments.Add(a));
                Send(mailMessage);
                // Disposing a MailMessage disposes its attachments too, so emptying the collection
                // before the using block ends leaves the caller's Attachment objects and their
                // streams open. If Send throws, this line is skipped and the attachments are
                // disposed with the message.
                mailMessage.Attachments.Clear();
            }
        }

        public void SendHTML(long organisationId, string slug, List<string> emailTo, string subject, EmailBodyDetails bodyDetails, List<string> replyTo = null, List<string> cc = null, string fromDisplayName = null, string fromAddress = null, MandrillMessageMergeLanguage? mergeLanguage = null)
        {
            // The target overload takes cc, then bcc, then replyTo, so the arguments are reordered
            // here. Attachments and bcc are null.
            SendHTML(organisationId, slug, emailTo, subject, bodyDetails, null, cc, null, replyTo, fromDisplayName, fromAddress, mergeLanguage);
        }

        public void SendHTMLNoTemplate(long organisationId, string slug, List<string> emailTo, string subject, string body, List<Attachment> attachments, Dictionary<string, string> internetHeaders, List<string> cc = null, string bcc = null, List<string> replyTo = null, string fromDisplayName = null, string fromAddress = null)
        {
            // No merge language is passed, so this message never gets an X-MC-MergeLanguage
            // header, and the body string goes out as given.
            using (var message = CreateMessage(organisationId, slug, subject, body, cc, bcc, replyTo, fromDisplayName, fromAddress, null))
            {
                AddAll(message.To, emailTo);
                if (internetHeaders != null)
                {
                    foreach (var header in internetHeaders)
                    {
                        // Caller headers are added after CreateMessage's own, so they travel
                        // alongside X-MC-Metadata.
                        message.Headers.Add(header.Key, header.Value);
                    }
                }
                attachments?.ForEach(a => message.Attachments.Add(a));
                Send(message);
                // Same clearing as in the attachment overload, so disposing the message leaves the
                // caller's attachments open.
                message.Attachments.Clear();
            }
        }

        public async Task<DomainSettings> CheckEmailDomainAsync(string domain)
        {
            // A new MandrillApi is built per call with the SMTP password as the API key, and the
            // answer is turned into DomainSettings by CopyFromMandrillSenderDomain.
            var senderDomain = await new MandrillApi(_smtpSetting.SMTPPassword).Senders.CheckDomainAsync(domain);
            return DomainSettings.CopyFromMandrillSenderDomain(senderDomain);
        }

        public async Task<DomainSettings> AddDomainAsync(string domain)
        {
            // Same pattern as CheckEmailDomainAsync, but it asks Mandrill to add the domain as a
            // sender domain.
            var senderDomain = await new MandrillApi(_smtpSetting.SMTPPassword).Senders.AddDomainAsync(domain);
            return DomainSettings.CopyFromMandrillSenderDomain(senderDomain);
        }

        /// <summary>
        /// The sender is fromAddress, or else the SMTP user name, shown as fromDisplayName when
        /// one is given.
        /// </summary>
        private MailMessage CreateMessage(long organisationId, string slug, string subject, string body, List<string> cc, string bcc, List<string> replyTo, string fromDisplayName, string fromAddress, MandrillMessageMergeLanguage? mergeLanguage)
        {
            // A whitespace-only fromAddress counts as absent, so "  " also falls back to
            // SMTPUserName.
            var from = string.IsNullOrWhiteSpace(fromAddress) ? _smtpSetting.SMTPUserName : fromAddress;
            // MailAddress throws FormatException when the chosen sender is malformed, so a bad
            // fromAddress or user name fails here before any recipient is added.
            var message = new MailMessage
            {
                From = string.IsNullOrWhiteSpace(fromDisplayName) ? new MailAddress(from) : new MailAddress(from, fromDisplayName),
                Subject = subject,
                Body = body,
                IsBodyHtml = true
            };
            AddAll(message.CC, cc);
            // The single bcc string still goes through MailAddressCollection.Add, so a
            // comma-separated string adds several hidden recipients.
            if (!string.IsNullOrWhiteSpace(bcc))
            {
                message.Bcc.Add(bcc);
            }
            AddAll(message.ReplyToList, replyTo);

            // The anonymous object serialises with its property names as keys. For organisation 42
            // and a null slug the header is {"organisation_id":42,"slug":""}.
            message.Headers.Add("X-MC-Metadata", JsonConvert.SerializeObject(new { organisation_id = organisationId, slug = slug ?? string.Empty }));
            if (mergeLanguage.HasValue)
            {
                // The enum name is lower-cased, so MandrillMessageMergeLanguage.Handlebars is sent
                // as "handlebars". With no value the header is left out.
                message.Headers.Add("X-MC-MergeLanguage", mergeLanguage.Value.ToString().ToLowerInvariant());
            }
            return message;
        }

        private static void AddAll(MailAddressCollection addresses, IEnumerable<string> emails)
        {
            if (emails == null)
            {
                return;
            }
            // A null list returns early and blank or whitespace entries are skipped. Any other
            // string is parsed by Add and throws on a malformed address.
            foreach (var email in emails.Where(e => !string.IsNullOrWhiteSpace(e)))
            {
                addresses.Add(email);
            }
        }

        private void Send(MailMessage message)
        {
            var address = _smtpSetting.SMTPAddress ?? string.Empty;
            var host = address;
            var port = 25;
            // LastIndexOf splits at the final colon, so "host:587" gives host "host" and port 587.
            // An address without a colon, or with one only at the start, keeps the whole text as
            // host and uses port 25.
            var colon = address.LastIndexOf(':');
            if (colon > 0)
            {
                host = address.Substring(0, colon);
                // int.Parse throws FormatException when the text after the colon is not a number,
                // e.g. "host:smtp".
                port = int.Parse(address.Substring(colon + 1));
            }

            // A new client per message is disposed at the end, releasing its connection, so
            // nothing is shared between sends.
            using (var client = new SmtpClient(host, port))
            {
                // Ports 465 and 587 are the relay's TLS ports; plain port 25 is used as it is.
                client.EnableSsl = port == 465 || port == 587;
                // With a null or empty user name no credentials are set, and the client sends
                // without authenticating.
                if (!string.IsNullOrEmpty(_smtpSetting.SMTPUserName))
                {
                    client.Credentials = new NetworkCredential(_smtpSetting.SMTPUserName, _smtpSetting.SMTPPassword);
                }
                client.Send(message);
            }
        }
    }
}
