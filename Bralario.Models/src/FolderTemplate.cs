/*
 * Folder template tree per organisation: each template points to an optional parent through
 * ParentFolderId, and Entity Framework fills SubFolders with the templates whose parent it is.
 */
using Newtonsoft.Json;
using Bralario.L10n;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
  public class FolderTemplate : BasePracticeModelWithOrganisationId
  {
    public long Id { get; set; }
    public override long OrganisationId { get; set; }
    public long? ParentFolderId { get; set; }
    public int FolderTermplateType { get; set; }

    /// <summary>
    /// Label text comes from the localised Strings resource key SecurityLevel.
    /// </summary>
    [Display(Name = "SecurityLevel", ResourceType = typeof(Strings))]
    public long? SecurityLevelId { get; set; }

    /// <summary>
    /// Both navigation properties are skipped by Json.NET, so serialising a template does not loop
    /// between parent and children.
    /// </summary>
    [JsonIgnore]
    [ForeignKey("ParentFolderId")]
    public virtual FolderTemplate ParentFolder { get; set; }
    
    [JsonIgnore]
    [InverseProperty("ParentFolder")]
    public virtual ICollection<FolderTemplate> SubFolders { get; set; }

    /// <summary>
    /// Kept out of the database, so it holds a value only after code assigns it.
    /// </summary>
    [NotMapped]
    public string DisplayPath { get; set; }

    [MaxLength(500)]
    public string Name { get; set; }
    public bool IsDefaultEmailFolder { get; set; }
    public bool IsDefaultAttachmentFolder { get; set; }
    public bool IsDefaultCertificatesFolder { get; set; }
    public bool IsDefaultCorrespondenceFolder { get; set; }
    [MaxLength(100)]
    public string PreferredLayout { get; set; }
    [MaxLength(100)]
    public string CreatedBy { get; set; }
    public DateTime CreatedDate { get; set; }
    [MaxLength(100)]
    public string UpdatedBy { get; set; }
    public DateTime UpdatedDate { get; set; }
  }
}
