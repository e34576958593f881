/*
 * Keeps OAuth tokens in memory, keyed by user id, in a static dictionary that every instance of
 * the store shares, so tokens last only as long as the process. Add overwrites the entry for a
 * UserId, and Find and Clear look up by that key. The two GetAccessTokenStore overloads return
 * either the live shared dictionary or a filtered copy of it.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
using Xero.Api.Infrastructure.Interfaces;
using System.Linq;

namespace Bralario.Data.Xero_Net.Concrete
{
    public class MemoryAccessTokenStore
        : ITokenStore
    {
        // per http://msdn.microsoft.com/en-us/library/dd287191.aspx
        // The ConcurrentDictionary class is thread-safe, so it is safe to call a method as GetOrAdd from multiple threads.
        private static readonly IDictionary<string, IToken> _tokens = new ConcurrentDictionary<string, IToken>();

        public IToken Find(string userId)
        {
            // A blank id returns null before the lookup, because a null key would otherwise make
            // the concurrent dictionary throw.
            if (string.IsNullOrWhiteSpace(userId)) return null;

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

        public void Clear(string userId)
        {
            if (_tokens.ContainsKey(userId))
                _tokens.Remove(userId);
        }

        public IDictionary<string, IToken> GetAccessTokenStore()
        {
            return _tokens;
        }

        public IDictionary<string, IToken> GetAccessTokenStore(string userId)
        {
            // Builds a new dictionary, so changes to the result do not reach the store, unlike the
            // overload above, which hands out the shared instance.
            return _tokens.Where(kvp => kvp.Value.UserId == userId).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }
    }
}
