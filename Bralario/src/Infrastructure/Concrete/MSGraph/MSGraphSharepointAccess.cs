/*
 * SetSiteAndDriveAsync must run first: it resolves the site and stores its drive id, which every
 * later url embeds. Each request is built by CreateRequestAsync, which fetches an app token on
 * first use and puts it on the request. Requests go out on one HttpClient shared by all instances.
 * EnsureFoldersAsync looks each folder level up by path and creates the missing ones, and the
 * public folder, upload and download methods build on the item it returns. A 404 turns into null
 * or an InvalidOperationException; any other failed status becomes an HttpRequestException
 * carrying Graph's reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Bralario.Infrastructure.Concrete.MSGraph
{
    /// <summary>
    /// Folders and files in the document library of one SharePoint site, through the Microsoft
    /// Graph REST API with an app registration's client credentials. Folder lists name a path
    /// from the library root, e.g. { "Projects", "P-100", "Drawings" }; missing folders are
    /// created on the way.
    /// </summary>
    public class MSGraphSharepointAccess
    {
        private const string GraphUrl = "https://graph.microsoft.com/v1.0";
        /// <summary>
        /// Static and shared by every instance, so the token goes on each request message rather
        /// than on DefaultRequestHeaders, where one instance's token would reach another's calls.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient();

        private readonly string _clientId;
        private readonly string _clientSecret;
        private readonly string _tenant;
        /// <summary>
        /// Null until the first request, then reused by every request of this instance.
        /// </summary>
        private string _accessToken;
        /// <summary>
        /// Null until SetSiteAndDriveAsync has run.
        /// </summary>
        private string _driveId;

        public MSGraphSharepointAccess(string clientId, string clientSecret, string tenant)
        {
            _clientId = clientId;
            _clientSecret = clientSecret;
            _tenant = tenant;
        }

        /// <summary>
        /// Finds the site (sharepointBasePath is its host, e.g. "company.sharepoint.com") and its
        /// document library.
        /// </summary>
        public async Task SetSiteAndDriveAsync(string sharepointBasePath, string siteName)
        {
            var host = sharepointBasePath.Replace("https://", "").Replace("http://", "").Trim('/');
            // Graph addresses a site by host, then ":" and the server-relative path. The site name
            // is escaped so a space becomes %20, and an unknown site throws
            // InvalidOperationException from GetJsonAsync.
            var site = await GetJsonAsync($"{GraphUrl}/sites/{host}:/sites/{Uri.EscapeDataString(siteName)}");
            // The site's default drive is its document library; only its id is kept.
            var drive = await GetJsonAsync($"{GraphUrl}/sites/{(string)site["id"]}/drive");
            _driveId = (string)drive["id"];
        }

        public async Task TestConnectivityAddBaseFolder(string folderName)
        {
            // Finds or creates one folder at the library root. Success shows that the token, site
            // and drive all work, and any failure surfaces as an exception.
            await EnsureFoldersAsync(new List<string> { folderName });
        }

        /// <summary>
        /// The web address of the last folder of the list.
        /// </summary>
        public async Task<string> AddFolderListGetUrl(List<string> folders)
        {
            // An empty or all-blank list returns the library root's webUrl.
            return (string)(await EnsureFoldersAsync(folders))["webUrl"];
        }

        public async Task<string> AddFolderListGetId(List<string> folders)
        {
            // The id returned here is what GetFileStream takes as itemId.
            return (string)(await EnsureFoldersAsync(folders))["id"];
        }

        /// <summary>
        /// Writes the file into the last folder of the list, replacing a file of the same name.
        /// </summary>
        public async Task CreateFolderAndUploadFile(List<string> folders, Stream stream, string fileName)
        {
            var folder = await EnsureFoldersAsync(folders);
            // The file is addressed by path relative to the folder's item id. A PUT to content
            // writes the file body and replaces an existing file of that name.
            var url = $"{GraphUrl}/drives/{_driveId}/items/{(string)folder["id"]}:/{Uri.EscapeDataString(fileName)}:/content";
            using (var request = await CreateRequestAsync(HttpMethod.Put, url))
            {
                // Sent from the stream's current position. Disposing the request at the end of the
                // using block disposes this content, and with it the caller's stream.
                request.Content = new StreamContent(stream);
                using (var response = await Http.SendAsync(request))
                {
                    await EnsureSuccessAsync(response);
                }
            }
        }

        /// <summary>
        /// The content of the named file in the folder with the given item id.
        /// </summary>
        public async Task<Stream> GetFileStream(string itemId, string fileName)
        {
            // itemId names the folder, e.g. a value from AddFolderListGetId. A missing file is a
            // 404, which EnsureSuccessAsync turns into HttpRequestException.
            var url = $"{GraphUrl}/drives/{_driveId}/items/{itemId}:/{Uri.EscapeDataString(fileName)}:/content";
            using (var request = await CreateRequestAsync(HttpMethod.Get, url))
            using (var response = await Http.SendAsync(request))
            {
                await EnsureSuccessAsync(response);
                // The body is copied into memory because the response is disposed when the using
                // block ends. Rewinding lets the caller read from the start, and the caller owns
                // the returned stream.
                var content = new MemoryStream();
                await response.Content.CopyToAsync(content);
                content.Position = 0;
                return content;
            }
        }

        /// <summary>
        /// Walks the folder list from the library root, creating each folder that is missing, and
        /// returns the last one.
        /// </summary>
        private async Task<JObject> EnsureFoldersAsync(List<string> folders)
        {
            // Starting at the root means an empty folder list returns the root item itself.
            var current = await GetJsonAsync($"{GraphUrl}/drives/{_driveId}/root");
            var path = new List<string>();
            // Blank names are skipped and never enter the path, so { "A", "", "B" } acts as { "A",
            // "B" }.
            foreach (var name in folders.Where(f => !string.IsNullOrWhiteSpace(f)))
            {
                // Each segment is escaped on its own and the path grows level by level, so the
                // second lookup asks for root:/A/B, never just B.
                path.Add(Uri.EscapeDataString(name));
                // A 404 comes back as null and means the folder is missing; any other failure
                // throws.
                var existing = await TryGetJsonAsync($"{GraphUrl}/drives/{_driveId}/root:/{string.Join("/", path)}");
                if (existing != null)
                {
                    current = existing;
                    continue;
                }
                // The name goes unescaped into JSON. With conflictBehavior "fail", a folder that
                // appeared between the lookup and this request makes Graph reject the create
                // instead of renaming it, and the call throws.
                var body = new JObject
                {
                    ["name"] = name,
                    ["folder"] = new JObject(),
                    ["@microsoft.graph.conflictBehavior"] = "fail"
                };
                // The new folder becomes the parent of the next one. For { "A", "B" } with only A
                // present, the calls are: GET root, GET root:/A (found), GET root:/A/B (404), then
                // POST to A's children.
                current = await SendJsonAsync(HttpMethod.Post, $"{GraphUrl}/drives/{_driveId}/items/{(string)current["id"]}/children", body);
            }
            return current;
        }

        private async Task<JObject> GetJsonAsync(string url)
        {
            var json = await TryGetJsonAsync(url);
            if (json == null)
            {
                // Any 404 becomes InvalidOperationException naming the url; other failures already
                // threw HttpRequestException in TryGetJsonAsync.
                throw new InvalidOperationException("Not found: " + url);
            }
            return json;
        }

        private async Task<JObject> TryGetJsonAsync(string url)
        {
            using (var request = await CreateRequestAsync(HttpMethod.Get, url))
            using (var response = await Http.SendAsync(request))
            {
                // Only 404 means absent; 401, 403 or 500 fall through to EnsureSuccessAsync and
                // throw.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return null;
                }
                await EnsureSuccessAsync(response);
                return JObject.Parse(await response.Content.ReadAsStringAsync());
            }
        }

        private async Task<JObject> SendJsonAsync(HttpMethod method, string url, JObject body)
        {
            using (var request = await CreateRequestAsync(method, url))
            {
                // The JSON body is sent as UTF-8 with content type application/json.
                request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
                using (var response = await Http.SendAsync(request))
                {
                    await EnsureSuccessAsync(response);
                    return JObject.Parse(await response.Content.ReadAsStringAsync());
                }
            }
        }

        private async Task<HttpRequestMessage> CreateRequestAsync(HttpMethod method, string url)
        {
            // The token is fetched on the first request of the instance and kept for all later
            // ones.
            if (_accessToken == null)
            {
                _accessToken = await GetAccessTokenAsync();
            }
            var request = new HttpRequestMessage(method, url);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
            return request;
        }

        /// <summary>
        /// An app-only token for Microsoft Graph (client credentials grant).
        /// </summary>
        private async Task<string> GetAccessTokenAsync()
        {
            // Client credentials grant: the app's id and secret with the ".default" scope, which
            // asks for the Graph permissions already granted to the app.
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "client_id", _clientId },
                { "client_secret", _clientSecret },
                { "scope", "https://graph.microsoft.com/.default" },
                { "grant_type", "client_credentials" }
            });
            // The tenant goes into the token endpoint path.
            using (var response = await Http.PostAsync($"https://login.microsoftonline.com/{_tenant}/oauth2/v2.0/token", form))
            {
                await EnsureSuccessAsync(response);
                // Only access_token is read from the reply.
                return (string)JObject.Parse(await response.Content.ReadAsStringAsync())["access_token"];
            }
        }

        private static async Task EnsureSuccessAsync(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                // The response body, when present, goes into the exception text, e.g. "Microsoft
                // Graph answered 404 Not Found: {...}". The token request goes through the same
                // check, so its failures carry the same wording.
                var detail = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync();
                throw new HttpRequestException($"Microsoft Graph answered {(int)response.StatusCode} {response.ReasonPhrase}: {detail}");
            }
        }
    }
}
