/*
 * Stores an Outlook folder identifier and a delta token as plain strings for one staff contact and
 * one project within an organisation, with audit stamps.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class OutlookFolderSyncDetail : BasePracticeModelWithOrganisationId
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }

        public long ProjectId { get; set; }
        public virtual Project Project { get; set; }

        public long StaffId { get; set; }
        public virtual Contact Staff { get; set; }
        /// <summary>
        /// Neither string has a MaxLength, so their column widths are left to the mapping defaults.
        /// </summary>
        public string OutlookFolderId { get; set; }     
        public string OutlookDeltaToken { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }


    }
}
