/*
 * Creates and deletes databases through the service's DatabaseManagement endpoints over HTTP POST.
 * The constructor stores a base URL; each method replaces that URL's path with its endpoint,
 * serializes a DatabaseCreationRequest built from its three arguments to JSON, posts it with the
 * request token through RestUtils.DoPost, and deserializes the reply. The two methods differ only
 * in the path they post to.
 */
using System;
using System.IO;
using System.Web;
using Newtonsoft.Json;
using SynergyBrokerDTOs;

namespace BralarioRequests
{
    /// <summary>
    /// Synergys5 library utility helper functions for creating and deleting databases
    /// </summary>
    public class DatabaseUtils
    {
        private string _baseUrl;

        /// <summary>
        /// Set names that callers can pass as dataSetName; being static, one value is shared across
        /// all instances.
        /// </summary>
        public static string StandardSetName = "StandardSet";
        public static string ProductionSetName = "ProductionSet";

        /// <summary>
        /// Synergys5 library utility helper functions for creating and deleting databases
        /// </summary>
        /// <param name="baseUrl">Base address of the service</param>
        public DatabaseUtils( string baseUrl )
        {
            _baseUrl = baseUrl;
        }

        /// <summary>
        /// Allocate a database for the requesting environment
        /// </summary>
        public DatabaseCreationResponse AllocateDatabase( string requestingEnvironment, string requestingEnvironmentSlug, string dataSetName )
        {
            string path = "DatabaseManagement";
            UriBuilder bld = new UriBuilder( _baseUrl );
            bld.Path = path;
            string myUri = bld.Uri.ToString();

            DatabaseCreationRequest requestData = new DatabaseCreationRequest()
            {
                RequestingEnvironment = requestingEnvironment,
                RequestingEnvironmentSlug  = requestingEnvironmentSlug,
                DataSetName = dataSetName
            };
            string jsondata = JsonConvert.SerializeObject( requestData );
            string response = RestUtils.DoPost( Constants.REQUEST_TOKEN, myUri, jsondata );
            // The reply is deserialized without checking an OK flag, so a service-side failure
            // comes back inside the response object; only HTTP-level failures surface as
            // exceptions from DoPost.
            return JsonConvert.DeserializeObject<DatabaseCreationResponse>( response );

        }

        /// <summary>
        /// Delete previous etc allocated database
        /// </summary>
        public DatabaseCreationResponse DeallocateDatabase( string requestingEnvironment, string requestingEnvironmentSlug, string dataSetName )
        {
            // Deletion also uses POST, told apart from allocation only by the "/Delete" sub-path.
            string path = "DatabaseManagement/Delete";
            UriBuilder bld = new UriBuilder( _baseUrl );
            bld.Path = path;
            string myUri = bld.Uri.ToString();

            DatabaseCreationRequest requestData = new DatabaseCreationRequest()
            {
                RequestingEnvironment = requestingEnvironment,
                RequestingEnvironmentSlug = requestingEnvironmentSlug,
                DataSetName = dataSetName
            };
            string jsondata = JsonConvert.SerializeObject( requestData );
            string response = RestUtils.DoPost( Constants.REQUEST_TOKEN, myUri, jsondata );
            return JsonConvert.DeserializeObject<DatabaseCreationResponse>( response );

        }



    }
}
