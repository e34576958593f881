/*
 * Declares permission lookups that build a SecurityMatrix for an organisation slug, either for the
 * current user, a named user or a given access level. It also supports previewing a level, reading
 * display config, saving a matrix for one security level and resetting customisations.
 */
using Bralario.Business.Practice.Models;
using Bralario.Infrastructure;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface ISecurityService
    {
        long FindAccessLevel(string slug);

        SecurityMatrix FindForOrganisationForCurrentUser(string slug);

        SecurityMatrix FindForOrganisationForUser(string slug, string userName);

        SecurityMatrix FindForOrganisationByIdForCurrentUser(long organistaionId);

        /// <summary>
        /// This overload takes the access level as an int, while FindForForAccessLevel takes a
        /// SecurityLevel object.
        /// </summary>
        SecurityMatrix FindForOrganisationForAccessLevel(string slug, int accessLevel, bool isOwner);

        /// <summary>
        /// Returns overridden permission names through an out list, as well as the matrix.
        /// </summary>
        SecurityMatrix FindForForAccessLevel(string slug, SecurityLevel accessLevel, bool isOwner, out List<string> overridenPermissions);

        void PreviewLevel(string slug, int accessLevel);

        List<SecurityMatrixGroupDisplayConfig> GetDisplayConfig();

        void UpdatePermissions(long organisationId, long securityLevelId, SecurityMatrix updatedMatrix);

        void ResetCustomisations(long organisationId );
    }
}
