namespace Bralario.Models
{
    /// <summary>
    /// A stage as offered for timesheet entry: names, phase (empty when the project has no
    /// phases), status and the stage's work in progress.
    /// </summary>
    public class StageSelector
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Phase { get; set; }
        public long PhaseId { get; set; }
        public long ProjectId { get; set; }
        public bool Selected { get; set; }
        public long Sort { get; set; }
        public string Status { get; set; }
        public long StatusId { get; set; }
        public decimal WIPValue { get; set; }
    }
}
