/*
 * Holds OAuth tokens in memory keyed by user id; Add replaces any token already stored for that
 * user, and Find returns null for a blank id or an unknown user.
 */
using System.Collections.Generic;
using Xero.Api.Infrastructure.Interfaces;

namespace Bralario.Data.Xero_Net.Concrete
{
    using System.Collections.Concurrent;
    using System.Linq;

    public class MemoryRequestTokenStore : ITokenStore
    {
        /// <summary>
        /// Static, so every instance shares one set of tokens for the process lifetime.
        /// </summary>
        private static readonly IDictionary<string,IToken> _tokens = new ConcurrentDictionary<string,IToken>();

        public IToken Find(string userId)
        {
            if (string.IsNullOrWhiteSpace(userId)) { return null; }

            IToken token;
            _tokens.TryGetValue(userId, out token);
            return token;
        }

        public void Add(IToken token)
        {
            _tokens[token.UserId] = token;
        }

        public void Delete(IToken token)
        {
            if (_tokens.ContainsKey(token.UserId))
            {
                _tokens.Remove(token.UserId);
            }
        }

        public IDictionary<string, IToken> GetRequestTokenStore()
        {
            return _tokens;
        }

        public IDictionary<string, IToken> GetRequestTokenStore(string userId)
        {
            // Filters on each token's own UserId rather than the key, and returns a new dictionary
            // instead of the live one.
            return _tokens.Where(kvp => kvp.Value.UserId == userId).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }
    }
}
