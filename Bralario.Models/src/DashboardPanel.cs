using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Dashboard panel per contact in an organisation, with position and visibility.
    /// </summary>
    public class DashboardPanel : BasePracticeModelWithOrganisationId
    {
        public DashboardPanel(){ }

        /// <summary>
        /// Has no Key attribute here, so the key comes from the name Id.
        /// </summary>
        public Int64 Id { get; set; } // bigint, not null

        /// <summary>
        /// IX_DashboardPanel_1 covers (OrganisationId, ContactId) for loading one contact's panels.
        /// </summary>
        [Index("IX_DashboardPanel_1", 1)]
        public override long OrganisationId { get; set; } // bigint, not null

        [Index("IX_DashboardPanel_1", 2)]
        public long ContactId { get; set; }
        public virtual Contact Contact { get; set; }

        public int DashboardPanelTypeId { get; set; } // int, not null
        /// <summary>
        /// Position orders the panels; IsVisible hides a panel without deleting it.
        /// </summary>
        public int Position { get; set; } // int, not null
        public bool IsVisible { get; set; } // bit, not null
        /// <summary>
        /// Free-form preference text of unlimited length.
        /// </summary>
        public string Preferences { get; set; } // nvarchar(MAX), null

        [MaxLength(100)]
        public string CreatedBy { get; set; } // varchar(100), null
        public DateTime CreatedDate { get; set; } // datetime
        [MaxLength(100)]
        public string UpdatedBy { get; set; } // varchar(100), null
        public DateTime UpdatedDate { get; set; } // datetime
    }
}
