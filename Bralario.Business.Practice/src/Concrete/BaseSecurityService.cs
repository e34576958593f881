using Bralario.Business.Common;
using Bralario.Business.Common.Concrete;
using Bralario.Models;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Resources;
using Bralario.Identity;
using Bralario.Business.Practice.Abstract;

namespace Bralario.Business.Practice.Concrete
{
    // Shares the logic for getting the current users SecurityMatrix
    public abstract class BaseSecurityService
    {
        /// <summary>
        /// Caches the current user's security matrix for the lifetime of this service instance.
        /// </summary>
        protected ISecurityService _security;

        // Hold on to the security matrix within this service in case we need it multiple times
        // in one request
        private SecurityMatrix _securityMatrix;

        public BaseSecurityService(ISecurityService security)
        {
            _security = security;
        }

        /// <summary>
        /// Only the first organisationId passed in is used for loading. Later calls with a
        /// different id still return the matrix already cached.
        /// </summary>
        protected SecurityMatrix SecurityMatrix(long organisationId)
        {
            _securityMatrix = _securityMatrix ?? _security.FindForOrganisationByIdForCurrentUser(organisationId);

            return _securityMatrix;
        }
    }
}
