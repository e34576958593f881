/*
 * Bundles an organisation user, a security matrix and a list of long values for accessible
 * organisations.
 */
using System.Collections.Generic;
namespace Bralario.Models.Common
{
    public class OrganisationUserAndSecurityMatrix
    {
        public BaseOrganisationUser OrganisationUser { get; set; }
        public BaseSecurityMatrix SecurityMatrix { get; set; }
        public List<long> AccessableOrganisations { get; set; }
    }
}
