/*
 * Persisted record linking a contact and a username to a parent entity, identified by a type
 * number and an id within an organisation, together with created and updated audit fields.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Models entity non-followers table
    /// </summary>
    public class EntityNonFollower : BasePracticeModel
    {
        public long Id { get; set; }

        public long ContactId { get; set; }
        public virtual Contact Contact { get; set; }

        /// <summary>
        /// Each index has its own name, so type, id and username each get a separate single-column
        /// index rather than one composite index.
        /// </summary>
        [Index("IX_EntityFollowersStopList_ParentEntityType")]
        public long ParentEntityType { get; set; }

        [Index("IX_EntityFollowersStopList_ParentEntityId")]
        public long ParentEntityId { get; set; }

        public long OrganisationId { get; set; }

        [MaxLength(256), Index("IX_EntityFollowersStopList_Username")]
        public string Username { get; set; }

        public virtual Organisation Organisation { get; set; }
        [MaxLength(256)]
        public string CreatedBy { get; set; }
        public System.DateTime CreatedDate { get; set; }

        [MaxLength(256)]
        public string UpdatedBy { get; set; }
        public System.DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Returns the stored foreign key directly, so it is 0 until OrganisationId is set.
        /// </summary>
        public override long GetOrganisationID()
        {
            return OrganisationId;
        }
    }
}
