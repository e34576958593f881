// Stand-in for the Xero.Api SDK (not served here): the token, consumer, user, authenticator and
// mapper contracts that Bralario.Data.XeroNet works with.
using System;
using System.Net.Http;

namespace Xero.Api.Infrastructure.Interfaces
{
    public interface IToken
    {
        string UserId { get; set; }
        string OrganisationId { get; set; }
        string ConsumerKey { get; set; }
        string ConsumerSecret { get; set; }
        string TokenKey { get; set; }
        string TokenSecret { get; set; }
        string Session { get; set; }
        DateTime? ExpiresAt { get; set; }
        DateTime? SessionExpiresAt { get; set; }
        bool HasExpired { get; }
    }

    public interface ITokenStore
    {
        IToken Find(string userId);
        void Add(IToken token);
        void Delete(IToken token);
    }

    public interface IConsumer
    {
        string ConsumerKey { get; }
        string ConsumerSecret { get; }
    }

    public interface IUser
    {
        string Name { get; }
        string OrganisationId { get; }
    }

    /// <summary>
    /// Signs a request to the service for the user given.
    /// </summary>
    public interface IAuthenticator
    {
        string GetSignature(IConsumer consumer, IUser user, Uri uri, HttpMethod verb, IConsumer signingConsumer);
    }

    public interface IJsonObjectMapper
    {
        T From<T>(string result);
    }

    public interface IXmlObjectMapper
    {
        string To<T>(T request);
    }
}
