/*
 * Supplies the static TraceLogger with the caller's organisation id, slug, URL and user name. Each
 * property turns null into "". GetTraceLoggerInformation copies their current values into a fresh
 * object on every call, so a property changed later affects only later log entries.
 */
namespace Bralario.Infrastructure.Concrete
{
    using System;
    using Bralario.Infrastructure.Abstract;
    using Bralario.Infrastructure;

    /// <summary>
    /// Passes the current organisation, URL and user with every TraceLogger call. Each method
    /// swallows any exception, so logging never throws into the caller; only
    /// LogErrorAndThrowException throws, the exception it is given.
    /// </summary>
    public class LoggerProvider : ILoggerProvider
    {
        /// <summary>
        /// OrganisationSlug is left unset here; its getter still returns "" while the field is
        /// null.
        /// </summary>
        public LoggerProvider()
        {
            _organisationId = "";
            _url = "";
            _userName = "";
        }

        string _organisationId;
        /// <summary>
        /// The setter stores "" for null, and the constructor starts the field at "", so the
        /// getter's ?? is only a second guard.
        /// </summary>
        public string OrganisationId
        {
            get
            {
                return _organisationId ?? "";
            }

            set
            {
                if (value != null)
                {
                    _organisationId = value;
                }
                else
                {
                    _organisationId = "";
                }
            }
        }

        string _organisationSlug;
        public string OrganisationSlug
        {
            get
            {
                return _organisationSlug ?? "";
            }

            set
            {
                if (value != null)
                {
                    _organisationSlug = value;
                }
                else
                {
                    _organisationSlug = "";
                }
            }
        }

        string _url;
        public string Url
        {
            get
            {
                return _url ?? "";
            }

            set
            {
                if (value != null)
                {
                    _url = value;
                }
                else
                {
                    _url = "";
                }
            }
        }

        string _userName;
        public string UserName
        {
            get
            {
                return _userName ?? "";
            }

            set
            {
                if (value != null)
                {
                    _userName = value;
                }
                else
                {
                    _userName = "";
                }
            }
        }

        /// <summary>
        /// Builds a new object per call from the property getters, none of which returns null.
        /// </summary>
        private TraceLogger.TraceLoggerInformation GetTraceLoggerInformation()
        {
            return new TraceLogger.TraceLoggerInformation
            {
                OrganisationId = OrganisationId,
                OrganisationSlug = OrganisationSlug,
                Url = Url,
                UserName = UserName
            };
        }

        public void LogException(Exception ex)
        {
            // The empty catch also covers failures while building the logger information, so a
            // logging fault never reaches the caller.
            try
            {
                TraceLogger.LogException(ex, GetTraceLoggerInformation());
            }
            catch { }
        }

        public void LogTrace(string message)
        {
            try
            {
                TraceLogger.LogTrace(message, GetTraceLoggerInformation(), false);
            }
            catch { }
        }

        public void LogRequestDurationWarning(string message, double milliseconds)
        {
            try
            {
                TraceLogger.LogRequestDurationWarning(message, milliseconds, GetTraceLoggerInformation());
            }
            catch { }
        }

        public void LogCritical(string message)
        {
            try
            {
                TraceLogger.LogCritical(message, GetTraceLoggerInformation());
            }
            catch { }
        }

        public void LogError(string message)
        {
            try
            {
                TraceLogger.LogError(message, GetTraceLoggerInformation());
            }
            catch { }
        }

        public void LogTraceOnce(string message)
        {
            try
            {
                TraceLogger.LogTraceOnce(message, GetTraceLoggerInformation());
            }
            catch { }
        }

        /// <summary>
        /// The given exception is thrown on to the caller once logged; the catch absorbs only
        /// anything else TraceLogger throws here.
        /// </summary>
        public void LogErrorAndThrowException(Exception ex)
        {
            try
            {
                // The filter compares references, so only the exact exception passed in escapes.
                // Any other exception, including a new one wrapping ex, is swallowed. If
                // TraceLogger returns without throwing, this method returns normally too.
                TraceLogger.LogErrorAndThrowException(ex, GetTraceLoggerInformation());
            }
            catch (Exception thrown) when (thrown != ex) { }
        }


        /// <summary>
        /// Unlike the other methods, this passes no organisation, URL or user information, only the
        /// dependency details.
        /// </summary>
        public void LogDependency(string dependencyTypeName, string dependencyName, string data, DateTimeOffset startTime, TimeSpan duration, bool success)
        {
            try
            {
                TraceLogger.LogDependency(dependencyTypeName, dependencyName, data, startTime, duration, success);
            }
            catch { }
        }

    }
}
