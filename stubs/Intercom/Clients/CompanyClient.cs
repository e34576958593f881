// Stand-in for the Intercom client's CompanyClient (the Intercom client is not served here).
using Intercom.Core;
using Intercom.Data;

namespace Intercom.Clients
{
    public class CompanyClient : Client
    {
        public CompanyClient(Authentication authentication)
            : base("companies", authentication)
        {
        }

        /// <summary>
        /// Creates the company, or updates the one with the same company_id; returns the
        /// company as the service stored it.
        /// </summary>
        public Company Update(Company company)
        {
            return Post(company);
        }
    }
}
