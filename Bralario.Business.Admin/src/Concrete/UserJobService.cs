/*
 * Resolves the identity to run a background job under, by passing the user name to the user
 * identity service.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;


namespace Bralario.Business.Admin.Concrete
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
            return _identifyService.GetUser(userName);
        }
    }
}
