// Stand-in for Microsoft.AspNet.Identity.IUser and the user store contract (ASP.NET Identity Core is
// not served here): only what UserManager needs to create users and give them roles.
namespace Microsoft.AspNet.Identity
{
    public interface IUser
    {
        string Id { get; }

        string UserName { get; set; }
    }

    /// <summary>
    /// Where UserManager keeps users, their password hashes and their roles.
    /// </summary>
    public interface IUserStore<TUser> : System.IDisposable where TUser : class, IUser
    {
        TUser FindById(string userId);

        TUser FindByName(string userName);

        void Create(TUser user, string passwordHash, string securityStamp);

        bool AddToRole(TUser user, string roleName);
    }
}
