using System.Linq;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Default email content builder.
    /// </summary>
    public class DefaultContentBuilder : IEmailContentBuilder
    {
        public DefaultContentBuilder()
        {}

        /// <summary>
        /// The first subject queued for the group, or the template name when none has one.
        /// </summary>
        public string GetSubject(EmailScheduleMerged merged)
        {
            var subject = merged.Items?.Select(i => i.Subject).FirstOrDefault(s => !string.IsNullOrWhiteSpace(s));
            return subject ?? merged.Template;
        }

        /// <summary>
        /// The bodies in the order they were scheduled, separated by a rule.
        /// </summary>
        public string GetMergedBody(EmailScheduleMerged merged)
        {
            if (merged.Items == null)
            {
                return string.Empty;
            }
            return string.Join("<hr />", merged.Items.OrderBy(i => i.DateScheduled).Select(i => i.Body));
        }
    }
}
