/*
 * Declares read-only lookups of security levels for an organisation: all levels, access levels
 * only, the current user's level, or one level by id.
 */
using Bralario.Models;
using Bralario.Infrastructure;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface ISecurityLevelService
    {
        IList<SecurityLevel> All(long organisationId);
        IList<SecurityLevel> GetAccessLevelsOnly(long organisationId);
        SecurityLevel GetUserSecurityLevel(long organisationId);
        SecurityLevel GetById(long organisationId, long id);
    }
}
