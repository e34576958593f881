// Stand-in for the Xero.Api SDK (not served here): the errors a call raises. A 400 answer is a
// ValidationException carrying the service's validation messages; a 503 or 429 answer (rate
// limit) a RateExceededException; any other failed answer an XeroApiException.
using System;
using System.Collections.Generic;
using System.Net;
using Xero.Api.Infrastructure.Model;

namespace Xero.Api.Infrastructure.Exceptions
{
    public class XeroApiException : Exception
    {
        public XeroApiException(HttpStatusCode code, string message)
            : base(message)
        {
            Code = code;
        }

        public HttpStatusCode Code { get; private set; }
    }

    public class RateExceededException : XeroApiException
    {
        public RateExceededException()
            : this("Rate limit exceeded")
        {
        }

        public RateExceededException(string message)
            : base((HttpStatusCode)503, message)
        {
        }
    }

    public class ValidationException : XeroApiException
    {
        public ValidationException(string message, List<ValidationError> validationErrors)
            : base(HttpStatusCode.BadRequest, message)
        {
            ValidationErrors = validationErrors ?? new List<ValidationError>();
        }

        public List<ValidationError> ValidationErrors { get; private set; }
    }
}

namespace Xero.Api.Infrastructure.Model
{
    public class ValidationError
    {
        public string Message { get; set; }
    }

    public class Warning
    {
        public string Message { get; set; }
    }
}
