using System;
using System.Collections.Generic;
using System.Linq;
using SynergyBrokerDTOs;
using Newtonsoft.Json;

namespace BralarioRequests
{
    /// <summary>
    /// Utilitylib when you are allways sender. These functions definitons must match those in SenderController
    /// </summary>
    public class SenderUtils
    {
        /// <summary>
        /// Overall limit in seconds for PostRequestAndPullResponseList (240 s = 4 min), and for
        /// PullResponseList's wait on the pages after the first. Single HTTP calls have no timeout,
        /// so one hung call can run past it.
        /// </summary>
        private static long TIMEOUT_SEC = 240;

        private string _baseUrl;

        public SenderUtils( string baseUrl )
        {
            _baseUrl = baseUrl;
        }

        /// <summary>
        /// Verify OK and throw exception if not 
        /// </summary>
        private T ParseAndVerifyResult<T>( string jsonData ) where T : RequestResultToSender
        {
            // Throws with the service's ErrorMessage when OK is false.
            T returnValue = JsonConvert.DeserializeObject<T>( jsonData );
            if ( !returnValue.OK )
            {
                throw new Exception( returnValue.ErrorMessage );
            }
            return returnValue;
        }

        /// <summary>
        /// Post new request. Mass uploading will only be done with ws requests due to timeout on http channels
        /// </summary>
        public RequestResultToSender PostRequest( string identifier, string payload )
        {
            string path = "Request";
            UriBuilder bld = new UriBuilder( _baseUrl );
            bld.Path = path;
            string myUri = bld.Uri.ToString();

            RequestData requestData = new RequestData()
            {
                Identifier = identifier,
                Payload = payload
            };
            string jsondata = JsonConvert.SerializeObject( requestData );
            string response = RestUtils.DoPost( Constants.REQUEST_TOKEN, myUri, jsondata );
            // The returned OriginalRequestId is what PullResponseList later uses to fetch the
            // answers to this request.
            return ParseAndVerifyResult<RequestResultToSender>( response );

        }

        /// <summary>
        /// Delete request (i.e cancel it) and all its responses. This will mean the pending requests are cancled. Answers will follow in the
        /// responses!
        /// </summary>
        public RequestResultToAgent DeleteRequest( string identifier )
        {
            string path = "Request/delete";
            UriBuilder bld = new UriBuilder( _baseUrl );
            bld.Path = path;
            string myUri = bld.Uri.ToString();

            RequestData requestData = new RequestData()
            {
                Identifier = identifier
            };
            string jsondata = JsonConvert.SerializeObject( requestData );
            string response = RestUtils.DoPost( Constants.REQUEST_TOKEN, myUri, jsondata );
            return ParseAndVerifyResult<RequestResultToAgent>( response );
        }
        /// <summary>
        /// Split list to many list of given size. This if required to avoid exceeding max request size
        /// </summary>
        private static List<List<T>> SplitList<T>( List<T> origList, int nSize )
        {
            var singleList = new List<List<T>>();

            for ( int i = 0; i < origList.Count; i += nSize )
            {
                singleList.Add( origList.GetRange( i, Math.Min( nSize, origList.Count - i ) ) );
            }

            return singleList;
        }

        /// <summary>
        /// Pull request response. This if for manual continue and initial request is in the manual process. It can also be used for polling
        /// </summary>
        public ResponsResultToSender PullResponse( string identifier, long originalRequestId )
        {
            // Fetches one response per call. A null Payload means no page is currently queued.
            Console.Out.WriteLine( "before pull response " + DateTime.Now.ToString( "yyyy.MM.dd HH:mm:ss:ffff" ) );
            string path = "Response/get";
            UriBuilder bld = new UriBuilder( _baseUrl );
            bld.Path = path;
            string myUri = bld.Uri.ToString();

            ResponseData requestData = new ResponseData()
            {
                Identifier = identifier,
                OriginalRequestId = originalRequestId
            };
            string jsondata = JsonConvert.SerializeObject( requestData );
            string response = RestUtils.DoPost( Constants.REQUEST_TOKEN, myUri, jsondata );
            ResponsResultToSender returnValue = ParseAndVerifyResult<ResponsResultToSender>( response );
            Console.Out.WriteLine( "after pull response " + DateTime.Now.ToString( "yyyy.MM.dd HH:mm:ss:ffff" ) );
            return returnValue;
        }

        /// <summary>
        /// Pull responslist but keep getting responses untill there are no more in queqe
        /// </summary>
        public List<T> PullResponseList<T>( string identifier, long originalRequestId )
        {
            Console.Out.WriteLine( "before pull responselist " + DateTime.Now.ToString( "yyyy.MM.dd HH:mm:ss:ffff" ) );
            List<T> responseElems = new List<T>();
            ResponsResultToSender result = null;
            DateTime startTime = DateTime.UtcNow;
            do
            {
                // Pages are read until one carries IsLastPage. A null Payload before the first page
                // returns null, which PostRequestAndPullResponseList takes as "nothing yet, poll
                // again"; after it, the pull is repeated, as the pages taken are no longer queued.
                result = this.PullResponse( identifier, originalRequestId );

                //no more 'jobs'
                if ( result.Payload == null && responseElems.Count == 0 )
                    return null;
                if ( result.Payload == null && ( DateTime.UtcNow - startTime ).TotalSeconds >= TIMEOUT_SEC )
                    throw new TimeoutException( "PullResponseList Timout after " + ( DateTime.UtcNow - startTime ).TotalSeconds.ToString() );

                if ( result.Payload != null )
                {
                    // Each page is a JSON array of T, as written by AgentUtils.PostResponseList.
                    // An empty last page "[]" ends the loop with an empty list, not null.
                    List<T> res = JsonConvert.DeserializeObject<List<T>>( result.Payload );
                    responseElems.AddRange( res );
                }
            } while ( !result.IsLastPage );
            Console.Out.WriteLine( "after pull responselist " + DateTime.Now.ToString( "yyyy.MM.dd HH:mm:ss:ffff" ) + " payload " + ( responseElems.Count > 0 ).ToString() );
            return responseElems;
        }


        /// <summary>
        /// Post initial request and then pull responselist to get needed response back
        /// </summary>
        public List<T> PostRequestAndPullResponseList<T>( string identifier, string payload )
        {
            // Tell agent that we want data
            RequestResultToSender requestResult = this.PostRequest( identifier, payload );

            // Elapsed time uses UtcNow, so local time zone changes do not shorten or stretch the
            // limit.
            DateTime startTime = DateTime.UtcNow;
            double secondsPast = 0; // avoid potential infinity loop
            // Polls back to back with no pause, so each round trip sets the pace.
            do
            {
                List<T> result = this.PullResponseList<T>( identifier, requestResult.OriginalRequestId );
                if ( result != null ) return result;
                // Checked after each attempt, so at least one pull always happens. The last pull
                // may start just before 240 s and finish after it.
                secondsPast = ( DateTime.UtcNow - startTime ).TotalSeconds;
            }
            while ( secondsPast < TIMEOUT_SEC ); // 4 min

            Console.Out.WriteLine( "after pull responselist " + DateTime.Now.ToString( "yyyy.MM.dd HH:mm:ss:ffff" ) );
            throw new TimeoutException( "PostRequestAndPullResponseList Timout after " + secondsPast.ToString() );
        }

        /// <summary>
        /// Build an identifier string. IdentifierKey is this string split by ':' for the subsystem.
        /// </summary>
        public string BuildIdentifier( string organisationId, string connectCompanyName, string key )
        {
            // Must build the same string as AgentUtils.BuildIdentifier, since both sides address
            // requests by this identifier.
            return organisationId + ":" + connectCompanyName.Replace( " ", "" ) + ":" + key;
        }

    }
}
