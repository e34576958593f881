using System;
using System.Collections.Generic;
using Bralario.Data.QBO.Entities;
using Bralario.Models.Abstract.Connect;

namespace Bralario.Data.QBO.Concrete
{
    /// <summary>
    /// One user's connection to the accounting service, stored as JSON in the user's connect
    /// session row: the OAuth 2.0 tokens with their expiry, and the company they open.
    /// </summary>
    public class RestProfile : IConnectSessionProfile
    {
        public RestProfile()
        {
        }

        public string OAuthAccessToken { get; set; }
        public string RefreshToken { get; set; }
        /// <summary>
        /// When the access token expires; DateTime.MinValue when it was never set.
        /// </summary>
        public DateTime ExpiresAtUtc { get; set; }
        public string RealmId { get; set; }
        public string RemoteCompanyIdentifier { get; set; }
        public string CompanyName { get; set; }
        public string ReceivedCompanyName { get; set; }
        public string Country { get; set; }
        public Guid ConnectionGuid { get; set; }
        /// <summary>
        /// The companies the signed-in user may open, when the service offers several.
        /// </summary>
        public List<StdConnectCompanyInfo> Companies { get; set; }
    }
}
