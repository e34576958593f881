namespace Bralario.Models
{
    /// <summary>
    /// A stage by id and name, for pick lists (e.g. the leave types, which are office stages).
    /// </summary>
    public class StageSummary
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
