/*
 * Declares resolving a SynergyIdentity for a job from an organisation id and a user name.
 */
using Bralario.Infrastructure.Models;

namespace Bralario.Business.Admin.Abstract
{
    public interface IUserJobService
    {
        SynergyIdentity GetUserForJob(long organisationId, string userName);
    }
}
