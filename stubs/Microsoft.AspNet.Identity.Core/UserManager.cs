// Stand-in for Microsoft.AspNet.Identity.UserManager<TUser> (ASP.NET Identity Core is not served
// here): creates users with a hashed password and adds them to roles through its store.
using System;

namespace Microsoft.AspNet.Identity
{
    public class UserManager<TUser> : IDisposable where TUser : class, IUser
    {
        public UserManager(IUserStore<TUser> store)
        {
            if (store == null)
            {
                throw new ArgumentNullException("store");
            }
            Store = store;
            PasswordHasher = new PasswordHasher();
        }

        protected internal IUserStore<TUser> Store { get; set; }

        public PasswordHasher PasswordHasher { get; set; }

        /// <summary>
        /// Creates the user with the given password; fails when the name is taken or blank.
        /// </summary>
        public IdentityResult Create(TUser user, string password)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (string.IsNullOrWhiteSpace(user.UserName))
            {
                return IdentityResult.Failed("Name cannot be null or empty.");
            }
            if (string.IsNullOrEmpty(password))
            {
                return IdentityResult.Failed("Password cannot be null or empty.");
            }
            if (Store.FindByName(user.UserName) != null)
            {
                return IdentityResult.Failed(string.Format("Name {0} is already taken.", user.UserName));
            }
            Store.Create(user, PasswordHasher.HashPassword(password), Guid.NewGuid().ToString());
            return IdentityResult.Success;
        }

        /// <summary>
        /// Adds the user to the named role; fails when the user or role is unknown or already given.
        /// </summary>
        public IdentityResult AddToRole(string userId, string role)
        {
            var user = Store.FindById(userId);
            if (user == null)
            {
                return IdentityResult.Failed(string.Format("UserId not found: {0}.", userId));
            }
            return Store.AddToRole(user, role)
                ? IdentityResult.Success
                : IdentityResult.Failed(string.Format("User already in role or role {0} not found.", role));
        }

        public void Dispose()
        {
            Store.Dispose();
        }
    }
}
