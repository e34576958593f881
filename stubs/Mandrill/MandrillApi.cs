// Stand-in for Mandrill's API client, reduced to the sender-domain calls the e-mail sender makes.
// The Mandrill service cannot be reached here, so the domains live in this process: a domain is
// known once added, and its SPF, DKIM and ownership checks stay unpassed, since nothing here
// tests them.
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Mandrill.Model;

namespace Mandrill
{
    public class MandrillApi
    {
        public MandrillApi(string apiKey)
        {
            ApiKey = apiKey;
            Senders = new MandrillSendersApi();
        }

        public string ApiKey { get; }

        public MandrillSendersApi Senders { get; }
    }

    public class MandrillSendersApi
    {
        private static readonly ConcurrentDictionary<string, MandrillSenderDomain> _domains = new ConcurrentDictionary<string, MandrillSenderDomain>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Adds the domain, or returns it as it stands when it was added before.
        /// </summary>
        public Task<MandrillSenderDomain> AddDomainAsync(string domain)
        {
            var senderDomain = _domains.GetOrAdd(domain, d => new MandrillSenderDomain
            {
                Domain = d,
                CreatedAt = DateTime.UtcNow,
                VerifyTxtKey = Guid.NewGuid().ToString("N"),
                SPF = new MandrillSenderValidDetails { Valid = false, Error = "not tested" },
                DKIM = new MandrillSenderValidDetails { Valid = false, Error = "not tested" },
                Verified = new MandrillSenderVerifyDomain { Domain = d, Status = "unverified" }
            });
            return Task.FromResult(senderDomain);
        }

        /// <summary>
        /// The domain's settings, with the time of this check; a domain never added is reported
        /// with no checks at all.
        /// </summary>
        public Task<MandrillSenderDomain> CheckDomainAsync(string domain)
        {
            MandrillSenderDomain senderDomain;
            if (!_domains.TryGetValue(domain, out senderDomain))
            {
                return Task.FromResult(new MandrillSenderDomain { Domain = domain });
            }
            senderDomain.LastTestedAt = DateTime.UtcNow;
            return Task.FromResult(senderDomain);
        }
    }
}
