using Bralario.Infrastructure;

namespace Bralario.Models
{
    /// <summary>
    /// Its not part of an organisation e.g. User, API AUth user
    /// </summary>
    public class NoOrganisationID : BasePracticeModel
    {
        /// <summary>
        /// This object not part of any organisation so return -1 as an error
        /// </summary>
        public override long GetOrganisationID()
        {
            // A value of -1 marks a model with no organisation; callers must not treat it as a
            // real id.
            return -1;
        }

    }

}
