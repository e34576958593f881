// Stand-in for the MYOB AccountRight SDK (not served here): lists the company files at the API
// address (AppSettings "MyobApiBaseUrl") and signs in to one of them.
using System.Net.Http;
using MYOB.AccountRight.SDK.Communication;
using MYOB.AccountRight.SDK.Contracts;

namespace MYOB.AccountRight.SDK.Services
{
    public class CompanyFileService : ServiceBase
    {
        public CompanyFileService(ApiConfiguration configuration, IWebRequestFactory webRequestFactory, IOAuthKeyService keyService)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public CompanyFile[] GetRange()
        {
            return Send<CompanyFile[]>(HttpMethod.Get, ApiRequestHandler.Combine(Configuration.ApiBaseUrl, null, null), null);
        }

        /// <summary>
        /// Reads the company file with the sign-in given; a refused sign-in throws.
        /// </summary>
        public CompanyFileWithResources Get(CompanyFile cf, CompanyFileCredentials credentials)
        {
            return Send<CompanyFileWithResources>(HttpMethod.Get, BuildUri(cf, null, null), credentials);
        }
    }
}
