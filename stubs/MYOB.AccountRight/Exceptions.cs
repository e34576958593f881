// Stand-in for the MYOB AccountRight SDK (not served here): the errors an API call raises. A
// 400 answer becomes an ApiValidationException; any other failed answer an ApiCommunicationException.
using System;
using System.Collections.Generic;
using System.Net;

namespace MYOB.AccountRight.SDK
{
    /// <summary>
    /// One error entry of the service's answer.
    /// </summary>
    public class Error
    {
        public string Name { get; set; }
        public string Message { get; set; }
        public string AdditionalDetails { get; set; }
        public int ErrorCode { get; set; }
        public string Severity { get; set; }
    }

    public class ApiCommunicationException : Exception
    {
        public ApiCommunicationException(string message, HttpStatusCode statusCode, Exception innerException, Uri requestUri, IList<Error> errors, string information, string requestId)
            : base(message, innerException)
        {
            StatusCode = statusCode;
            RequestUri = requestUri;
            Errors = errors;
            Information = information;
            RequestId = requestId;
        }

        public HttpStatusCode StatusCode { get; private set; }
        public Uri RequestUri { get; private set; }
        public IList<Error> Errors { get; private set; }
        public string Information { get; private set; }
        public string RequestId { get; private set; }
    }

    public class ApiValidationException : ApiCommunicationException
    {
        public ApiValidationException(string message, HttpStatusCode statusCode, Exception innerException, Uri requestUri, IList<Error> errors, string information, string requestId)
            : base(message, statusCode, innerException, requestUri, errors, information, requestId)
        {
        }
    }
}
