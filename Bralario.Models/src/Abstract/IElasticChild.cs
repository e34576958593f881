using System;

namespace Bralario.Models.Abstract
{
    /// <summary>
    /// An item whose dates stretch or shift with its parent's dates (a stage within its project, a
    /// resourcing estimate within its stage). A null date means the item takes the parent's.
    /// </summary>
    public interface IElasticChild
    {
        DateTime? StartDate { get; }
        DateTime? EndDate { get; }

        /// <summary>
        /// When true the dates are left as they are.
        /// </summary>
        bool BlockElasticChanges { get; }

        /// <summary>
        /// When true the item keeps its length and is only moved.
        /// </summary>
        bool FixedDuration { get; }

        int ElasticChildType { get; }
    }
}
