using System;
using Bralario.Infrastructure;

namespace Bralario.Logging
{
    /// <summary>
    /// Logs on behalf of a type: each message goes to the TraceLogger prefixed with the type's
    /// name.
    /// </summary>
    public class SynergyLogger
    {
        private readonly Type _type;

        public SynergyLogger(Type type)
        {
            _type = type;
        }

        public void Error(string message)
        {
            TraceLogger.LogError($"{_type.Name}: {message}");
        }
    }
}
