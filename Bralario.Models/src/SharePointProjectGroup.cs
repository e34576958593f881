/*
 * Entity describing a SharePoint group, site and drive configured for an organisation. It carries
 * display names, the matching ids, team name, a year as text, an optional office, active and
 * default flags, an optional config type, a unified-workspace flag and an optional workspace type,
 * plus audit fields.
 */
using Bralario.Infrastructure;
using static Bralario.Infrastructure.WellKnownConstants;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class SharepointProjectGroup : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }

        public string DriveName { get; set; }
        public string SiteName { get; set; }
        public string GroupDisplayName { get; set; }

        public string TeamName { get; set; }

        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
        /// <summary>
        /// The year is stored as a string, so any comparison against it is textual.
        /// </summary>
        public string Year { get; set; }

        /// <summary>
        /// Nullable, so a group can exist with no office attached.
        /// </summary>
        public long? OfficeId { get; set; }
        public virtual Office Office { get; set; }

        [MaxLength(100)]
        public string GroupId { get; set; }
        public string SiteId { get; set; }
        public string DriveId { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// DefaultValueAttribute is only metadata and does not set the property. The value is null
        /// on a new instance because the type is int?.
        /// </summary>
        [DefaultValue(null)]
        public int? SharepointConfigTypeId { get; set; }

        public bool IsUnifiedWorkspace { get; set; }

        /// <summary>
        /// Nullable enum, so null means no workspace type has been chosen.
        /// </summary>
        public WorkspaceType? WorkspaceType { get; set; }
    }
}
