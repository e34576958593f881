/*
 * Holds a request's URL, action, access token and body; Action starts as POST, so callers set it
 * only for other verbs.
 */
#region

using Newtonsoft.Json;

#endregion

namespace Bralario.Data.Concrete.Jobs
{
    public class ApiTaskMessage
    {
        public ApiTaskMessage()
        {
            Action = "POST";
        }

        public string Url { get; set; }
        public string Action { get; set; }
        public string AccessToken { get; set; }
        public string Body { get; set; }
    }
}
