// Stand-in for the Intercom client's UsersClient (the Intercom client is not served here).
using Intercom.Core;
using Intercom.Data;

namespace Intercom.Clients
{
    public class UsersClient : Client
    {
        public UsersClient(Authentication authentication)
            : base("users", authentication)
        {
        }

        /// <summary>
        /// Creates the user, or updates the one with the same email; returns the user as the
        /// service stored it.
        /// </summary>
        public User Update(User user)
        {
            return Post(user);
        }
    }
}
