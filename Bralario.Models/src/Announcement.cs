namespace Bralario.Models
{
    /// <summary>
    /// An announcement row of the Announcements table storage (one partition, "all"; the id is
    /// the row's table key). Distinct from the database announcement,
    /// Bralario.Models.Announcements.Announcement.
    /// </summary>
    public class Announcement
    {
        public string Id { get; set; }
    }
}
