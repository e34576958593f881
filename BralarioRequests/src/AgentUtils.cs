using System;
using System.Collections.Generic;
using System.Linq;
using SynergyBrokerDTOs;
using Newtonsoft.Json;

namespace BralarioRequests
{
    /// <summary>
    /// Utilitylib when you are Agent. These functions definitons must match those in AgentController
    /// </summary>
    public class AgentUtils
    {
        private string _baseUrl;
        public AgentUtils(string baseUrl)
        {
            _baseUrl = baseUrl;
        }

        /// <summary>
        /// Verify OK and throw exception if not 
        /// </summary>
        private T ParseAndVerifyResult<T>( string jsonData ) where T : RequestResultToSender
        {
            // Throws with the service's ErrorMessage when OK is false, so callers only ever
            // receive successful results.
            T returnValue = JsonConvert.DeserializeObject<T>( jsonData );
            if ( !returnValue.OK )
            {
                throw new Exception( returnValue.ErrorMessage );
            }
            return returnValue;
        }

        /// <summary>
        /// Get the first request for a given identifier
        /// </summary>
        public RequestResultToAgent PullRequest( string identifier )
        {
            // The agent side authenticates with RESPONSE_TOKEN both when fetching requests and
            // when posting responses.
            string path = "Request/get";
            UriBuilder bld = new UriBuilder( _baseUrl );
            bld.Path = path;
            string myUri = bld.Uri.ToString();

            RequestData requestData = new RequestData()
            {
                Identifier = identifier
            };
            string jsondata = JsonConvert.SerializeObject( requestData );
            string response = RestUtils.DoPost( Constants.RESPONSE_TOKEN, myUri, jsondata );
            return ParseAndVerifyResult<RequestResultToAgent>( response );

        }

        /// <summary>
        /// Split list to many list of given size. This if required to avoid exceeding max request size
        /// </summary>
        private static List<List<T>> SplitList<T>( List<T> origList, int nSize )
        {
            var singleList = new List<List<T>>();

            // nSize must be above zero. The last chunk holds the remainder: 4500 items with nSize
            // 2000 give 2000, 2000 and 500. An empty list gives no chunks.
            for ( int i = 0; i < origList.Count; i += nSize )
            {
                singleList.Add( origList.GetRange( i, Math.Min( nSize, origList.Count - i ) ) );
            }

            return singleList;
        }

        /// <summary>
        /// Send Response (answer to a request)
        /// </summary>
        public RequestResultToSender PostResponse( string identifier, long originalRequestId, string payload, bool isLastPage )
        {
            string path = "Response";
            UriBuilder bld = new UriBuilder( _baseUrl );
            bld.Path = path;
            string myUri = bld.Uri.ToString();

            ResponseData requestData = new ResponseData()
            {
                Identifier = identifier,
                Payload = payload,
                OriginalRequestId = originalRequestId,
                IsLastPage = isLastPage
            };
            string jsondata = JsonConvert.SerializeObject( requestData );
            string response = RestUtils.DoPost( Constants.RESPONSE_TOKEN, myUri, jsondata );
            // Parsed as ResponsResultToAgent, with OK checked, but returned as its base type
            // RequestResultToSender.
            return ParseAndVerifyResult<ResponsResultToAgent>( response );
        }



        /// <summary>
        /// Send a list of elements to the sender, split into pages
        /// </summary>
        public RequestResultToSender PostResponseList<T>( string identifier, long originalRequestId, List<T> elems )
        {
            Console.Out.WriteLine( "before post responselist " + DateTime.Now.ToString( "yyyy.MM.dd HH:mm:ss:ffff" ) );
            // Pages of 2000 elements keep each post under the service's request size limit.
            var singleLists = SplitList<T>( elems, 2000 );
            // allways send the first value to record that we are asked for data
            if ( singleLists.Count == 0 ) singleLists.Add( new List<T>() );

            RequestResultToSender postResponse = null;
            // Pages go out in order, and only the final one carries isLastPage = true, which ends
            // the sender's polling. A failing post throws and the remaining pages are not sent.
            // The return value is the result of the last page.
            for ( int n = 0; n < singleLists.Count; n++ )
            {
                string payload = JsonConvert.SerializeObject( singleLists[n] );
                Console.Out.WriteLine( "before internal post responselist " + DateTime.Now.ToString( "yyyy.MM.dd HH:mm:ss:ffff" ) );
                postResponse = this.PostResponse( identifier, originalRequestId, payload, ( n + 1 == singleLists.Count ) );
                Console.Out.WriteLine( "after internal post responselist " + DateTime.Now.ToString( "yyyy.MM.dd HH:mm:ss:ffff" ) );
            }
            Console.Out.WriteLine( "after post responselist " + DateTime.Now.ToString( "yyyy.MM.dd HH:mm:ss:ffff" ) );
            return postResponse;
        }

        /// <summary>
        /// Build an identifier string. IdentifierKey is this string split by ':' for the subsystem.
        /// </summary>
        public string BuildIdentifier( string organisationId, string connectCompanyName, string key )
        {
            // Spaces are removed only from the company name, so ("42", "My Firm", "orders") gives
            // "42:MyFirm:orders". Colons inside a part are kept as they are and add extra fields
            // when the string is split by ':'.
            return organisationId + ":" + connectCompanyName.Replace( " ", "" ) + ":" + key;
        }

    }
}
