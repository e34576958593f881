// Stand-in for the Intercom client's User model (the Intercom client is not served here).
using System.Collections.Generic;

namespace Intercom.Data
{
    /// <summary>
    /// Property names are the service's JSON field names.
    /// </summary>
    public class User
    {
        public string name { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public Dictionary<string, object> custom_attributes { get; set; }
        public List<Company> companies { get; set; }
    }
}
