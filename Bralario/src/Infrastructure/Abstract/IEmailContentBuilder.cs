using Bralario.Infrastructure.Models;

namespace Bralario.Infrastructure.Abstract
{
    /// <summary>
    /// Builds the subject and body of one e-mail from the queued messages merged into it.
    /// </summary>
    public interface IEmailContentBuilder
    {
        string GetSubject(EmailScheduleMerged merged);
        string GetMergedBody(EmailScheduleMerged merged);
    }
}
