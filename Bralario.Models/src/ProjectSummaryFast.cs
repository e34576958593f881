namespace Bralario.Models
{
    /// <summary>
    /// The identifying fields of one project, read without loading the project's related rows.
    /// </summary>
    public class ProjectSummaryFast
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public bool IsOfficeProject { get; set; }
    }
}
