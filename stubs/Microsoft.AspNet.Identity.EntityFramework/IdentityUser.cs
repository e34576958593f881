// Stand-in for Microsoft.AspNet.Identity.EntityFramework.IdentityUser (not served here): a row of
// AspNetUsers.
using System;
using System.Collections.Generic;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUser : IUser
    {
        /// <summary>
        /// Only these AspNetUsers columns exist in this stub; ASP.NET Identity's IdentityUser also
        /// has EmailConfirmed, PhoneNumber, lockout, Claims and Logins members.
        /// </summary>
        public IdentityUser()
        {
            Id = Guid.NewGuid().ToString();
            Roles = new List<IdentityUserRole>();
        }

        public IdentityUser(string userName) : this()
        {
            UserName = userName;
        }

        public virtual string Id { get; set; }

        public virtual string UserName { get; set; }

        public virtual string Email { get; set; }

        public virtual string PasswordHash { get; set; }

        public virtual string SecurityStamp { get; set; }

        public virtual int AccessFailedCount { get; set; }

        public virtual ICollection<IdentityUserRole> Roles { get; set; }
    }

    /// <summary>
    /// A row of AspNetUserRoles: one user given one role.
    /// </summary>
    public class IdentityUserRole
    {
        public virtual string UserId { get; set; }

        public virtual string RoleId { get; set; }
    }

    /// <summary>
    /// A row of AspNetRoles.
    /// </summary>
    public class IdentityRole
    {
        public IdentityRole()
        {
            Id = Guid.NewGuid().ToString();
        }

        public IdentityRole(string roleName) : this()
        {
            Name = roleName;
        }

        public string Id { get; set; }

        public string Name { get; set; }
    }
}
