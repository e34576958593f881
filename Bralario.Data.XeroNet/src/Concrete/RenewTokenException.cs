using System;

namespace Bralario.Data.XeroNet
{
    /// <summary>
    /// Raised when the session's access token has expired and cannot be renewed; the batch
    /// methods of XeroProvider stop on it and mark the records not yet sent as session-expired.
    /// </summary>
    public class RenewTokenException : Exception
    {
        public RenewTokenException(string message)
            : base(message)
        {
        }
    }
}
