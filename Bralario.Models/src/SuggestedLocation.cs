/*
 * Result row for one suggested location: optional project, folder and document ids with their
 * display names, a decimal score and a high-confidence flag. The ids are nullable, so a suggestion
 * may name a project without a folder or document.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class SuggestedLocation
    {
        public string DisplayName { get; set; }
        public long OrganisationId { get; set; }
        public long? ProjectId { get; set; }
        public long? FolderId { get; set; }
        public bool HighConfidence { get; set; }
        public string HoverName { get; set; }
        public string FolderName { get; set; }
        public string ProjectName { get; set; }
        public string ProjectNumber { get; set; }
        public decimal Score { get; set; }
        public long? DocumentId { get; set; }
    }
}
