namespace Bralario.Models
{
    /// <summary>
    /// The manager a staff member reports to, as the automated test forms send it.
    /// </summary>
    public class AutoTestReportsToJson
    {
        public long Id { get; set; }
    }
}
