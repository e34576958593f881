/*
 * Maps the create fields of an email template to and from the EmailTemplate model.
 */
using Bralario.Models;

using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Models
{
    public class EmailTemplateCreateJson
    {
        public EmailTemplateCreateJson()
        {
        }

        public long OrganisationId { get; set; }
        public string Subject { get; set; }
        public string From { get; set; }
        public bool IsDefault { get; set; }
        public long TypeId { get; set; }

        /// <summary>
        /// Builds a new EmailTemplate from src through the CopyToNew extension.
        /// </summary>
        public static EmailTemplate CopyFromJson(EmailTemplateCreateJson src)
        {
            return src.CopyToNew<EmailTemplate>();
        }

        /// <summary>
        /// Writes the five shared fields onto an existing dest and leaves every other member of
        /// dest as it was.
        /// </summary>
        public static void CopyFromModel(EmailTemplate src, EmailTemplateCreateJson dest)
        {
            dest.OrganisationId = src.OrganisationId;
            dest.Subject = src.Subject;
            dest.From = src.From;
            dest.IsDefault = src.IsDefault;
            dest.TypeId = src.TypeId;
        }
    }
}
