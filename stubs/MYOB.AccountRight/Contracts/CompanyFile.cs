// Stand-in for the MYOB AccountRight SDK (not served here): the company file records, the OAuth
// tokens and the paged list answer, with the field names the service's JSON uses.
using System;
using Newtonsoft.Json;

namespace MYOB.AccountRight.SDK.Contracts
{
    public class CompanyFile
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string LibraryPath { get; set; }
        public string ProductVersion { get; set; }
        public Uri Uri { get; set; }
        public string Country { get; set; }
    }

    public class CompanyFileWithResources
    {
        public CompanyFile CompanyFile { get; set; }
        public Resource[] Resources { get; set; }
    }

    public class Resource
    {
        public string Name { get; set; }
        public Uri Uri { get; set; }
    }

    /// <summary>
    /// ReceivedTime is when the tokens were obtained (UTC); ExpiresIn counts seconds from then.
    /// </summary>
    public class OAuthTokens
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("scope")]
        public string Scope { get; set; }

        public DateTime ReceivedTime { get; set; }
    }

    public class PagedCollection<T>
    {
        public T[] Items { get; set; }
        public Uri NextPageLink { get; set; }
        public long? Count { get; set; }
    }
}
