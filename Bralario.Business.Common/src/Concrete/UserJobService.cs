/*
 * Resolves the identity for a job by passing the user name to the IUserIdentityService given to
 * the constructor and returning the SynergyIdentity it gives back.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure.Models;

namespace Bralario.Business.Common.Concrete
{
    public class UserJobService : IUserJobService
    {
        IUserIdentityService _identifyService;
        public UserJobService(IUserIdentityService userIdentityService)
        {
            _identifyService = userIdentityService;
        }

        public SynergyIdentity GetUserForJob(long organisationId, string userName)
        {
            return this._identifyService.GetUser(userName);
        }
    }
}
