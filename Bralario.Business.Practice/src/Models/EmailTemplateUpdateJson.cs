/*
 * Extends the create mapping with the template Id, so an update carries the record it targets.
 */
using Bralario.Models;

using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Models
{
    public class EmailTemplateUpdateJson : EmailTemplateCreateJson
    {
        public EmailTemplateUpdateJson()
        {
        }

        public long Id { get; set; }

        public static EmailTemplate CopyFromJson(EmailTemplateUpdateJson src)
        {
            // The base copy runs first and Id is set afterwards, so src.Id always ends up on the
            // result.
            EmailTemplate dest = EmailTemplateCreateJson.CopyFromJson(src);
            dest.Id = src.Id;
            return dest;
        }

        public static void CopyFromModel(EmailTemplate src, EmailTemplateUpdateJson dest)
        {
            EmailTemplateCreateJson.CopyFromModel(src, dest);
            dest.Id = src.Id;
        }
    }
}
