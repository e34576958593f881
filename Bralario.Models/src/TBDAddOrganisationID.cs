using Bralario.Infrastructure;

namespace Bralario.Models
{
    /// <summary>
    /// Its not part of an organisation e.g. User, API AUth user
    /// </summary>
    public class TBDAddOrganisationID : BasePracticeModel
    {
        /// <summary>
        /// This object not part of any organisation so return -1 as an error
        /// </summary>
        public override long GetOrganisationID()
        {
            // Returns -1 like NoOrganisationID, so these models currently report no organisation.
            return -1;
        }

    }

}
