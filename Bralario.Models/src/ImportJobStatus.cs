namespace Bralario.Models
{
    /// <summary>
    /// The state of a background import job (contacts, projects, bill payments): its id, its
    /// status text and the error it stopped on, if any.
    /// </summary>
    public class ImportJobStatus
    {
        public string Id { get; set; }
        public string Status { get; set; }
        public string Error { get; set; }
    }
}
