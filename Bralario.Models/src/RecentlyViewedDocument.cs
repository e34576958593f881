namespace Bralario.Models
{
    /// <summary>
    /// A document shared with the current user, as listed among their recently viewed documents:
    /// the document and its current version, where it is filed, who shared it with whom and when,
    /// and whether it has been viewed. Dates are display texts.
    /// </summary>
    public class RecentlyViewedDocument
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public long? ProjectId { get; set; }
        public long ContactId { get; set; }
        public long? StaffId { get; set; }
        public long? FolderId { get; set; }
        public string FolderName { get; set; }
        public string FolderPath { get; set; }
        public string Name { get; set; }
        public string FileNameWithExtension { get; set; }
        public string FileType { get; set; }
        public long FileSize { get; set; }
        public string BlobContainerName { get; set; }
        public string CurrentVersion { get; set; }
        public long CurrentVersionId { get; set; }
        public string DocumentLastUpdated { get; set; }
        public bool IsActive { get; set; }
        public bool IsCarouselImage { get; set; }
        public bool IsCheckedOut { get; set; }
        public bool IsDrawing { get; set; }
        public bool IsImage { get; set; }
        public bool IsLocked { get; set; }
        public string LastVersionDownloaded { get; set; }
        public bool HasBeenViewedByUser { get; set; }
        public bool HasBeenViewedByOtherUsers { get; set; }
        public string SharedBy { get; set; }
        public string SharedByName { get; set; }
        public string SharedOn { get; set; }
        public string SharedWith { get; set; }
        public string ViewedOn { get; set; }
    }
}
