/*
 * Turns an incoming email-filing request into an OutlookEmail. Scalar fields are copied straight
 * across. The sender, user and each recipient pass through
 * EmailAddressDetailsJson.ConvertFromJson, and attachments pass through
 * AttachmentJson.ConvertFromJson.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.PIM
{
    public class EmailAddJson
    {

        public string Body { get; set; }
        public string BodyAsText { get; set; }
        public string Subject { get; set; }
        public long ProjectId { get; set; }
        public long FolderId { get; set; }
        public string FolderName { get; set; }
        public EmailAddressDetailsJson FromAddress { get; set; }
        public List<EmailAddressDetailsJson> ToAddress { get; set; }
        public List<EmailAddressDetailsJson> CCAddress { get; set; }
        public int AttachmentCount { get; set; }
        public string AttachmentToken { get; set; }
        public string EwsUrl { get; set; }
        public List<AttachmentJson> Attachments { get; set; }
        public string ConversationId { get; set; }
        public string InternetMessageId { get; set; }
        public EmailAddressDetailsJson UserAddress { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? EmailFilingMethod { get; set; }
        public string ConversationIndex { get; set; }

        /// <summary>
        /// The address conversions read properties of their argument, so FromAddress, UserAddress,
        /// ToAddress and CCAddress must all be non-null. Only Attachments may be missing. Inside
        /// each list, entries must also be non-null.
        /// </summary>
        public static OutlookEmail ConvertFromJson(EmailAddJson json)
        {
            // Plain fields are set in the initializer. The list fields are filled below by
            // appending to the collections the new OutlookEmail already holds.
            var result = new OutlookEmail
            {
                Body = json.Body,
                BodyAsText = json.BodyAsText,
                Subject = json.Subject,
                ProjectId = json.ProjectId,
                FolderId = json.FolderId,
                FolderName = json.FolderName,
                FromAddress = EmailAddressDetailsJson.ConvertFromJson(json.FromAddress),
                AttachmentCount = json.AttachmentCount,
                AttachmentToken = json.AttachmentToken,
                EwsUrl = json.EwsUrl,
                ConversationId = json.ConversationId,
                InternetMessageId = json.InternetMessageId,
                UserAddress = EmailAddressDetailsJson.ConvertFromJson(json.UserAddress),
                CreatedDate = json.CreatedDate,
                EmailFilingMethod = json.EmailFilingMethod,
                ConversationIndex = json.ConversationIndex
            };
            // Recipients are appended in the request's order. An empty list adds nothing; for
            // example, two To entries give two converted addresses in the same order.
            json.ToAddress.ForEach((address) => { result.ToAddress.Add(EmailAddressDetailsJson.ConvertFromJson(address)); });
            // CC recipients go through the same per-address conversion as the To list.
            json.CCAddress.ForEach((address) => { result.CCAddress.Add(EmailAddressDetailsJson.ConvertFromJson(address)); });
            // A request without attachments sends null here. The step is then skipped and no
            // attachments are added.
            if (json.Attachments != null)
            {
                // Only each attachment's Id and Name reach the OutlookEmail.
                json.Attachments.ForEach((attachment) => { result.Attachments.Add(AttachmentJson.ConvertFromJson(attachment)); });
            }

            return result;
        }
    }
}
