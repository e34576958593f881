// Stand-in for Microsoft.AspNet.Identity.EntityFramework.UserStore<TUser> (not served here): keeps
// users and their roles in the given context's tables, saving at once through the context's
// asynchronous save (the one a context overrides to stamp its rows).
using System;
using System.Data.Entity;
using System.Linq;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class UserStore<TUser> : IUserStore<TUser> where TUser : IdentityUser
    {
        public UserStore(DbContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            Context = context;
        }

        public DbContext Context { get; private set; }

        public TUser FindById(string userId)
        {
            return Context.Set<TUser>().FirstOrDefault(u => u.Id == userId);
        }

        public TUser FindByName(string userName)
        {
            return Context.Set<TUser>().FirstOrDefault(u => u.UserName == userName);
        }

        public void Create(TUser user, string passwordHash, string securityStamp)
        {
            user.PasswordHash = passwordHash;
            user.SecurityStamp = securityStamp;
            Context.Set<TUser>().Add(user);
            Context.SaveChangesAsync().GetAwaiter().GetResult();
        }

        public bool AddToRole(TUser user, string roleName)
        {
            var role = Context.Set<IdentityRole>().FirstOrDefault(r => r.Name == roleName);
            if (role == null || user.Roles.Any(r => r.RoleId == role.Id))
            {
                return false;
            }
            user.Roles.Add(new IdentityUserRole { UserId = user.Id, RoleId = role.Id });
            Context.SaveChangesAsync().GetAwaiter().GetResult();
            return true;
        }

        /// <summary>
        /// The context belongs to the caller, so it stays open.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
