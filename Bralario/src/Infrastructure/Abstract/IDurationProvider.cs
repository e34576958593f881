using System.Collections.Generic;

namespace Bralario.Infrastructure.Abstract
{
    /// <summary>
    /// Times one piece of work and gathers its progress notes, logging them together on Stop.
    /// </summary>
    public interface IDurationProvider
    {
        string Description { get; set; }
        bool IncludeTraceLogger { get; set; }
        int LogErrorIfOverMilliseconds { get; set; }
        bool LogMessagesInBulk { get; set; }

        void Start();
        void Progress(string message);
        /// <summary>
        /// Returns the messages that were logged.
        /// </summary>
        List<string> Stop();
    }
}
