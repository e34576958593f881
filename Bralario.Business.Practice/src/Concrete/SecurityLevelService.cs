/*
 * Gives read-only access to an organisation's security levels. Each method passes its arguments
 * straight to the SecurityLevels repository of the injected database unit of work and returns the
 * result unchanged, adding no filtering, checks or caching.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Models;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Business.Practice.Concrete
{
    public class SecurityLevelService : ISecurityLevelService
    {
        /// <summary>
        /// This is the only state the service holds, and it is set once in the constructor.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;

        public SecurityLevelService(IDatabaseUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public IList<SecurityLevel> All(long organisationId)
        {
            return _unitOfWork.SecurityLevels.All(organisationId);
        }

        public IList<SecurityLevel> GetAccessLevelsOnly(long organisationId)
        {
            return _unitOfWork.SecurityLevels.GetAccessLevelsOnly(organisationId);
        }

        public Bralario.Models.SecurityLevel GetUserSecurityLevel(long organisationId)
        {
            return _unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId);
        }

        public SecurityLevel GetById(long organisationId, long id)
        {
            return _unitOfWork.SecurityLevels.GetById(organisationId,id);
        }


    }
}
