using System.Linq;

namespace Bralario.Models.Common
{
    /// <summary>
    /// Interface for OrganisationDetailsProvider
    /// </summary>
    public interface IOrganisationDetailsProvider
    {
        /// <summary>
        /// This method retrieves the organisation details from the organisation slug.
        /// </summary>
        /// <param name="slug">Organisation slug</param>
        /// <returns>OrganisationDetails based upon the. <see cref="OrganisationDetails"/> object</returns>
        OrganisationDetails GetOrganisationFromSlug(string slug);
    }
}
