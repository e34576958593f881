namespace Bralario.Models
{
    /// <summary>
    /// Lookup pair of an id and its display name for a project status.
    /// </summary>
    public class ProjectStatusType
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
