// Stand-in for Microsoft.AspNet.Identity.EntityFramework.IdentityDbContext<TUser> (not served
// here): the users, roles and user-role tables under their usual AspNet* names.
using System.Data.Entity;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityDbContext<TUser> : DbContext where TUser : IdentityUser
    {
        public IdentityDbContext() : this("DefaultConnection")
        {
        }

        public IdentityDbContext(string nameOrConnectionString) : base(nameOrConnectionString)
        {
        }

        /// <summary>
        /// The second argument asked the real library to refuse a version 1 schema; this stand-in
        /// maps one schema only, so it is taken and not used.
        /// </summary>
        public IdentityDbContext(string nameOrConnectionString, bool throwIfV1Schema) : base(nameOrConnectionString)
        {
        }

        public virtual IDbSet<TUser> Users { get; set; }

        public virtual IDbSet<IdentityRole> Roles { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            var user = modelBuilder.Entity<TUser>().ToTable("AspNetUsers");
            user.HasKey(u => u.Id);
            user.Property(u => u.Id).HasMaxLength(128);
            user.Property(u => u.UserName).IsRequired().HasMaxLength(256);
            user.Property(u => u.Email).HasMaxLength(256);
            user.HasMany(u => u.Roles).WithRequired().HasForeignKey(r => r.UserId);

            var userRole = modelBuilder.Entity<IdentityUserRole>().ToTable("AspNetUserRoles");
            userRole.HasKey(r => new { r.UserId, r.RoleId });

            var role = modelBuilder.Entity<IdentityRole>().ToTable("AspNetRoles");
            role.HasKey(r => r.Id);
            role.Property(r => r.Id).HasMaxLength(128);
            role.Property(r => r.Name).IsRequired().HasMaxLength(256);
        }
    }
}
