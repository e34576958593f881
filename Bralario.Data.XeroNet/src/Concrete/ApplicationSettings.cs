/*
 * Holds a connection's API base URL, its OAuth consumer, and an untyped authenticator object.
 */
using Xero.Api.Infrastructure.OAuth;

namespace Bralario.Data.Xero_Net.Concrete
{
    public class ApplicationSettings
    {
        public string BaseApiUrl { get; set; }
        public Consumer Consumer { get; set; }

        public object Authenticator { get; set; }
    }
}
