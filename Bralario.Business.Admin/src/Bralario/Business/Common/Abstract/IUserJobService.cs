using Bralario.Infrastructure.Models;


namespace Bralario.Business.Common.Abstract
{
    /// <summary>
    /// User service is used for operations in user table, mostly related to login and geting user info. 
    /// </summary>
    public interface IUserJobService
    {
        /// <summary>
        /// Returns the identity used when a background job acts for the named user within the given
        /// organisation.
        /// </summary>
        SynergyIdentity GetUserForJob(long organisationId, string userName);
    }
}
