/*
 * Wraps a JSON REST service with create, read, update, delete and finalise calls for entities
 * derived from EndpointModelBase. Each public method builds a new RestClient from the configured
 * base URL and fills the configured resource template with the current TenantId and PathAndQuery.
 * It then adds a bearer token, sends one request and accepts exactly one success status. The
 * isBCConnect flag, fixed at construction, chooses which pair of app settings supplies the URL and
 * template. On any other status, the body is first tried as an error object to build the exception
 * text, and a status-only message is used otherwise.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RestSharp;
using RestSharp.Authenticators;
using Bralario.Data.QBO.Entities.Wiise;
using DataFormat=RestSharp.DataFormat;

namespace Bralario.Data.QBO.Concrete
{
    public class WiiseJsonApi
    {
        /// <summary>
        /// Passed with the access token to RestSharp's OAuth2 header authenticator, so each request
        /// carries an Authorization header of the form "Bearer &lt;token&gt;".
        /// </summary>
        private const string AuthScheme = "Bearer";
        /// <summary>
        /// Used only by Create, where it makes a DateTime go out as a date alone and drops the time
        /// of day; Update has no such setting.
        /// </summary>
        private const string SerializedDateFormat = "yyyy-MM-dd";
        /// <summary>
        /// Token and endpoint family are fixed for the instance's lifetime; a different token or
        /// the other family needs a new instance.
        /// </summary>
        private readonly string _accessToken;
        private readonly bool _isBCConnect;
        /// <summary>
        /// Mutable state read by every request method at call time, so TenantId and PathAndQuery
        /// must be set before each call, and they persist into later calls until changed.
        /// </summary>
        private string _tenantId;
        private string _pathAndQuery;
        
        private string BaseUrl
        {
            get
            {
                // Looked up from app settings on each access rather than cached; a missing key
                // yields null.
                return _isBCConnect
                           ? ConfigurationManager.AppSettings["ida:BaseUrlBC"]
                           : ConfigurationManager.AppSettings["ida:BaseUrlWiise"];
            }
        }

        private string BaseResource
        {
            get
            {
                // Used as a composite format string by every request method, so any literal brace
                // in the setting other than a placeholder makes string.Format throw a
                // FormatException.
                return _isBCConnect
                           ? ConfigurationManager.AppSettings["ida:BaseResourceBC"]
                           : ConfigurationManager.AppSettings["ida:BaseResourceWiise"];
            }
        }

        public string TenantId
        {
            get
            {
                return _tenantId;
            }
            set
            {
                _tenantId = value;
            }
        }

        public string PathAndQuery
        {
            get
            {
                return _pathAndQuery;
            }
            set
            {
                _pathAndQuery = value;
            }
        }

        /// <summary>
        /// With isBCConnect left false, the ida:BaseUrlWiise and ida:BaseResourceWiise settings are
        /// used.
        /// </summary>
        public WiiseJsonApi(string accessToken, bool isBCConnect = false)
        {
            _accessToken = accessToken;
            _isBCConnect = isBCConnect;
        }

        public TModel Create<TModel>(TModel entityToCreate) where TModel : EndpointModelBase
        {
            var restClient = new RestClient(BaseUrl);
            // {0} receives TenantId and {1} receives PathAndQuery; for example, a template
            // "v1/{0}/{1}" with tenant "abc" and path "items?$top=5" becomes
            // "v1/abc/items?$top=5".
            var resource = string.Format(BaseResource, _tenantId, _pathAndQuery);
            var request = new RestRequest(resource, Method.POST);
            restClient.Authenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(_accessToken, AuthScheme);
            // Ignoring default values means an int set to 0 or a bool set to false is left out of
            // the body, not sent; the camel-case resolver turns a property such as CustomerName
            // into customerName.
            var serializerSettings = new JsonSerializerSettings
            {
                DateFormatString = SerializedDateFormat,
                DefaultValueHandling = DefaultValueHandling.Ignore,
                NullValueHandling = NullValueHandling.Ignore,
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };

            string serializedString = JsonConvert.SerializeObject(entityToCreate, serializerSettings);
            // RestSharp uses the parameter name as the body's content type when the parameter type
            // is RequestBody.
            request.AddParameter("application/json", serializedString, ParameterType.RequestBody);
            request.RequestFormat = DataFormat.Json;

            //override the Content-Type header because the RestSharp library defaults to JSON with UTF-8 encoding
            //this causes an error on the service side
            request.AddHeader("Content-Type", "application/json;IEEE754Compatible=true");
            // Both OData version headers are set to 4.0 so the service handles the request under
            // OData 4.0 rules.
            request.AddHeader("OData-MaxVersion", "4.0");
            request.AddHeader("OData-Version", "4.0");

            // Only 201 Created counts as success here; any other status, including 200, goes to
            // the error path.
            var response = restClient.Execute<Response<TModel>>(request);

            if (response.StatusCode != HttpStatusCode.Created)
            {
                ErrorObject errorObject;
                // A body that fails the error-shape parse falls through to the generic message
                // carrying the HTTP status.
                if (TryParseErrorObject(response.Content, out errorObject))
                {
                    throw new Exception(errorObject.Error.Code + ":" + errorObject.Error.Message);
                }
                throw new Exception("Create " + typeof (TModel).Name + " failed with status code " + response.StatusCode);
            }

            //if an unrecognised object gets passed to DeserializeObject<TModel> it throws an API error
            TModel updatedEntity;
            // The entity is read from the raw response text with the same camel-case settings, so
            // a body that cannot be parsed gives default(TModel) rather than an exception.
            if (TryParseUpdatedResponseEntity(response.Content, out updatedEntity))
            {
                return updatedEntity;
            }
            return default(TModel);
        }

        public List<TModel> Get<TModel>() where TModel : EndpointModelBase
        {
            var restClient = new RestClient(BaseUrl);
            var resource = string.Format(BaseResource, _tenantId, _pathAndQuery);
            var request = new RestRequest(resource, Method.GET);
            restClient.Authenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(_accessToken, AuthScheme);

            // Untyped execute; the body is parsed below only after the status check passes.
            var result = restClient.Execute(request);

            if (result.StatusCode != HttpStatusCode.OK)
            {
                ErrorObject errorObject;
                if (TryParseErrorObject(result.Content, out errorObject))
                {
                    throw new Exception(errorObject.Error.Code + ":" + errorObject.Error.Message);
                }
                throw new Exception("Get " + typeof(TModel).Name + " failed with status code " + result.StatusCode);
            }
            // Default serializer settings are used; Json.NET matches property names
            // case-insensitively by default, so camel-case JSON still binds to the model
            // properties.
            var response = JsonConvert.DeserializeObject<Response<TModel>>(result.Content);
            // Value carries the list of entities from the response wrapper.
            return response.Value;
        }

        /// <summary>
        /// PathAndQuery must address a single entity here, because the body is parsed directly as
        /// TModel and not through the Response wrapper that Get uses.
        /// </summary>
        public TModel GetById<TModel>() where TModel : EndpointModelBase
        {
            var restClient = new RestClient(BaseUrl);
            var resource = string.Format(BaseResource, _tenantId, _pathAndQuery);
            var request = new RestRequest(resource, Method.GET);
            restClient.Authenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(_accessToken, AuthScheme);

            var result = restClient.Execute(request);

            if (result.StatusCode != HttpStatusCode.OK)
            {
                ErrorObject errorObject;
                if (TryParseErrorObject(result.Content, out errorObject))
                {
                    throw new Exception(errorObject.Error.Code + ":" + errorObject.Error.Message);
                }
                throw new Exception("Get " + typeof(TModel).Name + " failed with status code " + result.StatusCode);
            }
            return JsonConvert.DeserializeObject<TModel>(result.Content);
        }

        /// <summary>
        /// Returns the whole wrapper, unlike Get, so the caller can read members other than Value.
        /// </summary>
        public Response<TModel> GetResponse<TModel>() where TModel : EndpointModelBase
        {
            var restClient = new RestClient(BaseUrl);
            var resource = string.Format(BaseResource, _tenantId, _pathAndQuery);
            var request = new RestRequest(resource, Method.GET);
            restClient.Authenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(_accessToken, AuthScheme);

            var result = restClient.Execute(request);

            if (result.StatusCode != HttpStatusCode.OK)
            {
                ErrorObject errorObject;
                if (TryParseErrorObject(result.Content, out errorObject))
                {
                    throw new Exception(errorObject.Error.Code + ":" + errorObject.Error.Message);
                }
                throw new Exception("Get " + typeof(TModel).Name + " failed with status code " + result.StatusCode);
            }
            return JsonConvert.DeserializeObject<Response<TModel>>(result.Content);
        }

        public TModel Update<TModel>(TModel entityToUpdate, string odataEtag) where TModel : EndpointModelBase
        {
            var restClient = new RestClient(BaseUrl);
            var resource = string.Format(BaseResource, _tenantId, _pathAndQuery);
            var request = new RestRequest(resource, Method.PATCH);
            restClient.Authenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(_accessToken, AuthScheme);

            // No DateFormatString is set, so DateTime values keep Json.NET's default ISO 8601 form
            // including the time, unlike in Create.
            var serializerSettings = new JsonSerializerSettings
            {
                DefaultValueHandling = DefaultValueHandling.Ignore,
                NullValueHandling = NullValueHandling.Ignore,
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };

            string serializedString = JsonConvert.SerializeObject(entityToUpdate, serializerSettings);
            request.AddParameter("application/json", serializedString, ParameterType.RequestBody);
            request.RequestFormat = DataFormat.Json;
            // Plain application/json is sent here, without the IEEE754Compatible parameter that
            // Create adds.
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("OData-MaxVersion", "4.0");
            request.AddHeader("OData-Version", "4.0");
            // By HTTP rules, If-Match tells the server to apply the change only when the entity's
            // current ETag equals odataEtag, so an edit made meanwhile by someone else is
            // rejected, not overwritten.
            request.AddHeader("If-Match", odataEtag);

            var response = restClient.Execute<Response<TModel>>(request);

            // Update succeeds only on 200 OK, which differs from Create's 201.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                ErrorObject errorObject;
                if (TryParseErrorObject(response.Content, out errorObject))
                {
                    throw new Exception(errorObject.Error.Code + ":" + errorObject.Error.Message);
                }
                throw new Exception("Update " + typeof(TModel).Name + " failed with status code " + response.StatusCode);
            }

            //if an unrecognised object gets passed to DeserializeObject<TModel> it throws an API error
            TModel updatedEntity;
            if (TryParseUpdatedResponseEntity(response.Content, out updatedEntity))
            {
                return updatedEntity;
            }
            return default(TModel);
        }

        public TModel Delete<TModel>(string odataEtag) where TModel : EndpointModelBase
        {
            var restClient = new RestClient(BaseUrl);
            var resource = string.Format(BaseResource, _tenantId, _pathAndQuery);
            // No body is attached; the entity to remove is identified by PathAndQuery alone.
            var request = new RestRequest(resource, Method.DELETE);
            restClient.Authenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(_accessToken, AuthScheme);

            request.RequestFormat = DataFormat.Json;

            //override the Content-Type header because the RestSharp library defaults to JSON with UTF-8 encoding
            //this causes an error on the service side
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("OData-MaxVersion", "4.0");
            request.AddHeader("OData-Version", "4.0");
            // The ETag guard works as in Update: the delete goes ahead only if the entity is
            // unchanged since odataEtag was read.
            request.AddHeader("If-Match", odataEtag);

            var response = restClient.Execute<Response<TModel>>(request);

            // Only 204 No Content is accepted as a successful delete.
            if (response.StatusCode != HttpStatusCode.NoContent)
            {
                ErrorObject errorObject;
                if (TryParseErrorObject(response.Content, out errorObject))
                {
                    throw new Exception(errorObject.Error.Code + ":" + errorObject.Error.Message);
                }
                throw new Exception("Create " + typeof(TModel).Name + " failed with status code " + response.StatusCode);
            }

            //if an unrecognised object gets passed to DeserializeObject<TModel> it throws an API error
            TModel updatedEntity;
            // A 204 response carries no content, so this parse has no entity to return and the
            // result is whatever an empty body parses to.
            if (TryParseUpdatedResponseEntity(response.Content, out updatedEntity))
            {
                return updatedEntity;
            }
            return default(TModel);
        }

        /// <summary>
        /// Sends a POST with no body to whatever action PathAndQuery names, and on success always
        /// returns default(TModel).
        /// </summary>
        public TModel Finalise<TModel>() where TModel : EndpointModelBase
        {
            var restClient = new RestClient(BaseUrl);
            var resource = string.Format(BaseResource, _tenantId, _pathAndQuery);
            var request = new RestRequest(resource, Method.POST);
            restClient.Authenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(_accessToken, AuthScheme);

            var result = restClient.Execute(request);

            // As with Delete, success is exactly 204 No Content.
            if (result.StatusCode != HttpStatusCode.NoContent)
            {
                ErrorObject errorObject;
                if (TryParseErrorObject(result.Content, out errorObject))
                {
                    throw new Exception(errorObject.Error.Code + ":" + errorObject.Error.Message);
                }
                throw new Exception("Finalise " + typeof(TModel).Name + " failed with status code " + result.StatusCode);
            }
            return default(TModel);
        }

        /// <summary>
        /// Generic non-throwing parse: any exception from Json.NET is caught, and the method then
        /// reports false with result set to default(T).
        /// </summary>
        public static bool TryParseUpdatedResponseEntity<T>(string str, out T result)
        {
            var success = true;
            var serializerSettings = new JsonSerializerSettings
                                         {
                                             DefaultValueHandling = DefaultValueHandling.Ignore,
                                             NullValueHandling = NullValueHandling.Ignore,
                                             ContractResolver = new CamelCasePropertyNamesContractResolver()
                                         };
            try
            {
                // The camel-case resolver and the ignore settings mirror those used to serialize
                // request bodies, so the response maps back onto the same property names.
                result = JsonConvert.DeserializeObject<T>(str, serializerSettings);
            }
            catch(Exception)
            {
                result = default(T);
                success = false;
            }
            return success;
        }

        public static bool TryParseErrorObject(string str, out ErrorObject result)
        {
            var success = true;
            var serializerSettings = new JsonSerializerSettings
            {
                Error = (sender, args) =>
                        {
                            success = false;
                            args.ErrorContext.Handled = true;
                        },
                MissingMemberHandling = MissingMemberHandling.Error,
                DefaultValueHandling = DefaultValueHandling.Ignore,
                NullValueHandling = NullValueHandling.Ignore,
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
            // MissingMemberHandling.Error makes any property the error type lacks fail the parse,
            // so a normal entity body is not taken for an error. The Error handler swallows each
            // failure and only clears success, so result may still be a partly filled object when
            // false is returned. An empty body, or one without an error member, is no error either.
            result = JsonConvert.DeserializeObject<ErrorObject>(str, serializerSettings);
            // Requiring a non-null Error means callers can read errorObject.Error.Code and Message
            // in their throw path without a null check.
            return success && result != null && result.Error != null;
        }
    }
}
