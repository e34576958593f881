/*
 * Declares security level setup and lookups for an organisation, including getters for fixed
 * levels such as admin, user, assistant project manager and not-allowed.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface ISecurityLevelRepository
    {
        /// <summary>
        /// Takes a whole Organisation, while every other member takes an organisationId.
        /// </summary>
        void Onboard(Organisation organisation);
        SecurityLevel GetById(long organisationId, long id);
        List<SecurityLevel> All(long organisationId);
        SecurityLevel GetAdminSecurityLevel(long organisationId);
        SecurityLevel GetUserSecurityLevel(long organisationId);
        List<SecurityLevel> GetAccessLevelsOnly(long organisationId);
        SecurityLevel GetAssistantProjectManagerSecurityLevel(long organisationId);
        SecurityLevel GetNotAllowedSecurityLevel(long organisationId);
        /// <summary>
        /// Returns nothing, so a caller that needs the added level must fetch it separately.
        /// </summary>
        void AddAssistantAdminSecurityLevel(long organisationId);
    }
}
