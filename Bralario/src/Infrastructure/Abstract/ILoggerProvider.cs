/*
 * Logging contract with four settable context strings (organisation id and slug, url, user name)
 * alongside methods for exceptions, traces, errors, critical messages, slow requests and
 * dependency calls.
 */
using System;
using System.Data.Entity.Validation;

namespace Bralario.Infrastructure.Abstract
{
    public interface ILoggerProvider
    {
        string OrganisationId { get; set; }
        string OrganisationSlug { get; set; }
        string Url { get; set; }
        string UserName { get; set; }

        void LogException(Exception ex);

        void LogTrace(string message);

        void LogRequestDurationWarning(string message, double milliseconds);

        void LogCritical(string message);

        void LogError(string message);

        void LogTraceOnce(string message);

        /// <summary>
        /// Takes the exception itself, whereas LogError takes only a message.
        /// </summary>
        void LogErrorAndThrowException(Exception ex);

        /// <summary>
        /// Records one dependency call with its type, name, data, start time, duration and success
        /// flag.
        /// </summary>
        void LogDependency(string dependencyTypeName, string dependencyName, string data, DateTimeOffset startTime, TimeSpan duration, bool success);
    }
}
