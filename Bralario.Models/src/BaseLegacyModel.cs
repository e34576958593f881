using System;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    /// <summary>
    /// Base of the rows read from a legacy account database. Id is the row's key there, which the
    /// migration stores as the legacy side of each key translation. Created and Updated are the
    /// legacy account's local times; CreatedUTC and UpdatedUTC give them in UTC through
    /// OrganisationTimezone (empty means the times are UTC already).
    /// </summary>
    public abstract class BaseLegacyModel
    {
        public long Id { get; set; }
        public DateTime? Created { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? Updated { get; set; }
        public string UpdatedBy { get; set; }
        public string OrganisationTimezone { get; set; }

        /// <summary>
        /// Created in UTC; a row with no creation time counts as created now.
        /// </summary>
        public DateTime CreatedUTC
        {
            get { return Created.HasValue ? Created.Value.ToUtcTime(OrganisationTimezone) : DateTime.UtcNow; }
        }

        /// <summary>
        /// Updated in UTC; a row never updated gives its creation time.
        /// </summary>
        public DateTime UpdatedUTC
        {
            get { return Updated.HasValue ? Updated.Value.ToUtcTime(OrganisationTimezone) : CreatedUTC; }
        }
    }
}
