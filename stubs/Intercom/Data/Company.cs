// Stand-in for the Intercom client's Company model (the Intercom client is not served here).
using System.Collections.Generic;

namespace Intercom.Data
{
    /// <summary>
    /// Property names are the service's JSON field names.
    /// </summary>
    public class Company
    {
        public string company_id { get; set; }
        public string name { get; set; }
        public string industry { get; set; }
        public string website { get; set; }
        public long? remote_created_at { get; set; }
        public Dictionary<string, object> custom_attributes { get; set; }
    }
}
