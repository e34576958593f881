// Stand-in for the QuickBooks Online SDK (not served here): the service context (company id,
// credentials and the API address, which the caller sets from its settings), the request
// validator and the errors a call raises.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Intuit.Ipp.Core.Configuration
{
    public class BaseUrl
    {
        /// <summary>
        /// Address of the QuickBooks Online API; calls go to {Qbo}/v3/company/{realmId}/….
        /// </summary>
        public string Qbo { get; set; }

        public override string ToString()
        {
            return Qbo ?? "";
        }
    }

    public class IppConfiguration
    {
        public IppConfiguration()
        {
            BaseUrl = new BaseUrl();
        }

        public BaseUrl BaseUrl { get; set; }
    }
}

namespace Intuit.Ipp.Security
{
    public interface IRequestValidator
    {
        void Authorize(HttpRequestMessage request);
    }

    /// <summary>
    /// Signs each call with the OAuth 2.0 bearer token.
    /// </summary>
    public class OAuth2RequestValidator : IRequestValidator
    {
        public OAuth2RequestValidator(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; private set; }

        public void Authorize(HttpRequestMessage request)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken);
        }
    }
}

namespace Intuit.Ipp.Core
{
    using Intuit.Ipp.Core.Configuration;
    using Intuit.Ipp.Security;

    public enum IntuitServicesType
    {
        QBO
    }

    public class ServiceContext
    {
        public ServiceContext(string realmId, IntuitServicesType serviceType, IRequestValidator requestValidator)
        {
            RealmId = realmId;
            ServiceType = serviceType;
            RequestValidator = requestValidator;
            IppConfiguration = new IppConfiguration();
        }

        public string RealmId { get; private set; }
        public IntuitServicesType ServiceType { get; private set; }
        public IRequestValidator RequestValidator { get; private set; }
        public IppConfiguration IppConfiguration { get; set; }
    }
}

namespace Intuit.Ipp.Exception
{
    /// <summary>
    /// One error of a fault the service answered with.
    /// </summary>
    public class IdsError
    {
        public string Message { get; set; }
        public string Detail { get; set; }
        public string ErrorCode { get; set; }
        public string Element { get; set; }
    }

    public class IdsException : System.Exception
    {
        public IdsException(string message)
            : base(message)
        {
            InnerExceptions = new List<IdsError>();
        }

        public IdsException(string message, string errorCode, IEnumerable<IdsError> errors)
            : base(message)
        {
            ErrorCode = errorCode;
            InnerExceptions = new List<IdsError>(errors ?? new IdsError[0]);
        }

        public string ErrorCode { get; private set; }
        public List<IdsError> InnerExceptions { get; private set; }
    }

    /// <summary>
    /// A fault of type ValidationFault: the request was refused for its content.
    /// </summary>
    public class ValidationException : IdsException
    {
        public ValidationException(string message)
            : base(message)
        {
        }

        public ValidationException(string message, IEnumerable<IdsError> errors)
            : base(message, null, errors)
        {
        }
    }

    /// <summary>
    /// The service refused the call for too many requests (HTTP 429).
    /// </summary>
    public class ThrottleExceededException : IdsException
    {
        public ThrottleExceededException(string message)
            : base(message)
        {
        }
    }
}
