// Stand-in for the MYOB AccountRight SDK (not served here): the common part of the record
// services. Each call is one HTTP request to the company file's own address ({cf_uri}/{route}).
using System;
using System.Net.Http;
using MYOB.AccountRight.SDK.Communication;
using MYOB.AccountRight.SDK.Contracts;

namespace MYOB.AccountRight.SDK.Services
{
    public abstract class ServiceBase
    {
        protected ServiceBase(ApiConfiguration configuration, IWebRequestFactory webRequestFactory, IOAuthKeyService keyService)
        {
            Configuration = configuration;
            KeyService = keyService;
        }

        protected ApiConfiguration Configuration { get; private set; }

        protected IOAuthKeyService KeyService { get; private set; }

        protected T Send<T>(HttpMethod method, Uri uri, CompanyFileCredentials credentials, object body = null)
        {
            return ApiRequestHandler.Send<T>(method, uri, Configuration, KeyService, credentials, body);
        }

        protected static Uri BuildUri(CompanyFile cf, string route, string queryString)
        {
            if (cf == null || cf.Uri == null)
            {
                throw new ArgumentException("A company file with its Uri is required.", "cf");
            }
            return ApiRequestHandler.Combine(cf.Uri.ToString(), route, queryString);
        }
    }

    /// <summary>
    /// Lists, reads, adds and changes the records of one route.
    /// </summary>
    public abstract class MutableService<T> : ServiceBase
    {
        protected MutableService(ApiConfiguration configuration, IWebRequestFactory webRequestFactory, IOAuthKeyService keyService)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public abstract string Route { get; }

        /// <summary>
        /// The query string takes OData terms ($filter, $top, $skip, $orderby, $count).
        /// </summary>
        public PagedCollection<T> GetRange(CompanyFile cf, string queryString, CompanyFileCredentials credentials)
        {
            return Send<PagedCollection<T>>(HttpMethod.Get, BuildUri(cf, Route, queryString), credentials);
        }

        public T Get(CompanyFile cf, Guid uid, CompanyFileCredentials credentials)
        {
            return Send<T>(HttpMethod.Get, BuildUri(cf, Route + "/" + uid, null), credentials);
        }

        /// <summary>
        /// Returns the address of the new record (the Location of the answer).
        /// </summary>
        public string Insert(CompanyFile cf, T entity, CompanyFileCredentials credentials)
        {
            string location;
            ApiRequestHandler.Send(HttpMethod.Post, BuildUri(cf, Route, null), Configuration, KeyService, credentials, entity, out location);
            return location;
        }

        public string Update(CompanyFile cf, T entity, CompanyFileCredentials credentials)
        {
            var uid = (Guid)typeof(T).GetProperty("UID").GetValue(entity, null);
            string location;
            ApiRequestHandler.Send(HttpMethod.Put, BuildUri(cf, Route + "/" + uid, null), Configuration, KeyService, credentials, entity, out location);
            return location;
        }
    }
}
