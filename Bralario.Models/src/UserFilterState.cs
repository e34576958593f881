/*
 * Stores a saved filter state string for one staff member and board type, with a name limited to
 * 100 characters and a default flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class UserFilterState : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }

        public override long OrganisationId { get; set; }

        /// <summary>
        /// Indexed on its own, so lookups by staff member can use the index.
        /// </summary>
        [Index("IX_UserFilterState_StaffId", 1)]
        public long StaffId { get; set; }

        public int BoardType { get; set; }

        public string FilterState { get; set; }

        [StringLength(100)]
        public string Name { get; set; }

        public bool Default { get; set; }
    }
}
